using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EVVADEX;
using EVVADEX.FUNC;
using EVVADEX.OBJECT;
using Xunit;

namespace IP_Utility.Tests
{
    public class EvvadexTests
    {
        private static CONNECT Connect(string ip)
        {
            return new CONNECT(new G(), ip, 80, 1, "admin", "123456");
        }

        [Theory]
        [InlineData(URL_STATUS.OK, STATUS.OK)]
        [InlineData(URL_STATUS.ERROR_IP_FORMAT, STATUS.ERROR_IP)]
        [InlineData(URL_STATUS.URL_TIMEOUT, STATUS.URL_TIMEOUT)]
        [InlineData(URL_STATUS.CONNECT_FAIL, STATUS.CONNECT_FAIL)]
        [InlineData(URL_STATUS.BAD_ACCOUNT, STATUS.ACCOUNT_FAIL)]
        [InlineData(URL_STATUS.URL_ERROR, STATUS.GET_VIDEO_FPS_CAP_NG)]
        public void CkUrlTurnsEachAnswerIntoItsStatus(URL_STATUS answer, STATUS expected)
        {
            // URL_ERROR turns into whatever status is passed in. Here GET_VIDEO_FPS_CAP_NG gives
            // GET_VIDEO_FPS_CAP_NG.
            var r = new URL_RESULT { STATUS = answer };
            Assert.Equal(expected, r.CK_URL(STATUS.GET_VIDEO_FPS_CAP_NG));
        }

        [Fact]
        public void SendUrlRefusesMalformedAddress()
        {
            // "10.77.0" has only three parts and must end as ERROR_IP_FORMAT.
            var r = Connect("10.77.0").SEND_URL(URL_CMD.SYSTEM_INFO);
            Assert.Equal(URL_STATUS.ERROR_IP_FORMAT, r.STATUS);
        }

        [Fact]
        public void SendUrlWhereNothingAnswersFailsToConnect()
        {
            var lab = IPAddress.Parse("10.77.0.1");
            Assert.True(NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Any(a => a.Address.Equals(lab)), "run inside stubs/lab");
            var r = Connect("10.77.0.250").SEND_URL(URL_CMD.VIDEO_FPS_CAP);
            Assert.Equal(STATUS.CONNECT_FAIL, r.CK_URL(STATUS.GET_VIDEO_FPS_CAP_NG));
        }

        [Fact]
        public void SendUrlAsyncReadsUntilTheAwaitedTextThenLetsTheDeviceGo()
        {
            var released = false;
            var h = Async((s, request) =>
            {
                // The space after the command marks it as the last item of the request target.
                Assert.Contains("&GET_CTRL_MSG=SERIAL,1 ", request);
                // The first line alone must not end the read. The program has to keep reading
                // through the 500 ms pause until "HELLO", the FILTER, arrives.
                s.Send(Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n\r\nSERIAL,1\n"));
                Thread.Sleep(500);
                s.Send(Encoding.ASCII.GetBytes("HELLO\n"));
                // If the program has not closed within 5 s, Receive throws, released stays false,
                // and the wait below fails after 8 s.
                s.ReceiveTimeout = 5000;
                released = s.Receive(new byte[16]) == 0; // the device keeps sending until the program closes
            }, 15000, out _);
            Assert.True(SpinWait.SpinUntil(() => h.COM_STATUS.ContainsKey("10.77.0.1") && released, 8000));
        }

        [Fact]
        public void SendUrlAsyncTellsOfADeviceThatDoesNotAnswer()
        {
            // The device stays silent for 3000 ms against a 500 ms limit, so the result must
            // become URL_TIMEOUT.
            Async((s, request) => Thread.Sleep(3000), 500, out var r);
            Assert.True(SpinWait.SpinUntil(() => r.STATUS == URL_STATUS.URL_TIMEOUT, 5000));
        }

        // GET_CTRL_MSG awaiting HELLO from a device on the lab address that answers as told
        private static G Async(Action<Socket, string> answer, int timeout, out URL_RESULT r)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the connection.
            var device = new TcpListener(IPAddress.Parse("10.77.0.1"), 0);
            device.Start();
            Task.Run(() =>
            {
                var request = new byte[1024];
                // Accepts every connection in turn, because the program may connect more than
                // once.
                while (true)
                    using (var s = device.AcceptSocket())
                    {
                        var n = s.Receive(request);
                        if (n > 0) answer(s, Encoding.ASCII.GetString(request, 0, n)); // else the connection check
                    }
            });
            var c = new CONNECT(new G { URL_TIMEOUT_MTIME = timeout }, "10.77.0.1", ((IPEndPoint)device.LocalEndpoint).Port, 1, "admin", "123456");
            r = c.SEND_URL(URL_CMD.GET_CTRL_MSG, new SET_ASYNC_URL { CMD = "SERIAL,1", FILTER = "HELLO" });
            return c.H;
        }

