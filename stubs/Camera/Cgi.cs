// Stand-in device for IP_Utility's tests and lab runs (not a real device).
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Camera
{
    /// <summary>
    /// The answers of a stand-in device to /cgi-bin/{system|encoder|update|test}, in the forms
    /// IP_Utility's callers parse: NAME='value' lines, "Key = value" lines for SYSTEM_INFO, the
    /// upload form with its file input, "OK" for a taken upload, "bad account/password" and
    /// "ERROR: ..." lines. Always built from the device's own values.
    /// </summary>
    internal static class Cgi
    {
        private static readonly string[] Cgis = { "system", "encoder", "update", "test" };

        /// <summary>The answer text, null for a path it does not serve (404); <paramref name="after"/>
        /// runs once the answer is sent (a restart).</summary>
        public static string Answer(Device d, Request r, out Action after)
        {
            after = null;
            var cgi = r.Path.StartsWith("/cgi-bin/", StringComparison.Ordinal) ? r.Path.Substring(9) : "";
            if (!Cgis.Contains(cgi)) return null;
            string user = r.Value("USER"), pwd = r.Value("PWD");
            if (user == null && pwd == null)
            {
                user = r.BasicUser;
                pwd = r.BasicPassword;
            }
            if (user == null) return "missing USER/PWD\n";
            if (user != d.User || pwd != d.Password) return "bad account/password\n";
            var channel = 1;
            var ch = r.Value("CHANNEL");
            if (ch != null && (!int.TryParse(ch, out channel) || channel < 1 || channel > d.StoreChannels))
                return string.Format("ERROR: CHANNEL={0} out of range 1-{1}\n", ch, d.StoreChannels);
            var items = r.Query.Where(q => q.Key != "USER" && q.Key != "PWD" && q.Key != "CHANNEL").ToList();
            if (r.Method == "POST")
                return cgi == "update" && items.Count == 1 ? Upload(d, items[0].Key, r, out after) : "ERROR: no upload\n";
            if (items.Count == 0) return "ERROR: no command\n";
            var text = new StringBuilder();
            foreach (var item in items)
            {
                Action then;
                var line = One(d, cgi, item.Key, item.Value, channel, out then);
                text.Append(line);
                if (then != null) after += then;
                if (item.Value != null && !line.StartsWith("ERROR", StringComparison.Ordinal))
                    d.Note(string.Format("set {0}={1}{2}", item.Key, item.Value, channel == 1 ? "" : " (channel " + channel + ")"));
            }
            return text.ToString();
        }

        private static string One(Device d, string cgi, string name, string value, int channel, out Action after)
        {
            after = null;
            switch (cgi + "?" + name)
            {
                case "system?SYSTEM_INFO":
                    return SystemInfo(d);
                case "system?SYSTEM_LOG":
                    return SystemLog(d);
                case "system?V2_WAN_STATUS":
                    return Line("WAN_TYPE", d.Get("WAN_TYPE")) + Line("WAN_IP", d.Ip) + Line("WAN_NETMASK", d.Mask) +
                           Line("WAN_GATEWAY", d.Gateway) + Line("DNS_PRIMARY", d.Get("DNS_PRIMARY")) +
                           Line("DNS_SECONDARY", d.Get("DNS_SECONDARY")) + Line("MAC", d.Mac);
                case "system?PORT":
                    return string.Concat(new[] { "PORT_HTTP", "PORT_CONTROL", "PORT_VIDEO", "PORT_MULTICAST", "V2_PORT_RTSP" }
                        .Select(n => Line(n, d.Get(n))));
                case "system?SAVE_REBOOT":
                    after = () => d.Reboot("SAVE_REBOOT");
                    return Line(name, "OK");
                case "system?CONFIG_RESET":
                    d.Reset();
                    after = () => d.Reboot("CONFIG_RESET");
                    return Line(name, "OK");
                case "encoder?MOTION_CONFIG":
                    return Motion(d, value, channel);
                case "encoder?V2_VIDEO_RESOLUTION":
                    return Resolution(d, value, channel);
                case "update?CONFIG_GET":
                    return d.Supports("CONFIG_SET") ? ConfigText(d) : "ERROR: CONFIG_GET not supported\n";
                case "update?FIRMWARE":
                case "update?ISP_IMAGE":
                case "update?FIRMWARE_ALL":
                case "update?BOOTLOADER_FIRMWARE":
                case "update?CONFIG_SET":
                    return Form(d, name);
                case "update?CHECK_NEW_FIRMWARE":
                    if (!d.Platform.DownloadCenter) return "ERROR: no download center for this device\n";
                    return Line("STATUS", "OK") + Line("NEW_FIRMWARE_COUNT", d.NewFirmwareCount) +
                           (d.NewFirmwareCount == 0 ? "" : Line("FIRMWARE_INFO_1", d.CenterFirmware));
                case "update?FIRMWARE_NETWORK":
                    if (!d.Platform.DownloadCenter) return "ERROR: no download center for this device\n";
                    if (d.NewFirmwareCount == 0) return "ERROR: no new firmware in the download center\n";
                    var fw = d.CenterFirmware;
                    after = () => d.Reboot("download center upgrade", () =>
                    {
                        d.Firmware = fw;
                        d.Note("firmware upgraded to " + fw + " from the download center");
                    });
                    return Line(name, "OK");
                case "test?GET_BLACKBOX_MSG":
                    return string.Format("BLACKBOX {0} {1} {2} {3}\n", d.Mac, d.Serial, d.Model, d.Firmware) +
                           string.Concat(d.Log().Select(l => l + "\n"));
            }
            var e = Names.Find(cgi, name, d);
            if (e == null) return string.Format("ERROR: unknown command {0}\n", name);
            if (value != null)
            {
                if (!e.Writable) return string.Format("ERROR: {0} is read only\n", name);
                if (!d.Set(name, value, channel)) return string.Format("ERROR: bad value {0}={1}\n", name, value);
            }
            return Line(name, d.Get(name, channel));
        }

        private static string Line(string name, object value)
        {
            return string.Format("{0}='{1}'\n", name, value);
        }

        private static string SystemInfo(Device d)
        {
            var s = new StringBuilder();
            Action<string, object> info = (key, value) => s.AppendFormat("{0} = {1}\n", key, value);
            Func<string, string> streams = n => string.Join(";", Enumerable.Range(1, Device.Streams).Select(c => d.Get(n, c)));
            info("Company Name", d.Company);
            info("Model Number", d.Model);
            info("Unit Type", d.Model);
            info("Production ID", d.Serial);
            info("MAC Address", d.Mac);
            info("Firmware Version", d.Firmware);
            info("Platform", d.Platform.Name);
            info("Channels", d.Channels);
            info("Audio", 1);
            info("AUDIO_IN_LEVEL_OPTION", "MICBOOST");
            info("MAX_VIDEO_STREAMS", Device.Streams);
            info("ENCODER_CAP", "H264,MPEG4,MJPEG");
            info("VIDEO_RESOLUTION_CAP", d.Get("VIDEO_RESOLUTION_CAP"));
            info("VIDEO_FPS_CAP", d.Get("VIDEO_FPS_CAP"));
            info("ENCODER_CURRENT", streams("VIDEO_ENCODER"));
            info("VIDEO_RESOLUTION_CURRENT", streams("VIDEO_RESOLUTION"));
            info("VIDEO_FPS_CURRENT", streams("VIDEO_FPS_NUM"));
            info("MD_SRC_CURRENT", d.Platform.Pir ? "MD_SENSOR" : "MD_VIDEO");
            info("ISP_GENERATION", d.Get("ISP_GENERATION"));
            return s.ToString();
        }

        private static string SystemLog(Device d)
        {
            var s = new StringBuilder();
            s.AppendFormat("Bootloader Version {0}\n", d.Bootloader);
            if (d.Isp != null) s.AppendFormat("ISP Firmware Version {0}\n", d.Isp);
            s.Append("RTC: Found\n");
            foreach (var line in d.Log()) s.Append(line).Append('\n');
            return s.ToString();
        }

        /// <summary>MOTION_CONFIG: the three windows, one line each; "n,..." sets window n.</summary>
        private static string Motion(Device d, string value, int channel)
        {
            if (value == null)
                return string.Concat(Enumerable.Range(1, 3).Select(n => Line("MOTION_CONFIG", d.Get("MOTION_CONFIG#" + n, channel))));
            var fields = value.Split(',');
            int window;
            if (fields.Length != 9 || !int.TryParse(fields[0], out window) || window < 1 || window > 3 ||
                fields.Skip(1).Any(f => !Regex.IsMatch(f, @"^-?\d+$")))
                return string.Format("ERROR: bad value MOTION_CONFIG={0}\n", value);
            d.Set("MOTION_CONFIG#" + window, value, channel);
            return Line("MOTION_CONFIG", value);
        }

        /// <summary>V2_VIDEO_RESOLUTION: VIDEO_RESOLUTION without its N/P letter ("1920x1080").</summary>
        private static string Resolution(Device d, string value, int channel)
        {
            var current = d.Get("VIDEO_RESOLUTION", channel);
            var letter = current.Length > 0 && char.IsLetter(current[0]) ? current.Substring(0, 1) : "";
            if (value == null) return Line("V2_VIDEO_RESOLUTION", current.Substring(letter.Length));
            if (!Regex.IsMatch(value, @"^\d+x\d+$")) return string.Format("ERROR: bad value V2_VIDEO_RESOLUTION={0}\n", value);
            d.Set("VIDEO_RESOLUTION", letter + value, channel);
            return Line("V2_VIDEO_RESOLUTION", value);
        }

        /// <summary>The upload form: its file input's name is the key the POST must use.</summary>
        private static string Form(Device d, string cmd)
        {
            if (!d.Supports(cmd)) return string.Format("ERROR: {0} not supported\n", cmd);
            return "<html><body>\n" +
                   "<form method=\"POST\" action=\"/cgi-bin/update?" + (cmd == "CONFIG_SET" ? "CONFIG" : cmd) +
                   "_SAVE\" enctype=\"multipart/form-data\">\n" +
                   "<input type=\"FILE\" name=\"" + cmd + "_FILE\" value=\"\">\n" +
                   "<input type=\"submit\">\n</form>\n</body></html>\n";
        }

        /// <summary>POST update?{CMD}_SAVE: a multipart file for the form's key.</summary>
        private static string Upload(Device d, string save, Request r, out Action after)
        {
            after = null;
            if (!save.EndsWith("_SAVE", StringComparison.Ordinal)) return string.Format("ERROR: unknown upload {0}\n", save);
            var cmd = save.Substring(0, save.Length - 5);
            if (cmd == "CONFIG") cmd = "CONFIG_SET";
            if (!d.Supports(cmd)) return string.Format("ERROR: {0} not supported\n", save);
            string field, file;
            byte[] data;
            if (!Multipart(r, out field, out file, out data) || field != cmd + "_FILE")
                return string.Format("ERROR: no file {0}_FILE in the upload\n", cmd);
            if (data.Length == 0) return "ERROR: empty file\n";
            if (cmd == "CONFIG_SET")
            {
                var applied = Restore(d, Encoding.UTF8.GetString(data));
                if (applied == 0) return "ERROR: no setting in the file\n";
                d.Note(string.Format("configuration restored from {0} ({1} values)", file, applied));
                after = () => d.Reboot("configuration restored");
                return "OK\n";
            }
            Action apply;
            var error = d.CheckUpgrade(cmd, file, out apply);
            if (error != null) return error;
            after = () => d.Reboot(cmd + " upload " + file, apply);
            return "OK\n";
        }

        private static bool Multipart(Request r, out string field, out string file, out byte[] data)
        {
            field = file = null;
            data = null;
            var type = r.ContentType ?? "";
            var b = type.IndexOf("boundary=", StringComparison.Ordinal);
            if (b == -1 || r.Body == null) return false;
            var boundary = "--" + type.Substring(b + 9).Trim(' ', '"');
            var latin = Encoding.GetEncoding("iso-8859-1");
            var body = latin.GetString(r.Body);
            var start = body.IndexOf(boundary, StringComparison.Ordinal);
            var headEnd = start == -1 ? -1 : body.IndexOf("\r\n\r\n", start, StringComparison.Ordinal);
            if (headEnd == -1) return false;
            var head = Encoding.UTF8.GetString(latin.GetBytes(body.Substring(start, headEnd - start)));
            field = Regex.Match(head, "\\bname=\"([^\"]*)\"").Groups[1].Value;
            file = Regex.Match(head, "filename=\"([^\"]*)\"").Groups[1].Value;
            var end = body.IndexOf("\r\n" + boundary, headEnd + 4, StringComparison.Ordinal);
            if (end == -1) end = body.Length;
            data = latin.GetBytes(body.Substring(headEnd + 4, end - headEnd - 4));
            return true;
        }

        /// <summary>CONFIG_GET: an ini text of the device's settings ([SYSTEM], [CHANNELn]).</summary>
        private static string ConfigText(Device d)
        {
            var s = new StringBuilder();
            s.AppendFormat("; configuration of {0} {1} {2} {3}\n", d.Model, d.Mac, d.Serial, d.Firmware);
            s.Append("[SYSTEM]\n");
            foreach (var e in Names.Config(d).Where(e => !e.PerChannel))
                s.AppendFormat("{0}={1}\n", e.Shown, d.Get(e.Name));
            for (var ch = 1; ch <= d.StoreChannels; ch++)
            {
                s.AppendFormat("[CHANNEL{0}]\n", ch);
                foreach (var e in Names.Config(d).Where(e => e.PerChannel))
                    s.AppendFormat("{0}={1}\n", e.Shown, d.Get(e.Name, ch));
            }
            return s.ToString();
        }

        /// <summary>Applies an ini text as CONFIG_GET writes it; the number of values taken.</summary>
        private static int Restore(Device d, string text)
        {
            var channel = 0;
            var applied = 0;
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
                if (line[0] == '[')
                {
                    var section = line.Trim('[', ']');
                    int n;
                    channel = section == "SYSTEM" ? 0
                        : section.StartsWith("CHANNEL", StringComparison.Ordinal) && int.TryParse(section.Substring(7), out n) &&
                          n >= 1 && n <= d.StoreChannels ? n : -1;
                    continue;
                }
                var eq = line.IndexOf('=');
                if (eq == -1 || channel == -1) continue;
                var name = line.Substring(0, eq);
                var e = Names.Get(name == "MOTION_CONFIG" ? "MOTION_CONFIG#1" : name);
                if (e == null || !e.Config || e.PerChannel != (channel > 0) || (e.Only != null && !e.Only(d))) continue;
                Action ignored;
                if (!One(d, e.Cgi, name, line.Substring(eq + 1), Math.Max(channel, 1), out ignored)
                    .StartsWith("ERROR", StringComparison.Ordinal)) applied++;
            }
            return applied;
        }
    }
}
