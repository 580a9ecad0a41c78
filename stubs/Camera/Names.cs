// Stand-in device for IP_Utility's tests and lab runs (not a real device).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Camera
{
    /// <summary>
    /// The values a stand-in device stores, as the program reads and writes them by name
    /// (cgi-bin/{cgi}?...&amp;NAME[=value]), with their defaults. A name that is neither here nor
    /// one of the answers Cgi builds itself is unknown to the device (ERROR:).
    /// </summary>
    internal static class Names
    {
        private static readonly Entry[] All =
        {
            // network: applied when the device restarts, not in the configuration file
            Net("WAN_TYPE", (d, c) => "1", v => v == "1" || v == "2"),
            Net("WAN_IP", (d, c) => d.Ip.ToString(), IsIp),
            Net("WAN_NETMASK", (d, c) => d.Mask, IsIp),
            Net("WAN_GATEWAY", (d, c) => d.Gateway, IsIp),
            Net("DNS_PRIMARY", (d, c) => d.Gateway, IsIp),
            Net("DNS_SECONDARY", (d, c) => "0.0.0.0", IsIp),
            // ports (PORT answers them together)
            Value("system", "PORT_HTTP", false, false, false, (d, c) => d.HttpPort.ToString()),
            Value("system", "PORT_CONTROL", false, true, false, (d, c) => "6001"),
            Value("system", "PORT_VIDEO", false, true, false, (d, c) => "6002"),
            Value("system", "PORT_MULTICAST", false, true, false, (d, c) => "5000"),
            Value("system", "V2_PORT_RTSP", false, true, false, (d, c) => "554"),
            // system settings
            Sys("V2_MULTICAST_IP", (d, c) => "239.255." + d.MacByte(4) + "." + d.MacByte(5), IsIp),
            Sys("V2_AUDIO_ENABLED", (d, c) => "1", v => v == "0" || v == "1"),
            Sys("AUDIO_OUT_VOLUME", (d, c) => "84", IsNumber),
            Sys("AUDIO_IN_SENSITIVITY", (d, c) => "HIGH"),
            Sys("DATE_CONFIG", (d, c) => "2,10.77.0.1,3600,+00"),
            Sys("DAYLIGHT_SAVING_CONFIG", (d, c) => "0,1,3,1,02:00,7,1,10,1,03:00,7"),
            // capabilities
            Value("system", "VIDEO_RESOLUTION_CAP", false, false, false,
                (d, c) => "N1920x1080,N1280x720,N720x480,N640x480,N352x240,N320x240,N176x112"),
            Value("system", "VIDEO_FPS_CAP", false, false, false,
                (d, c) => "1,2,3,5,10,15,20,25,30;1,2,3,5,10,15,20,25,30;1,2,3,5,10,15"),
            Value("system", "ISP_GENERATION", false, false, false, (d, c) => d.Isp == null ? "NONE" : "C"),
            // per channel / video stream (CHANNEL=n)
            Enc("VIDEO_CAMERA_NAME", (d, c) => (d.Platform.Recorder ? "NVR-" : "CAM-") + d.Serial + (c == 1 ? "" : "-" + c)),
            Enc("VIDEO_ENCODER", (d, c) => c < 3 ? "H264" : "MJPEG"),
            Enc("VIDEO_RESOLUTION", (d, c) => c == 1 ? "N1920x1080" : c == 2 ? "N1280x720" : "N640x480"),
            Enc("VIDEO_FPS_NUM", (d, c) => c < 3 ? "30" : "15", IsNumber),
            Enc("VIDEO_MAX_BITRATE", (d, c) => c == 1 ? "6M" : "2M"),
            Enc("VIDEO_BITRATE", (d, c) => "2M"),
            Enc("VIDEO_H264_QUALITY", (d, c) => "HIGH"),
            Enc("VIDEO_MPEG4_QUALITY", (d, c) => "HIGH"),
            Enc("VIDEO_MJPEG_QUALITY", (d, c) => "HIGH"),
            Enc("VIDEO_GOP_LENGTH", (d, c) => "1", IsNumber),
            // the three motion windows MOTION_CONFIG answers and sets: n,state,sx,sy,ex,ey,sen,time,thd
            Enc("MOTION_CONFIG#1", (d, c) => "1,0,0,0,1919,1079,5,10,1"),
            Enc("MOTION_CONFIG#2", (d, c) => "2,0,0,0,1919,1079,5,10,1"),
            Enc("MOTION_CONFIG#3", (d, c) => "3,0,0,0,1919,1079,5,10,1"),
            Enc("PIR_MD_CONFIG", (d, c) => "0,5,10", null, d => d.Platform.Pir)
        };

        /// <summary>The entry of a name whatever its cgi, null when unknown.</summary>
        public static Entry Get(string name)
        {
            return All.FirstOrDefault(e => e.Name == name);
        }

        /// <summary>The entry the device answers for cgi?NAME, null when it does not know it.</summary>
        public static Entry Find(string cgi, string name, Device d)
        {
            return All.FirstOrDefault(e => e.Cgi == cgi && e.Name == name && (e.Only == null || e.Only(d)));
        }

        /// <summary>The entries a configuration file (CONFIG_GET) holds.</summary>
        public static IEnumerable<Entry> Config(Device d)
        {
            return All.Where(e => e.Config && (e.Only == null || e.Only(d)));
        }

        private static Entry Net(string name, Func<Device, int, string> def, Func<string, bool> valid)
        {
            return new Entry("system", name, false, true, false, def, valid, null);
        }

        private static Entry Sys(string name, Func<Device, int, string> def, Func<string, bool> valid = null)
        {
            return new Entry("system", name, false, true, true, def, valid, null);
        }

        private static Entry Enc(string name, Func<Device, int, string> def, Func<string, bool> valid = null,
            Func<Device, bool> only = null)
        {
            return new Entry("encoder", name, true, true, true, def, valid, only);
        }

        private static Entry Value(string cgi, string name, bool perChannel, bool writable, bool config,
            Func<Device, int, string> def)
        {
            return new Entry(cgi, name, perChannel, writable, config, def, null, null);
        }

        private static bool IsIp(string v)
        {
            IPAddress ip;
            return v.Split('.').Length == 4 && IPAddress.TryParse(v, out ip);
        }

        private static bool IsNumber(string v)
        {
            int n;
            return int.TryParse(v, out n) && n >= 0;
        }

        internal sealed class Entry
        {
            public Entry(string cgi, string name, bool perChannel, bool writable, bool config,
                Func<Device, int, string> def, Func<string, bool> valid, Func<Device, bool> only)
            {
                Cgi = cgi;
                Name = name;
                PerChannel = perChannel;
                Writable = writable;
                Config = config;
                Default = def;
                Valid = valid;
                Only = only;
            }

            public string Cgi { get; }
            public string Name { get; }
            public bool PerChannel { get; }
            public bool Writable { get; }
            public bool Config { get; }
            public Func<Device, int, string> Default { get; }
            public Func<string, bool> Valid { get; }
            public Func<Device, bool> Only { get; }

            /// <summary>The name as the program sends it (MOTION_CONFIG#2 is MOTION_CONFIG).</summary>
            public string Shown
            {
                get { return Name.Split('#')[0]; }
            }
        }
    }
}