        [Fact]
        public void SystemInfoReadsKeyValueLines()
        {
            var r = new URL_RESULT
            {
                RESULT = "MAC Address = 00:1a:2b:3c:4d:5e\nFirmware Version = A1D-500-V6.09.01\nPlatform = E\n" +
                         "Channels = 1\nUnit Type = CAM-A1\nMAX_VIDEO_STREAMS = 3\nISP_GENERATION = C\n" +
                         "Production ID = P100\nNB Production ID = NB200\n"
            };
            var info = r.SYSTEM_INFO();
            // The MAC is given lower-case and read back upper-case.
            Assert.Equal("00:1A:2B:3C:4D:5E", info.MAC_ADDRESS);
            Assert.Equal("A1D-500-V6.09.01", info.FIRMWARE_VERSION);
            // Platform letter "E" is decided by the firmware. "A1D-500" gives A1 here, while
            // "AHD-500" gives AH1 in PlatformUrlByLetterChannelsOrFirmware.
            Assert.Equal(PLATFORM.A1, info.PLATFORM);
            Assert.Equal("1", info.CHANNEL);
            Assert.Equal("CAM-A1", info.UNIT_TYPE);
            Assert.Equal("3", info.MAX_VIDEO_STREAMS);
            Assert.Equal("C", info.ISP_GENERATION);
            Assert.Equal("P100", info.PRODUCTION_ID);
            Assert.Equal("NB200", info.NB_PRODUCTION_ID);
        }

        [Theory]
        [InlineData("ISP-FA1_-9203-V1.03", "ISP-UA1_-9203-V1.03", "BOOTLOADER-502-V1.02")]
        [InlineData("ISP-UAS_-5100-V2.00", "ISP-UAS_-5100-V2.00", "BOOTLOADER-503-V1.02")]
        public void SystemLogReadsIspAndBootloader(string isp, string expectedIsp, string expectedBoot)
        {
            // "FA1_" reads back as "UA1_". The bootloader number depends on the ISP image: "-9203"
            // gives BOOTLOADER-502, "-5100" gives BOOTLOADER-503.
            var r = new URL_RESULT { RESULT = "ISP Firmware Version " + isp + "\nBootloader Version V1.02\nRTC: Found\n" };
            var log = r.SYSTEM_LOG();
            Assert.Equal(expectedIsp, log.ISP_FIRMWARE);
            Assert.Equal(expectedBoot, log.BOOTLOADER);
            Assert.True(log.RTC);
        }

        [Fact]
        public void V2WanStatusReadsNameValueLines()
        {
            var r = new URL_RESULT
            {
                RESULT = "WAN_TYPE=1\nWAN_IP=10.77.0.20\nWAN_NETMASK=255.255.255.0\nWAN_GATEWAY=10.77.0.254\n" +
                         "DNS_PRIMARY=\nMAC=00:1a:2b:3c:4d:5e\n"
            };
            var wan = r.V2_WAN_STATUS();
            Assert.Equal(1, wan.WAN_TYPE);
            Assert.Equal("10.77.0.20", wan.WAN_IP);
            Assert.Equal("255.255.255.0", wan.WAN_NETMASK);
            Assert.Equal("10.77.0.254", wan.WAN_GATEWAY);
            Assert.Equal("0.0.0.0", wan.DNS_PRIMARY);
            Assert.Equal("00:1A:2B:3C:4D:5E", wan.MAC);
        }

        [Theory]
        [InlineData("<form><input type=\"FILE\" name=\"UPG_KEY\" value=\"\"></form>", "UPG_KEY")]
        [InlineData("<input type=\"hidden\" name=\"CMD\" value=\"\"><input type=\"FILE\" name=\"UPG_KEY\" value=\"\">", "UPG_KEY")]
        [InlineData("ERROR: unknown command", "")]
        public void GetUpgKeyReadsTheFileInputName(string form, string expected)
        {
            // Only the input of type FILE counts, hidden inputs are passed over, and text with no
            // input gives "".
            Assert.Equal(expected, new URL_RESULT { RESULT = form }.GET_UPG_KEY());
        }

        [Theory]
        [InlineData("A", "", "1", PLATFORM.A)]
        [InlineData("V", "", "4", PLATFORM.V1)]
        [InlineData("E", "AHD-500-V1.00", "1", PLATFORM.AH1)]
        [InlineData("Z", "", "1", PLATFORM.UNKNOW)]
        public void PlatformUrlByLetterChannelsOrFirmware(string letter, string fw, string channel, PLATFORM expected)
        {
            // "V" with 4 channels gives V1, and an unknown letter such as "Z" gives UNKNOW.
            Assert.Equal(expected, letter.PLATFORM_URL(fw, channel));
        }

        [Theory]
        [InlineData("ISP-UA1_-9203-V1.03", PLATFORM.A1)]
        [InlineData("ISP-UC_-9203-V1.03", PLATFORM.C)]
        public void PlatformByIspReadsTheImageName(string isp, PLATFORM expected)
        {
            Assert.Equal(expected, isp.PLATFORM_BY_ISP());
        }

        [Theory]
        [InlineData("1,5,15,30;1,5,10", 2, "10")]
        [InlineData("1,5,15,30", 2, "")] // one stream only
        public void SelectFpsReadsTheStreamsList(string cap, int stream, string expected)
        {
            // Streams are separated by ';' and their rates by ','. Stream 2 of "1,5,15,30;1,5,10"
            // with MAX gives "10", and a list with one stream gives "" for stream 2.
            Assert.Equal(expected, cap.SELECT_FPS(stream, VIDEO_FPS_UI_ITEM.MAX));
        }

        [Theory]
        [InlineData("10.77.0.20", true)]
        [InlineData("10.77.1.20", false)]
        public void IsInSameSubnetComparesNetworks(string address, bool expected)
        {
            var same = IPAddress.Parse(address).IsInSameSubnet(IPAddress.Parse("10.77.0.1"), IPAddress.Parse("255.255.255.0"));
            Assert.Equal(expected, same);
        }
    }
}
