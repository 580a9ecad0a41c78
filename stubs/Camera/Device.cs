// Stand-in device for IP_Utility's tests and lab runs (not a real device): one IP camera or
// recorder, written from what IP_Utility sends and parses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Camera
{
    /// <summary>
    /// One stand-in camera or recorder: its identity, its network address, its stored values
    /// (per device, or per channel / video stream) and its own log. Lab.Start puts it on the
    /// network (HTTP on its address and port, UDP search answers for its family).
    /// </summary>
    public class Device
    {
        public const int Streams = 3;
        private readonly Dictionary<string, string> _store = new Dictionary<string, string>();
        private readonly List<string> _log = new List<string>();
        private readonly object _lock = new object();
        private HttpServer _http;
        private int _life;

        public Device(Family family, string ip, int httpPort, string platform, string mac = null,
            string model = null, string firmware = null)
        {
            var p = Camera.Platform.Find(platform);
            if (p == null)
                throw new ArgumentException("unknown platform " + platform + " (known: " +
                                            string.Join(" ", Camera.Platform.All.Select(x => x.Code)) + ")");
            if (p.Recorder != (family == Family.ENR))
                throw new ArgumentException("platform " + p.Code + " is not of the " + family + " family (ENR = 30-36)");
            Family = family;
            Platform = p;
            Ip = IPAddress.Parse(ip);
            HttpPort = httpPort;
            var b = Ip.GetAddressBytes();
            Mac = NormalMac(mac ?? string.Format("02:00:{0:X2}:{1:X2}:{2:X2}:{3:X2}", b[0], b[1], b[2], b[3]));
            var prefix = family == Family.ZalvaRel ? "ZR" : family == Family.LORVALIA ? "LV" : "NR";
            Serial = prefix + Mac.Replace(":", "").Substring(6);
            Model = model ?? (p.Recorder ? prefix + "-" + p.Name : prefix + "-C" + p.Code);
            Firmware = firmware ?? p.FirmwareKey + "-V1.00.00";
            if (Firmware.Length < 1 || Firmware.Length > 32)
                throw new ArgumentException("firmware version of 1 to 32 characters expected: " + Firmware);
            CenterFirmware = Bump(Firmware);
            Isp = p.IspTag == null ? null : "ISP-U-" + p.IspTag + "V1.00.00";
            Bootloader = "V1.00";
            Channels = p.Channels;
            User = "admin";
            Password = "123456";
            Mask = "255.255.255.0";
            Gateway = "10.77.0.1";
            RebootSeconds = 5;
        }

        public Family Family { get; }
        public Platform Platform { get; }
        public IPAddress Ip { get; private set; }
        public string Mask { get; private set; }
        public string Gateway { get; private set; }
        public int HttpPort { get; }
        public string Mac { get; }
        public string Serial { get; set; }
        public string Model { get; set; }
        public string Firmware { get; set; }

        /// <summary>ISP image version (19 characters, "ISP-U-" + tag + version), null: none.</summary>
        public string Isp { get; set; }

        public string Bootloader { get; set; }

        /// <summary>The version its download center offers (CHECK_NEW_FIRMWARE / FIRMWARE_NETWORK).</summary>
        public string CenterFirmware { get; set; }

        public int Channels { get; set; }
        public string User { get; set; }
        public string Password { get; set; }

        /// <summary>Seconds it stays silent (no HTTP, no UDP) when it restarts; below 0: it never comes back.</summary>
        public int RebootSeconds { get; set; }

        /// <summary>On the network (started and not restarting).</summary>
        public bool Online { get; private set; }

        /// <summary>Maker name in SYSTEM_INFO, the search packet and the ENR xml.</summary>
        public string Company
        {
            get { return Family == Family.LORVALIA ? "LORVALIA" : "ZalvaRel"; }
        }

        public int SearchPort
        {
            get { return Family == Family.ZalvaRel ? 6005 : Family == Family.LORVALIA ? 6055 : 2900; }
        }

        /// <summary>Channels its store keeps values for (CHANNEL=1..n): channels or video streams.</summary>
        public int StoreChannels
        {
            get { return Math.Max(Channels, Streams); }
        }

        public int NewFirmwareCount
        {
            get { return Platform.DownloadCenter && string.CompareOrdinal(CenterFirmware, Firmware) > 0 ? 1 : 0; }
        }

        /// <summary>
        /// A device from its command-line form:
        /// family,ip,port,platform[,mac][,model=..][,fw=..][,serial=..][,user=..][,pwd=..][,channels=..][,reboot=..]
        /// </summary>
        public static Device Parse(string spec)
        {
            var parts = spec.Split(',');
            if (parts.Length < 4)
                throw new FormatException("family,ip,port,platform[,mac][,key=value...] expected: " + spec);
            Family family;
            if (!Enum.TryParse(parts[0], true, out family))
                throw new FormatException("family ZalvaRel, LORVALIA or ENR expected: " + parts[0]);
            var mac = parts.Length > 4 && parts[4].IndexOf('=') == -1 && parts[4].Length > 0 ? parts[4] : null;
            var options = parts.Skip(4).Where(o => o.IndexOf('=') != -1)
                .ToDictionary(o => o.Substring(0, o.IndexOf('=')), o => o.Substring(o.IndexOf('=') + 1));
            string model, fw;
            options.TryGetValue("model", out model);
            options.TryGetValue("fw", out fw);
            var d = new Device(family, parts[1], int.Parse(parts[2]), parts[3], mac, model, fw);
            foreach (var o in options)
            {
                switch (o.Key)
                {
                    case "model":
                    case "fw":
                        break;
                    case "serial":
                        d.Serial = o.Value;
                        break;
                    case "user":
                        d.User = o.Value;
                        break;
                    case "pwd":
                        d.Password = o.Value;
                        break;
                    case "channels":
                        d.Channels = int.Parse(o.Value);
                        break;
                    case "reboot":
                        d.RebootSeconds = int.Parse(o.Value);
                        break;
                    default:
                        throw new FormatException("unknown option " + o.Key);
                }
            }
            return d;
        }

        public static string NormalMac(string mac)
        {
            var hex = Regex.Replace(mac ?? "", "[^0-9A-Fa-f]", "").ToUpperInvariant();
            if (hex.Length != 12) throw new FormatException("MAC of 12 hex digits expected: " + mac);
            return string.Join(":", Enumerable.Range(0, 6).Select(i => hex.Substring(i * 2, 2)));
        }

        /// <summary>A stored value (or its default); null when the device does not know the name.</summary>
        public string Get(string name, int channel = 1)
        {
            var e = Names.Get(name);
            if (e == null) return null;
            lock (_lock)
            {
                string value;
                return _store.TryGetValue(Key(e, channel), out value) ? value : e.Default(this, channel);
            }
        }

        /// <summary>Stores a value; false when the name is unknown or the value is not one it takes.</summary>
        public bool Set(string name, string value, int channel = 1)
        {
            var e = Names.Get(name);
            if (e == null || value == null || (e.Valid != null && !e.Valid(value))) return false;
            lock (_lock)
            {
                _store[Key(e, channel)] = value;
            }
            return true;
        }

        /// <summary>Its own log (what GET_BLACKBOX_MSG and SYSTEM_LOG show).</summary>
        public string[] Log()
        {
            lock (_log)
            {
                return _log.ToArray();
            }
        }

        /// <summary>Back to the factory values; the network settings stay.</summary>
        public void Reset()
        {
            lock (_lock)
            {
                foreach (var key in _store.Keys.Where(k => Names.Get(k.Split(':').Last()).Config).ToList())
                {
                    _store.Remove(key);
                }
            }
            Note("configuration reset to factory values");
        }

        /// <summary>
        /// Restarts: silent (its address gone: no ping, no HTTP, no UDP) for RebootSeconds, then back with what
        /// <paramref name="whileDown"/> changed and its network settings applied.
        /// </summary>
        public void Reboot(string reason, Action whileDown = null)
        {
            int life;
            lock (_lock)
            {
                if (!Online) return;
                Online = false;
                _http.Stop();
                _http = null;
                life = _life;
            }
            Lab.Address(this, false);
            Note("restart: " + reason);
            Task.Factory.StartNew(() =>
            {
                if (RebootSeconds < 0) return;
                Thread.Sleep(RebootSeconds * 1000);
                lock (_lock)
                {
                    if (life != _life) return;
                }
                if (whileDown != null) whileDown();
                ApplyNetwork();
                try
                {
                    Start();
                }
                catch (Exception ex)
                {
                    Note("cannot come back at " + Ip + ":" + HttpPort + ": " + ex.Message);
                }
            }, TaskCreationOptions.LongRunning);
        }

        public override string ToString()
        {
            return string.Format("{0} {1}:{2} platform {3} ({4}, {5} ch) mac {6} serial {7} model {8} firmware {9}",
                Family, Ip, HttpPort, Platform.Code, Platform.Name, Channels, Mac, Serial, Model, Firmware);
        }

        internal void Start()
        {
            lock (_lock)
            {
                if (Online) return;
                Lab.Address(this, true);
                var http = new HttpServer(this);
                http.Start(Ip, HttpPort);
                _http = http;
                Online = true;
            }
            Note(string.Format("up at {0}:{1}, firmware {2}", Ip, HttpPort, Firmware));
        }

        internal void Stop()
        {
            bool online;
            lock (_lock)
            {
                _life++;
                online = Online;
                Online = false;
                if (_http != null) _http.Stop();
                _http = null;
            }
            if (online) Lab.Address(this, false);
        }

        /// <summary>An IP change from the UDP packet (wanType 1 = DHCP, 2 = static).</summary>
        internal void ChangeAddress(int wanType, string ip, string mask, string gateway)
        {
            if (wanType == 2)
            {
                if (!Set("WAN_IP", ip))
                {
                    Note("ip change refused: bad address " + ip);
                    return;
                }
                Set("WAN_NETMASK", mask);
                Set("WAN_GATEWAY", gateway);
            }
            else if (wanType != 1)
            {
                return;
            }
            Set("WAN_TYPE", wanType.ToString());
            Note(wanType == 2 ? "ip change: static " + ip : "ip change: DHCP");
            Reboot("network settings changed");
        }

        /// <summary>
        /// Checks an upload of <paramref name="cmd"/> (FIRMWARE, FIRMWARE_ALL, ISP_IMAGE,
        /// BOOTLOADER_FIRMWARE) by its file name; null when taken (<paramref name="apply"/> sets the
        /// new version), else the error line.
        /// </summary>
        internal string CheckUpgrade(string cmd, string file, out Action apply)
        {
            apply = null;
            var name = BaseName(file);
            switch (cmd)
            {
                case "FIRMWARE":
                case "FIRMWARE_ALL":
                    var key = Firmware.Substring(0, 7) + "-V";
                    var i = name.IndexOf(key, StringComparison.Ordinal);
                    if (i == -1) return string.Format("ERROR: {0} is no firmware of {1}\n", name, key);
                    var fw = name.Substring(i);
                    if (fw.Length > 32) return string.Format("ERROR: firmware version {0} too long\n", fw);
                    apply = () =>
                    {
                        Firmware = fw;
                        Note("firmware upgraded to " + fw);
                    };
                    return null;
                case "ISP_IMAGE":
                    var j = name.IndexOf("ISP-", StringComparison.Ordinal);
                    var isp = j == -1 ? "" : name.Substring(j).Replace("ISP-F", "ISP-U");
                    if (Isp == null || isp.Length != Isp.Length || !isp.StartsWith(Isp.Substring(0, 11), StringComparison.Ordinal))
                        return string.Format("ERROR: {0} is no ISP image of {1}\n", name, Isp == null ? "this device" : Isp.Substring(0, 11));
                    apply = () =>
                    {
                        Isp = isp;
                        Note("isp image upgraded to " + isp);
                    };
                    return null;
                case "BOOTLOADER_FIRMWARE":
                    var k = name.LastIndexOf("-V", StringComparison.Ordinal);
                    if (k == -1) return string.Format("ERROR: {0} has no bootloader version (-V...)\n", name);
                    var boot = name.Substring(k + 1);
                    apply = () =>
                    {
                        Bootloader = boot;
                        Note("bootloader upgraded to " + boot);
                    };
                    return null;
                default:
                    return string.Format("ERROR: {0} not supported\n", cmd);
            }
        }

        /// <summary>The uploads (update?CMD form) this device takes.</summary>
        internal bool Supports(string cmd)
        {
            switch (cmd)
            {
                case "FIRMWARE":
                case "FIRMWARE_ALL":
                    return true;
                case "ISP_IMAGE":
                    return Isp != null;
                case "BOOTLOADER_FIRMWARE":
                case "CONFIG_SET":
                    return !Platform.Recorder;
                default:
                    return false;
            }
        }

        internal void Note(string text)
        {
            lock (_log)
            {
                _log.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, text));
                if (_log.Count > 500) _log.RemoveAt(0);
            }
            Console.WriteLine("{0} {1}", Ip, text);
        }

        internal string MacByte(int i)
        {
            return int.Parse(Mac.Split(':')[i], NumberStyles.HexNumber).ToString();
        }

        private void ApplyNetwork()
        {
            if (Get("WAN_TYPE") == "2")
            {
                Ip = IPAddress.Parse(Get("WAN_IP"));
                Mask = Get("WAN_NETMASK");
                Gateway = Get("WAN_GATEWAY");
            }
            lock (_lock)
            {
                // what is stored now is what it runs with (a DHCP lease keeps the address here)
                _store.Remove("WAN_IP");
                _store.Remove("WAN_NETMASK");
                _store.Remove("WAN_GATEWAY");
            }
        }

        private static string Key(Names.Entry e, int channel)
        {
            return e.PerChannel ? channel + ":" + e.Name : e.Name;
        }

        private static string BaseName(string file)
        {
            var name = (file ?? "").Split('/', '\\').Last();
            var dot = name.LastIndexOf('.');
            return dot != -1 && name.Substring(dot + 1).Any(char.IsLetter) ? name.Substring(0, dot) : name;
        }

        private static string Bump(string version)
        {
            var m = Regex.Match(version, @"(\d+)(?!.*\d)");
            if (!m.Success) return version;
            var next = (long.Parse(m.Value) + 1).ToString().PadLeft(m.Length, '0');
            return version.Substring(0, m.Index) + next + version.Substring(m.Index + m.Length);
        }
    }
}
