/*
 * Converts device replies into typed data and converts between strings, hex text, byte arrays and
 * marshaled structures. Text replies in URL_RESULT.RESULT are split on newlines and scanned line
 * by line for known keys, so key order and unknown lines do not matter. ENR XML is parsed with
 * XElement. Platform detection tries an explicit platform name first (PLATFORM_URL, ENR_PLATFORM)
 * and falls back to FW2PLATFORM, which matches a firmware prefix against StringValue attributes
 * read through GET_STRING. The remaining helpers cover UDP search and IP-change packets, video
 * capability selection, subnet arithmetic and keyed access to a shared ConcurrentDictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using System.Globalization;

using System.Linq;
using System.Linq.Expressions;

using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using System.Threading.Tasks;
using System.Xml.Linq;
using System.IO;

namespace EVVADEX.FUNC
{
    using System.Net;

    /// <summary>
    /// Stateless extension methods; every member is static and reads only its arguments, except the
    /// CD_ helpers, which act on the dictionary passed in.
    /// </summary>
    public static class FUNC_DATA
    {

        /// <summary>
        /// Enum ToString gives the member name for a defined value, so callers get text such as the
        /// status name rather than its number.
        /// </summary>
        public static string GET_STATUS(this URL_RESULT r)
        {
            return r.STATUS.ToString();
        }

        /// <summary>
        /// With no '=', the whole reply minus newlines is returned; otherwise only the text between
        /// the first and second '=' is kept, e.g. "a=5\n" gives "5" and "a=b=c" gives "b".
        /// </summary>
        public static string GET_VALUE(this URL_RESULT r)
        {
            return r.RESULT.IndexOf("=", StringComparison.Ordinal) == -1 ? r.RESULT.Replace("\n", "").Trim() : r.RESULT.Split('=').ElementAt(1).Replace("\n", "").Trim();
        }

        /// <summary>
        /// Builds a SYSTEM_INFO from a "Key = value" listing, one pair per line; keys are matched
        /// as case-sensitive ordinal substrings that include the " =" suffix.
        /// </summary>
        public static SYSTEM_INFO SYSTEM_INFO(this URL_RESULT r)
        {
            var result = new SYSTEM_INFO();
            // A null reply, or one without any newline (a single-line reply), yields a default
            // SYSTEM_INFO with no field set.
            if (r.RESULT == null || r.RESULT.IndexOf('\n') == -1) return result;
            var infos = r.RESULT.Split(new[] { "\n" }, StringSplitOptions.None);
            // Every line is tested against every key with independent ifs, so one line that
            // contains two key patterns sets both fields, and a key that appears twice keeps its
            // last value.
            foreach (var info in infos)
            {
                // ElementAt(1) takes the text between the first and second '='; a value containing
                // '=' is cut at that character.
                if (info.IndexOf("Firmware Version =", StringComparison.Ordinal) != -1) result.FIRMWARE_VERSION = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("MAC Address =", StringComparison.Ordinal) != -1) result.MAC_ADDRESS = info.Split('=').ElementAt(1).Trim().ToUpper();
                // "NB Production ID =" contains "Production ID =", so that line is excluded here
                // to keep it out of PRODUCTION_ID; the next line stores it separately.
                if (info.IndexOf("Production ID =", StringComparison.Ordinal) != -1 && info.IndexOf("NB Production ID =", StringComparison.Ordinal) == -1) result.PRODUCTION_ID = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("NB Production ID =", StringComparison.Ordinal) != -1) result.NB_PRODUCTION_ID = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Model Number =", StringComparison.Ordinal) != -1) result.MODEL_NUMBER = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Factory Default Type =", StringComparison.Ordinal) != -1) result.FACTORY_DEFAULT_TYPE = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Company Name =", StringComparison.Ordinal) != -1) result.COMPANY_NAME = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("WEB Site =", StringComparison.Ordinal) != -1) result.WEB_SITE = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Build Revision =", StringComparison.Ordinal) != -1) result.BUILD_REVISION = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Sensor Board =", StringComparison.Ordinal) != -1) result.SENSOR_BOARD = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Video Decoder =", StringComparison.Ordinal) != -1) result.VIDEO_DECODER = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Video Processor =", StringComparison.Ordinal) != -1) result.VIDEO_PROCESSOR = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Video Encoder =", StringComparison.Ordinal) != -1) result.VIDEO_ENCODER = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("PTZ_IMAGE =", StringComparison.Ordinal) != -1) result.PTZ_IMAGE = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("PT_ENABLE =", StringComparison.Ordinal) != -1) result.PT_ENABLE = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("NETWORK PORTS =", StringComparison.Ordinal) != -1) result.NETWORK_PORTS = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("NETWORK_MODE =", StringComparison.Ordinal) != -1) result.NETWORK_MODE = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Unit Type =", StringComparison.Ordinal) != -1) result.UNIT_TYPE = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("DI =", StringComparison.Ordinal) != -1) result.DI = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("DO =", StringComparison.Ordinal) != -1) result.DO = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Serial Port =", StringComparison.Ordinal) != -1) result.SERIAL_PORT = info.Split('=').ElementAt(1).Trim();
                // PLATFORM_URL receives whatever FIRMWARE_VERSION holds when the Platform line is
                // reached, so the firmware fallback only sees the version if its line came
                // earlier. The channel is left at its default "1".
                if (info.IndexOf("Platform =", StringComparison.Ordinal) != -1) result.PLATFORM = info.Split('=').ElementAt(1).Trim().PLATFORM_URL(result.FIRMWARE_VERSION);
                if (info.IndexOf("ISP_GENERATION =", StringComparison.Ordinal) != -1) result.ISP_GENERATION = info.Split('=').ElementAt(1).Trim();
                // "Channels =" and "Channel =" both write CHANNEL, so whichever line appears later
                // in the reply wins.
                if (info.IndexOf("Channels =", StringComparison.Ordinal) != -1) result.CHANNEL = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Channel =", StringComparison.Ordinal) != -1) result.CHANNEL = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Audio =", StringComparison.Ordinal) != -1) result.AUDIO = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Audio Type =", StringComparison.Ordinal) != -1) result.AUDIO_TYPE = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("AUDIO_CAP =", StringComparison.Ordinal) != -1) result.AUDIO_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("AUDIO_MIC_OPTIONS =", StringComparison.Ordinal) != -1) result.AUDIO_MIC_OPTIONS = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("AUDIO_IN_LEVEL_OPTION =", StringComparison.Ordinal) != -1) result.AUDIO_IN_LEVEL_OPTION = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Motions =", StringComparison.Ordinal) != -1) result.MOTIONS = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("ZOOM_CAP =", StringComparison.Ordinal) != -1) result.ZOOM_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("ZOOM_LENS =", StringComparison.Ordinal) != -1) result.ZOOM_LENS = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("VIDEO_RESOLUTION_CAP =", StringComparison.Ordinal) != -1) result.VIDEO_RESOLUTION_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("VIDEO2_RESOLUTION_CAP =", StringComparison.Ordinal) != -1) result.VIDEO2_RESOLUTION_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("VIDEO3_RESOLUTION_CAP =", StringComparison.Ordinal) != -1) result.VIDEO3_RESOLUTION_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("VIDEO_FPS_CAP =", StringComparison.Ordinal) != -1) result.VIDEO_FPS_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("VIDEO_BITRATE_CAP =", StringComparison.Ordinal) != -1) result.VIDEO_BITRATE_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("STREAMING_METHOD_CAP =", StringComparison.Ordinal) != -1) result.STREAMING_METHOD_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("ENCODER_CAP =", StringComparison.Ordinal) != -1) result.ENCODER_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("VIDEO_RESOLUTION_CURRENT =", StringComparison.Ordinal) != -1) result.VIDEO_RESOLUTION_CURRENT = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("VIDEO_FPS_CURRENT =", StringComparison.Ordinal) != -1) result.VIDEO_FPS_CURRENT = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("VIDEO_BITRATE_CURRENT =", StringComparison.Ordinal) != -1) result.VIDEO_BITRATE_CURRENT = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("STREAMING_METHOD_CURRENT =", StringComparison.Ordinal) != -1) result.STREAMING_METHOD_CURRENT = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("ENCODER_CURRENT =", StringComparison.Ordinal) != -1) result.ENCODER_CURRENT = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("PROTOCOL =", StringComparison.Ordinal) != -1) result.PROTOCOL = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("STREAMING MODE =", StringComparison.Ordinal) != -1) result.STREAMING_MODE = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("STREAMING_MODE_CAP =", StringComparison.Ordinal) != -1) result.STREAMING_METHOD_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("MAX_VIDEO_STREAMS =", StringComparison.Ordinal) != -1) result.MAX_VIDEO_STREAMS = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("HIGH_FRAME_MODE_CAP =", StringComparison.Ordinal) != -1) result.HIGH_FRAME_MODE_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("Storage =", StringComparison.Ordinal) != -1) result.STORAGE = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("DN Control =", StringComparison.Ordinal) != -1) result.DN_CONTROL = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("DN Element =", StringComparison.Ordinal) != -1) result.DN_ELEMENT = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("MD_CAP =", StringComparison.Ordinal) != -1) result.MD_CAP = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("MD_SRC_CURRENT =", StringComparison.Ordinal) != -1) result.MD_SRC_CURRENT = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("PRIVACY_MASK_TYPE =", StringComparison.Ordinal) != -1) result.MD_PRIVACY_MASK_TYPE = info.Split('=').ElementAt(1).Trim();
            }
            return result;
        }

        /// <summary>
        /// Scans a boot log for component versions and presence messages; fields whose line is
        /// missing keep their defaults.
        /// </summary>
        public static SYSTEM_LOG SYSTEM_LOG(this URL_RESULT r)
        {
            var result = new SYSTEM_LOG();
            if (r.RESULT == null || r.RESULT.IndexOf('\n') == -1) return result;
            var infos = r.RESULT.Split(new[] { "\n" }, StringSplitOptions.None);
            foreach (var info in infos)
            {
                // SRIGHT(length - indexOf("ISP-")) keeps the tail starting at "ISP-", e.g. "ISP
                // Firmware Version: ISP-F1" gives "ISP-U1" after the replace and upper-casing. If
                // "ISP-" is absent, IndexOf is -1, the length exceeds the string, and the whole
                // line is kept.
                if (info.IndexOf("ISP Firmware Version", StringComparison.Ordinal) != -1) result.ISP_FIRMWARE = info.SRIGHT(info.Length - info.IndexOf("ISP-", StringComparison.Ordinal)).Replace("ISP-F", "ISP-U").Trim().ToUpper();
                if (info.IndexOf("Bootloader Version ", StringComparison.Ordinal) != -1) result.BOOTLOADER = info.Replace("Bootloader Version ", "").Trim().ToUpper();
                if (info.IndexOf("Devcap Version ", StringComparison.Ordinal) != -1) result.DEVCAP = info.Replace("Devcap Version ", "").Trim().ToUpper();
                // Either of two message forms sets RTC; nothing in this method sets a flag back to
                // false.
                if (info.IndexOf("Found RTC", StringComparison.Ordinal) != -1) result.RTC = true;
                if (info.IndexOf("RTC: Found", StringComparison.Ordinal) != -1) result.RTC = true;
                if (info.IndexOf("Storage Media: Test OK", StringComparison.Ordinal) != -1) result.SD_CARD = true;
                if (info.IndexOf("G-Sensor: Found", StringComparison.Ordinal) != -1) result.G_SENSOR = true;
                if (info.IndexOf("Light Sensor: Found", StringComparison.Ordinal) != -1) result.LIGHT_SENSOR = true;
            }
            // Runs after the first pass so ISP_FIRMWARE is known even when its line appears after
            // the bootloader line; the first "Bootloader Version V" line overwrites the plain
            // BOOTLOADER from the first pass and the loop stops there.
            foreach (var info in infos)
            {
                if (info.IndexOf("Bootloader Version V", StringComparison.Ordinal) == -1) continue;
                // An ISP string containing "-9203" selects "502", anything else (including no ISP
                // line) "503"; e.g. "Bootloader Version V1.2" with such an ISP gives
                // "BOOTLOADER-502-V1.2".
                var part = result.ISP_FIRMWARE != null && result.ISP_FIRMWARE.IndexOf("-9203", StringComparison.Ordinal) != -1 ? "502" : "503";
                result.BOOTLOADER = string.Format("BOOTLOADER-{0}-V{1}", part, info.Replace("Bootloader Version V", "").Trim()).ToUpper();
                break;
            }
            return result;
        }

        /// <summary>
        /// Parses an ENR XML reply into ENR_INFO; missing child elements become empty strings
        /// through ElementValueNull.
        /// </summary>
        public static ENR_INFO ENR_INFO(this ENR r)
        {
            var result = new ENR_INFO();
            // Same acceptance test as CK_ENR_DATA: a reply containing the SDK's SCAN_REQ text, or
            // missing either ENR tag, returns an empty ENR_INFO instead of being parsed.
            if (r.XML.IndexOf(r.SDK.SCAN_REQ, StringComparison.Ordinal) != -1 || r.XML.IndexOf("<ENR>", StringComparison.Ordinal) == -1 || r.XML.IndexOf("</ENR>", StringComparison.Ordinal) == -1) return result;
            // Collapsing ">>" to ">" is the same rewrite MODIFY_ENR_DATA applies; XElement.Parse
            // still throws on XML that remains malformed.
            var enr = XElement.Parse(r.XML.Replace(">>", ">"));
            var firmware = enr.Element("Firmware").ElementValueNull();
            result.Manufacture = enr.Element("Manufacture").ElementValueNull();
            result.Model = enr.Element("Model").ElementValueNull();
            // Firmware is read first because ENR_PLATFORM falls back to it when the Platform text
            // is not one of the known names.
            result.Platform = enr.Element("Platform").ElementValueNull().ENR_PLATFORM(firmware);
            result.MAC = enr.Element("MAC").ElementValueNull();
            result.IP = enr.Element("IP").ElementValueNull();
            result.SysName = enr.Element("SysName").ElementValueNull();
            result.Firmware = firmware;
            result.Upgradable = enr.Element("Upgradable").ElementValueNull();
            result.Serial = enr.Element("Serial").ElementValueNull();
            result.HttpPort = enr.Element("HttpPort").ElementValueNull();
            return result;
        }

        /// <summary>
        /// Reads "NAME=number" lines into PORT_INFO; there are no spaces around '=' here, unlike
        /// SYSTEM_INFO.
        /// </summary>
        public static PORT_INFO PORT_INFO(this URL_RESULT r)
        {
            var result = new PORT_INFO();
            if (r.RESULT == null || r.RESULT.IndexOf('\n') == -1) return result;
            var cmds = r.RESULT.Split(new[] { "\n" }, StringSplitOptions.None);
            foreach (var cmd in cmds)
            {
                // The key is removed and the rest parsed; int.TryParse accepts surrounding
                // whitespace such as a trailing '\r', and a failed parse stores 0 in the field.
                if (cmd.IndexOf("PORT_HTTP=", StringComparison.Ordinal) != -1) int.TryParse(cmd.Replace("PORT_HTTP=", ""), out result.PORT_HTTP);
                if (cmd.IndexOf("PORT_SEARCH_1=", StringComparison.Ordinal) != -1) int.TryParse(cmd.Replace("PORT_SEARCH_1=", ""), out result.PORT_SEARCH_1);
                if (cmd.IndexOf("PORT_SEARCH_2=", StringComparison.Ordinal) != -1) int.TryParse(cmd.Replace("PORT_SEARCH_2=", ""), out result.PORT_SEARCH_2);
                if (cmd.IndexOf("PORT_REGISTER=", StringComparison.Ordinal) != -1) int.TryParse(cmd.Replace("PORT_REGISTER=", ""), out result.PORT_REGISTER);
                if (cmd.IndexOf("PORT_CONTROL=", StringComparison.Ordinal) != -1) int.TryParse(cmd.Replace("PORT_CONTROL=", ""), out result.PORT_CONTROL);
                if (cmd.IndexOf("PORT_VIDEO=", StringComparison.Ordinal) != -1) int.TryParse(cmd.Replace("PORT_VIDEO=", ""), out result.PORT_VIDEO);
                if (cmd.IndexOf("PORT_MULTICAST=", StringComparison.Ordinal) != -1) int.TryParse(cmd.Replace("PORT_MULTICAST=", ""), out result.PORT_MULTICAST);
                if (cmd.IndexOf("V2_PORT_RTSP=", StringComparison.Ordinal) != -1) int.TryParse(cmd.Replace("V2_PORT_RTSP=", ""), out result.V2_PORT_RTSP);
                if (cmd.IndexOf("PORT_HTTPS=", StringComparison.Ordinal) != -1) int.TryParse(cmd.Replace("PORT_HTTPS=", ""), out result.PORT_HTTPS);
            }
            return result;
        }

        /// <summary>
        /// Parses the automatic firmware check reply; fields whose keys are absent keep their
        /// defaults.
        /// </summary>
        public static AUTO_FIRMWARE AUTO_FIRMWARE_INFO(this URL_RESULT r)
        {
            var result = new AUTO_FIRMWARE();
            if (r.RESULT == null || r.RESULT.IndexOf('\n') == -1) return result;
            var infos = r.RESULT.Split(new[] { "\n" }, StringSplitOptions.None);
            foreach (var info in infos)
            {
                if (info.IndexOf("STATUS=", StringComparison.Ordinal) != -1) result.STATUS = info.Split('=').ElementAt(1).Trim();
                // A non-numeric count leaves NEW_FIRMWARE_COUNT at 0 because TryParse writes 0 on
                // failure.
                if (info.IndexOf("NEW_FIRMWARE_COUNT=", StringComparison.Ordinal) != -1) int.TryParse(info.Split('=').ElementAt(1).Trim(), out result.NEW_FIRMWARE_COUNT);
                // Only the text up to the next '=' is stored, so a HREF value carrying its own '='
                // is cut there.
                if (info.IndexOf("HREF=", StringComparison.Ordinal) != -1) result.HREF = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("FIRMWARE_INFO_1=", StringComparison.Ordinal) != -1) result.FIRMWARE_INFO_1 = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("FIRMWARE_INFO_2=", StringComparison.Ordinal) != -1) result.FIRMWARE_INFO_2 = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("FIRMWARE_INFO_3=", StringComparison.Ordinal) != -1) result.FIRMWARE_INFO_3 = info.Split('=').ElementAt(1).Trim();
                if (info.IndexOf("FIRMWARE_INFO_4=", StringComparison.Ordinal) != -1) result.FIRMWARE_INFO_4 = info.Split('=').ElementAt(1).Trim();
            }
            return result;
        }

        /// <summary>
        /// Maps a URL_PLATFORM member name to a PLATFORM. Some names map directly, V and V2 depend
        /// on channel, and the rest defer to the firmware string.
        /// </summary>
        public static PLATFORM PLATFORM_URL(this string platform, string fw, string channel = "1")
        {
            try
            {
                // Enum.Parse is case-sensitive; a null, empty or unknown name throws and is
                // handled by the catch, which uses the firmware instead. A numeric string parses
                // even if undefined and falls to the default branch.
                var pf = (URL_PLATFORM)Enum.Parse(typeof(URL_PLATFORM), platform);
                switch (pf)
                {
                    case URL_PLATFORM.W:
                        return PLATFORM.W;
                    case URL_PLATFORM.A:
                        return PLATFORM.A;
                    case URL_PLATFORM.T:
                        return PLATFORM.T;
                    case URL_PLATFORM.K:
                        return PLATFORM.K;
                    case URL_PLATFORM.V:
                        // Only channel "1" gives V2; "2" or an empty channel gives V1. With the
                        // default argument, "V" resolves to V2.
                        return channel == string.Empty || !channel.Equals("1") ? PLATFORM.V1 : PLATFORM.V2;
                    case URL_PLATFORM.V2:
                        // Only channel "8" gives V2A; every other channel, including the default
                        // "1", gives V2P.
                        return channel == string.Empty || !channel.Equals("8") ? PLATFORM.V2P : PLATFORM.V2A;
                    case URL_PLATFORM.AS:
                        return PLATFORM.AS;
                    case URL_PLATFORM.AB:
                        return PLATFORM.AB_S288;
                    case URL_PLATFORM.AB2L:
                        return PLATFORM.AB_S266;
                    case URL_PLATFORM.AH1:
                        return PLATFORM.AH1;
                    case URL_PLATFORM.C:
                        return PLATFORM.C;
                    // These names carry no fixed platform, so the firmware prefix decides, exactly
                    // as in the default branch and the catch.
                    case URL_PLATFORM.E:
                        return fw.FW2PLATFORM();
                    case URL_PLATFORM.D:
                        return fw.FW2PLATFORM();
                    case URL_PLATFORM.B:
                        return fw.FW2PLATFORM();
                    case URL_PLATFORM.I:
                        return fw.FW2PLATFORM();
                    default:
                        return fw.FW2PLATFORM();
                }
            }
            catch
            {
                return fw.FW2PLATFORM();
            }
        }

        /// <summary>
        /// Returns the first match in a fixed order, so order matters: "A1_" wins over everything,
        /// and "C_" must precede the bare "C" test, which catches any remaining string containing
        /// 'C' before the later checks run.
        /// </summary>
        public static PLATFORM PLATFORM_BY_ISP(this string isp)
        {
            if (isp.IndexOf("A1_", StringComparison.Ordinal) != -1) return PLATFORM.A1;
            if (isp.IndexOf("C_", StringComparison.Ordinal) != -1) return PLATFORM.C;
            if (isp.IndexOf("C", StringComparison.Ordinal) != -1) return PLATFORM.A1;
            if (isp.IndexOf("AS", StringComparison.Ordinal) != -1) return PLATFORM.AS;
            if (isp.IndexOf("AB2_", StringComparison.Ordinal) != -1) return PLATFORM.AB_S288;
            if (isp.IndexOf("AB2L_", StringComparison.Ordinal) != -1) return PLATFORM.AB_S266;
            return isp.IndexOf("AH1", StringComparison.Ordinal) != -1 ? PLATFORM.AH1 : PLATFORM.UNKNOW;
        }

        /// <summary>
        /// Compares the first seven characters of the firmware string (or all of it if shorter)
        /// with the StringValue of each FW_RULE member; no match gives UNKNOW.
        /// </summary>
        public static PLATFORM FW2PLATFORM(this string fw)
        {
            var part = fw.Length < 7 ? fw : fw.Substring(0, 7);
            if (part == FW_RULE.A1.GET_STRING()) return PLATFORM.A1;
            if (part == FW_RULE.AS.GET_STRING()) return PLATFORM.AS;
            if (part == FW_RULE.AB288.GET_STRING()) return PLATFORM.AB_S288;
            if (part == FW_RULE.AB266.GET_STRING()) return PLATFORM.AB_S266;
            if (part == FW_RULE.AH1.GET_STRING()) return PLATFORM.AH1;
            if (part == FW_RULE.ENRG1.GET_STRING()) return PLATFORM.ENR_G1;
            if (part == FW_RULE.ENRG2.GET_STRING()) return PLATFORM.ENR_G2;
            return part == FW_RULE.ENRG3.GET_STRING() ? PLATFORM.ENR_G3 : PLATFORM.UNKNOW;
        }

        /// <summary>
        /// Exact, case-sensitive names from the ENR XML Platform element; anything else defers to
        /// the firmware prefix.
        /// </summary>
        public static PLATFORM ENR_PLATFORM(this string platform, string fw)
        {
            switch (platform)
            {
                case "ENRG1":
                    return PLATFORM.ENR_G1;
                case "ENRG2":
                    return PLATFORM.ENR_G2;
                case "ENRG3":
                    return PLATFORM.ENR_G3;
                case "ECD":
                    return PLATFORM.ECD;
                case "MNR":
                    return PLATFORM.MNR;
                case "BNR":
                    return PLATFORM.BNR;
                default:
                    return fw.FW2PLATFORM();
            }
        }

        /// <summary>
        /// Reads the StringValueAttribute on the enum member through reflection, using the member's
        /// name to find its field.
        /// </summary>
        public static string GET_STRING(this Enum value)
        {
            Type type = value.GetType();
            FieldInfo fieldInfo = type.GetField(value.ToString());
            StringValueAttribute[] valueAttributes = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];
            // A member without the attribute yields null, which then never equals a firmware
            // prefix in FW2PLATFORM.
            return valueAttributes != null && valueAttributes.Length > 0 ? valueAttributes[0].StringValue : null;
        }

        /// <summary>
        /// Returns the last iLength characters, e.g. ("abcdef", 2) gives "ef"; a length beyond the
        /// string returns it whole, and an empty or whitespace-only source returns an empty string.
        /// </summary>
        public static string SRIGHT(this string sSource, int iLength)
        {
            return (sSource.Trim().Length > 0) ? sSource.Substring((iLength > sSource.Length) ? 0 : (sSource.Length - iLength)) : string.Empty;
        }

        /// <summary>
        /// A missing element reads as an empty string instead of null, so parsers can chain calls
        /// without null checks.
        /// </summary>
        public static string ElementValueNull(this XElement element)
        {
            return element != null ? element.Value : string.Empty;
        }

        /// <summary>
        /// Defaults to the "VALUE" attribute; a missing element or attribute gives an empty string,
        /// and present values are trimmed.
        /// </summary>
        public static string AttributeValueNull(this XElement element, string attributeName = "VALUE")
        {
            if (element == null) return string.Empty;
            XAttribute attr = element.Attribute(attributeName);
            return attr == null ? string.Empty : attr.Value.Trim();
        }

        /// <summary>
        /// Splits an interleaved hex value into DO and DI nibbles and returns each as a
        /// 16-character binary string.
        /// </summary>
        public static DIO_STATUS DIO_STATUS(this URL_RESULT r)
        {
            // GET_VALUE strips the key and newlines first; the "0x" prefix is removed so only hex
            // digits remain.
            var status = r.GET_VALUE().Replace("0x", "");
            var diDigits = string.Empty;
            var doDigits = string.Empty;
            var i = 0;
            while (i < status.Length)
            {
                var part = status.Substring(i, 1);
                // Even positions go to DO and odd ones to DI: "0x1A2B" gives DO digits "12" and DI
                // digits "AB".
                if (i % 2 == 0)
                    doDigits += part;
                else
                    diDigits += part;
                ++i;
            }
            // Continuing the example, DO 0x12 = 18 becomes "0000000000010010" and DI 0xAB = 171
            // becomes "0000000010101011"; results wider than 16 bits are not cut.
            return new DIO_STATUS
                   {
                       DI = Convert.ToString(Convert.ToInt32(diDigits.Trim(), 16), 2).PadLeft(16, '0'),
                       DO = Convert.ToString(Convert.ToInt32(doDigits.Trim(), 16), 2).PadLeft(16, '0')
                   };
        }

        /// <summary>
        /// Bit positions count from 1 at the rightmost character, so for "0000000000010010" bit 2
        /// is true and bit 1 is false; a position past the length returns false.
        /// </summary>
        public static bool IS_BIT_HI_LEVEL(this string str, int bit)
        {
            if (bit > str.Length) return false;
            var part = str.Substring(str.Length - bit, 1);
            return part == "1";
        }

        /// <summary>
        /// Insert-or-replace. The lock on the dictionary instance serialises this with CD_FIND and
        /// CD_GET, which lock the same object.
        /// </summary>
        public static void CD_STORE(this ConcurrentDictionary<string, object> store, string key, object value)
        {
            lock (store)
            {
                // TryAdd succeeds only for a new key; an existing key falls through to the update
                // path.
                var result = store.TryAdd(key, value);
                if (result) return;
                object temp;
                // TryUpdate replaces the value only if it still equals the one just read, which
                // holds while the lock blocks the other locking helpers.
                store.TryGetValue(key, out temp);
                store.TryUpdate(key, value, temp);
            }
        }

        /// <summary>
        /// Removes the key if present; a missing key is ignored.
        /// </summary>
        public static void CD_KILL(this ConcurrentDictionary<string, object> store, string key)
        {
            object temp;
            store.TryRemove(key, out temp);
        }

        /// <summary>
        /// Scans every entry with an ordinal key comparison rather than doing a hash lookup, so
        /// cost grows with the number of entries.
        /// </summary>
        public static bool CD_FIND(this ConcurrentDictionary<string, object> store, string key)
        {
            lock (store)
            {
                return store.Any(x => string.Equals(x.Key, key, StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// Returns the stored value, or null when the key is absent, so a stored null and a missing
        /// key look the same to callers.
        /// </summary>
        public static object CD_GET(this ConcurrentDictionary<string, object> store, string key)
        {
            lock (store)
            {
                object value;
                var result = store.TryGetValue(key, out value);
                return result ? value : null;
            }
        }

        /// <summary>
        /// ASCII encoding turns characters outside ASCII into '?' before Base64; IP_CHG_PATTERN
        /// uses this for the "user:password" challenge.
        /// </summary>
        public static string EncodeTo64(this string toEncode)
        {
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(toEncode));
        }

        /// <summary>
        /// Bytes to hex digits (B2S), then hex pairs back to characters (H2S), so zero bytes after
        /// the first are dropped from the text.
        /// </summary>
        public static string BHS(this byte[] data) //byte[] to String 
        {
            return data.B2S().H2S();
        }

        /// <summary>
        /// Takes the first 17 characters, the length of six two-digit groups with five separators,
        /// and upper-cases them; shorter text makes Substring throw.
        /// </summary>
        public static string SearchMac(this byte[] data) //byte[] to mac 
        {
            return data.B2S().H2S().Substring(0, 17).ToUpper();
        }

        /// <summary>
        /// Example: {0x01, 0x00} becomes "01-00", then "01" after B2S drops the zero byte, then 1.
        /// </summary>
        public static int BHI(this byte[] data) //byte[] to Int in Hex 
        {
            return data.B2S().H2I();
        }

        /// <summary>
        /// ASCII bytes with no terminator; fixed-size fields get their padding from MACOPY leaving
        /// the rest of the target untouched.
        /// </summary>
        public static byte[] S2B(this string str) //String to btye[]
        {
            return Encoding.ASCII.GetBytes(str);
        }

        /// <summary>
        /// Uses Encoding.Default, so the bytes depend on the runtime's default encoding; "ABC"
        /// gives "414243".
        /// </summary>
        public static string S2H(this string str) //strring to Hex
        {
            var bytes = Encoding.Default.GetBytes(str);
            var value = BitConverter.ToString(bytes);
            return value.Replace("-", "");
        }

        /// <summary>
        /// Byte order follows the machine (little-endian on common hardware), so 1 becomes
        /// {01,00,00,00}.
        /// </summary>
        public static byte[] I2B(this int Int) //Int to btye[]
        {
            return BitConverter.GetBytes(Int);
        }

        public static string B2S(this byte[] b) //byte[] to hex digits
        {
            // BitConverter.ToString gives "31-00-32"; removing "-00" drops every zero byte except
            // a leading one, then the dashes go, giving "3132".
            return b.Equals(null) ? string.Empty : BitConverter.ToString(b).Replace("-00", string.Empty).Replace("-", string.Empty);
        }

        /// <summary>
        /// Reads the first four bytes in machine byte order; the array needs at least four bytes.
        /// </summary>
        public static int B2I(this byte[] b) //byte[] to Int
        {
            return b.Equals(null) ? 0 : BitConverter.ToInt32(b, 0);
        }

        /// <summary>
        /// Parses the hex digits as a decimal number, e.g. {0x12, 0x34} gives "1234" then 1234; any
        /// letter digit makes the parse fail and returns 0.
        /// </summary>
        public static int BSI(this byte[] b) //byte[] to String to Int
        {
            int value;
            int.TryParse(b.B2S(), out value);
            return value;
        }

        public static int H2I(this string hexValue) //01 to 1
        {
            // The value is parsed as a 64-bit number, then narrowed through a decimal string;
            // values beyond int range fail TryParse and return 0.
            var part = long.Parse(hexValue, NumberStyles.HexNumber);
            int result;
            int.TryParse(part.ToString(), out result);
            return result;
        }

        /// <summary>
        /// Reads a port from a two-byte search-response field whose zero bytes have already been
        /// dropped by B2S.
        /// </summary>
        public static int SearchHttpPort(this byte[] data)
        {
            var str = data.B2S();
            // Four hex digits mean both bytes are non-zero; swapping them reads the field low byte
            // first, e.g. {0x50, 0x1F} gives "501F", then "1F50" = 8016.
            if (str.Length == 4)
            {
                var numstr = str.Substring(2, 2) + str.Substring(0, 2);
                var num = long.Parse(numstr, NumberStyles.HexNumber);
                int result;
                int.TryParse(num.ToString(), out result);
                return result;
            }
            else
            {
                // With a zero byte removed, one byte remains, e.g. {0x50, 0x00} gives "50" = 80;
                // an empty string makes long.Parse throw.
                var num = long.Parse(str, NumberStyles.HexNumber);
                int result;
                int.TryParse(num.ToString(), out result);
                return result;
            }
        }

        /// <summary>
        /// Turns each pair of hex digits into one character, e.g. "3132" gives "12"; the input must
        /// have an even length.
        /// </summary>
        public static string H2S(this string hexValue)
        {
            if (hexValue.Equals(string.Empty)) return string.Empty;
            var r = string.Empty;
            while (hexValue.Length > 0)
            {
                // Each pair is read as a number from 0 to 255 and converted to the char with that
                // code.
                r += Convert.ToChar(Convert.ToUInt32(hexValue.Substring(0, 2), 16)).ToString(CultureInfo.InvariantCulture);
                hexValue = hexValue.Substring(2, (hexValue.Length - 2));
            }
            return r;
        }

        /// <summary>
        /// True only for a reply that is not the echoed SCAN_REQ and holds both ENR tags, the same
        /// test ENR_INFO(ENR) applies before parsing.
        /// </summary>
        public static bool CK_ENR_DATA(this string data, G h)
        {
            return data.IndexOf(h.SCAN_REQ, StringComparison.Ordinal) == -1 && data.IndexOf("<ENR>", StringComparison.Ordinal) != -1 && data.IndexOf("</ENR>", StringComparison.Ordinal) != -1;
        }

        /// <summary>
        /// Call before ENR_INFO(string), which parses without this rewrite.
        /// </summary>
        public static string MODIFY_ENR_DATA(this string data)
        {
            return data.Replace(">>", ">");
        }

        /// <summary>
        /// Unlike the ENR overload, no acceptance check or "&gt;&gt;" rewrite is done, so callers
        /// run CK_ENR_DATA and MODIFY_ENR_DATA first; invalid XML throws.
        /// </summary>
        public static ENR_INFO ENR_INFO(this string str)
        {
            var enr = XElement.Parse(str);
            var firmware = enr.Element("Firmware").ElementValueNull();
            return new ENR_INFO
            {
                Manufacture = enr.Element("Manufacture").ElementValueNull(),
                Model = enr.Element("Model").ElementValueNull(),
                Platform = enr.Element("Platform").ElementValueNull().ENR_PLATFORM(firmware),
                MAC = enr.Element("MAC").ElementValueNull(),
                IP = enr.Element("IP").ElementValueNull(),
                SysName = enr.Element("SysName").ElementValueNull(),
                Firmware = firmware,
                Upgradable = enr.Element("Upgradable").ElementValueNull(),
                Serial = enr.Element("Serial").ElementValueNull(),
                HttpPort = enr.Element("HttpPort").ElementValueNull()
            };
        }

        /// <summary>
        /// These three wrappers pass a fresh instance to BYTESTRUCT only so it can read the target
        /// type, then cast the boxed result.
        /// </summary>
        public static DevSearchResp1Pkt SEARCH_RESP_PKT_1(this byte[] data)
        {
            return (DevSearchResp1Pkt)data.BYTESTRUCT(new DevSearchResp1Pkt());
        }

        public static DevSearchResp2Pkt SEARCH_RESP_PKT_2(this byte[] data)
        {
            return (DevSearchResp2Pkt)data.BYTESTRUCT(new DevSearchResp2Pkt());
        }

        public static DevIPChgRespPkt IP_CHANGE_RESP_PKT(this byte[] data)
        {
            return (DevIPChgRespPkt)data.BYTESTRUCT(new DevIPChgRespPkt());
        }

        /// <summary>
        /// Builds the IP-change request packet: fixed-size byte arrays are allocated, then each is
        /// filled from the request, with text truncated or zero-padded to fit.
        /// </summary>
        public static DevIPChgReqPkt IP_CHG_PATTERN(this IPChgReq req, G h)
        {
            var result = new DevIPChgReqPkt
                         {
                             Header =
                             {
                                 Head = new byte[4],
                                 Length = new byte[4],
                                 MsgType = new byte[4]
                             },
                             Pattern =
                             {
                                 ID =
                                 {
                                     MAC = new byte[32],
                                     Name = new byte[32],
                                     Challenge = new byte[64]
                                 },
                                 NetConfig =
                                 {
                                     WanType = new byte[4],
                                     WanIP = new byte[16],
                                     WanMask = new byte[16],
                                     WanGW = new byte[16],
                                     LanIP = new byte[16],
                                     LanMask = new byte[16]
                                 }
                             }
                         };
            // The header head comes from the SDK's SCAN_HEAD text, and the message type from
            // IP_CHG_CMD as four bytes.
            h.SCAN_HEAD.S2B().MACOPY(result.Header.Head);
            // The length field is the marshaled size of Pattern alone, header excluded, written as
            // four bytes in machine order.
            Marshal.SizeOf(result.Pattern).I2B().MACOPY(result.Header.Length);
            h.IP_CHG_CMD.I2B().MACOPY(result.Header.MsgType);
            req.MAC.S2B().MACOPY(result.Pattern.ID.MAC);
            req.User.S2B().MACOPY(result.Pattern.ID.Name);
            // The challenge is Base64 of "user:password"; results longer than 64 bytes are
            // truncated by MACOPY.
            string.Format("{0}:{1}", req.User, req.Pwd).EncodeTo64().S2B().MACOPY(result.Pattern.ID.Challenge);
            req.WanType.I2B().MACOPY(result.Pattern.NetConfig.WanType);
            req.WanIP.S2B().MACOPY(result.Pattern.NetConfig.WanIP);
            req.WanMask.S2B().MACOPY(result.Pattern.NetConfig.WanMask);
            req.WanGW.S2B().MACOPY(result.Pattern.NetConfig.WanGW);
            // LAN address and mask are optional; when null, their arrays stay all zero.
            if (req.LanIP != null) req.LanIP.S2B().MACOPY(result.Pattern.NetConfig.LanIP);
            if (req.LanMask != null) req.LanMask.S2B().MACOPY(result.Pattern.NetConfig.LanMask);
            return result;
        }

        /// <summary>
        /// Copies as many bytes as both arrays allow; extra target bytes keep their values, so a
        /// freshly allocated target ends up zero-padded.
        /// </summary>
        public static void MACOPY(this byte[] source, byte[] target)
        {
            Array.Copy(source, target, Math.Min(target.Length, source.Length));
        }

        /// <summary>
        /// Marshals a structure to unmanaged memory and copies it into a byte array of exactly
        /// Marshal.SizeOf bytes.
        /// </summary>
        public static byte[] STRUCTBYTE(this object Struct)
        {
            var size = Marshal.SizeOf(Struct);
            var ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(Struct, ptr, true);
            var result = new byte[size];
            Marshal.Copy(ptr, result, 0, size);
            Marshal.FreeHGlobal(ptr);
            return result;
        }

        /// <summary>
        /// The buffer is at least the structure's marshaled size, so a short packet is zero-filled
        /// at the end rather than read past; extra bytes in a long packet are copied but not read.
        /// </summary>
        public static object BYTESTRUCT(this byte[] bytes, object sample)
        {
            var type = sample.GetType();
            var size = Math.Max(bytes.Length, Marshal.SizeOf(type));
            var buffer = new byte[size];
            Array.Copy(bytes, buffer, bytes.Length);
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(buffer, 0, ptr, size);
                return Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                // The unmanaged block is freed in finally, so it is released even when
                // PtrToStructure throws.
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Only the sample's runtime type is used; its contents are ignored.
        /// </summary>
        public static object INTPTRSTRUCT(this IntPtr bff, object Struct)
        {
            return Marshal.PtrToStructure(bff, Struct.GetType());
        }

        /// <summary>
        /// Copies exactly size bytes from the pointer; the caller must own at least that much
        /// readable memory.
        /// </summary>
        public static byte[] INTPTRBYTE(this IntPtr bff, int size)
        {
            var result = new byte[size];
            Marshal.Copy(bff, result, 0, result.Length);
            return result;
        }

        /// <summary>
        /// Reads the whole file on a thread-pool task; open or read exceptions surface when the
        /// task is awaited or its Result read.
        /// </summary>
        public static Task<byte[]> FILESTREAM(this string path)
        {
            return Task.Factory.StartNew(() => 
            {
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    var image = new byte[fs.Length];
                    // One Read call for the whole length; the array is allocated to the full file
                    // size up front.
                    fs.Read(image, 0, image.Length);
                    return image;
                }
            });
        }

        /// <summary>
        /// A non-numeric limit parses as 0, so any channel of 1 or more fails; e.g. channel 2 with
        /// "4" passes.
        /// </summary>
        public static bool IsMaxStremOK(this int ch, string max_stream)
        {
            int stream;
            int.TryParse(max_stream, out stream);
            return ch <= stream;
        }

        /// <summary>
        /// Substring match, so "H264" is found inside "H264,MJPEG"; an empty cap always fails.
        /// </summary>
        public static bool IsEncoderCapOK(this string cap, string encoder)
        {
            return cap != string.Empty && cap.IndexOf(encoder, StringComparison.Ordinal) != -1;
        }

        /// <summary>
        /// The bitrate passes if it appears anywhere in the cap text or equals the UNLIMITED
        /// member's StringValue.
        /// </summary>
        public static bool IsBitrateCapOK(this string cap, string bitrate)
        {
            return cap.IndexOf(bitrate, StringComparison.Ordinal) != -1 || bitrate == VIDEO_MAX_BITRATE.UNLIMITED.GET_STRING();
        }

        public static bool IsErrorIP(this URL_RESULT r)
        {
            return r.STATUS == URL_STATUS.ERROR_IP_FORMAT;
        }

        public static bool IsUrlTm(this URL_RESULT r)
        {
            return r.STATUS == URL_STATUS.URL_TIMEOUT;
        }

        public static bool IsConnectNg(this URL_RESULT r)
        {
            return r.STATUS == URL_STATUS.CONNECT_FAIL;
        }

        public static bool IsBadAccunt(this URL_RESULT r)
        {
            return r.STATUS == URL_STATUS.BAD_ACCOUNT;
        }

        /// <summary>
        /// True for every status other than OK, including the specific failures tested above.
        /// </summary>
        public static bool IsUrkNg(this URL_RESULT r)
        {
            return r.STATUS != URL_STATUS.OK;
        }

        public static bool IsBootOff(this STATUS s)
        {
            return s == STATUS.BOOT_OFF;
        }

        public static bool IsBootOn(this STATUS s)
        {
            return s == STATUS.BOOT_ON;
        }

        /// <summary>
        /// Picks a resolution string from a comma-separated cap list, choosing the NTSC or PAL form
        /// from the first entry.
        /// </summary>
        public static string SELECT_RESOLUTION(this string video_cap, VIDEO_RESOLUTION_UI_ITEM key)
        {
            var caps = video_cap.Split(',');
            if (caps.Length < 1) return string.Empty;
            var firstCap = caps[0];
            // Any 'N' in the first entry selects NTSC forms; the whole list is assumed to share
            // that standard.
            var ntsc = firstCap.IndexOf("N", StringComparison.Ordinal) != -1;
            string reso;
            switch (key)
            {
                case VIDEO_RESOLUTION_UI_ITEM.P1080:
                    reso = ntsc ? "N1920x1080" : "P1920x1080";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.P720:
                    reso = ntsc ? "N1280x720" : "P1280x720";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.D1:
                    reso = ntsc ? "N720x480" : "P720x576";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.VGA:
                    reso = ntsc ? "N640x480" : "P640x480";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.CIF:
                    reso = ntsc ? "N352x240" : "P352x288";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.QVGA:
                    reso = ntsc ? "N320x240" : "P320x240";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.QCIF:
                    reso = ntsc ? "N176x112" : "P176x144";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.QQVGA:
                    reso = ntsc ? "N160x112" : "P160x112";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.N2048x1536:
                    reso = "N2048x1536";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.N1440x1080:
                    reso = "N1440x1080";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.N1280x960:
                    reso = "N1280x960";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.N800x600:
                    reso = "N800x600";
                    break;
                case VIDEO_RESOLUTION_UI_ITEM.MAX:
                    // MAX takes the first listed entry as the largest resolution.
                    reso = firstCap;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("key", key, null);
            }
            // Exact match on a whole list entry; e.g. with "N1920x1080,N1280x720", P720 gives
            // "N1280x720" and D1 gives "N720x480", which is absent, so an empty string.
            return caps.Contains(reso) ? reso : string.Empty;
        }

        /// <summary>
        /// Chooses a frame rate for a 1-based stream number from a cap of ';'-separated streams,
        /// each a ','-separated rate list whose last entry is taken as the maximum.
        /// </summary>
        public static string SELECT_FPS(this string fps_cap, int streamnum, VIDEO_FPS_UI_ITEM key)
        {
            var streamCaps = fps_cap.Split(';');
            if (streamCaps.Length < streamnum) return string.Empty;
            var streamCap = streamCaps[streamnum - 1];
            var fps = streamCap.Split(',');
            if (fps.Length < 1) return string.Empty;
            int maxfps;
            // An unparsable last entry gives maxfps 0.
            int.TryParse(fps[fps.Length - 1], out maxfps);
            switch (key)
            {
                case VIDEO_FPS_UI_ITEM.MAX:
                    return maxfps.ToString();
                case VIDEO_FPS_UI_ITEM.HALF:
                    maxfps /= 2;
                    break;
                case VIDEO_FPS_UI_ITEM.Quarter:
                    maxfps /= 4;
                    break;
                case VIDEO_FPS_UI_ITEM.FPS2:
                    maxfps = 2;
                    break;
                case VIDEO_FPS_UI_ITEM.FPS1:
                    maxfps = 1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("key", key, null);
            }
            // Example cap "1,5,10,15,30": HALF gives 15, which is listed and returned directly.
            if (fps.Contains(maxfps.ToString())) return maxfps.ToString();
            // Otherwise the first listed rate above the target is used; with the same cap, Quarter
            // gives 30/4 = 7, and "10" is returned.
            foreach (var t in fps)
            {
                int rate;
                int.TryParse(t, out rate);
                if (rate <= maxfps) continue;
                return rate.ToString();
            }
            // Reached when no listed rate exceeds the target; the last entry is returned as text.
            return fps[fps.Length - 1];
        }

        /// <summary>
        /// Returns the text after the last '\' or '/', e.g. "a/b\\c.bin" gives "c.bin"; a trailing
        /// separator gives an empty string.
        /// </summary>
        public static string GetNameFormPath(this string str)
        {
            var path = str.Split('\\', '/');
            return path.Length == 0 ? str : path[path.Length - 1];
        }

        /// <summary>
        /// Compares characters from start up to, but not including, end in both strings; if either
        /// string is shorter than end, false is returned.
        /// </summary>
        public static bool CK_UPG_FILE_FORMAT(this string file, string version, int start, int end)
        {
            if (start > end) return false;
            if (file.Length < end || version.Length < end) return false;
            return file.Substring(start, end - start) == version.Substring(start, end - start);
        }

        /// <summary>
        /// Extracts the name attribute of the file input from an upload page, expecting the form
        /// input type="FILE" name="KEY" value.
        /// </summary>
        public static string GET_UPG_KEY(this URL_RESULT r)
        {
            var page = r.RESULT;
            var fileInputAt = page.IndexOf("input type=\"FILE\" name=", StringComparison.Ordinal);
            if (fileInputAt == -1) return string.Empty;
            var valueAt = page.IndexOf("value=\"\"", fileInputAt, StringComparison.Ordinal);
            if (valueAt == -1) valueAt = page.IndexOf("value", fileInputAt, StringComparison.Ordinal);
            if (valueAt == -1) return string.Empty;
            // The matched text is 23 characters, so +24 also skips the opening quote; subtracting
            // 26 drops that offset plus the closing quote and space, e.g. name="upfile" value
            // gives "upfile".
            return page.Length > fileInputAt + 24 ? page.Substring(fileInputAt + 24, valueAt - fileInputAt - 26) : string.Empty;
        }

        public static string IPAddrToBinary(this IPAddress ip)
        {
            var addr = ip.ToString();
            return string.Join(".", addr.Split('.').Select(x => Convert.ToString(int.Parse(x), 2).PadLeft(8, '0')).ToArray());
        }

        /// <summary>
        /// The receiver is the second address; both are masked with the same subnet mask and the
        /// resulting network addresses compared.
        /// </summary>
        public static bool IsInSameSubnet(this IPAddress address2, IPAddress address, IPAddress subnetMask)
        {
            var network1 = address.GetNetworkAddress(subnetMask);
            var network2 = address2.GetNetworkAddress(subnetMask);
            return network1.Equals(network2);
        }

        public static IPAddress GetNetworkAddress(this IPAddress address, IPAddress subnetMask)
        {
            var ip = address.GetAddressBytes();
            var netmask = subnetMask.GetAddressBytes();
            if (ip.Length != netmask.Length) throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
            var network = new byte[ip.Length];
            for (var i = 0; i < network.Length; i++)
            {
                network[i] = (byte)(ip[i] & netmask[i]);
            }
            return new IPAddress(network);
        }

        /// <summary>
        /// Parses "KEY=value" lines describing the WAN setup into V2_WAN_STATUS; a null or
        /// single-line reply returns defaults.
        /// </summary>
        public static V2_WAN_STATUS V2_WAN_STATUS(this URL_RESULT r)
        {
            var value = r.RESULT;
            var result = new V2_WAN_STATUS();
            if (value == null || value.IndexOf('\n') == -1) return result;
            var infos = value.Split(new[] { "\n" }, StringSplitOptions.None);
            foreach (var info in infos)
            {
                // A failed parse stores 0 in WAN_TYPE.
                if (info.IndexOf("WAN_TYPE=", StringComparison.Ordinal) != -1) int.TryParse(info.Replace("WAN_TYPE=", ""), out result.WAN_TYPE);
                if (info.IndexOf("WAN_IP=", StringComparison.Ordinal) != -1) result.WAN_IP = info.Replace("WAN_IP=", "").Trim();
                if (info.IndexOf("WAN_NETMASK=", StringComparison.Ordinal) != -1) result.WAN_NETMASK = info.Replace("WAN_NETMASK=", "").Trim();
                if (info.IndexOf("WAN_GATEWAY=", StringComparison.Ordinal) != -1) result.WAN_GATEWAY = info.Replace("WAN_GATEWAY=", "").Trim();
                if (info.IndexOf("DNS_PRIMARY=", StringComparison.Ordinal) != -1)
                {
                    var temp = info.Replace("DNS_PRIMARY=", "");
                    result.DNS_PRIMARY = temp == string.Empty ? "0.0.0.0" : temp;
                }
                if (info.IndexOf("DNS_SECONDARY=", StringComparison.Ordinal) != -1)
                {
                    var temp = info.Replace("DNS_SECONDARY=", "");
                    result.DNS_SECONDARY = temp == string.Empty ? "0.0.0.0" : temp;
                }
                // Matched as a substring, so any line containing "MAC=" sets this field,
                // upper-cased.
                if (info.IndexOf("MAC=", StringComparison.Ordinal) != -1) result.MAC = info.Replace("MAC=", "").Trim().ToUpper();
                if (info.IndexOf("BONJOUR_CONFIG=", StringComparison.Ordinal) != -1) result.BONJOUR_CONFIG = info.Replace("BONJOUR_CONFIG=", "").Trim();
                if (info.IndexOf("LLIP=", StringComparison.Ordinal) != -1) result.LLIP = info.Replace("LLIP=", "").Trim();
                if (info.IndexOf("IPv6=", StringComparison.Ordinal) != -1) result.IPv6 = info.Replace("IPv6=", "").Trim();
            }
            return result;
        }
    }
}
