/*
 * Pushes video and audio encoding settings to each device in the shared Data table whose
 * CMD_RETURN equals 3, handling devices in parallel with the Parameter.Default.ParallelMax
 * options. Run first learns how many streams a device supports from SYSTEM_INFO. It then passes
 * stream 1, and streams 2 and 3 when the device has room and their StreamNum is nonzero, to
 * SendUrl. SendUrl sets the encoder, then a resolution chosen by GetResolution from the device's
 * capability list, then a frame rate chosen by GetFps, then quality, bitrate or GOP settings.
 * RunAudio sets enable and volume, and sets sensitivity only for MICBOOST-capable devices. Devices
 * whose platform is listed in Parameter.G.NoAdvInfo are marked not supported and skipped.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using EVVADEX.FUNC;
using Point = System.Drawing.Point;

namespace IP_Utility.Function
{
    /// <summary>
    /// Holds no state of its own; every per-device value is read from and written to Data, and all
    /// options come from Parameter.
    /// </summary>
    internal static class Setting3
    {
        ///<summary>
        /// Set Video Format
        /// </summary>
        public static void Run(VideoFormat stream1, VideoFormat stream2, VideoFormat stream3)
        {
            // Only stream1 is checked. stream2 and stream3 are read later without a null check, so
            // callers must pass all three.
            if (stream1 == null) return;
            Parallel.ForEach(Data.Select("DEVICE_WAN_IP"), Parameter.Default.ParallelMax, sip =>
            {
                // Devices whose CMD_RETURN is anything other than 3 are left untouched by this
                // run.
                if (!Data.QGet(sip, "CMD_RETURN").Equals(3)) return;
                var ip = IPAddress.Parse(sip);
                var port = (int)Data.QGet(sip, "DEVICE_PORT");
                var plat = (string)Data.QGet(ip.ToString(), "DEVICE_PLATFORM", false);
                //--------------------------------------------------------------
                if (Parameter.G.NoAdvInfo.Contains(plat))
                {
                    Data.QUpdate(ip.ToString(), "DEVICE_STATUS_REPORT", Parameter.CText.NEW_NOT_SUPPORT, Parameter.Code.NEW_NOT_SUPPORT); //A0->26
                    return;
                }
                // Stays 0 if neither SYSTEM_INFO pass yields a number.
                var streamLimit = 0;
                using (var reader = CUrl.SYSTEM_INFO(ip, port))
                {
                    if (!reader.Equals(StreamReader.Null))
                    {
                        // Every line is scanned, so a later MAX_VIDEO_STREAMS line overrides an
                        // earlier one. For "MAX_VIDEO_STREAMS = 3", removing the prefix leaves "
                        // 3", which int.TryParse accepts, so streamLimit becomes 3. A value that
                        // fails to parse resets it to 0.
                        while (reader.Peek() >= 0)
                        {
                            var line = reader.ReadLine();
                            if (line != null)
                            {
                                var lineStr = line.Trim('\r', '\n', ' ');
                                if (lineStr.IndexOf("MAX_VIDEO_STREAMS =", StringComparison.Ordinal) != -1)
                                {
                                    int.TryParse(lineStr.Replace("MAX_VIDEO_STREAMS =", ""), out streamLimit);
                                }
                            }
                        }
                    }
                }
                // The fallback issues a second SYSTEM_INFO request and counts the ';'-separated
                // entries of VIDEO_RESOLUTION_CURRENT. For example, "N1920x1080;N640x480" gives 2.
                // A trailing ';' would add an empty entry and count one more.
                if (streamLimit == 0)
                {
                    using (var reader2 = CUrl.SYSTEM_INFO(ip, port))
                    {
                        if (!reader2.Equals(StreamReader.Null))
                        {
                            while (reader2.Peek() >= 0)
                            {
                                var line = reader2.ReadLine();
                                if (line != null)
                                {
                                    var lineStr = line.Trim('\r', '\n', ' ');
                                    if (lineStr.IndexOf("VIDEO_RESOLUTION_CURRENT =", StringComparison.Ordinal) != -1)
                                    {
                                        var capStrs = lineStr.Replace("VIDEO_RESOLUTION_CURRENT =", "").Split(';');
                                        streamLimit = capStrs.Length;
                                    }
                                }
                            }
                        }
                    }
                }
                Console.WriteLine("streamLimit = {0} gy = {1}", streamLimit, stream3.StreamNum);
                //---------------------------------------------------------------
                var v1 = new VideoFormat
                {
                    StreamNum = stream1.StreamNum,
                    Fps = stream1.Fps,
                    Encoder = stream1.Encoder,
                    Resolution = stream1.Resolution,
                    VideoBitRate = stream1.VideoBitRate,
                    VideoBitRateAvg = stream1.VideoBitRateAvg,
                    VideoGop = stream1.VideoGop,
                    VideoMode = stream1.VideoMode,
                    VideoQuality = stream1.VideoQuality
                };
                Console.WriteLine("Get Stream {0}", streamLimit);
                // Stream 1 is always sent, even when streamLimit is still 0.
                SendUrl(ip, port, v1);

                // The second stream is sent only if the device reports at least 2 streams. A
                // StreamNum of 0 skips it.
                if (streamLimit > 1 && stream2.StreamNum != 0)
                {
                    // SendUrl receives a new VideoFormat instance with the same property values,
                    // not the caller's object.
                    var v2 = new VideoFormat
                    {
                        StreamNum = stream2.StreamNum,
                        Fps = stream2.Fps,
                        Encoder = stream2.Encoder,
                        Resolution = stream2.Resolution,
                        VideoBitRate = stream2.VideoBitRate,
                        VideoBitRateAvg = stream2.VideoBitRateAvg,
                        VideoGop = stream2.VideoGop,
                        VideoMode = stream2.VideoMode,
                        VideoQuality = stream2.VideoQuality
                    };
                    Console.WriteLine("Run Stream 2");
                    SendUrl(ip, port, v2);
                }
                // The third stream requires a limit of at least 3 and a nonzero StreamNum.
                if (streamLimit <= 2 || stream3.StreamNum == 0) return;
                var v3 = new VideoFormat
                {
                    StreamNum = stream3.StreamNum,
                    Fps = stream3.Fps,
                    Encoder = stream3.Encoder,
                    Resolution = stream3.Resolution,
                    VideoBitRate = stream3.VideoBitRate,
                    VideoBitRateAvg = stream3.VideoBitRateAvg,
                    VideoGop = stream3.VideoGop,
                    VideoMode = stream3.VideoMode,
                    VideoQuality = stream3.VideoQuality
                };
                Console.WriteLine("Run Stream 3");
                SendUrl(ip, port, v3);
            });
        }

        /// <summary>
        ///     Set Audio Format
        /// </summary>
        public static void RunAudio(AudioFormat x)
        {
            if (x == null) return;
            Parallel.ForEach(Data.Select("DEVICE_WAN_IP"), Parameter.Default.ParallelMax, sip =>
            {
                // Uses the same filter and unsupported-platform handling as Run, but reads
                // everything by the IP string.
                if (!Data.QGet(sip, "CMD_RETURN").Equals(3)) return;
                var plat = (string)Data.QGet(sip, "DEVICE_PLATFORM", false);
                if (Parameter.G.NoAdvInfo.Contains(plat))
                {
                    Data.QUpdate(sip, "DEVICE_STATUS_REPORT", Parameter.CText.NEW_NOT_SUPPORT, Parameter.Code.NEW_NOT_SUPPORT); //A0->26
                    return;
                }
                //---------------------------------------------------------------
                var ip = IPAddress.Parse(sip);
                var port = (int)Data.QGet(sip, "DEVICE_PORT");
                // Enable and then volume are sent in order. If CheckError flags either one, the
                // rest of this device's audio setup is abandoned.
                using (var reader = CUrl.V2_AUDIO_ENABLED(ip, port, x.Enable))
                    if (CUrl.CheckError(ip, reader)) return;
                using (var reader = CUrl.AUDIO_OUT_VOLUME(ip, port, x.Volume))
                    if (CUrl.CheckError(ip, reader)) return;
                // Single quotes are stripped before matching, so a quoted value such as 'MICBOOST'
                // still matches the pattern below.
                using (var reader1 = CUrl.SYSTEM_INFO(ip, port))
                {
                    if (!reader1.Equals(StreamReader.Null))
                    {
                        while (reader1.Peek() >= 0)
                        {
                            var line = reader1.ReadLine();
                            if (line != null)
                            {
                                var lineStr = line.Trim('\r', '\n', ' ').Replace("'", "");
                                if (lineStr.IndexOf("AUDIO_IN_LEVEL_OPTION", StringComparison.Ordinal) != -1)
                                {
                                    Console.WriteLine(lineStr);
                                    // Sensitivity is sent only when the option line names
                                    // MICBOOST. Its CheckError result is not acted on, and
                                    // scanning continues.
                                    if (lineStr.IndexOf("AUDIO_IN_LEVEL_OPTION = MICBOOST", StringComparison.Ordinal) !=
                                        -1)
                                    {
                                        using (var reader2 = CUrl.AUDIO_IN_SENSITIVITY(ip, port, x.Mode))
                                        {
                                            CUrl.CheckError(ip, reader2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }

        //--------------------------------
        private static void SendUrl(IPAddress ip, int port, VideoFormat x)
        {
            // Repeats the platform check so that callers other than Run are also covered.
            if (x == null) return;
            var plat = (string)Data.QGet(ip.ToString(), "DEVICE_PLATFORM", false);
            if (Parameter.G.NoAdvInfo.Contains(plat))
            {
                Data.QUpdate(ip.ToString(), "DEVICE_STATUS_REPORT", Parameter.CText.NEW_NOT_SUPPORT, Parameter.Code.NEW_NOT_SUPPORT); //A0->26
                return;
            }
            // The encoder goes first and the resolution second, and each step aborts the remaining
            // settings for this stream when CheckError returns true.
            using (var reader = CUrl.VIDEO_ENCODER(ip, port, x.Encoder, x.StreamNum))
                if (CUrl.CheckError(ip, reader)) return;
            var res = GetResolution(ip, port, x.Resolution, x.StreamNum);
            if (res != null)
            {
                using (var reader = CUrl.VIDEO_RESOLUTION(ip, port, res, x.StreamNum))
                    if (CUrl.CheckError(ip, reader)) return;
            }
            //--------------
            var connect = new EVVADEX.CONNECT(FormMain.H, ip.ToString(), port, x.StreamNum,
                Parameter.Default.CUser, Parameter.Default.CPwd);
            // Asks for the FPS capability through the EVVADEX connection built for this stream
            // number rather than through CUrl.
            var fpsCaps = FUNC_URL.SEND_URL(connect, global::URL_CMD.VIDEO_FPS_CAP);
            var status = FUNC_URL.CK_URL(fpsCaps, EVVADEX.STATUS.GET_VIDEO_FPS_CAP_NG);
            // If the capability query fails, the fps, quality, bitrate and GOP steps are all
            // skipped for this stream.
            if (status != EVVADEX.STATUS.OK) return;

            var capStr = FUNC_DATA.GET_VALUE(fpsCaps);
            if (capStr == string.Empty) return;
            // The value holds one ';'-separated entry per stream, and each entry is a
            // ','-separated list of rates.
            var capStrs = capStr.Split(';');
            //--------
            if (capStrs.Length > x.StreamNum - 1)
            {
                // StreamNum is 1-based. For capStr "1,5,15,30;1,5,15" and stream 2, streamCap is
                // "1,5,15".
                var streamCap = capStrs[x.StreamNum - 1];
                var assignFps = GetFps(x.Fps, streamCap);
                // A result of 0 means no usable rate, so no fps command is sent.
                if (assignFps != 0)
                {
                    using (var reader = CUrl.VIDEO_FPS_NUM(ip, port, assignFps, x.StreamNum))
                        if (CUrl.CheckError(ip, reader)) return;
                }
            }
            //------------------
            if (x.Encoder == "MJPEG")
            {
                // MJPEG takes only a quality setting, with no bitrate or GOP.
                using (var reader = CUrl.VIDEO_QUALITY(ip, port, x.Encoder, x.VideoQuality, x.StreamNum))
                    if (CUrl.CheckError(ip, reader)) return;
                Console.WriteLine();
            }
            else
            {
                // In MODE1, quality is set to "NONE" and a maximum bitrate is sent. The average
                // bitrate follows only when the maximum is "UNLIMITED"; otherwise the method
                // returns there.
                if (x.VideoMode.Equals("MODE1"))
                {
                    using (var reader = CUrl.VIDEO_QUALITY(ip, port, x.Encoder, "NONE", x.StreamNum))
                        if (CUrl.CheckError(ip, reader)) return;
                    using (var reader = CUrl.VIDEO_MAX_BITRATE(ip, port, x.VideoBitRate, x.StreamNum))
                        if (CUrl.CheckError(ip, reader)) return;
                    if (!x.VideoBitRate.Equals("UNLIMITED")) return;
                    using (var reader = CUrl.VIDEO_BITRATE(ip, port, x.VideoBitRateAvg, x.StreamNum))
                        if (CUrl.CheckError(ip, reader)) return;
                }
                else
                {
                    // Any other mode sends the chosen quality followed by the GOP length.
                    using (var reader = CUrl.VIDEO_QUALITY(ip, port, x.Encoder, x.VideoQuality, x.StreamNum))
                        if (CUrl.CheckError(ip, reader)) return;
                    using (var reader = CUrl.VIDEO_GOP_LENGTH(ip, port, x.VideoGop, x.StreamNum))
                        if (CUrl.CheckError(ip, reader)) return;
                }
            }
        }

        /// <summary>
        /// Maps a user-facing key to a device resolution string, falling back to the device's first
        /// listed capability. With the reply 'N1920x1080,N1280x720' and key "720P", ntsc is true
        /// and "N1280x720" is listed, so it is returned. Key "D1" gives "N720x480", which is not
        /// listed, so the result is "N1920x1080".
        /// </summary>
        private static string GetResolution(IPAddress ip, int port, string key, int ch)
        {
            // If the capability request returns nothing, capsStr stays empty, so Contains fails
            // and this default is returned.
            var res = "N1920x1080";
            var ntsc = false;
            var capsStr = new string[] { };
            using (var reader3 = CUrl.VIDEO_RESOLUTION_CAP(ip, port, ch))
            {
                if (!reader3.Equals(StreamReader.Null))
                {
                    while (reader3.Peek() >= 0)
                    {
                        var line = reader3.ReadLine();
                        if (line != null)
                        {
                            var lineStr = line.Trim('\r', '\n', ' ');
                            var capStr = lineStr.Replace("VIDEO_RESOLUTION_CAP=", "").Replace("'", "");
                            Console.WriteLine("{0} =>{1}", ip, lineStr);
                            // Each line read replaces capsStr, so the last line of the reply
                            // decides both the list and the fallback.
                            capsStr = capStr.Split(',');
                            res = capsStr[0];
                            // The N- or P-prefixed form is picked according to whether the first
                            // capability contains an "N" anywhere.
                            ntsc = res.IndexOf("N", StringComparison.Ordinal) != -1;
                        }
                    }
                }
            }
            string selected;
            switch (key)
            {
                case "1080P":
                    selected = ntsc ? "N1920x1080" : "P1920x1080";
                    break;
                case "720P":
                    selected = ntsc ? "N1280x720" : "P1280x720";
                    break;
                case "D1":
                    selected = ntsc ? "N720x480" : "P720x576";
                    break;
                case "VGA":
                    selected = ntsc ? "N640x480" : "P640x480";
                    break;
                case "CIF":
                    selected = ntsc ? "N352x240" : "P352x288";
                    break;
                case "QVGA":
                    selected = ntsc ? "N320x240" : "P320x240";
                    break;
                case "QCIF":
                    selected = ntsc ? "N176x112" : "P176x144";
                    break;
                case "QQVGA":
                    selected = ntsc ? "N160x112" : "P160x112";
                    break;
                // The following sizes exist only in the N-prefixed form, whatever the first
                // capability is.
                case "2048x1536":
                    selected = "N2048x1536";
                    break;
                case "1440x1080":
                    selected = "N1440x1080";
                    break;
                case "1280x960":
                    selected = "N1280x960";
                    break;
                case "800x600":
                    selected = "N800x600";
                    break;
                // An unknown key selects the first capability, so the device's own default is
                // kept.
                default:
                    selected = res;
                    break;
            }
            // The mapped string is used only if the device listed it exactly; otherwise the first
            // capability is used.
            return capsStr.Contains(selected) ? selected : res;
        }

        //--------------------------------

        private static int GetFps(string key, string fpscap)
        {
            Console.WriteLine(@"Fps Cap {0}", fpscap.Replace("'", ""));
            var fpsCap = fpscap.Split(',');
            // The last listed entry is taken as the maximum. For "1,5,15,30", fps is 30. If that
            // entry does not parse, fps is 0.
            int.TryParse(fpsCap[fpsCap.Length - 1], out var fps);
            // "1" and "2" are returned as-is, without checking the capability list.
            switch (key)
            {
                case "1":
                    return 1;
                case "2":
                    return 2;
            }
            if (key.Equals(Parameter.CText.IDS_VAL_MAX))
            {
                Console.WriteLine(@"Get Fps {0}", fps);
                return fps;
            }
            // HALF turns 30 into 15, and QUARTER turns 30 into 7 by integer division.
            if (key.Equals(Parameter.CText.IDS_VAL_HALF))
                fps /= 2;
            if (key.Equals(Parameter.CText.IDS_VAL_QUARTER))
                fps /= 4;
            // An exact match in the list is used directly. A key that is none of the recognised
            // values leaves fps at the maximum, which is in the list.
            if (fpsCap.Contains(fps.ToString()))
            {
                Console.WriteLine(@"Get Fps {0}", fps);
                return fps;
            }

            // Otherwise the first listed rate above the computed one is chosen. For example, 7
            // becomes 15 in "1,5,15,30". Entries that fail to parse read as 0 and are skipped.
            foreach (var t in fpsCap)
            {
                int.TryParse(t, out var a);
                if (a <= fps) continue;
                Console.WriteLine(@"Get Fps {0}", fps);
                return a;
            }
            // If no listed rate is higher, the computed value is returned even though the device
            // did not list it.
            Console.WriteLine(@"Get Fps {0}", fps);
            return fps;
        }
    }
}
