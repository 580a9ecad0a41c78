/*
 * Applies a device's date setting and then its daylight-saving setting. Each one is sent as a
 * single comma-separated HTTP command, built by a private GET_CMD overload and written to the
 * console first. If the date step fails, its NG code is returned and the daylight-saving step is
 * skipped.
 */
using System.Net.NetworkInformation;
using EVVADEX.FUNC;
using EVVADEX.FLOW;
using System.Drawing;


namespace EVVADEX.FLOW
{
    public static class FLOW_DAY_NIGHT_SAVING_SETTING
    {
        public static STATUS DAY_NIGHT_SAVING_GO(this DATE_DAYLIGHT_SAVING_REQ REQ)
        {
            G ctx = REQ.XCONNECT.H;

            #region "DATE_CONFIG"
            string CMD = REQ.DATE_CONFIG.GET_CMD();

            FUNC_OUTPUT.CONSOLE(ctx, string.Format("DATE_CONFIG={0}", CMD), default(Color));

            URL_RESULT http_result = FUNC_URL.SEND_URL(REQ.XCONNECT, URL_CMD.DATE_CONFIG, CMD);

            STATUS status = FUNC_URL.CK_URL(http_result, STATUS.SET_DATE_CONFIG_NG);

            if (status != STATUS.OK) return status;
            #endregion

            #region "DAYLIGHT_SAVING_CONFIG"
            CMD = REQ.DAYLIGHT_SAVING_CONFIG.GET_CMD();

            FUNC_OUTPUT.CONSOLE(ctx, string.Format("DAYLIGHT_SAVING_CONFIG={0}", CMD), default(Color));

            http_result = FUNC_URL.SEND_URL(REQ.XCONNECT, URL_CMD.DAYLIGHT_SAVING_CONFIG, CMD);

            status = FUNC_URL.CK_URL(http_result, STATUS.SET_DAYLIGHT_SAVING_CONFIG_NG);
            #endregion

            // Success is reported as SET_GAME_OK.
            return status != STATUS.OK ? status : STATUS.SET_GAME_OK;
        }

        /// <summary>
        /// Joins the four fields in order. An empty CMD1 or CMD2 still keeps its commas.
        /// </summary>
        private static string GET_CMD(this DATE_CONFIG REQ)
        {
            // SNTP Mode: Manual,DD/MM/YYYY and HH:MM, or Auto,IP:PORT/DST,TimeZone or Internel/DST,TimeZone
            // 0=Manual,dd/mm/yyyy(01/01/2009).hh:mm(00:00), 1=auto,[IP or Domain]:[port] (ntp2.sinica.edu.tw:123)/DST,TimeZone(28), 2=Internel/DST,Timezone(28)
            // 0=Manual,01/01/2009,00:00,0, 

            return string.Format("{0},{1},{2},{3}", REQ.TYPE, REQ.CMD1, REQ.CMD2, REQ.ZONE);
        }

        /// <summary>
        /// Builds the ONOFF value, then a start rule and an end rule of four fields each. A rule
        /// with TYPE 1 and a nonzero DAY gets DAY as a fifth field. For example, ONOFF 1, START
        /// 0,3,2,2, and END 1,11,1,2 with DAY 5 give "1,0,3,2,2,1,11,1,2,5".
        /// </summary>
        private static string GET_CMD(this DAYLIGHT_SAVING_CONFIG REQ)
        {
            // start mode,end mode

            string START = string.Format("{0},{1},{2},{3}", REQ.START.TYPE, REQ.START.MON, REQ.START.WEEK, REQ.START.TIME);

            if (REQ.START.TYPE == 1 && REQ.START.DAY != 0)
                START = string.Format("{0},{1}", START, REQ.START.DAY);


            string END = string.Format("{0},{1},{2},{3}", REQ.END.TYPE, REQ.END.MON, REQ.END.WEEK, REQ.END.TIME);

            if (REQ.END.TYPE == 1 && REQ.END.DAY != 0)
                END = string.Format("{0},{1}", END, REQ.END.DAY);

            return string.Format("{0},{1},{2}", (int)REQ.ONOFF, START, END);
        }
    }
}
