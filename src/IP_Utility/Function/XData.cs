/*
 * Turns raw device answers into rows for the device list and reads a device's WAN settings. Search
 * packets go through UdpDataRevice (binary struct) or UdpDataReviceEnr (recorder XML text). Both
 * return null for answers they reject. Fill ignores a null, adds a row for a MAC not yet listed
 * and updates the row of a known one. Platforms are reported as the two-hex-digit codes of the
 * Platforms table, and the other members wrap FUNC_DATA helpers or search a folder for a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using EVVADEX.FUNC;
using IP_Utility.Parameter;

namespace IP_Utility.Function
{
    internal static class XData
    {
        // Platform codes: the two hex digits of the search packet's platform byte (DEVICE_PLATFORM),
        // for the SYSTEM_INFO letters and the ENR names; "00" unknown, 30-36 the recorder (ENR) family.
        // 0C, 0D, 10, 36 come only in search packets.
        private static readonly Dictionary<EVVADEX.PLATFORM, string> Platforms =
            new Dictionary<EVVADEX.PLATFORM, string>
            {
                {EVVADEX.PLATFORM.C, "01"},
                {EVVADEX.PLATFORM.T, "02"},
                {EVVADEX.PLATFORM.K, "03"},
                {EVVADEX.PLATFORM.A, "04"},
                {EVVADEX.PLATFORM.A1, "04"},
                {EVVADEX.PLATFORM.AS, "05"},
                {EVVADEX.PLATFORM.AB_S288, "06"},
                {EVVADEX.PLATFORM.AB_S266, "07"},
                {EVVADEX.PLATFORM.V1, "08"},
                {EVVADEX.PLATFORM.V2, "09"},
                {EVVADEX.PLATFORM.V2P, "0A"},
                {EVVADEX.PLATFORM.V2A, "0B"},
                {EVVADEX.PLATFORM.AH1, "0E"},
                {EVVADEX.PLATFORM.W, "0F"},
                {EVVADEX.PLATFORM.ENR_G1, "30"},
                {EVVADEX.PLATFORM.ENR_G2, "31"},
                {EVVADEX.PLATFORM.ENR_G3, "32"},
                {EVVADEX.PLATFORM.ECD, "33"},
                {EVVADEX.PLATFORM.MNR, "34"},
                {EVVADEX.PLATFORM.BNR, "35"}
            };

        /// <summary>
        /// Every enum member except UNKNOW is in the table, so only UNKNOW, or a cast value outside
        /// the enum, gets "00". A and A1 both give "04", so a code cannot tell those two apart.
        /// </summary>
        private static string PlatformCode(EVVADEX.PLATFORM platform)
        {
            string code;
            return Platforms.TryGetValue(platform, out code) ? code : "00";
        }

        // SYSTEM_INFO "Platform = " letter and "Channels = " count
        public static string PlatformBySysInfo(string platform, string channels)
        {
            try
            {
                // The firmware name is passed empty; a null platform makes Trim throw, and the
                // catch also turns that into "00".
                return PlatformCode(FUNC_DATA.PLATFORM_URL(platform.Trim(), string.Empty, channels ?? string.Empty));
            }
            catch
            {
                return "00"; // no letter, or a letter that needs the firmware name
            }
        }

        public static string EncodeTo64(string text)
        {
            return FUNC_DATA.EncodeTo64(text);
        }

        public static string Right(string text, int length)
        {
            return FUNC_DATA.SRIGHT(text, length);
        }

        public static byte[] FileToStream(string file)
        {
            if (File.Exists(file))
            {
                return FUNC_DATA.FILESTREAM(file).Result;
            }
            // A missing file yields an empty array rather than null, after a console note.
            Console.WriteLine(@"File not found {0}", file);
            return new byte[0];
        }

        // newest (last by name: date or version) file of the folder whose name holds the key and ends with ext
        public static string GetLastFile(string path, string key, string ext)
        {
            // A missing folder returns the same not-found value as a folder with no match, so
            // callers cannot tell the two apart.
            if (!Directory.Exists(path))
            {
                return CText.IDS_ST_FINDFILE_FW;
            }
            // The key may appear anywhere in the file name (an empty key matches every file) and
            // the extension must end it, both ignoring case. Ordinal order of names then picks the
            // last: of fw_v2.bin and fw_v3.bin it returns the full path of fw_v3.bin.
            var file = Directory.GetFiles(path)
                .Where(f => Path.GetFileName(f).IndexOf(key, StringComparison.OrdinalIgnoreCase) != -1)
                .Where(f => f.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase)
                .LastOrDefault();
            return file ?? CText.IDS_ST_FINDFILE_FW;
        }

        /// <summary>
        /// Drops NUL and space characters from both ends, so the zero padding of the fixed-size
        /// fields does not reach the row.
        /// </summary>
        private static string Text(byte[] data)
        {
            return FUNC_DATA.BHS(data).Trim('\0', ' ');
        }

        // answer of a ZalvaRel / LORVALIA device to the search
        public static RowViewFormat UdpDataRevice(byte[] data)
        {
            var pkt = (UdpPack.DevSearchResp2Pkt) FUNC_DATA.BYTESTRUCT(data, new UdpPack.DevSearchResp2Pkt());
            var ip = Text(pkt.WanIp);
            IPAddress address;
            if (ip.Split('.').Length != 4 || !IPAddress.TryParse(ip, out address) || Text(pkt.Mac).Length < 17)
            {
                return null;
            }
            // Platform becomes two uppercase hex digits, for example byte 10 gives "0A", the same
            // form as the Platforms codes. Name stays null here, so Fill keeps a known row's name.
            return new RowViewFormat
            {
                Ip = address.ToString(),
                Sn = Text(pkt.SerialNum),
                Mac = FUNC_DATA.SearchMac(pkt.Mac),
                Fw = Text(pkt.FirmwareVersion),
                Model = Text(pkt.ModelName),
                MulticastIp = Text(pkt.MulticastIp),
                Port = FUNC_DATA.SearchHttpPort(pkt.PortHttp),
                Platform = pkt.Platform[0].ToString("X2"),
                Status = string.Empty,
                Code = (int) CReport.Null
            };
        }

        // answer of a recorder to the search: <ENR>...</ENR>
        public static RowViewFormat UdpDataReviceEnr(byte[] data)
        {
            var xml = FUNC_DATA.MODIFY_ENR_DATA(Encoding.UTF8.GetString(data));
            var start = xml.IndexOf("<ENR>", StringComparison.Ordinal);
            var end = xml.IndexOf("</ENR>", StringComparison.Ordinal);
            // The test end < start also covers a missing closing tag, since end is then -1; only
            // the first <ENR>...</ENR> pair is used.
            if (start == -1 || end < start)
            {
                return null;
            }
            // The length adds 6 for "</ENR>" itself: for "<ENR>x</ENR>", start 0 and end 6 give
            // length 12, the whole text.
            var enr = FUNC_DATA.ENR_INFO(xml.Substring(start, end - start + 6));
            int port;
            if (!int.TryParse(enr.HttpPort, out port))
            {
                // An empty or non-numeric HttpPort falls back to 80.
                port = 80;
            }
            // Unlike UdpDataRevice, this sets Name from SysName, so Fill copies the stored name
            // only when SysName is null.
            return new RowViewFormat
            {
                Ip = enr.IP,
                Sn = enr.Serial,
                Name = enr.SysName,
                Mac = enr.MAC,
                Fw = enr.Firmware,
                Model = enr.Model,
                MulticastIp = string.Empty,
                Port = port,
                Platform = PlatformCode(enr.Platform),
                Status = string.Empty,
                Code = (int) CReport.Null
            };
        }

        // a device found (search answer or manual add): new MAC -> new row, known MAC -> row waiting for a re-scan
        public static void Fill(RowViewFormat o)
        {
            IPAddress address;
            if (o == null || string.IsNullOrEmpty(o.Mac) || !IPAddress.TryParse(o.Ip, out address))
            {
                return;
            }
            // Upper-casing makes the MAC a single key, so "aa:bb:..." and "AA:BB:..." find the
            // same row.
            o.Mac = o.Mac.Trim().ToUpper();
            // The check and the add share one lock, so two answers with one MAC arriving at once
            // add a single row; the other answer goes on to RowUpdate.
            lock (G.Lmac)
            {
                if (!G.Lmac.Contains(o.Mac))
                {
                    G.Lmac.Add(o.Mac);
                    Data.RowAdd(o); // advanced search: the row fills its name and tooltip (AdvInfo)
                    return;
                }
            }
            if (o.Name == null)
            {
                o.Name = (string) Data.QGet(o.Mac, VCol.Name, false); // keep the advanced name
            }
            Data.RowUpdate(o);
        }

        public static WanFormat WAN_STATUS(IPAddress ip, int port)
        {
            string text;
            using (var sr = CUrl.V2_WAN_STATUS(ip, port))
            {
                text = sr.ReadToEnd();
            }
            var wan = FUNC_DATA.V2_WAN_STATUS(new EVVADEX.URL_RESULT {RESULT = text.Replace("'", "")});
            // WAN_IP falls back to the queried address when it is missing or unparsable. The other
            // addresses stay null, which WanFormat reads as not reported.
            return new WanFormat
            {
                WAN_TYPE = wan.WAN_TYPE,
                WAN_IP = ToIp(wan.WAN_IP) ?? ip,
                WAN_NETMASK = ToIp(wan.WAN_NETMASK),
                WAN_GATEWAY = ToIp(wan.WAN_GATEWAY),
                DNS_PRIMARY = ToIp(wan.DNS_PRIMARY),
                DNS_SECONDARY = ToIp(wan.DNS_SECONDARY)
            };
        }

        private static IPAddress ToIp(string text)
        {
            IPAddress address;
            return text != null && IPAddress.TryParse(text.Trim(), out address) ? address : null;
        }
    }

    // V2_WAN_STATUS as ChangeIp sends it back (null: not reported, the CUrl setter then only reads)
    internal class WanFormat
    {
        public int WAN_TYPE;
        public IPAddress WAN_IP;
        public IPAddress WAN_NETMASK;
        public IPAddress WAN_GATEWAY;
        public IPAddress DNS_PRIMARY;
        public IPAddress DNS_SECONDARY;
    }
}
