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
        public static void Run(MontionFormat o, MontionFormat x)
        {
            if (o == null) return;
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
                var szen = new System.Collections.Generic.List<int>();
                var stime = new System.Collections.Generic.List<int>();
                var sx = new System.Collections.Generic.List<int>();
                var sy = new System.Collections.Generic.List<int>();
                if (platform.Equals("02") || platform.Equals("03"))
                    SendRedLine(ip, port, x.Enable1, x.Sen1, x.Sec1);
                //--
                if (o.Old1 || o.Old2 || o.Old3)
                {
                    using (StreamReader sr = CUrl.MOTION_CONFIG(ip, port))
                    {
                        if (sr.Equals(StreamReader.Null)) return;
                        while (sr.Peek() >= 0)
                        {
                            string strSplit = sr.ReadLine();
                            if (strSplit != null)
                            {
                                string strRead = strSplit.Trim('\x0020', '\r', '\n');
                                Console.WriteLine(strRead);
                                if (strRead.IndexOf("ERROR", StringComparison.Ordinal) != -1)
                                {
                                    for (int i = 0; i < 3; i++)
                                    {
                                        szen.Add(0);
                                        sx.Add(0);
                                        sy.Add(0);
                                        stime.Add(0);
                                    }
                                    break;
                                }
                                //--
                                string[] thespl = strRead.Split(',');
                                int cx, cy, mtime, tmsen;
                                int.TryParse(thespl[2], out cx);
                                int.TryParse(thespl[3], out cy);
                                int.TryParse(thespl[4], out mtime);
                                int.TryParse(thespl[5], out tmsen);
                                szen.Add(cx);
                                sx.Add(cy);
                                sy.Add(mtime);
                                stime.Add(tmsen);
                            }
                        }
                    }
                }
                //--
                int dx = 1; // video resolution set
                int dy = 1; // video resolution set
                if (o.AllV1 || o.AllV2 || o.AllV3)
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
                                    string strRead = strSplit.Trim('\x0020', '\r', '\n');
                                    Console.WriteLine(strRead);
                                    //--
                                    string[] thespl =
                                        strRead.Replace("V2_VIDEO_RESOLUTION=", "").Replace("'", "").Split('x');
                                    int.TryParse(thespl[0], out dx);
                                    int.TryParse(thespl[1], out dy);
                                }
                            }
                        }
                    }
                }
                //--
                int px = o.Sx1;
                int py = o.Sy1;
                int ex = o.Ex1;
                int ey = o.Ey1;
                if (o.AllV1)
                {
                    px = 0; py = 0; ex = dx - 1; ey = dy - 1;
                }
                if (o.Old1)
                {
                    px = szen.ElementAt(0); py = sx.ElementAt(0); ex = sy.ElementAt(0); ey = stime.ElementAt(0);
                }
                SendUrl(ip, port, 1, o.Enable1, px, py, ex, ey, o.Sen1, o.Sec1, o.Size1);
                //--
                px = o.Sx2;
                py = o.Sy2;
                ex = o.Ex2;
                ey = o.Ey2;
                if (o.AllV2)
                {
                    px = 0; py = 0; ex = dx - 1; ey = dy - 1;
                }
                if (o.Old2)
                {
                    px = szen.ElementAt(1); py = sx.ElementAt(1); ex = sy.ElementAt(1); ey = stime.ElementAt(1);
                }
                SendUrl(ip, port, 2, o.Enable2, px, py, ex, ey, o.Sen2, o.Sec2, o.Size2);
                //--
                px = o.Sx3;
                py = o.Sy3;
                ex = o.Ex3;
                ey = o.Ey3;
                if (o.AllV3)
                {
                    px = 0; py = 0; ex = dx - 1; ey = dy - 1;
                }
                if (o.Old3)
                {
                    px = szen.ElementAt(2); py = sx.ElementAt(2); ex = sy.ElementAt(2); ey = stime.ElementAt(2);
                }
                SendUrl(ip, port, 3, o.Enable3, px, py, ex, ey, o.Sen3, o.Sec3, o.Size3);
            });
        }

        private static void SendUrl(IPAddress ip, int port, int n, int state, int sx, int sy, int ex, int ey, int sen, int time, int thd)
        {
            string platform = (string) Data.QGet(ip.ToString(), "DEVICE_PLATFORM", false);
            //--
            if (G.NoAdvInfo.Contains(platform))
            {
                Data.QUpdate(ip.ToString(), "DEVICE_STATUS_REPORT", CText.NEW_NOT_SUPPORT, 26);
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
            string cmd = $"{n},{sen},{time}";
            using (StreamReader sr = CUrl.PIR_MD_CONFIG(ip, port, cmd))
            {
                CUrl.CheckError(ip, sr);
            }
        }

        private static string _LORVALIA(int n, int state, int sx, int sy, int ex, int ey, int sen, int time, int thd)
        {
            Console.WriteLine("LORVALIA");
            if (ex == sx) ex = sx + 1;
            if (ey == sy) ey = sy + 1;
            return $"{n},{state},{sx},{sy},{ex},{ey},{sen},{time},{thd}";
        }
    }
}
