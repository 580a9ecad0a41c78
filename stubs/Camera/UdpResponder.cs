// Stand-in device for IP_Utility's tests and lab runs (not a real device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace Camera
{
    /// <summary>
    /// The UDP side of the devices of one family: a socket on 0.0.0.0:port (SO_REUSEADDR) that
    /// takes the program's search ("80503736") and IP change (UdpPack.DevIpChgPattern)
    /// broadcasts; each device answers a search unicast from its own address and the same port.
    /// </summary>
    internal sealed class UdpResponder
    {
        private const int IpChangeSize = 224;
        private readonly Socket _socket;
        private volatile bool _closed;

        public UdpResponder(int port)
        {
            Port = port;
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _socket.EnableBroadcast = true;
            _socket.Bind(new IPEndPoint(IPAddress.Any, port));
            new Thread(Receive) { IsBackground = true, Name = "udp " + port }.Start();
        }

        public int Port { get; }

        public void Close()
        {
            _closed = true;
            _socket.Close();
        }

        private void Receive()
        {
            var buffer = new byte[4096];
            while (!_closed)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    var n = _socket.ReceiveFrom(buffer, ref from);
                    data = buffer.Take(n).ToArray();
                }
                catch (Exception)
                {
                    if (_closed) return;
                    continue;
                }
                try
                {
                    Handle(data, (IPEndPoint) from);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("udp {0}: {1}", Port, ex.Message);
                }
            }
        }

        private const int AnswerDelayMs = 100;

        private void Handle(byte[] data, IPEndPoint from)
        {
            if (Ascii(data, 0, data.Length) == "80503736")
            {
                // a device answers after a short while, as real ones do (the program closes the
                // socket it broadcast from, bound to its listening port, right after sending)
                Thread.Sleep(AnswerDelayMs);
                foreach (var d in Lab.Listening(Port))
                {
                    Send(d, d.Family == Family.ENR ? Encoding.ASCII.GetBytes(EnrXml(d)) : Packet(d), from);
                }
                return;
            }
            if (data.Length < IpChangeSize || Ascii(data, 0, 4) != "Zalv" || BitConverter.ToInt32(data, 4) != 1) return;
            var mac = Ascii(data, 12, 32);
            foreach (var d in Lab.Listening(Port).Where(d => Same(d.Mac, mac)))
            {
                var challenge = Convert.ToBase64String(Encoding.ASCII.GetBytes(d.User + ":" + d.Password));
                if (Ascii(data, 44, 32) != d.User || Ascii(data, 76, 64) != challenge)
                {
                    d.Note("ip change refused: bad account/password");
                    continue;
                }
                d.ChangeAddress(BitConverter.ToInt32(data, 140), Ascii(data, 144, 16), Ascii(data, 160, 16), Ascii(data, 176, 16));
            }
        }

        private void Send(Device d, byte[] answer, IPEndPoint to)
        {
            try
            {
                using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    socket.Bind(new IPEndPoint(d.Ip, Port));
                    socket.SendTo(answer, to);
                }
            }
            catch (SocketException ex)
            {
                Console.WriteLine("{0} cannot answer the search from {1}: {2}", d.Ip, to, ex.Message);
            }
        }

        /// <summary>UdpPack.DevSearchResp2Pkt, field by field (268 bytes).</summary>
        private byte[] Packet(Device d)
        {
            var p = new MemoryStream();
            Action<string, int> text = (s, size) => p.Write(Encoding.ASCII.GetBytes((s ?? "").PadRight(size, '\0')), 0, size);
            Action<int> one = b => p.WriteByte((byte) b);
            Action<string> port = s => p.Write(BitConverter.GetBytes((ushort) int.Parse(s)), 0, 2);
            p.Write(new byte[] { 0x56, 0, 0, 0 }, 0, 4);            // Head
            p.Write(BitConverter.GetBytes(0), 0, 4);                  // MsgType
            p.Write(BitConverter.GetBytes(268 - 12), 0, 4);           // Length
            text(Cut(d.Get("VIDEO_CAMERA_NAME"), 24), 24);            // HostName
            text(Cut(d.Serial, 8), 8);                                // ProductId
            text(d.Ip.ToString(), 16);                                // WanIp
            text("", 16);                                             // LanIp
            text(d.Get("V2_MULTICAST_IP"), 16);                       // MulticastIp
            text(d.Mac, 32);                                          // Mac
            one(Convert.ToByte(d.Platform.Code, 16));                 // Platform
            one(2);                                                   // SearchVersion
            one(d.Channels);                                          // Channel
            one(0);                                                   // Rsvd
            text(d.Firmware, 32);                                     // FirmwareVersion
            port(d.HttpPort.ToString());                              // PortHttp
            port("6005");                                             // PortSearch1
            port("6055");                                             // PortSearch2
            port("0");                                                // PortRegister
            port(d.Get("PORT_CONTROL"));                              // PortControl
            port(d.Get("PORT_VIDEO"));                                // PortStream
            port(d.Get("PORT_MULTICAST"));                            // PortMcast
            port("0");                                                // Pad
            text(Cut(d.Model, 16), 16);                               // ModelName
            text(Cut(d.Serial, 24), 24);                              // SerialNum
            one(0);                                                   // SystemType
            one(2);                                                   // DevType: IP camera
            one(0);                                                   // ChannelId
            one(0);                                                   // Multiplexing
            one(1);                                                   // AudioWays
            for (var i = 0; i < 8; i++) one(0);                       // AudioType .. FpsMode
            one(int.Parse(d.Get("VIDEO_FPS_NUM")));                   // FpsNumber
            text(d.Company, 10);                                       // CompanyName
            text(Cut(d.Model + " " + d.Platform.Name, 24), 24);       // ModelDescription
            p.Write(new byte[4], 0, 4);                               // Rsvd2
            return p.ToArray();
        }

        /// <summary>The recorders' answer, as FUNC_DATA.ENR_INFO reads it.</summary>
        private static string EnrXml(Device d)
        {
            Func<string, object, string> e = (name, value) =>
                "<" + name + ">" + SecurityElement.Escape(value.ToString()) + "</" + name + ">";
            return "<ENR>" + e("Manufacture", d.Company) + e("Model", d.Model) + e("Platform", d.Platform.Name) +
                   e("MAC", d.Mac) + e("IP", d.Ip) + e("SysName", d.Get("VIDEO_CAMERA_NAME")) + e("Firmware", d.Firmware) +
                   e("Upgradable", 1) + e("Serial", d.Serial) + e("HttpPort", d.HttpPort) + "</ENR>";
        }

        private static string Cut(string s, int size)
        {
            return s.Length > size ? s.Substring(0, size) : s;
        }

        private static string Ascii(byte[] data, int offset, int size)
        {
            var s = Encoding.ASCII.GetString(data, offset, Math.Min(size, data.Length - offset));
            var zero = s.IndexOf('\0');
            return zero == -1 ? s : s.Substring(0, zero);
        }

        private static bool Same(string mac, string other)
        {
            try
            {
                return Device.NormalMac(other) == mac;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
