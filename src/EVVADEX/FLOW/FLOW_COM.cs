/*
 * Checks that a device's serial port carries data. It reads the port count and selects the port
 * when there are at least two. It then registers a control-message filter on the text to send,
 * clears the old entry in ctx.COM_STATUS and sends the text as hex. After a one-second wait it
 * reports COM_TEST_OK if an entry for the device's address is present. Any failed HTTP step
 * returns its own NG status.
 */
using EVVADEX.FUNC;
using EVVADEX.FLOW;
using System.Drawing;

namespace EVVADEX.FLOW
{
    public static class FLOW_COM
    {
        public static STATUS COM_TEST(this COM_REQ REQ)
        {
            CONNECT xConnect = REQ.XCONNECT;
            G ctx = xConnect.H;

            URL_RESULT http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_INFO, null);

            STATUS status = FUNC_URL.CK_URL(http_result, STATUS.CHECK_SOURCE_NOT_FOUND);

            if (status != STATUS.OK) return status;

            SYSTEM_INFO SYSTEM_INFO = FUNC_DATA.SYSTEM_INFO(http_result);

            int comport_max;

            // If SERIAL_PORT is not a number, comport_max stays 0, so any requested port above 0
            // fails with SERIAL_PORT_MAX_NG. Likewise, 2 ports with a request for port 3 fails.
            int.TryParse(SYSTEM_INFO.SERIAL_PORT, out comport_max);

            FUNC_OUTPUT.CONSOLE(ctx, string.Format("{0} =>comport_max ={1} , go_serial_port_num ={2}", xConnect.Ip, comport_max, REQ.SERIAL_PORT), default(Color));

            if (REQ.SERIAL_PORT > comport_max) return STATUS.SERIAL_PORT_MAX_NG;

            // 只支援二組
            if (comport_max >= 2)
            {
                //    設置 SETIAL PORT 號碼

                http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.SERIAL_PORT, REQ.SERIAL_PORT);
                status = FUNC_URL.CK_URL(http_result, STATUS.SET_SERIAL_PORT_NG);
                if (status != STATUS.OK) return status;
            }

            // FILTER carries the same text that is sent as hex below.
            SET_ASYNC_URL ctrl_msg_req = new SET_ASYNC_URL()
            {
                CMD = "SERIAL,1",
                FILTER = REQ.SEND_TEXT,
            };

            //    設置 GET CTRL MSG
            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.GET_CTRL_MSG, ctrl_msg_req);

            status = FUNC_URL.CK_URL(http_result, STATUS.SET_GET_CTRL_MSG_NG);

            if (status != STATUS.OK) return status;

            // 清掉舊資料
            FUNC_DATA.CD_KILL(ctx.COM_STATUS, xConnect.ToString());

            string hex_str = FUNC_DATA.S2H(REQ.SEND_TEXT);

            FUNC_OUTPUT.CONSOLE(ctx, string.Format("{0} orignal=> {1}  hexstring=> {2}", xConnect.Ip, REQ.SEND_TEXT, hex_str), default(Color));

            // 送出 SERIAL_HEX
            http_result = FUNC_URL.SEND_URL(xConnect, URL_CMD.SERIAL_HEX, hex_str);
            status = FUNC_URL.CK_URL(http_result, STATUS.SET_SERIAL_HEX_NG);
            if (status != STATUS.OK) return status;

            //  等一下
            FUNC_WAIT.DELAY(1000).Wait();

            // 確認是否有找到
            bool ok = FUNC_DATA.CD_FIND(ctx.COM_STATUS, xConnect.Ip.ToString());


            // The blocking one-second pause is the only time given for the entry to appear in
            // COM_STATUS. Clearing the entry before sending keeps an earlier result from counting.
            return ok ? STATUS.COM_TEST_OK : STATUS.COM_TEST_NG;

        }

    }
}
