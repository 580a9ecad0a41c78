/*
 * Timed waits for the device workflows. DELAY gives a Task that completes after a given number of
 * milliseconds. BOOT_OFF, BOOT_ON and NORMAL_WAIT block one second per step, report a countdown
 * through H.STATUS, and stop early when H.STOP_ALL is set. BOOT_OFF watches for ping to fail, and
 * BOOT_ON waits for the device's MAC to show up again in scan results.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using EVVADEX;
using EVVADEX.FLOW;
using EVVADEX.FUNC;
using EVVADEX.OBJECT;

namespace EVVADEX.FUNC
{
    #region __FUNC_WAIT__
    public static class FUNC_WAIT
    {
        #region __DELAY__

        /// <summary>
        /// Completes once after the given milliseconds, on a timer thread, without blocking.
        /// Callers here add .Wait() to block.
        /// </summary>
        public static Task DELAY(this int milliseconds)
        {
            var tcs = new TaskCompletionSource<object>();
            System.Threading.Timer timer = null;
            // the callback holds the timer, so it is not collected before it fires, and disposes it then
            timer = new System.Threading.Timer(_ =>
            {
                timer.Dispose();
                tcs.SetResult(null);
            });
            // The timer is created stopped and started only here, so timer is already assigned
            // when the callback runs. Period Infinite makes it fire once.
            timer.Change(milliseconds, System.Threading.Timeout.Infinite);
            return tcs.Task;
        }
        #endregion

        /// <summary>
        /// Waits for the device to stop answering pings, for example after a reboot command. Each
        /// round waits one second and then pings; a failed ping returns BOOT_OFF, while STOP_ALL or
        /// BOOT_OFF_CHECK_TIME answered pings return BOOT_OFF_TM.
        /// </summary>
        public static STATUS BOOT_OFF(this UID uid)
        {
            var h = uid.H;
            var cnt = h.BOOT_OFF_CHECK_TIME;
            while (cnt > 0)
            {
                if (!h.STOP_ALL)
                    DELAY(1000).ContinueWith((obj) => { h.STATUS(new FILL_STATUS(uid, STATUS.WATING, cnt.ToString())); }).Wait();
                else
                    break;
                // A device that still answers costs one count. With BOOT_OFF_CHECK_TIME 30 the
                // wait gives up after 30 answered pings.
                if (FUNC_NET.IS_PING(uid.IP, h))
                {
                    cnt--;
                    continue;
                }
                h.STATUS(new FILL_STATUS(uid, STATUS.BOOT_OFF));
                h.CONSOLE(string.Format("======[ {0} ] WAIT_FINISH  ======", uid.IP));
                return STATUS.BOOT_OFF;
            }
            return STATUS.BOOT_OFF_TM;
        }

        public static STATUS BOOT_ON(this UID uid)
        {
            var h = uid.H;
            // The MAC is removed from the scan table first, so a later CD_FIND hit means the
            // device was discovered again after rebooting, not an old entry.
            h.UID_SCAN.CD_KILL(uid.MAC);
            h.CONSOLE(string.Format("======[ {0} ] DELETE BOOT_ON_ID======", uid.MAC));
            var cnt = h.BOOT_ON_WAIT_TIME;
            // The condition is >= 0, so BOOT_ON_WAIT_TIME 5 waits six seconds and shows 5 down to
            // 0.
            while (cnt >= 0)
            {
                if (!h.STOP_ALL)
                    DELAY(1000).ContinueWith((obj) => h.STATUS(new FILL_STATUS(uid, STATUS.WATING, cnt.ToString()))).Wait();
                else
                    break;
                cnt--;
            }
            h.STATUS(new FILL_STATUS(uid, STATUS.AUTO_SCAN));
            //  RE-SCAN
            cnt = uid.H.BOOT_ON_CHECK_TIME.TIME_2_TIMES(uid.H.SCAN_WAIT_TIME);
            // Number of scan rounds is BOOT_ON_CHECK_TIME / SCAN_WAIT_TIME, at least 1. With 60
            // and 5 that is 12 rounds, shown as 13 down to 2 because shownCount adds one.
            while (cnt > 0)
            {
                if (!h.STOP_ALL)
                {
                    var shownCount = cnt + 1;
                    FUNC_SCAN.SEND(h);
                    FLOW_MDEVICE_SCAN.MDEVICE_SCAN(h);
                    DELAY(h.SCAN_WAIT_TIME * 1000).ContinueWith(
                        (obj) => h.STATUS(new FILL_STATUS(uid, STATUS.WATING, shownCount.ToString()))).Wait();
                }
                else
                    break;

                // After each scan and wait, the MAC is looked up. A hit returns BOOT_ON; using up
                // the rounds or STOP_ALL returns BOOT_ON_TM.
                if (!h.UID_SCAN.CD_FIND(uid.MAC))
                {
                    cnt--;
                    continue;
                }
                h.STATUS(new FILL_STATUS(uid, STATUS.BOOT_ON));
                DELAY(500).Wait();
                h.CONSOLE(string.Format("======[ {0} ] AUTO_SCAN_FINISH ======", uid.MAC));
                return STATUS.BOOT_ON;
            }
            return STATUS.BOOT_ON_TM;
        }

        /// <summary>
        /// Blocks sec + 1 seconds, showing sec down to 0, unless STOP_ALL is set.
        /// </summary>
        public static void NORMAL_WAIT(this UID uid, int sec)
        {
            var h = uid.H;
            var cnt = sec;
            while (cnt >= 0)
            {
                if (!h.STOP_ALL)
                {
                    var shownCount = cnt;
                    DELAY(1000).ContinueWith((obj) => { h.STATUS(new FILL_STATUS(uid, STATUS.WATING, shownCount.ToString())); }).Wait();
                }
                else
                    break;
                cnt--;
            }
        }

        /// <summary>
        /// Blocks until the caller's flag turns true. The ref parameter lets the loop see the
        /// caller's variable, and DoEvents runs the calling thread's pending window messages every
        /// 50 ms, so form handlers can run and set the flag while the loop waits.
        /// </summary>
        public static void LOOP_WAIT(this ref bool stop)
        {
            while (true)
            {
                if (stop)
                {
                    break;
                }
                DELAY(50).Wait();
                Application.DoEvents();
            }
        }
        #region __TIME_2_TIMES__
        /// <summary>
        /// Integer division with a floor of 1, for example 7/5 gives 1 and 3/5 gives 0, raised to
        /// 1. A scanp of 0 throws DivideByZeroException.
        /// </summary>
        private static int TIME_2_TIMES(this int time, int scanp)
        {
            var t = time / scanp;
            return 1 > t ? 1 : t;
        }
        #endregion
    }
}
#endregion
