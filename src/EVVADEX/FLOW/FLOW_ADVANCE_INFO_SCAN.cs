/*
 * Collects a readable summary of one camera's settings over a CONNECT and hands it to a callback
 * registered on the shared G object. SET_ADVANCE_INFO_CALLBACK must run first, since
 * ADVANCE_INFO_GO reads only the callback and user param stored on G. ADVANCE_INFO_GO sends four
 * URL requests in a fixed order (camera name, system info, audio enabled, ports), plus a fifth for
 * the RTSP port when needed. It stops at the first failure, then formats the values as "KEY=value"
 * strings.
 */
using System;
using System.Linq;
using System.Linq;

namespace EVVADEX.FLOW
{
    //=====================================================================================================
    #region FLOW_ADVANCE_INFO_SCAN

    public static class FLOW_ADVANCE_INFO_SCAN
    {
        //--------------------------------------------------------------------------------------
        #region PROGRESS

        public delegate void CALLBACK_ADVANCE_INFO(IntPtr userparam, ADVANCE_INFO Data);

        #endregion
        //----------------------------------------------------------------------------------------
        #region CALLBACK_ADVANCE_INFO

        public static void SET_ADVANCE_INFO_CALLBACK(this G h, IntPtr userparam, CALLBACK_ADVANCE_INFO callback)
        {
            //..............................................
            if (callback == null)
            {
                // A null delegate is rejected before anything is written, so a failed call leaves
                // the earlier user param and callback in place.
                throw new ArgumentNullException("callback");
            }
            //..............................................
            h.ADVANCE_INFO_CALLBACK_USER_PARAM = userparam;
            // The user param is stored next to the callback and is passed back unchanged as the
            // first argument each time ADVANCE_INFO_GO raises the callback.
            h.ADVANCE_INFO = callback;
        }

        #endregion
        //=======================================================================================================================
        #region SINGLE_GO

        public static STATUS ADVANCE_INFO_GO(this CONNECT xConnect)
        {
            //..............................................
            G h = xConnect.H;
            //..............................................
            URL_RESULT RES = FUNC.FUNC_URL.SEND_URL(xConnect, URL_CMD.VIDEO_CAMERA_NAME);
            // Each request is checked by CK_URL with its own failure status; anything other than
            // STATUS.OK jumps to GO_END and is returned as is, so later requests are skipped and
            // the callback never fires.
            STATUS STATE = FUNC.FUNC_URL.CK_URL(RES, STATUS.GET_VIDEO_CAMERA_NAME_NG);
            if (STATE != STATUS.OK)
            {
                goto GO_END;
            }
            // The camera name is kept as received, while every other field below gets a key
            // prefix.
            string CAMERA_NAME = FUNC.FUNC_DATA.GET_VALUE(RES);
            //---------------------------------------------------
            RES = FUNC.FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_INFO);
            STATE = FUNC.FUNC_URL.CK_URL(RES, STATUS.GET_SYSTEM_INFO_NG);
            if (STATE != STATUS.OK)
            {
                goto GO_END;
            }
            // Only the three current values of the system info (resolution, encoder, fps) are used
            // below.
            SYSTEM_INFO SYSINFO = FUNC.FUNC_DATA.SYSTEM_INFO(RES);
            //---------------------------------------------------
            RES = FUNC.FUNC_URL.SEND_URL(xConnect, URL_CMD.V2_AUDIO_ENABLED);
            STATE = FUNC.FUNC_URL.CK_URL(RES, STATUS.GET_V2_AUDIO_ENABLED_NG);
            if (STATE != STATUS.OK)
            {
                goto GO_END;
            }
            string V2_AUDIO_ENABLED = FUNC.FUNC_DATA.GET_VALUE(RES);
            //---------------------------------------------------
            RES = FUNC.FUNC_URL.SEND_URL(xConnect, URL_CMD.PORT);
            STATE = FUNC.FUNC_URL.CK_URL(RES, STATUS.GET_PORT_NG);
            if (STATE != STATUS.OK)
            {
                goto GO_END;
            }
            PORT_INFO PORT_INFO = FUNC.FUNC_DATA.PORT_INFO(RES);
            //---------------------------------------------------
            if (PORT_INFO.V2_PORT_RTSP == 0)
            {
                // A zero RTSP port in the port info triggers this extra request; when the port is
                // already set, this step and its failure status are skipped.
                RES = FUNC.FUNC_URL.SEND_URL(xConnect, URL_CMD.V2_PORT_RTSP);
                STATE = FUNC.FUNC_URL.CK_URL(RES, STATUS.GET_V2_PORT_RTSP_NG);
                if (STATE != STATUS.OK)
                {
                    goto GO_END;
                }
                // If the reply does not parse as an integer, TryParse writes 0, so the output then
                // reads "V2_PORT_RTSP=0".
                int.TryParse(FUNC.FUNC_DATA.GET_STATUS(RES), out PORT_INFO.V2_PORT_RTSP); ;
            }
            //---------------------------------------------------
            string VIDEO_RESOLUTION = SYSINFO.VIDEO_RESOLUTION_CURRENT.Split(';').ElementAt(0);
            // Resolution and encoder keep only the text before the first ';'; a value with no ';'
            // is kept whole.
            string VIDEO_ENCODER = SYSINFO.ENCODER_CURRENT.Split(';').ElementAt(0);
            // For example, "MODE1,30;..." splits to "MODE1,30", drops the "MODE1," prefix and ends
            // as "VIDEO_FPS=30".
            string VIDEO_FPS = SYSINFO.VIDEO_FPS_CURRENT.Split(';').ElementAt(0).Replace("MODE1,", "").Replace("MODE2,", "");
            //---------------------------------------------------
            ADVANCE_INFO Data = new ADVANCE_INFO()
            {
                CAMERA_NAME = CAMERA_NAME,
                VIDEO_RESOLUTION = string.Format("VIDEO_RESOLUTION={0}", VIDEO_RESOLUTION),
                VIDEO_ENCODER = string.Format("VIDEO_ENCODER={0}", VIDEO_ENCODER),
                VIDEO_FPS = string.Format("VIDEO_FPS={0}", VIDEO_FPS),
                AUDIO_ENABLE = string.Format("V2_AUDIO_ENABLED={0}", V2_AUDIO_ENABLED),
                PORT_VIDEO = string.Format("PORT_VIDEO={0}", PORT_INFO.PORT_VIDEO),
                PORT_CONTROL = string.Format("PORT_CONTROL={0}", PORT_INFO.PORT_CONTROL),
                PORT_RTSP = string.Format("V2_PORT_RTSP={0}", PORT_INFO.V2_PORT_RTSP),
                PORT_HTTP = string.Format("PORT_HTTP={0}", PORT_INFO.PORT_HTTP)
            };
            //..............................................
            if (h.ADVANCE_INFO != null)
            {
                // The callback runs synchronously on the calling thread. The method returns
                // ADVANCE_INFO_SCAN_OK rather than STATUS.OK, even when no callback is set.
                h.ADVANCE_INFO(h.ADVANCE_INFO_CALLBACK_USER_PARAM, Data);
            }
            //==================================================
            STATE = STATUS.ADVANCE_INFO_SCAN_OK;
            //==================================================
        GO_END:
            return STATE;
        }

        #endregion
        //===============================================================================================
    }
    #endregion
    //=====================================================================================================
}
