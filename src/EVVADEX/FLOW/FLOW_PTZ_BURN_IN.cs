/*
 * Runs pan-tilt-zoom camera burn-in and smoothness tests over a CONNECT by sending a fixed
 * sequence of URL commands and reporting progress through FUNC_OUTPUT.STATUS. Each of the three
 * public extension methods follows the same pattern. It sets manual focus, moves the head and
 * stores presets, builds and enables tour 1, waits, disables the tour, and reads
 * PT_ERROR_IN_STEPS. It does this twice, calls a private restore helper, and then range-checks
 * four parsed numbers. Every device step is checked at once, and the first non-OK status is
 * returned unchanged. No state outlives a call except what the commands leave on the camera, which
 * the restore helpers undo.
 */
using System;

using EVVADEX.FUNC;
using EVVADEX.FLOW;

namespace EVVADEX.FLOW
{
    /// <summary>
    /// Static holder for the extension methods. Every public method returns a STATUS that is one of
    /// three things: the first failing step's code, an NG code when a reading is out of range, or
    /// an OK code when all four readings pass.
    /// </summary>
    public static class FLOW_PTZ_BURN_IN
    {
        /// <summary>
        /// Runs two halves that mirror each other in x. In each half, slots 1 and 2 get presets, a
        /// two-entry tour runs for half of burn_in_time, and the error reading is taken afterwards.
        /// The method returns PTZ_BURN_IN_OK only when both readings' first two fields lie within
        /// plus or minus g.PTZ_BURN_IN_STEP.
        /// </summary>
        public static STATUS PTZ_BURN_IN_B9X(this CONNECT xConnect, int burn_in_time)//-只有B系且參數和演算法都不同
        {
            G g = xConnect.H;
            // The uid is built from the connection's MAC, Ip and Port. Every status report and
            // both NORMAL_WAIT calls use it, so all output from one run is tagged the same way.
            UID uid = new UID(g, xConnect.MAC, xConnect.Ip, xConnect.Port);
            // Integer division splits the time between the two tour runs. For example, 3600 gives
            // 1800 per half and 7 gives 3 per half, so the total waited is burn_in_time rounded
            // down to an even number.
            int wait = burn_in_time / 2;

            // Both start statuses are emitted before any command is sent, so listeners see the
            // phase begin even when the very first device step then fails.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_START));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_1ST_START));

            // Focus is put in MANUAL before any movement, and RESTORE_B9X later sends ZOOM_AF.
            // Each SEND_URL result goes to CK_URL along with this step's own NG code. Any result
            // other than STATUS.OK is returned straight to the caller, and no later command is
            // sent.
            URL_RESULT url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.FOCUS, "MANUAL");
            STATUS status = FUNC_URL.CK_URL(url_result, STATUS.SET_ZOOM_FOUCUS_NG);

            if (status != STATUS.OK)
                return status;

            // Homing to 0,0 first gives both halves the same starting point before the positions
            // that become presets.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,0,0,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            // Wait() blocks the calling thread until the delay completes, so the next command is
            // not sent while the move is still being issued. A pause of 500 follows every POSITION
            // command in this method.
            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,1000,1000,5,5");//-+1000=up, x_y_ph_sp
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            // PTZ_PRESET_SET runs right after the move, so slot 1 is stored where the previous
            // POSITION left the head. Swapping a POSITION and its following PRESET_SET would
            // change what each slot holds.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,1,0,0,65535,5,5,7,10,P1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            // The second preset uses positive x in this half. The second half sends -17000 with
            // the same y of 8000.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,17000,8000,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,1,0,0,65535,5,5,7,10,P2");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            // Two entries are registered under tour 1, with the second field counting 1 then 2.
            // Both must succeed before TOUR1 is enabled, and both halves send identical tour
            // strings.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,1,1,1,216,1,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,2,1,2,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            // Enabling TOUR1 is the last device step before the wait, so the tour runs for the
            // whole NORMAL_WAIT below.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "TOUR1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            // PROCESSING is reported, then NORMAL_WAIT blocks for `wait` while the tour runs. In
            // this method, these are the only long waits.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PROCESSING));
            FUNC_WAIT.NORMAL_WAIT(uid, wait);

