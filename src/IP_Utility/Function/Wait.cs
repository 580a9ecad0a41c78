/*
 * Blocking wait helpers that poll a device's state in the Data store, keyed by MAC address, until
 * a return code arrives, G.StopStop is set or a round limit runs out. AutoScan requests discovery
 * and sends a UDP packet every 5 seconds, and Loop counts down seconds. Ping fires asynchronous
 * ICMP echoes, and their PingCompleted callback writes status text and code back into the same
 * store that Ping reads. Sec and Task keep a WinForms UI responsive while waiting by pumping
 * Application.DoEvents on the calling thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Parameter;
using System.Text;
using System.Net.NetworkInformation;
using System.Net;

namespace IP_Utility.Function
{
    static class Wait
    {
        /// <summary>
        /// Runs at most 20 rounds, 5 s apart (about 100 s). Return code 12 or MANUALADD_OK writes
        /// hitmessage with code 0 and ends the wait; any other exit (stop, UPLOAD_TM or rounds used
        /// up) writes the UPLOAD_TM text and code at the end.
        /// </summary>
        public static void AutoScan(string mac, string hitmessage = CText.OK)
        {
            var quantity = 0;
            // Held as object, so Equals(12) and the Code comparisons match only when QGet returns
            // a boxed int of that value.
            object returncode = 0;
            Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_PROCESS, 11);
            G.OnLoadManualDevice = true;
            while (quantity++ < 20)
            {
                if (G.StopStop) break;
                returncode = Data.QGet(mac, "CMD_RETURN", true);
                if (returncode.Equals(Code.IDS_ST_UPLOAD_TM)) break;
                if (returncode.Equals(12) || returncode.Equals(Code.IDS_ST_MANUALADD_OK))
                {
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT", hitmessage, 0);
                    break;
                }
                Console.WriteLine(@"=========AutoScan {0} =>[ {1} ]==========", quantity, mac);
                // Device lookup is skipped while G.OnChangeIp is set, but the UDP packet below is
                // still sent each round.
                if (!G.OnChangeIp)
                    MDevice.GetDeviceForAuto(mac);
                UdpSend.Send(G.LockIp, Encoding.ASCII.GetBytes("80503736"));
                System.Threading.Thread.Sleep(5000);
            }
            Console.WriteLine(@"=========AutoScan Finish =>[ {0} ]==========", mac);
            G.OnLoadManualDevice = false;
            System.Threading.Thread.Sleep(500);
            if (returncode.Equals(12) || returncode.Equals(Code.IDS_ST_MANUALADD_OK)) return;
            Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_UPLOAD_TM, Code.IDS_ST_UPLOAD_TM);
        }
        /// <summary>
        /// Waits up to sec one-second ticks, e.g. Loop(3, mac) sleeps at most 3 s; zero or negative
        /// sec returns at once, and G.StopStop or the UPLOAD_TM code ends it early.
        /// </summary>
        public static void Loop(int sec, string mac)
        {
            for (var i = sec; i > 0; i--)
            {
                if (G.StopStop) return;
                if (Data.QGet(mac, "CMD_RETURN", true).Equals(Code.IDS_ST_UPLOAD_TM))
                    return;
                Console.WriteLine(@"========= Wait {0} sec  =>[ {1} ]==========", i, mac);
                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Sends up to 60 pings, one per second. on=true waits for IDS_ST_PROCESS, the code
        /// PingCompleted records on a successful reply; on=false waits for IDS_ST_REBOOTING, the
        /// code it records on a timeout.
        /// </summary>
        public static void Ping(string mac, string ip, bool on = false, bool noshow = false)
        {
            var quantity = 0;
            var cmd = on ? Code.IDS_ST_PROCESS : Code.IDS_ST_REBOOTING;
            while (quantity++ < 60)
            {
                var info = new PingNeed
                               {
                                   Count = quantity,
                                   Ip = ip,
                                   Mac = mac,
                                   NoShow = noshow
                               };
                if (G.StopStop) return;
                if (Data.QGet(mac, "CMD_RETURN", true).Equals(cmd))
                    return;
                Console.WriteLine(@"PING {0} =>[ {1} ] =>[ {2} ]", quantity, ip, on);
                PingIp(info);
                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Starts a 500 ms echo to info.Ip with a 32-byte payload, TTL 32 and don't-fragment set,
        /// passing info as user state; SendAsync returns before any reply arrives. IPAddress.Parse
        /// throws if Ip is not a literal address.
        /// </summary>
        static void PingIp(PingNeed info)
        {
            var buffer = Encoding.ASCII.GetBytes(new string('a', 32));
            var options = new PingOptions(32, true);
            using (var pingSender = new Ping())
            {
                pingSender.PingCompleted += PingCompleted;
                pingSender.SendAsync(IPAddress.Parse(info.Ip), 500, buffer, options, info);
            }
        }
        static void PingCompleted(object sender, PingCompletedEventArgs e)
        {
            var info = (PingNeed)e.UserState;
            if (e.Reply == null) return; // cancelled or failed (e.g. no route to the address): nothing to judge, as the statuses below that break
            switch (e.Reply.Status)
            {
                case IPStatus.Success:
                    // Rounds 59 and 60 give up: even a successful reply there, e.g. Count 59 with
                    // Success, writes UPLOAD_TM.
                    if (info.Count >= 59)
                        Data.QUpdate(info.Mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_UPLOAD_TM, Code.IDS_ST_UPLOAD_TM);
                    else
                    {
                        // With NoShow the current status text is written back unchanged, so only
                        // the code moves.
                        var st = (string)Data.QGet(info.Mac, "DEVICE_STATUS_REPORT", false);
                        if (!info.NoShow)
                            st = CText.IDS_ST_PROCESS;
                        Data.QUpdate(info.Mac, "DEVICE_STATUS_REPORT", st, Code.IDS_ST_PROCESS);
                    }
                    break;
                case IPStatus.TimedOut:
                    if (info.Count >= 59)
                        Data.QUpdate(info.Mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_UPLOAD_TM, Code.IDS_ST_UPLOAD_TM);
                    else
                    {
                        var st = (string)Data.QGet(info.Mac, "DEVICE_STATUS_REPORT", false);
                        if (!info.NoShow)
                            st = CText.IDS_ST_REBOOTING;
                        Data.QUpdate(info.Mac, "DEVICE_STATUS_REPORT", st, Code.IDS_ST_REBOOTING);
                    }
                    break;
                case IPStatus.Unknown:
                case IPStatus.DestinationNetworkUnreachable:
                case IPStatus.DestinationHostUnreachable:
                case IPStatus.DestinationProtocolUnreachable:
                case IPStatus.DestinationPortUnreachable:
                case IPStatus.NoResources:
                case IPStatus.BadOption:
                case IPStatus.HardwareError:
                case IPStatus.PacketTooBig:
                case IPStatus.BadRoute:
                case IPStatus.TtlExpired:
                case IPStatus.TtlReassemblyTimeExceeded:
                case IPStatus.ParameterProblem:
                case IPStatus.SourceQuench:
                case IPStatus.BadDestination:
                case IPStatus.DestinationUnreachable:
                case IPStatus.TimeExceeded:
                case IPStatus.BadHeader:
                case IPStatus.UnrecognizedNextHeader:
                case IPStatus.IcmpError:
                case IPStatus.DestinationScopeMismatch:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Waits about sec seconds in 10 ms steps while pumping UI messages, e.g. Sec(3) runs 300
        /// steps; zero or negative returns at once.
        /// </summary>
        public static void Sec(int sec)
        {
            int s = sec * 100;
            while (s-- > 0)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Polls every 1 ms while pumping messages; a null task returns at once, and a faulted or
        /// canceled task surfaces through Wait as an AggregateException.
        /// </summary>
        public static void Task(Task task)
        {
            if (task == null) return;
            while (!task.Wait(1))
                Application.DoEvents();
        }
    }
    /// <summary>
    /// Per-ping state handed to SendAsync as user state and read back in PingCompleted.
    /// </summary>
    public class PingNeed
    {
        public string Ip { get; set; }
        public string Mac { get; set; }
        public int Count { get; set; }
        public int Port { get; set; }
        public bool NoShow { get; set; }
    }
}
