/*
 * Extension methods on CONNECT that reset a device: each posts SETTING for the device's UID, sends
 * URL commands, then waits for the device to go off and come back on. RTC_GO sends the date
 * configuration first and then the factory default command, while FACTORY_GO sends only the
 * factory default. A step that does not return OK ends the method with that status, so later steps
 * run only after earlier ones succeed.
 */
using EVVADEX.GUI;
using EVVADEX.FUNC;

namespace EVVADEX.FLOW
{
    public static class FLOW_FACTORY
    {
        public static STATUS RTC_GO(this CONNECT xConnect, string date_config = "1,080800002008,00:01:00,+00")
        {
            G g = xConnect.H;
            UID uid = new UID(g, xConnect.MAC, xConnect.Ip, xConnect.Port);
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.SETTING));

            URL_RESULT o = FUNC_URL.SEND_URL(xConnect, URL_CMD.DATE_CONFIG, date_config);
            STATUS STATE = FUNC_URL.CK_URL(o, STATUS.SET_DATE_CONFIG_NG);
            // Returning here means the factory default command is never sent when the date
            // configuration check fails.
            if (STATE != STATUS.OK) return STATE;

            o = FUNC_URL.SEND_URL(xConnect, URL_CMD.FACTORY_DEFAULT);
            STATE = FUNC_URL.CK_URL(o, STATUS.SET_FACTORY_DEFAULT_NG);
            if (STATE != STATUS.OK) return STATE;

            // BOOT_ON is only awaited after the device was seen going down; a failed off wait is
            // reported as BOOT_OFF_TM whatever status BOOT_OFF returned.
            STATE = FUNC_WAIT.BOOT_OFF(uid);
            if (!FUNC_DATA.IsBootOff(STATE)) return STATUS.BOOT_OFF_TM;
            STATE = FUNC_WAIT.BOOT_ON(uid);
            return !FUNC_DATA.IsBootOn(STATE) ? STATUS.BOOT_ON_TM : STATUS.RTC_OK;
        }
        public static STATUS FACTORY_GO(this CONNECT xConnect)
        {
            G g = xConnect.H;
            UID uid = new UID(g, xConnect.MAC, xConnect.Ip, xConnect.Port);
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.SETTING));

            URL_RESULT o = FUNC_URL.SEND_URL(xConnect, URL_CMD.FACTORY_DEFAULT);
            STATUS STATE = FUNC_URL.CK_URL(o, STATUS.SET_FACTORY_DEFAULT_NG);
            if (STATE != STATUS.OK) return STATE;

            STATE = FUNC_WAIT.BOOT_OFF(uid);
            if (!FUNC_DATA.IsBootOff(STATE)) return STATUS.BOOT_OFF_TM;
            STATE = FUNC_WAIT.BOOT_ON(uid);
            return !FUNC_DATA.IsBootOn(STATE) ? STATUS.BOOT_ON_TM : STATUS.FACTORY_OK;
        }
    }
}
