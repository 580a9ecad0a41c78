/*
 * Pushes motion-detection areas, and for some platforms a red-line (PIR) setting, to every device
 * whose CMD_RETURN is 3, in parallel. For each device it can first read the current areas (the Old
 * flags) and the video resolution (the AllV flags). It then picks each of the three rectangles
 * from the typed coordinates, the full frame or the device's current area. SendUrl builds one
 * command per area, with a special format for platform "0F".
 */
using IP_Utility.Parameter;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Console = System.Console;

namespace IP_Utility.Function
{
    static class Setting2
    {
        public static void Run(MontionFormat motion, MontionFormat redLine)
        {
            // Only motion is null-checked. redLine is used just for platforms "02" and "03".
            if (motion == null) return;
            //--
            Parallel.ForEach(Data.Select("DEVICE_WAN_IP", true), Default.ParallelMax, sip =>
            {
                if (!Data.QGet(sip, "CMD_RETURN", true).Equals(3)) return;
                object platform = Data.QGet(sip, "DEVICE_PLATFORM", false);
                //--
                if (platform.Equals("06") || platform.Equals("07") || platform.Equals("0E")) return;
                var ip = IPAddress.Parse(sip);
                int port = (int)Data.QGet(sip, "DEVICE_PORT", true);
                //--
                //--
                // red line
                var oldSx = new System.Collections.Generic.List<int>();
                var oldEy = new System.Collections.Generic.List<int>();
                var oldSy = new System.Collections.Generic.List<int>();
                var oldEx = new System.Collections.Generic.List<int>();
                // The red-line call uses redLine's Enable1, Sen1 and Sec1 values as its three
                // fields.
                if (platform.Equals("02") || platform.Equals("03"))
                    SendRedLine(ip, port, redLine.Enable1, redLine.Sen1, redLine.Sec1);
                //--
                if (motion.Old1 || motion.Old2 || motion.Old3)
                {
                    using (StreamReader sr = CUrl.MOTION_CONFIG(ip, port))
                    {
                        // With no reply, the lambda returns, so this device gets none of the three
                        // area commands.
                        if (sr.Equals(StreamReader.Null)) return;
                        while (sr.Peek() >= 0)
                        {
                            string strSplit = sr.ReadLine();
                            if (strSplit != null)
                            {
                                string strRead = strSplit.Trim(' ', '\r', '\n');
                                Console.WriteLine(strRead);
                                // An ERROR reply records three zero rectangles and stops, so the
                                // Old branches below send 0,0,0,0.
                                if (strRead.IndexOf("ERROR", StringComparison.Ordinal) != -1)
                                {
                                    for (int i = 0; i < 3; i++)
                                    {
                                        oldSx.Add(0);
                                        oldSy.Add(0);
                                        oldEx.Add(0);
                                        oldEy.Add(0);
                                    }
                                    break;
                                }
                                //--
                                string[] parts = strRead.Split(',');
                                int startX, startY, endX, endY;
                                int.TryParse(parts[2], out startX);
                                int.TryParse(parts[3], out startY);
                                int.TryParse(parts[4], out endX);
                                int.TryParse(parts[5], out endY);
                                oldSx.Add(startX);
                                oldSy.Add(startY);
                                oldEx.Add(endX);
                                oldEy.Add(endY);
                            }
                        }
                    }
                }
                //--
                int width = 1; // video resolution set
                int height = 1; // video resolution set
                if (motion.AllV1 || motion.AllV2 || motion.AllV3)
                {
                    using (StreamReader sr = CUrl.V2_VIDEO_RESOLUTION(ip, port))
                    {
                        if (!sr.Equals(StreamReader.Null))
                        {
                            while (sr.Peek() >= 0)
                            {
                                string strSplit = sr.ReadLine();
                                if (strSplit != null)
                                {
                                    string strRead = strSplit.Trim(' ', '\r', '\n');
                                    Console.WriteLine(strRead);
                                    //--
                                    string[] parts =
                                        strRead.Replace("V2_VIDEO_RESOLUTION=", "").Replace("'", "").Split('x');
                                    int.TryParse(parts[0], out width);
                                    int.TryParse(parts[1], out height);
                                }
                            }
                        }
                    }
                }
                //--
                int px = motion.Sx1;
                int py = motion.Sy1;
                int ex = motion.Ex1;
                int ey = motion.Ey1;
                if (motion.AllV1)
                {
                    px = 0; py = 0; ex = width - 1; ey = height - 1;
                }
                // Old is applied after AllV, so the device's current area wins when both are set.
                if (motion.Old1)
                {
                    px = oldSx.ElementAt(0); py = oldSy.ElementAt(0); ex = oldEx.ElementAt(0); ey = oldEy.ElementAt(0);
                }
                SendUrl(ip, port, 1, motion.Enable1, px, py, ex, ey, motion.Sen1, motion.Sec1, motion.Size1);
                //--
                px = motion.Sx2;
                py = motion.Sy2;
                ex = motion.Ex2;
                ey = motion.Ey2;
                if (motion.AllV2)
                {
                    px = 0; py = 0; ex = width - 1; ey = height - 1;
                }
                if (motion.Old2)
                {
                    px = oldSx.ElementAt(1); py = oldSy.ElementAt(1); ex = oldEx.ElementAt(1); ey = oldEy.ElementAt(1);
                }
                SendUrl(ip, port, 2, motion.Enable2, px, py, ex, ey, motion.Sen2, motion.Sec2, motion.Size2);
                //--
                px = motion.Sx3;
                py = motion.Sy3;
                ex = motion.Ex3;
                ey = motion.Ey3;
                if (motion.AllV3)
                {
                    px = 0; py = 0; ex = width - 1; ey = height - 1;
                }
                if (motion.Old3)
                {
                    px = oldSx.ElementAt(2); py = oldSy.ElementAt(2); ex = oldEx.ElementAt(2); ey = oldEy.ElementAt(2);
                }
                SendUrl(ip, port, 3, motion.Enable3, px, py, ex, ey, motion.Sen3, motion.Sec3, motion.Size3);
            });
        }

