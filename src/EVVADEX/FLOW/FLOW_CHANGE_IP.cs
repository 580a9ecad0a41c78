/*
 * Drives devices through a WAN address change and reports each outcome to the GUI. The two RANGE
 * methods send a list of items through Parallel.ForEach. For each item they call the matching
 * single-device method and pass its STATUS to FUNC_OUTPUT.STATUS. CHANGE_IP_GO sends the change
 * over Ethernet, then waits for the device to drop off and come back before it checks the address
 * found by the scan. CHANGE_IP_WITH_DHCP uses HTTP commands to turn the device's current WAN
 * settings into static ones, switching it to DHCP first when it is not already on it. Each step
 * stops at the first failing STATUS and returns it.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using EVVADEX.FUNC;

namespace EVVADEX.FLOW
{
    public static class FLOW_CHANGE_IP
    {
        /// <summary>
        /// Returns only after every request has been handled. Requests run at the same time, so the
        /// shared context REQ.H and FUNC_OUTPUT.STATUS are reached from several threads at once. An
        /// empty list returns at once with no output.
        /// </summary>
        public static void CHANGE_IP_RANGE(this List<IPChgReq> REQs)
        {
            Parallel.ForEach(REQs, delegate(IPChgReq REQ)
            {
                var ctx = REQ.H;
                // The GUI row is keyed by the MAC and the requested new address, not by the
                // device's old address.
                var uid = new UID(ctx, REQ.MAC, REQ.WanIP);

                var status = CHANGE_IP_GO(REQ);

                // 放入 GUI 
                var gui_status = new FILL_STATUS(uid, status);

                FUNC_OUTPUT.STATUS(ctx, gui_status);
            });
        }

        /// <summary>
        /// Order matters: the device must first be seen going off, then the fixed BOOT_ON_WAIT_TIME
        /// pause runs, then the code waits for the device to come back. A timeout at the first
        /// stage returns BOOT_OFF_TM and one at the last stage returns BOOT_ON_TM.
        /// </summary>
        public static STATUS CHANGE_IP_GO(this IPChgReq REQ)
        {
            var ctx = REQ.H;
            // eth send 
            FUNC_SCAN.CHG_IP_SEND(REQ);

            var uid = new UID(ctx, REQ.MAC, REQ.WanIP);

            //  wait boot off
            var status = FUNC_WAIT.BOOT_OFF(uid);

            var ok = FUNC_DATA.IsBootOff(status);

            if (!ok) return STATUS.BOOT_OFF_TM;

            //  wait boot on
            FUNC_WAIT.NORMAL_WAIT(uid, ctx.BOOT_ON_WAIT_TIME);

            // wait boot on
            status = FUNC_WAIT.BOOT_ON(uid);

            ok = FUNC_DATA.IsBootOn(status);

            if (!ok) return STATUS.BOOT_ON_TM;

            // 不是 static ip , 不需要檢查
            if (REQ.WanType != 2) return STATUS.CHANGE_IP_OK;

            // Only WanType 2 is confirmed. The code looks up the MAC in ctx.UID_SCAN and compares
            // that entry's IP text with REQ.WanIP: equal text gives CHANGE_IP_OK and anything else
            // gives CHANGE_IP_NG. Any other type returns OK without this lookup.
            var NEW_UID = (UID)FUNC_DATA.CD_GET(ctx.UID_SCAN, REQ.MAC);

            var ip = NEW_UID.IP.ToString();

            return ip == REQ.WanIP ? STATUS.CHANGE_IP_OK : STATUS.CHANGE_IP_NG;
        }

        /// <summary>
        /// Works like CHANGE_IP_RANGE, but the GUI row uses the device's current address
        /// xConnect.Ip instead of a requested one.
        /// </summary>
        public static void CHANGE_IP_WITH_DHCP_RANGE(List<CONNECT> xConnects)
        {
            Parallel.ForEach(xConnects, delegate(CONNECT xConnect)
            {
                var ctx = xConnect.H;
                var uid = new UID(ctx, xConnect.MAC, xConnect.Ip);

                var status = CHANGE_IP_WITH_DHCP(xConnect);

                // 放入 GUI 
                var gui_status = new FILL_STATUS(uid, status);

                FUNC_OUTPUT.STATUS(ctx, gui_status);
            });
        }

        /// <summary>
        /// Turns the device's DHCP-assigned WAN settings into static values. It reads V2_WAN_STATUS
        /// first. If WAN_TYPE is not 1, it sets type 1, saves, reboots and reads the status again,
        /// so the values used later are the ones DHCP handed out. It then sets type 2, writes the
        /// IP, netmask, gateway and both DNS servers from that snapshot, saves and reboots. Last,
        /// it compares the new WAN_IP with the snapshot.
        /// </summary>
        public static STATUS CHANGE_IP_WITH_DHCP(this CONNECT xConnect)
        {
            var ctx = xConnect.H;
            var uid = new UID(ctx, xConnect.MAC, xConnect.Ip);

            //   1. check current status 
            var http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.V2_WAN_STATUS, null);

            var status = FUNC_URL.CK_URL(http_result, STATUS.V2_WAN_STATUS_NG);

            if (status != STATUS.OK) return status;

            var V2_WAN_STATUS = FUNC_DATA.V2_WAN_STATUS(http_result);

            // 放入 GUI 
            var gui_status = new FILL_STATUS(uid, STATUS.SETTING);

            // The GUI shows SETTING before any write is sent to the device.
            FUNC_OUTPUT.STATUS(ctx, gui_status);

            bool ok;

            // NOT DHCP
            if (V2_WAN_STATUS.WAN_TYPE != 1)
            {
                #region "設置成 DHCP , CHECK"

                //   1. WAN TYPE = DHCP
                http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.WAN_TYPE, 1);

                status = FUNC_URL.CK_URL(http_result, STATUS.SET_WAN_TYPE_NG);

                if (status != STATUS.OK) return status;

                //   2. SAVE REBOOT
                http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.SAVE_REBOOT, null);

                status = FUNC_URL.CK_URL(http_result, STATUS.SET_SAVE_REBOOT_NG);

                if (status != STATUS.OK) return status;

                status = FUNC_WAIT.BOOT_OFF(uid);

                ok = FUNC_DATA.IsBootOff(status);

                if (!ok) return STATUS.BOOT_OFF_TM;

                //  wait boot on
                FUNC_WAIT.NORMAL_WAIT(uid, ctx.BOOT_ON_WAIT_TIME);

                // wait boot on
                status = FUNC_WAIT.BOOT_ON(uid);

                ok = FUNC_DATA.IsBootOn(status);

                if (!ok) return STATUS.BOOT_ON_TM;

                //   4. 重抓現況
                uid = (UID)FUNC_DATA.CD_GET(ctx.UID_SCAN, uid.MAC);

                // 放入 GUI 
                gui_status = new FILL_STATUS(uid, STATUS.CHECKING);

                FUNC_OUTPUT.STATUS(ctx, gui_status);

                // uid was refreshed from ctx.UID_SCAN by MAC because the address can change across
                // the reboot. The status read here replaces the first snapshot, so the static step
                // below writes the values that came after DHCP.
                http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.V2_WAN_STATUS, null);

                status = FUNC_URL.CK_URL(http_result, STATUS.V2_WAN_STATUS_NG);

                if (status != STATUS.OK) return status;

                V2_WAN_STATUS = FUNC_DATA.V2_WAN_STATUS(http_result);

                #endregion

            }
            #region "設置、檢查"
            //   2. WAN TYPE = STATIC
            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.WAN_TYPE, 2);

            status = FUNC_URL.CK_URL(http_result, STATUS.SET_WAN_TYPE_NG);

            if (status != STATUS.OK) return status;

            //   3. SETTING ALL 
            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.WAN_IP, V2_WAN_STATUS.WAN_IP);

            // Fields are written one at a time. The first one the device rejects returns its own
            // NG code, after the earlier fields were sent but before SAVE_REBOOT.
            status = FUNC_URL.CK_URL(http_result, STATUS.SET_WAN_IP_NG);

            if (status != STATUS.OK) return status;

            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.WAN_NETMASK, V2_WAN_STATUS.WAN_NETMASK);

            status = FUNC_URL.CK_URL(http_result, STATUS.SET_WAN_NETMASK_NG);

            if (status != STATUS.OK) return status;

            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.WAN_GATEWAY, V2_WAN_STATUS.WAN_GATEWAY);

            status = FUNC_URL.CK_URL(http_result, STATUS.SET_WAN_GATEWAY_NG);

            if (status != STATUS.OK) return status;

            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.DNS_PRIMARY, V2_WAN_STATUS.DNS_PRIMARY);

            status = FUNC_URL.CK_URL(http_result, STATUS.SET_DNS_PRIMARY_NG);

            if (status != STATUS.OK) return status;

            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.DNS_SECONDARY, V2_WAN_STATUS.DNS_SECONDARY);

            status = FUNC_URL.CK_URL(http_result, STATUS.SET_DNS_SECONDARY_NG);

            if (status != STATUS.OK) return status;

            //   4. SAVE REBOOT
            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.SAVE_REBOOT, null);

            status = FUNC_URL.CK_URL(http_result, STATUS.SET_SAVE_REBOOT_NG);

            if (status != STATUS.OK) return status;

            // In the DHCP branch, uid was replaced by the scanned entry, so this wait follows that
            // entry.
            status = FUNC_WAIT.BOOT_OFF(uid);

            ok = FUNC_DATA.IsBootOff(status);

            if (!ok) return STATUS.BOOT_OFF_TM;

            //  wait boot on
            FUNC_WAIT.NORMAL_WAIT(uid, ctx.BOOT_ON_WAIT_TIME);

            // wait boot on
            status = FUNC_WAIT.BOOT_ON(uid);

            ok = FUNC_DATA.IsBootOn(status);

            if (!ok) return STATUS.BOOT_ON_TM;

            //   4. 重抓現況
            uid = (UID)FUNC_DATA.CD_GET(ctx.UID_SCAN, uid.MAC);

            // 放入 GUI 
            gui_status = new FILL_STATUS(uid, STATUS.CHECKING);

            FUNC_OUTPUT.STATUS(ctx, gui_status);

            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.V2_WAN_STATUS, null);

            status = FUNC_URL.CK_URL(http_result, STATUS.V2_WAN_STATUS_NG);

            if (status != STATUS.OK) return status;

            var ip = FUNC_DATA.V2_WAN_STATUS(http_result).WAN_IP;

            // Only WAN_IP is read back and compared. Netmask, gateway and DNS are not checked.
            return ip == V2_WAN_STATUS.WAN_IP ? STATUS.DHCP_TO_NOT_DHCP_OK : STATUS.DHCP_TO_NOT_DHCP_NG;
            #endregion
        }
    }
}
