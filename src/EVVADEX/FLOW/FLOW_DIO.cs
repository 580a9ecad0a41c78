/*
 * Runs digital input/output checks against a connected device and reports each outcome as a STATUS
 * value. Both DIO_TEST overloads follow one pattern: send a command with FUNC_URL.SEND_URL, let
 * CK_URL turn a failed reply into a specific NG status that is returned at once, then read DI and
 * DO with FUNC_DATA.DIO_STATUS and log both to the console of the G handle. The manual overload
 * also hands control to the UI through the callback stored by SET_DIO_CALLBACK and blocks in
 * FUNC_WAIT.LOOP_WAIT on the static DIO_WAIT_MSG_PUSH flag. The automatic overload configures
 * ports where needed, writes outputs, checks the inputs, and reads them again after a one-second
 * delay.
 */
using System;
using EVVADEX.FUNC;

namespace EVVADEX.FLOW
{
    public static class FLOW_DIO
    {
        /// <summary>
        /// Signature the UI side supplies; it gets back the pointer stored with it and the action
        /// being requested: push, release, or a UI-defined input.
        /// </summary>
        public delegate void DIO_CALLBACK(IntPtr userparam, UI_ACTION action);

        /// <summary>
        /// The manual test passes this flag by reference to FUNC_WAIT.LOOP_WAIT. Because it is
        /// public and static, one value is shared by every G handle and every test in the process.
        /// The manual test writes false to it before its waits, so a value left from an earlier
        /// wait is not carried into the next one.
        /// </summary>
        public static bool DIO_WAIT_MSG_PUSH = false;

        /// <summary>
        /// Stores the UI callback and its user pointer on the handle. The manual DIO_TEST invokes
        /// h.DIO_CALLBACK directly, so this must be called on the same G before that test runs. A
        /// null callback throws ArgumentNullException before anything is assigned, which leaves the
        /// handle unchanged. A zero userparam is accepted and handed to the callback as it is.
        /// </summary>
        public static void SET_DIO_CALLBACK(this G h, IntPtr userparam, DIO_CALLBACK callback)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            h.DIO_MANUAL_CALLBACK_USER_PARAM = userparam;
            h.DIO_CALLBACK = callback;
        }

        /// <summary>
        /// Manual check that needs someone to act on the inputs. The UI is asked through the
        /// callback, the flow blocks in LOOP_WAIT, and the DI value read afterwards is compared
        /// with an earlier reading. Any failed status read returns its NG status immediately.
        /// </summary>
        public static STATUS DIO_TEST(this DIO_MANUAL_REQ REQ)
        {
            CONNECT xConn = REQ.XCONNECT;
            G h = xConn.H;
            DIO_MANUAL_CMD mCMD = REQ.CMD;

            // First DIO_STATUS read; a bad reply returns GET_DIO_STATUS_NG before the UI is
            // involved at all.
            URL_RESULT r = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_STATUS);

            STATUS s = FUNC_URL.CK_URL(r, STATUS.GET_DIO_STATUS_NG);
            if (s != STATUS.OK) return s;

            // Baseline reading; the DI case compares the reading taken after the push against this
            // one.
            DIO_STATUS status_a = FUNC_DATA.DIO_STATUS(r);
            FUNC_OUTPUT.CONSOLE(h, string.Format("DI   {0}", status_a.DI));
            FUNC_OUTPUT.CONSOLE(h, string.Format("DO {0}", status_a.DO));

            FUNC_OUTPUT.CONSOLE(h, "WAIT_UI_MSG_ACTION");
            // Cleared before any callback fires, so the first wait in either case starts from
            // false.
            DIO_WAIT_MSG_PUSH = false;

            switch (mCMD)
            {
                case DIO_MANUAL_CMD.DI:
                    // First step requests PUSH_INPUT_SW and then blocks inside LOOP_WAIT on the
                    // calling thread, so the caller is held for as long as that wait lasts.
                    h.DIO_CALLBACK.Invoke(h.DIO_MANUAL_CALLBACK_USER_PARAM, UI_ACTION.PUSH_INPUT_SW);
                    FUNC_WAIT.LOOP_WAIT(ref DIO_WAIT_MSG_PUSH);
                    FUNC_OUTPUT.CONSOLE(h, "EXIT_UI_MSG_WAIT_LOOP");

                    r = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_STATUS);
                    s = FUNC_URL.CK_URL(r, STATUS.GET_DIO_STATUS_NG);
                    if (s != STATUS.OK) return s;