        private static void SendUrl(IPAddress ip, int port, int n, int state, int sx, int sy, int ex, int ey, int sen, int time, int thd)
        {
            // The platform is looked up again for each area. A G.NoAdvInfo platform is marked not
            // supported once per area and gets no command.
            string platform = (string) Data.QGet(ip.ToString(), "DEVICE_PLATFORM", false);
            //--
            if (G.NoAdvInfo.Contains(platform))
            {
                Data.QUpdate(ip.ToString(), "DEVICE_STATUS_REPORT", CText.NEW_NOT_SUPPORT, Code.NEW_NOT_SUPPORT);
                return;
            }
            //--
            string cmd = platform == "0F"
                ? _LORVALIA(n, state, sx, sy, ex, ey, sen, time, thd)
                : $"{n},{state},{sx},{sy},{ex},{ey},{sen},{time},{thd}";
            using (StreamReader sr = CUrl.MOTION_CONFIG(ip, port, cmd))
            {
                CUrl.CheckError(ip, sr);
            }
        }

        private static void SendRedLine(IPAddress ip, int port, int n, int sen, int time)
        {
            // Sent through PIR_MD_CONFIG as "n,sen,time".
            string cmd = $"{n},{sen},{time}";
            using (StreamReader sr = CUrl.PIR_MD_CONFIG(ip, port, cmd))
            {
                CUrl.CheckError(ip, sr);
            }
        }

        private static string _LORVALIA(int n, int state, int sx, int sy, int ex, int ey, int sen, int time, int thd)
        {
            Console.WriteLine("LORVALIA");
            // A zero-width or zero-height box grows by one pixel: sx = ex = 100 becomes ex = 101.
            if (ex == sx) ex = sx + 1;
            if (ey == sy) ey = sy + 1;
            return $"{n},{state},{sx},{sy},{ex},{ey},{sen},{time},{thd}";
        }
    }
}
