// Stand-in device for IP_Utility's tests and lab runs (not a real device).
using System;
using System.Linq;

namespace Camera
{
    /// <summary>
    /// Platform of a stand-in device: the two hex digits the search packet carries (and that
    /// G.NoAdvInfo / NoBlackBox / WISPPlatform / CANNTISPPlatform test), the SYSTEM_INFO
    /// "Platform" letter (FUNC_DATA.PLATFORM_URL) or recorder name (FUNC_DATA.ENR_PLATFORM), and
    /// what the device can do.
    /// </summary>
    public sealed class Platform
    {
        public static readonly Platform[] All =
        {
            new Platform("00", "X", 1, "A1D-000", null, false, false),
            new Platform("01", "C", 1, "A1D-501", null, false, false),
            new Platform("02", "T", 1, "A1D-502", null, false, true),
            new Platform("03", "K", 1, "A1D-503", null, false, true),
            new Platform("04", "A", 1, "A1D-500", "A1", false, false),
            new Platform("05", "AS", 1, "ASD-500", "AS", true, false),
            new Platform("06", "AB", 1, "ABD-288", "AB2", true, false),
            new Platform("07", "AB2L", 1, "ABD-266", "AB2L", true, false),
            new Platform("08", "V", 4, "A1D-508", null, false, false),
            new Platform("09", "V", 1, "A1D-509", null, false, false),
            new Platform("0A", "V2", 4, "A1D-50A", null, false, false),
            new Platform("0B", "V2", 8, "A1D-50B", null, false, false),
            new Platform("0C", "E", 1, "A1D-50C", null, false, false),
            new Platform("0D", "D", 1, "A1D-50D", null, false, false),
            new Platform("0E", "AH1", 1, "AHD-500", "AH1", true, false),
            new Platform("0F", "W", 1, "A1D-50F", null, false, false),
            new Platform("10", "I", 1, "A1D-510", null, false, false),
            new Platform("30", "ENRG1", 8, "ENR-100", null, false, false),
            new Platform("31", "ENRG2", 16, "ENR-200", null, false, false),
            new Platform("32", "ENRG3", 16, "ENR-300", null, false, false),
            new Platform("33", "ECD", 4, "ECD-100", null, false, false),
            new Platform("34", "MNR", 8, "MNR-100", null, false, false),
            new Platform("35", "BNR", 8, "BNR-100", null, false, false),
            new Platform("36", "ENR", 4, "ENR-360", null, false, false)
        };

        private Platform(string code, string name, int channels, string firmwareKey, string ispTag,
            bool downloadCenter, bool pir)
        {
            Code = code;
            Name = name;
            Channels = channels;
            FirmwareKey = firmwareKey;
            IspTag = ispTag == null ? null : ispTag.PadRight(5, '_');
            DownloadCenter = downloadCenter;
            Pir = pir;
        }

        /// <summary>Two hex digits, as the search packet's platform byte.</summary>
        public string Code { get; }

        /// <summary>SYSTEM_INFO "Platform" value: a letter, or the recorder's name (ENR xml too).</summary>
        public string Name { get; }

        /// <summary>Channels a device of this platform has unless told otherwise.</summary>
        public int Channels { get; }

        /// <summary>First 7 characters of its firmware versions and firmware file names.</summary>
        public string FirmwareKey { get; }

        /// <summary>Tag of its ISP image versions (5 characters), null when it has no ISP image.</summary>
        public string IspTag { get; }

        /// <summary>Its firmware can come from the download center (CHECK_NEW_FIRMWARE).</summary>
        public bool DownloadCenter { get; }

        /// <summary>Motion by a PIR sensor (MD_SRC_CURRENT = MD_SENSOR, PIR_MD_CONFIG).</summary>
        public bool Pir { get; }

        /// <summary>A recorder of the ENR family (codes 30-36).</summary>
        public bool Recorder
        {
            get { return Code[0] == '3'; }
        }

        public static Platform Find(string code)
        {
            return All.FirstOrDefault(p => string.Equals(p.Code, code, StringComparison.OrdinalIgnoreCase));
        }
    }
}
