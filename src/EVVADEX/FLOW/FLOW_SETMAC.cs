/*
 * Sends a MAC setting request to a device and, when REQ.CK is set, checks after the reboot that
 * the device reports the expected serial. Both overloads send the request and wait for the device
 * to go off; with CK false they stop there with SETMAC_OK. Otherwise they wait for it to come
 * back, look its UID up again by MAC in g.UID_SCAN and compare a serial with REQ.SN. The
 * SETMAC_REQ form reads the serial through a SYSTEM_INFO query, while the SETMAC_ENR_REQ form
 * takes it from the scanned UID.
 */
using EVVADEX.GUI;
using EVVADEX.FUNC;

namespace EVVADEX.FLOW
{
    public static class FLOW_SETMAC
    {
        #region -- SETMAC --
        public static STATUS SETMAC(this SETMAC_REQ REQ)
        {
            CONNECT xConnect = REQ.XCONNECT;
            G g = xConnect.H;
            UID uid = new UID(g, xConnect.MAC, xConnect.Ip, xConnect.Port);

            URL_RESULT o = FUNC_URL.SEND_URL(xConnect, URL_CMD.MACDEV, REQ);
            STATUS STATE = FUNC_URL.CK_URL(o, STATUS.MACDEV_NG);
            if (STATE != STATUS.OK) return STATE;
            STATE = FUNC_WAIT.BOOT_OFF(uid);
            if (!FUNC_DATA.IsBootOff(STATE)) return STATUS.BOOT_OFF_TM;
            if (!REQ.CK) return STATUS.SETMAC_OK;
            STATE = FUNC_WAIT.BOOT_ON(uid);
            if (!FUNC_DATA.IsBootOn(STATE)) return STATUS.BOOT_ON_TM;

            // The rescanned IP and port are copied into xConnect, so the SYSTEM_INFO query below
            // is sent to the address found after the reboot.
            uid = FUNC_DATA.CD_GET(g.UID_SCAN, uid.MAC);
            xConnect.Ip = uid.IP; xConnect.Port = uid.PORT;
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.CHECKING));

            o = FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_INFO);
            STATE = FUNC_URL.CK_URL(o, STATUS.CHECK_SOURCE_NOT_FOUND);
            if (STATE != STATUS.OK) return STATE;
            string SRC_SN = FUNC_DATA.SYSTEM_INFO(o).PRODUCTION_ID;
            // An empty PRODUCTION_ID is reported the same way as a failed SYSTEM_INFO reply.
            if (SRC_SN == string.Empty) return STATUS.CHECK_SOURCE_NOT_FOUND;

            return SRC_SN == REQ.SN ? STATUS.CHECK_OK : STATUS.CHECK_SOURCE_CH;
        }
        public static STATUS SETMAC(this SETMAC_ENR_REQ REQ)
        {
            CONNECT xConnect = REQ.XCONNECT;
            G g = xConnect.H;
            UID uid = new UID(g, xConnect.MAC, xConnect.Ip, xConnect.Port);

            URL_RESULT o = FUNC_URL.SEND_URL(xConnect, URL_CMD.MACDEV_ENR, REQ);
            STATUS STATE = FUNC_URL.CK_URL(o, STATUS.MACDEV_NG);
            if (STATE != STATUS.OK) return STATE;
            STATE = FUNC_WAIT.BOOT_OFF(uid);
            if (!FUNC_DATA.IsBootOff(STATE)) return STATUS.BOOT_OFF_TM;
            if (!REQ.CK) return STATUS.SETMAC_OK;
            STATE = FUNC_WAIT.BOOT_ON(uid);
            if (!FUNC_DATA.IsBootOn(STATE)) return STATUS.BOOT_ON_TM;

            uid = FUNC_DATA.CD_GET(g.UID_SCAN, uid.MAC);
            FUNC_OUTPUT.STATUS(g, new FILL_STATUS(uid, STATUS.CHECKING));

            // No query is sent here, so the serial comes only from the scan entry for this MAC.
            string SRC_SN = uid.SN;
            if (SRC_SN == string.Empty) return STATUS.CHECK_SOURCE_NOT_FOUND;

            return SRC_SN == REQ.SN ? STATUS.CHECK_OK : STATUS.CHECK_SOURCE_CH;
        }
        #endregion
    }
}