                    DIO_STATUS status_b = FUNC_DATA.DIO_STATUS(r);
                    FUNC_OUTPUT.CONSOLE(h, string.Format("DI   {0}", status_b.DI));
                    FUNC_OUTPUT.CONSOLE(h, string.Format("DO {0}", status_b.DO));
                    // Pushing must change the DI value. For example, DI 0 before and 0 after gives
                    // DI_1_CK_NG, while 0 and then 1 continues to the release step.
                    if (status_a.DI == status_b.DI) return STATUS.DI_1_CK_NG;

                    // Cleared again so the second wait does not start from the value that ended
                    // the first.
                    DIO_WAIT_MSG_PUSH = false;
                    // Second step requests RELEASE_INPUT_SW and waits the same way before reading
                    // the status a third time.
                    h.DIO_CALLBACK.Invoke(h.DIO_MANUAL_CALLBACK_USER_PARAM, UI_ACTION.RELEASE_INPUT_SW);
                    FUNC_WAIT.LOOP_WAIT(ref DIO_WAIT_MSG_PUSH);
                    FUNC_OUTPUT.CONSOLE(h, "EXIT_UI_MSG_WAIT_LOOP");

                    r = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_STATUS);
                    s = FUNC_URL.CK_URL(r, STATUS.GET_DIO_STATUS_NG);
                    if (s != STATUS.OK) return s;

                    DIO_STATUS status_c = FUNC_DATA.DIO_STATUS(r);
                    FUNC_OUTPUT.CONSOLE(h, string.Format("DI   {0}", status_c.DI));
                    FUNC_OUTPUT.CONSOLE(h, string.Format("DO {0}", status_c.DO));
                    // Only the pushed and released readings are compared, so the released reading
                    // need not equal the baseline. DI 0, 1, 0 yields DI_1_DEFAULT_OK, whereas 0,
                    // 1, 1 yields DI_MANUAL_CK_NG.
                    return ((status_b.DI != status_c.DI)) ? STATUS.DI_1_DEFAULT_OK : STATUS.DI_MANUAL_CK_NG;

                case DIO_MANUAL_CMD.DI4DO2:
                    // This case writes the output mask as a hex string before asking the UI for
                    // input. No baseline comparison is made here; only the final reading decides
                    // the result.
                    r = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_OUTPUT, "0x03");
                    s = FUNC_URL.CK_URL(r, STATUS.SET_DIO_OUTPUT_NG);
                    if (s != STATUS.OK) return s;

                    // The one-second pause blocks synchronously on the delay task before the
                    // callback is invoked.
                    FUNC_WAIT.DELAY(1000).Wait();
                    h.DIO_CALLBACK.Invoke(h.DIO_MANUAL_CALLBACK_USER_PARAM, UI_ACTION.BY_UI_DESIGN_INPUT);
                    // The flag is not cleared again here; this wait depends on the reset done
                    // before the switch.
                    FUNC_WAIT.LOOP_WAIT(ref DIO_WAIT_MSG_PUSH);


                    r = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_STATUS);
                    s = FUNC_URL.CK_URL(r, STATUS.GET_DIO_STATUS_NG);
                    if (s != STATUS.OK) return s;

                    DIO_STATUS status_e = FUNC_DATA.DIO_STATUS(r);
                    FUNC_OUTPUT.CONSOLE(h, string.Format("DI   {0}", status_e.DI));
                    FUNC_OUTPUT.CONSOLE(h, string.Format("DO {0}", status_e.DO));

                    // The first high bit among 1 to 4, checked in that order, decides the result.
                    // DI with bits 2 and 3 high and bit 1 low returns DI_2_DEFAULT_OK; no bit high
                    // gives DI4DO2_CK_NG.
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_e.DI, 1)) return STATUS.DI_1_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_e.DI, 2)) return STATUS.DI_2_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_e.DI, 3)) return STATUS.DI_3_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_e.DI, 4)) return STATUS.DI_4_DEFAULT_OK;
                    return STATUS.DI4DO2_CK_NG;

                // An unrecognised command throws only after the baseline read and its console
                // output have already happened.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Automatic check with no UI step. For each command it configures ports, writes 0x0 to the
        /// outputs, verifies that the expected inputs read high, writes an output pattern, waits
        /// one second and reads DI again. Each run stops at the first failing URL call, and port
        /// configuration and output writes already sent stay applied.
        /// </summary>
        public static STATUS DIO_TEST(this DIO_REQ REQ)
        {
            CONNECT xConn = REQ.XCONNECT;
            G h = xConn.H;
            DIO_CMD mCMD = REQ.CMD;


            // DIO1 and DIO2 skip port configuration. DIO4, DIO8 and DIO16 each send
            // DIO_PORT_CONFIG with "DO,n" for a growing set of ports, and each call is checked
            // before the next is sent.
            if ((mCMD == DIO_CMD.DIO4))
            {
                URL_RESULT r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,1");
                STATUS s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;

                r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,2");
                s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;
            }

            if ((mCMD == DIO_CMD.DIO8))
            {
                URL_RESULT r2 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,1");
                STATUS s2 = FUNC_URL.CK_URL(r2, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s2 != STATUS.OK) return s2;

                r2 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,2");
                s2 = FUNC_URL.CK_URL(r2, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s2 != STATUS.OK) return s2;

                r2 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,5");
                s2 = FUNC_URL.CK_URL(r2, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s2 != STATUS.OK) return s2;

                r2 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,6");
                s2 = FUNC_URL.CK_URL(r2, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s2 != STATUS.OK) return s2;
            }

            // DIO16 repeats the DIO8 ports and adds 9, 10, 13 and 14, eight calls in all; the
            // first failure returns SET_DIO_PORT_CONFIG_NG without sending the rest.
            if ((mCMD == DIO_CMD.DIO16))
            {
                URL_RESULT r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,1");
                STATUS s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;

                r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,2");
                s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;

                r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,5");
                s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;

                r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,6");
                s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;

                r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,9");
                s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;

                r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,10");
                s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;

                r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,13");
                s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;

                r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_PORT_CONFIG, "DO,14");
                s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_PORT_CONFIG_NG);
                if (s1 != STATUS.OK) return s1;
            }

            // The output mask is set to 0x0 before the baseline read, so the input checks below
            // see the state with that mask written.
            URL_RESULT r = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_OUTPUT, "0x0");
            STATUS s = FUNC_URL.CK_URL(r, STATUS.SET_DIO_OUTPUT_NG);
            if (s != STATUS.OK) return s;

            r = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_STATUS);
            s = FUNC_URL.CK_URL(r, STATUS.GET_DIO_STATUS_NG);
            if (s != STATUS.OK) return s;

            // Baseline for the checks below; it is taken once and shared by all commands.
            DIO_STATUS status_a = FUNC_DATA.DIO_STATUS(r);
            FUNC_OUTPUT.CONSOLE(h, string.Format("DI   {0}", status_a.DI));
            FUNC_OUTPUT.CONSOLE(h, string.Format("DO {0}", status_a.DO));

            URL_RESULT r1;
            STATUS s1;

            // Every listed input must read high before any output is written. The first low one,
            // in ascending order, returns its DI_n_DEFAULT_NG. For example, DIO8 with inputs 3 and
            // 4 high and input 7 low returns DI_7_DEFAULT_NG.
            switch (mCMD)
            {
                case DIO_CMD.DIO1:
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 1)) return STATUS.DI_1_DEFAULT_NG;
                    r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_OUTPUT, "0x01");
                    s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_OUTPUT_NG);
                    if (s1 != STATUS.OK) return s1;
                    break;

                case DIO_CMD.DIO2:
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 2)) return STATUS.DI_2_DEFAULT_NG;
                    r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_OUTPUT, "0x02");
                    s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_OUTPUT_NG);
                    if (s1 != STATUS.OK) return s1;
                    break;
                case DIO_CMD.DIO4:

                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 3)) return STATUS.DI_3_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 4)) return STATUS.DI_4_DEFAULT_NG;
                    r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_OUTPUT, "0x03");
                    s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_OUTPUT_NG);
                    if (s1 != STATUS.OK) return s1;
                    break;

                case DIO_CMD.DIO8:

                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 3)) return STATUS.DI_3_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 4)) return STATUS.DI_4_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 7)) return STATUS.DI_7_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 8)) return STATUS.DI_8_DEFAULT_NG;
                    r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_OUTPUT, "0x33");
                    s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_OUTPUT_NG);
                    if (s1 != STATUS.OK) return s1;
                    break;

                case DIO_CMD.DIO16:

                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 3)) return STATUS.DI_3_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 4)) return STATUS.DI_4_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 7)) return STATUS.DI_7_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 8)) return STATUS.DI_8_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 11)) return STATUS.DI_11_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 12)) return STATUS.DI_12_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 15)) return STATUS.DI_15_DEFAULT_NG;
                    if (!FUNC_DATA.IS_BIT_HI_LEVEL(status_a.DI, 16)) return STATUS.DI_16_DEFAULT_NG;
                    r1 = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_OUTPUT, "0x3333");
                    s1 = FUNC_URL.CK_URL(r1, STATUS.SET_DIO_OUTPUT_NG);
                    if (s1 != STATUS.OK) return s1;

                    break;

                default: throw new ArgumentOutOfRangeException();
            }

            // The one-second pause sits between the output write and the second read, and it
            // blocks the calling thread.
            FUNC_WAIT.DELAY(1000).Wait();
            r = FUNC_URL.SEND_URL(xConn, URL_CMD.DIO_STATUS);
            s = FUNC_URL.CK_URL(r, STATUS.GET_DIO_STATUS_NG);
            if (s != STATUS.OK) return s;

            DIO_STATUS status_b = FUNC_DATA.DIO_STATUS(r);
            FUNC_OUTPUT.CONSOLE(h, string.Format("DI   {0}", status_b.DI));
            FUNC_OUTPUT.CONSOLE(h, string.Format("DO {0}", status_b.DO));

            // This pass returns the OK status of the first input in the same set that still reads
            // high. DIO4 with input 3 low and input 4 high gives DI_4_DEFAULT_OK. Only when every
            // input in the set reads low does the last-numbered CK_NG status come back.
            switch (mCMD)
            {
                case DIO_CMD.DIO1:
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 1)) return STATUS.DI_1_DEFAULT_OK;
                    else return STATUS.DI_1_CK_NG;

                case DIO_CMD.DIO2:

                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 2)) return STATUS.DI_2_DEFAULT_OK;
                    else return STATUS.DI_2_CK_NG;

                case DIO_CMD.DIO4:

                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 3)) return STATUS.DI_3_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 4)) return STATUS.DI_4_DEFAULT_OK;
                    else return STATUS.DI_4_CK_NG;

                case DIO_CMD.DIO8:

                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 3)) return STATUS.DI_3_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 4)) return STATUS.DI_4_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 7)) return STATUS.DI_7_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 8)) return STATUS.DI_8_DEFAULT_OK;
                    else return STATUS.DI_8_CK_NG;

                case DIO_CMD.DIO16:

                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 3)) return STATUS.DI_3_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 4)) return STATUS.DI_4_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 7)) return STATUS.DI_7_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 8)) return STATUS.DI_8_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 11)) return STATUS.DI_11_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 12)) return STATUS.DI_12_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 15)) return STATUS.DI_15_DEFAULT_OK;
                    if (FUNC_DATA.IS_BIT_HI_LEVEL(status_b.DI, 16)) return STATUS.DI_16_DEFAULT_OK;
                    else return STATUS.DI_16_CK_NG;

                default: throw new ArgumentOutOfRangeException();
            }
        }
    }
}