            // The END statuses are emitted before the tour is disabled. A failure in the DISABLE
            // step is therefore returned after the phase has already been reported as ended.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_END));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_1ST_END));


            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "DISABLE");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            // After the tour is disabled, one move followed by a pause comes before the error
            // query in this first half.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-1000,4500,5,5");//-1000=down, x_y_ph_sp
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.GET_PT_ERROR_IN_STEPS));

            // PT_ERROR_IN_STEPS is sent with a null argument, and its reply goes through CK_URL
            // like every command step.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PT_ERROR_IN_STEPS, null);
            status = FUNC_URL.CK_URL(url_result, STATUS.GET_PT_ERROR_IN_STEPS_NG);

            if (status != STATUS.OK)
                return status;

            // The reply text is copied into temp_1th because url_result is reused by the second
            // half. It is reported raw now and parsed only after both halves. Parsing reads the
            // first two comma-separated fields; for example, "3,-2" later yields x = 3 and y = -2.
            string temp_1th = FUNC_DATA.GET_VALUE(url_result);
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_1ST_RESULT, temp_1th));

            // A new LONG_WATING_START and 2ST_START mark the second half, which repeats the first
            // half's steps with x negated.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_START));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_2ST_START));

            // The head starts from 0,0 again, the same home used at the start of the first half.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,0,0,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            // This mirrors the first half's 1000,1000 position, and slot 1 is stored here.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-1000,1000,5,5");//-1000=down, x_y_ph_sp
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            // The same slot numbers 1 and 2 are sent again, now at the mirrored positions. The
            // preset and tour strings match the first half exactly.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,1,0,0,65535,5,5,7,10,P1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-17000,8000,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,1,0,0,65535,5,5,7,10,P2");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,1,1,1,216,1,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,2,1,2,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "TOUR1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PROCESSING));
            // This waits the same `wait` as the first half, so each tour direction gets half of
            // burn_in_time.
            FUNC_WAIT.NORMAL_WAIT(uid, wait);

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_END));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_2ST_END));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "DISABLE");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            // Unlike the first half, no POSITION command or pause comes before this query; it
            // follows the tour DISABLE directly.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.GET_PT_ERROR_IN_STEPS));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PT_ERROR_IN_STEPS, null);
            status = FUNC_URL.CK_URL(url_result, STATUS.GET_PT_ERROR_IN_STEPS_NG);

            if (status != STATUS.OK)
                return status;

            // temp_2th holds the second reading for the final check, and it is reported raw just
            // like the first.
            string temp_2th = FUNC_DATA.GET_VALUE(url_result);
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_2ST_RESULT, temp_2th));

            // Restoring happens after both readings and before the range check, so the camera is
            // reset whether the result then passes or fails. The helper does not check its own
            // replies, so nothing it does changes the returned status.
            RESTORE_B9X(xConnect);

            // CHECKING marks the start of the local comparison. No more device commands follow.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.CHECKING));

            // Each reading is split on commas. Field 0 becomes x or tx and field 1 becomes y or
            // ty; any further fields are ignored.
            string[] temp_1th_arry = temp_1th.Split(',');
            string[] temp_2th_arry = temp_2th.Split(',');

            int x, y, tx, ty;

            int.TryParse(temp_1th_arry[0], out x);
            int.TryParse(temp_1th_arry[1], out y);

            int.TryParse(temp_2th_arry[0], out tx);
            int.TryParse(temp_2th_arry[1], out ty);

            // A value passes when -PTZ_BURN_IN_STEP <= v <= PTZ_BURN_IN_STEP, with both ends
            // included. For example, with a limit of 20, x = 20 passes and x = -21 returns NG. The
            // checks run in the order x, y, tx, ty, and the first failure decides the result.
            if (x > g.PTZ_BURN_IN_STEP || x < -g.PTZ_BURN_IN_STEP)
                return STATUS.PTZ_BURN_IN_NG;

            if (y > g.PTZ_BURN_IN_STEP || y < -g.PTZ_BURN_IN_STEP)
                return STATUS.PTZ_BURN_IN_NG;

            if (tx > g.PTZ_BURN_IN_STEP || tx < -g.PTZ_BURN_IN_STEP)
                return STATUS.PTZ_BURN_IN_NG;

            if (ty > g.PTZ_BURN_IN_STEP || ty < -g.PTZ_BURN_IN_STEP)
                return STATUS.PTZ_BURN_IN_NG;

            // This is reached only when all four values are inside the range.
            return STATUS.PTZ_BURN_IN_OK;
        }
        /// <summary>
        /// Has the same two-half, mirrored layout as PTZ_BURN_IN_B9X. The difference is that each
        /// half stores five presets and runs a five-entry tour. The first half also moves twice
        /// before its reading. The readings are judged against the same g.PTZ_BURN_IN_STEP limit.
        /// </summary>
        public static STATUS PTZ_BURN_IN_NON_B9X(this CONNECT xConnect, int burn_in_time)//-只有NON-B系且參數和演算法都不同
        {
            G g = xConnect.H;
            UID uid = new UID(g, xConnect.MAC, xConnect.Ip, xConnect.Port);
            // Each of the two tour runs waits half of burn_in_time, with integer division as in
            // the B9X method.
            int wait = burn_in_time / 2;

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_START));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_1ST_START));

            // Focus goes to MANUAL first, and RESTORE_NON_B9X sets ZOOM_AF at the end.
            URL_RESULT url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.FOCUS, "MANUAL");
            STATUS status = FUNC_URL.CK_URL(url_result, STATUS.SET_ZOOM_FOUCUS_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,0,0,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            // The first half stores slots 1 to 5 in order at 17400,8900, then 3570,1800,
            // 14820,7200, 7140,3600 and 10710,4500. Each POSITION is followed by a pause of 500,
            // then its PRESET_SET.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,17400,8900,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,1,0,0,65535,5,5,7,10,P1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,3570,1800,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,1,0,0,65535,5,5,7,10,P2");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,14820,7200,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            // Slots 3 to 5 are created only by this method among the burn-in tests, and
            // RESTORE_NON_B9X clears all five.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "3,1,0,0,65535,5,5,7,10,P3");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,7140,3600,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "4,1,0,0,65535,5,5,7,10,P4");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,10710,4500,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "5,1,0,0,65535,5,5,7,10,P5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            // Five entries are registered under tour 1. Entry 1 carries 1 in its sixth field and
            // entries 2 to 5 carry 2. Both halves send the same five strings.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,1,1,1,216,1,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,2,1,2,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,3,1,3,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,4,1,4,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,5,1,5,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            // The tour is enabled only after all five entries succeed. Any failed entry returns
            // that step's NG code before the tour starts.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "TOUR1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PROCESSING));
            // PROCESSING is reported, then NORMAL_WAIT blocks for `wait` while the five-entry tour
            // runs.
            FUNC_WAIT.NORMAL_WAIT(uid, wait);

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_END));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_1ST_END));

            // The tour is disabled after the END statuses, so a failure here is returned after the
            // phase was reported as ended.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "DISABLE");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            // Two moves, to -2000,4500 and then to -17600,4500, each followed by a pause, come
            // before the first reading. The B9X method makes only one move here.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-2000,4500,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-17600,4500,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();
            // GET_PT_ERROR_IN_STEPS is reported just before the query so progress output shows the
            // reading being taken.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.GET_PT_ERROR_IN_STEPS));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PT_ERROR_IN_STEPS, null);
            status = FUNC_URL.CK_URL(url_result, STATUS.GET_PT_ERROR_IN_STEPS_NG);

            if (status != STATUS.OK)
                return status;
            
            // The reply is copied into temp_1th before url_result is reused, and it is parsed only
            // after the second half.
            string temp_1th = FUNC_DATA.GET_VALUE(url_result);
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_1ST_RESULT, temp_1th));

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_START));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_2ST_START));

            // The second half homes to 0,0 and then stores the same five positions with x negated,
            // in slots 1 to 5 again.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,0,0,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-17400,8900,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            // Slot 1 is stored at -17400,8900, which mirrors the first half's 17400,8900.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,1,0,0,65535,5,5,7,10,P1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-3570,1800,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,1,0,0,65535,5,5,7,10,P2");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-14820,7200,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "3,1,0,0,65535,5,5,7,10,P3");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-7140,3600,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "4,1,0,0,65535,5,5,7,10,P4");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-10710,4500,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "5,1,0,0,65535,5,5,7,10,P5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            // These are the same five tour strings as in the first half, so only the stored
            // positions differ between halves.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,1,1,1,216,1,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,2,1,2,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,3,1,3,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,4,1,4,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,5,1,5,216,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "TOUR1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PROCESSING));
            // The second tour run also waits half of burn_in_time.
            FUNC_WAIT.NORMAL_WAIT(uid, wait);

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_END));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_2ST_END));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "DISABLE");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            // Only one move comes before the second reading. It goes to -17600,4500, the same
            // final position as in the first half.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-17600,4500,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.GET_PT_ERROR_IN_STEPS));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PT_ERROR_IN_STEPS, null);
            status = FUNC_URL.CK_URL(url_result, STATUS.GET_PT_ERROR_IN_STEPS_NG);

            if (status != STATUS.OK)
                return status;

            // temp_2th keeps the second reading for the final check.
            string temp_2th = FUNC_DATA.GET_VALUE(url_result);
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_BURN_IN_2ST_RESULT, temp_2th));

            // The restore clears slots 1 to 5 and sets focus back. Its replies are not checked.
            RESTORE_NON_B9X(xConnect);

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.CHECKING));

            // The first two comma-separated fields of each reading become x, y and tx, ty, as in
            // the B9X method.
            string[] temp_1th_arry = temp_1th.Split(',');
            string[] temp_2th_arry = temp_2th.Split(',');

            int x, y, tx, ty;

            int.TryParse(temp_1th_arry[0], out x);
            int.TryParse(temp_1th_arry[1], out y);

            int.TryParse(temp_2th_arry[0], out tx);
            int.TryParse(temp_2th_arry[1], out ty);

            // Each value must lie within plus or minus PTZ_BURN_IN_STEP inclusive. The first one
            // outside returns PTZ_BURN_IN_NG.
            if (x > g.PTZ_BURN_IN_STEP || x < -g.PTZ_BURN_IN_STEP)
                return STATUS.PTZ_BURN_IN_NG;

            if (y > g.PTZ_BURN_IN_STEP || y < -g.PTZ_BURN_IN_STEP)
                return STATUS.PTZ_BURN_IN_NG;

            if (tx > g.PTZ_BURN_IN_STEP || tx < -g.PTZ_BURN_IN_STEP)
                return STATUS.PTZ_BURN_IN_NG;

            if (ty > g.PTZ_BURN_IN_STEP || ty < -g.PTZ_BURN_IN_STEP)
                return STATUS.PTZ_BURN_IN_NG;

            // This is returned only after all four values pass.
            return STATUS.PTZ_BURN_IN_OK;
        }

        /// <summary>
        /// Runs three tours: a pre-run with a fixed wait of 90 over four presets, then two measured
        /// runs with a fixed wait of 15 each. There is no duration parameter. The pauses after
        /// moves are 5000 rather than 500. The readings are judged against g.PTZ_SMOOTH_STEP, with
        /// PTZ_SMOOTH_OK or PTZ_SMOOTH_NG as the outcome.
        /// </summary>
        public static STATUS PTZ_SMOOTH(this CONNECT xConnect)
        {
            G g = xConnect.H;
            UID uid = new UID(g, xConnect.MAC, xConnect.Ip, xConnect.Port);

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_START));
            // PTZ_SMOOTH_PRE_START marks the pre-run. No reading is taken from it, and only the
            // two later runs feed the final check.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_SMOOTH_PRE_START));

            URL_RESULT url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.FOCUS, "MANUAL");
            STATUS status = FUNC_URL.CK_URL(url_result, STATUS.SET_ZOOM_FOUCUS_NG);

            if (status != STATUS.OK)
                return status;

            // The pre-run presets are 0,0 in slot 1, 18000,0 in slot 2, -18000,0 in slot 3 and
            // 0,90 in slot 4. Pauses of 500 are used only in this pre-run.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,0,0,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,1,0,0,65535,5,5,7,10,P1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,18000,0,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,1,0,0,65535,5,5,7,10,P2");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-18000,0,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "3,1,0,0,65535,5,5,7,10,P3");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,0,90,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(500).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "4,1,0,0,65535,5,5,7,10,P4");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            // The pre-run tour strings carry 1 in the fifth field, where the burn-in tours use
            // 216. Entries 4 and 5 carry 1 and 4 in their fourth field, while the other tours
            // repeat the entry number there.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,1,1,1,1,1,2,2,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,2,1,2,1,1,2,2,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,3,1,3,1,1,2,2,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,4,1,1,1,1,2,2,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,5,1,4,1,1,2,2,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "TOUR1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;


            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PROCESSING));
            // This wait is fixed at 90 regardless of any input.
            FUNC_WAIT.NORMAL_WAIT(uid, 90);//-預跑

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_END));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_SMOOTH_PRE_END));//-預跑

            // The pre-run tour must be disabled successfully before the first measured run starts.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "DISABLE");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;


            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_START));
            // The first measured run gets its own LONG_WATING_START and start status, separate
            // from the pre-run's.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_SMOOTH_1ST_START));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,1000,1000,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            // Pauses in the measured runs are 5000, ten times the 500 used elsewhere in this file.
            FUNC_WAIT.DELAY(5000).Wait();

            // The 1000,1000 move just before this one is not stored. Slot 1 is overwritten here at
            // -17400,8900, and slot 2 is then set at 17000,8000.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-17400,8900,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(5000).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,1,0,0,65535,5,5,7,10,P1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,17000,8000,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(5000).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,1,0,0,65535,5,5,7,10,P2");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            // These differ from the burn-in tour strings only in the fifth field, which is 2
            // instead of 216.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,1,1,1,2,1,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,2,1,2,2,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "TOUR1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;


            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PROCESSING));
            // Each measured run waits a fixed 15, the same value in both runs.
            FUNC_WAIT.NORMAL_WAIT(uid, 15);

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_END));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_SMOOTH_1ST_END));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "DISABLE");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            // One move to -1000,4500 and a pause of 5000 come before the first reading.
            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-1000,4500,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(5000).Wait();
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.GET_PT_ERROR_IN_STEPS));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PT_ERROR_IN_STEPS, null);
            status = FUNC_URL.CK_URL(url_result, STATUS.GET_PT_ERROR_IN_STEPS_NG);

            if (status != STATUS.OK)
                return status;

            // temp_1th is kept for the final check and reported raw as PTZ_SMOOTH_1ST_RESULT.
            string temp_1th = FUNC_DATA.GET_VALUE(url_result);
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_SMOOTH_1ST_RESULT, temp_1th));


            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_START));
            // In the second measured run, slot 1 is stored at -1000,1000 and slot 2 at
            // -17000,8000. The tour strings are the same as in the first measured run.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_SMOOTH_2ST_START));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,0,0,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(5000).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-1000,1000,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(5000).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,1,0,0,65535,5,5,7,10,P1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.POSITION, "ABSOLUTE,-17000,8000,5,5");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_POSITION_NG);

            if (status != STATUS.OK)
                return status;

            FUNC_WAIT.DELAY(5000).Wait();

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,1,0,0,65535,5,5,7,10,P2");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_PRESET_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,1,1,1,2,1,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,2,1,2,2,2,5,5,7");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_SET_NG);

            if (status != STATUS.OK)
                return status;

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "TOUR1");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;


            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PROCESSING));
            // The second measured run also waits a fixed 15.
            FUNC_WAIT.NORMAL_WAIT(uid, 15);

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.LONG_WATING_END));
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_SMOOTH_2ST_END));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_STATE, "DISABLE");
            status = FUNC_URL.CK_URL(url_result, STATUS.SET_PTZ_TOUR_STATE_NG);

            if (status != STATUS.OK)
                return status;

            // No move or pause comes before this reading; it follows the tour DISABLE directly.
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.GET_PT_ERROR_IN_STEPS));

            url_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.PT_ERROR_IN_STEPS, null);
            status = FUNC_URL.CK_URL(url_result, STATUS.GET_PT_ERROR_IN_STEPS_NG);

            if (status != STATUS.OK)
                return status;

            // temp_2th is kept for the final check and reported raw as PTZ_SMOOTH_2ST_RESULT.
            string temp_2th = FUNC_DATA.GET_VALUE(url_result);
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.PTZ_SMOOTH_2ST_RESULT, temp_2th));

            // RESTORE_SMOOTH runs before the check, so the camera is reset whether the result
            // passes or fails.
            RESTORE_SMOOTH(xConnect);

            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.CHECKING));

            // The first two comma-separated fields of each reading become x, y and tx, ty.
            string[] temp_1th_arry = temp_1th.Split(',');
            string[] temp_2th_arry = temp_2th.Split(',');

            int x, y, tx, ty;

            int.TryParse(temp_1th_arry[0], out x);
            int.TryParse(temp_1th_arry[1], out y);

            int.TryParse(temp_2th_arry[0], out tx);
            int.TryParse(temp_2th_arry[1], out ty);

            // The limit here is PTZ_SMOOTH_STEP, not PTZ_BURN_IN_STEP. A value passes when it is
            // between minus and plus that limit, with both ends included.
            if (x > g.PTZ_SMOOTH_STEP || x < -g.PTZ_SMOOTH_STEP)
                return STATUS.PTZ_SMOOTH_NG;

            if (y > g.PTZ_SMOOTH_STEP || y < -g.PTZ_SMOOTH_STEP)
                return STATUS.PTZ_SMOOTH_NG;

            if (tx > g.PTZ_SMOOTH_STEP || tx < -g.PTZ_SMOOTH_STEP)
                return STATUS.PTZ_SMOOTH_NG;

            if (ty > g.PTZ_SMOOTH_STEP || ty < -g.PTZ_SMOOTH_STEP)
                return STATUS.PTZ_SMOOTH_NG;

            // This is returned only after all four values pass.
            return STATUS.PTZ_SMOOTH_OK;
        }

        /// <summary>
        /// 還原設定。
        /// </summary>
        private static void RESTORE_B9X(this CONNECT xConnect)
        {
            // Sets focus to ZOOM_AF, undoing the MANUAL setting, then sends "1,0" for tour 1 and
            // for preset slots 1 and 2. Those are the slots PTZ_BURN_IN_B9X fills. None of the
            // replies is checked.
            FUNC_URL.SEND_URL(xConnect, URL_CMD.FOCUS, "ZOOM_AF");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,0");
        }
        /// <summary>
        /// Matches RESTORE_B9X but also clears preset slots 3 to 5, covering all five slots
        /// PTZ_BURN_IN_NON_B9X stores. Its replies are not checked.
        /// </summary>
        private static void RESTORE_NON_B9X(this CONNECT xConnect)
        {
            FUNC_URL.SEND_URL(xConnect, URL_CMD.FOCUS, "ZOOM_AF");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "3,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "4,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "5,0");
        }
        /// <summary>
        /// Sets focus to ZOOM_AF, sends PTZ_AUTO_SPEED with "1", clears tour 1, and clears preset
        /// slots 1 to 4, which are the slots PTZ_SMOOTH fills. No reply is checked.
        /// </summary>
        private static void RESTORE_SMOOTH(this CONNECT xConnect)
        {
            FUNC_URL.SEND_URL(xConnect, URL_CMD.FOCUS, "ZOOM_AF");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_AUTO_SPEED, "1");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_TOUR_SET, "1,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "1,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "2,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "3,0");
            FUNC_URL.SEND_URL(xConnect, URL_CMD.PTZ_PRESET_SET, "4,0");
        }

    }
}
