/*
 * Queries one device over HTTP for its name, encoder settings, audio flag and ports, and shows the
 * result in a grid row. FillAdvInfo runs the work on a background task, applies skip rules, checks
 * the TCP connection, calls Get, and queues the result back to the grid on the UI thread. Get
 * sends up to five requests in sequence. It stops after the first if the account is rejected or no
 * reply comes. It fills an AdvInfoFormat whose fields are joined into the row tooltip.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Parameter;

namespace IP_Utility.Function
{
    internal static class AdvInfo
    {
        /// <summary>
        /// Builds a Report whose Text is the device name and whose ToolText joins the AdvInfoFormat
        /// fields. Code is set to 1 only when the name request neither hit a bad account nor came
        /// back as StreamReader.Null, so callers can tell a full result from an early return. data
        /// must be an AdvInfoFormat or the cast throws.
        /// </summary>
        private static Report Get(IPAddress ip, int port, object data)
        {
            var info = (AdvInfoFormat)data;
            var report = new Report();

            var isBadAccount = false;
            var isDeviceNotFound = false;
            // Only the first non-null line is used, because the loop breaks after handling it. A
            // StreamReader.Null result counts as no device and ends the method after this block.
            using(var sr = CUrl.VIDEO_CAMERA_NAME(ip, port, 1))
            {
                if(sr.Equals(StreamReader.Null))
                {
                    isDeviceNotFound = true;
                }
                else
                {
                    while(sr.Peek() >= 0)
                    {
                        var str = sr.ReadLine();
                        if(str == null)
                        {
                            continue;
                        }

                        // Bad-account detection uses the same line as the name. A rejected login
                        // therefore still sets Text, but the method returns before the other
                        // requests.
                        isBadAccount = CUrl.BadAccout(str, ip.ToString());
                        var txt = str.Trim(' ', '\r', '\n');
                        // Example: the line VIDEO_CAMERA_NAME='Lobby' becomes Lobby, while any
                        // reply containing ERROR gives an empty name instead.
                        var name = txt.Replace("VIDEO_CAMERA_NAME=", "").Replace("'", "");
                        if(name.IndexOf("ERROR", StringComparison.Ordinal) != -1)
                        {
                            name = "";
                        }
                        report.Text = string.Format("{0}\n", name);
                        break;
                    }
                }
            }

            if(isBadAccount || isDeviceNotFound)
            {
                return report;
            }

            // Reads every line, and a later line with the same key overwrites an earlier value.
            // The else-if chain assigns each line to the first key it contains.
            using(var sr = CUrl.SYSTEM_INFO(ip, port, 1))
            {
                if(!sr.Equals(StreamReader.Null))
                {
                    while(sr.Peek() >= 0)
                    {
                        var str = sr.ReadLine();
                        if(str == null)
                        {
                            continue;
                        }

                        var txt = str.Trim(' ', '\r', '\n');

                        if(txt.IndexOf("ENCODER_CURRENT", StringComparison.Ordinal) != -1)
                        {
                            // The quotes and the KEY = prefix are removed, and only the text
                            // before the first semicolon is kept. It is stored as a KEY=value line
                            // for the tooltip.
                            var parts = txt.Replace("'", "").Replace("ENCODER_CURRENT = ", "").Trim().Split(';');
                            if(parts.Length > 0)
                            {
                                info.VideoEncode = string.Format("VIDEO_ENCODER={0}\n", parts[0]);
                            }
                        }
                        else if(txt.IndexOf("VIDEO_RESOLUTION_CURRENT", StringComparison.Ordinal) != -1)
                        {
                            var parts = txt.Replace("'", "").Replace("VIDEO_RESOLUTION_CURRENT = ", "").Trim().Split(';');
                            if(parts.Length > 0)
                            {
                                info.VideoResolution = string.Format("VIDEO_RESOLUTION={0}\n", parts[0]);
                            }
                        }
                        else if(txt.IndexOf("VIDEO_FPS_CURRENT", StringComparison.Ordinal) != -1)
                        {
                            // Example: VIDEO_FPS_CURRENT = 'MODE1,FHD,24;x' loses its quotes and
                            // prefix and is cut at the semicolon. The MODE1, text is then removed,
                            // giving VIDEO_FPS_NUM=FHD,24.
                            var parts = txt.Replace("'", "").Replace("VIDEO_FPS_CURRENT = ", "").Trim().Split(';');
                            if(parts.Length > 0)
                            {
                                //MODE1,FHD,24
                                info.VideoFpsNum = string.Format("VIDEO_FPS_NUM={0}\n", parts[0].Replace("MODE1,", ""));
                            }
                        }
                    }
                }
            }

            // Only the first non-null line is examined. If it lacks V2_AUDIO_ENABLED=, the field
            // stays null and the tooltip leaves it out. The stored text is the whole line with
            // quotes removed, key included.
            using(var sr = CUrl.V2_AUDIO_ENABLED(ip, port, -1, 1))
            {
                if(!sr.Equals(StreamReader.Null))
                {
                    while(sr.Peek() >= 0)
                    {
                        var str = sr.ReadLine();
                        if(str == null)
                        {
                            continue;
                        }

                        var txt = str.Trim(' ', '\r', '\n');
                        if(txt.IndexOf("V2_AUDIO_ENABLED=", StringComparison.Ordinal) == -1)
                        {
                            break;
                        }
                        info.V2AudioEnabled = string.Format("{0}\n", txt.Replace("'", "").Trim());
                        break;
                    }
                }
            }

            // Each line is tested against all four keys independently by substring, so one line
            // could fill more than one field. For each field the last matching line wins.
            using(var sr = CUrl.PORT(ip, port, 1))
            {
                if(!sr.Equals(StreamReader.Null))
                {
                    while(sr.Peek() >= 0)
                    {
                        var str = sr.ReadLine();
                        if(str == null)
                        {
                            continue;
                        }

                        var txt = str.Trim(' ', '\r', '\n');
                        if(txt.IndexOf("PORT_HTTP=", StringComparison.Ordinal) != -1)
                        {
                            info.PortHttp = string.Format("{0}\n", txt.Replace("'", "").Trim());
                        }

                        if(txt.IndexOf("PORT_CONTROL", StringComparison.Ordinal) != -1)
                        {
                            info.PortControl = string.Format("{0}\n", txt.Replace("'", "").Trim());
                        }

                        if(txt.IndexOf("V2_PORT_RTSP", StringComparison.Ordinal) != -1)
                        {
                            info.V2PortRtsp = string.Format("{0}\n", txt.Replace("'", "").Trim());
                        }

                        if(txt.IndexOf("PORT_VIDEO", StringComparison.Ordinal) == -1)
                        {
                            continue;
                        }
                        info.PortVideo = string.Format("{0}\n", txt.Replace("'", "").Trim());
                    }
                }
            }

            // The RTSP port is fetched by a separate request only when the PORT reply did not
            // contain it.
            if(info.V2PortRtsp == null)
            {
                using(var sr = CUrl.V2_PORT_RTSP(ip, port, 1))
                {
                    if(!sr.Equals(StreamReader.Null))
                    {
                        while(sr.Peek() >= 0)
                        {
                            var str = sr.ReadLine();
                            if(str == null)
                            {
                                continue;
                            }

                            var txt = str.Trim(' ', '\r', '\n');
                            if(txt.IndexOf("V2_PORT_RTSP", StringComparison.Ordinal) == -1)
                            {
                                continue;
                            }
                            info.V2PortRtsp = string.Format("{0}\n", txt.Replace("'", "").Trim());
                        }
                    }
                }
            }

            // Null fields format as empty strings, so missing items simply drop out. Each present
            // field already ends in a newline, which puts one item per tooltip line.
            report.ToolText =
                string.Format(
                    "{0}{1}{2}{3}{4}{5}{6}{7}",
                    info.VideoEncode, info.VideoResolution, info.VideoFpsNum, info.V2AudioEnabled, info.PortVideo,
                    info.PortControl, info.V2PortRtsp, info.PortHttp);

            // Code 1 is the value FillAdvInfo treats as a full result, so it fills both the name
            // and the tooltip.
            report.Code = 1;

            return report;
        }

        /// <summary>
        /// Returns at once because the work runs on a pool task, so the row may be updated later or
        /// not at all. row must still belong to CDataGridView.View when the queued update runs.
        /// </summary>
        public static void FillAdvInfo(string ip, int port, string platform, DataGridViewRow row)
        {
            Task.Factory.StartNew(() =>
                {
                    // Advanced info is gathered only when G.SearchType is 1.
                    if(G.SearchType != 1)
                    {
                        return;
                    }

                    var firmware = (string) Data.QGet(ip, "DEVICE_FIRMWARE_VERSION", false);
                    // Skipped when the firmware version is known, does not contain A1D, and the
                    // platform is listed in G.NoAdvInfo. An unknown (null) firmware version never
                    // causes a skip.
                    if(firmware != null && firmware.IndexOf("A1D", StringComparison.Ordinal) == -1 && G.NoAdvInfo.Contains(platform))
                    {
                        return;
                    }

                    var info = new AdvInfoFormat();
                    // A failed connection check records a TCP failure status in Data and leaves
                    // the row itself untouched.
                    if(!MDevice.ConnectCheck(IPAddress.Parse(ip), port))
                    {
                        Data.QUpdate(ip, "DEVICE_STATUS_REPORT", CText.IDS_ST_TCP_FAIL, (int) CReport.Fail);
                        return;
                    }

                    try
                    {
                        var report = Get(IPAddress.Parse(ip), port, info);
                        // A Code equal to CReport.Null leaves the row unchanged.
                        if(report.Code.Equals((int) CReport.Null))
                        {
                            return;
                        }
                        // The task runs off the UI thread, so cell changes are queued to the
                        // grid's thread with BeginInvoke.
                        CDataGridView.View.BeginInvoke(new MethodInvoker(() =>
                        {
                            switch(report.Code)
                            {
                                case 1:
                                    row.Cells["DEVICE_NAME"].Value = report.Text;
                                    row.Cells["DEVICE_ADVANCE_INFO_PIC"].ToolTipText = report.ToolText;
                                    break;
                                // Any code other than 1 writes Text to the status column instead
                                // of the name column.
                                default:
                                    row.Cells["DEVICE_STATUS_REPORT"].Value = report.Text;
                                    break;
                            }
                        }));
                    }
                    catch
                    {
                        // ignored
                    }
                });
        }
    }


    /// <summary>
    /// One record per FillAdvInfo call, filled by Get. Each field holds a newline-terminated line
    /// for the tooltip, or null when the device did not report it.
    /// </summary>
    internal class AdvInfoFormat
    {
        //Encoder
        public string VideoEncode;
        public string VideoResolution;
        public string VideoFpsNum;
        public string V2AudioEnabled;

        //Port
        public string PortVideo;
        public string PortControl;
        public string V2PortRtsp;
        public string PortHttp;
    }
}
