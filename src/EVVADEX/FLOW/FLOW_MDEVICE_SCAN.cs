/*
 * Finds devices and records them on the shared G object. MDEVICE_GO queries one CONNECT for system
 * info, system log and multicast IP. It stores a UID for the device, keyed by MAC, in both
 * H.UID_MDEVICE and H.UID_SCAN, then raises the callback set by SET_MDEVICE_CALLBACK. The
 * MDEVICE_SCAN overload on G reruns MDEVICE_GO over the entries already in UID_MDEVICE. The
 * overload on IP_ZONE builds a new connection for each address in a range. Both overloads do their
 * work on a background task and return at once, so results arrive only through the callback, the
 * stores and console output.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net;

namespace EVVADEX.FLOW
{
    //=====================================================================================================
    #region FLOW_MDEVICE_SCAN

    public static class FLOW_MDEVICE_SCAN
    {
        //--------------------------------------------------------------------------------------
        #region PROGRESS

        public delegate void CALLBACK_MDEVICE(IntPtr userparam, MDEVICE_INFO Data);

        #endregion
        //----------------------------------------------------------------------------------------
        #region UID_MDEVICE

        public static void SET_MDEVICE_CALLBACK(this G H, IntPtr userparam, CALLBACK_MDEVICE callback)
        {
            //..............................................
            if (callback == null)
            {
                // A null delegate is rejected before anything is written, so the earlier
                // registration is kept.
                throw new ArgumentNullException("callback");
            }
            //..............................................
            H.MDEVICE_CALLBACK_USER_PARAM = userparam;
            // The user param is passed back unchanged as the first argument of each MDEVICE
            // callback.
            H.MDEVICE = callback;
        }

        //--------------------------------------------------------------------------------------
        public static void MDEVICE_CLEAR(this G H)
        {
            // Only UID_MDEVICE is emptied; UID_SCAN keeps its entries.
            H.UID_MDEVICE.Clear();
        }

        //--------------------------------------------------------------------------------------
        public static void MDEVICE_SCAN(this G H)
        {
            // With no known devices, no task is started.
            if (H.UID_MDEVICE.Count == 0)
            {
                return;
            }
            //======================================================================
            Task.Factory.StartNew(
                () =>
                {
                    //------------------------------------------------------
                    return Parallel.ForEach(H.UID_MDEVICE.Values, (connect) =>
                    {
                        //................................
                        CONNECT xConnect = (CONNECT)connect;
                        // The status from MDEVICE_GO is dropped here; each device's outcome shows
                        // only through the callback and the stores.
                        xConnect.MDEVICE_GO();
                        return;
                        //................................
                    });
                    //------------------------------------------------------
                }
            );
        }

        #endregion
        //---------------------------------------------------------------------------------------------
        #region ZONE_SCAN

        public static void MDEVICE_SCAN(this IP_ZONE ipZone)
        {
            // The task is not returned or awaited, so callers cannot tell when the zone scan ends.
            Task.Factory.StartNew(
                () =>
                {
                    //................................
                    ICollection<IPAddress> IPS = FUNC.FUNC_NET.IPS_ZONE(ipZone.StartIp, ipZone.EndIp, -1);
                    // Every address in the range gets its own CONNECT on the zone's single port
                    // and is probed in parallel.
                    Parallel.ForEach(IPS, (ip) =>
                    {
                        G H = ipZone.H;
                        CONNECT xConnect = new CONNECT(H, ip.ToString(), ipZone.Port);
                        STATUS st = xConnect.MDEVICE_GO();
                        FUNC.FUNC_OUTPUT.CONSOLE(H, string.Format("{0} status: {1}", ip, st));
                        return;
                    });
                    //................................
                }
            );
        }
        #endregion
        //---------------------------------------------------------------------------
        #region MDEVICE_GO

        public static STATUS MDEVICE_GO(this CONNECT xConnect)
        {
            //..............................................
            G H = xConnect.H;
            //..............................................
            URL_RESULT RES = FUNC.FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_INFO);
            // Requests run in order; the first status other than STATUS.OK jumps to GO_END and is
            // returned, so nothing is stored and no callback fires.
            STATUS STATE = FUNC.FUNC_URL.CK_URL(RES, STATUS.GET_SYSTEM_INFO_NG);
            if (STATE != STATUS.OK)
            {
                goto GO_END;
            }
            SYSTEM_INFO SYSTEM_INFO = FUNC.FUNC_DATA.SYSTEM_INFO(RES);
            //---------------------------------------------------
            RES = FUNC.FUNC_URL.SEND_URL(xConnect, URL_CMD.SYSTEM_LOG);
            STATE = FUNC.FUNC_URL.CK_URL(RES, STATUS.GET_SYSTEM_LOG_NG);
            if (STATE != STATUS.OK)
            {
                goto GO_END;
            }
            SYSTEM_LOG SYSTEM_LOG = FUNC.FUNC_DATA.SYSTEM_LOG(RES);
            //---------------------------------------------------
            RES = FUNC.FUNC_URL.SEND_URL(xConnect, URL_CMD.V2_MULTICAST_IP);
            STATE = FUNC.FUNC_URL.CK_URL(RES, STATUS.GET_V2_MULTICAST_IP_NG);
            if (STATE != STATUS.OK)
            {
                goto GO_END;
            }
            string MULTICAST_IP = FUNC.FUNC_DATA.GET_VALUE(RES);
            //---------------------------------------------------
            MDEVICE_INFO Data = new MDEVICE_INFO() {  SYSTEM_INFO = SYSTEM_INFO, SYSTEM_LOG = SYSTEM_LOG, MULTICAST_IP = MULTICAST_IP };
            //-----------------------------------
            // MAC STORE --> MDEVICE store
            //-----------------------------------
            {
                // The UID joins the MAC, firmware version and production id from the system info
                // with the connection's own IP and port.
                UID uid = new UID(H, SYSTEM_INFO.MAC_ADDRESS, xConnect.Ip, xConnect.Port, SYSTEM_INFO.FIRMWARE_VERSION, SYSTEM_INFO.PRODUCTION_ID);
                //...........................
                FUNC.FUNC_DATA.CD_STORE(H.UID_MDEVICE, uid.MAC, uid);
                // The same UID instance goes into both dictionaries under its MAC, so a device
                // seen by an IP_ZONE scan can later be rescanned by MDEVICE_SCAN on G.
                FUNC.FUNC_DATA.CD_STORE(H.UID_SCAN, uid.MAC, uid);
                //...........................
            }

            // The stores are written before the callback runs, so a handler can already look up
            // the device by MAC.
            if (H.MDEVICE != null)
            {
                // The callback runs on whichever worker thread probed this device, and several can
                // run at once during a parallel scan. Success returns MDEVICE_SCAN_OK.
                H.MDEVICE(H.MDEVICE_CALLBACK_USER_PARAM, Data);
            }
            //==================================================
            STATE = STATUS.MDEVICE_SCAN_OK;
            //==================================================
        GO_END:
            return STATE;
        }

        #endregion
        //=====================================================================================================
    }
    #endregion
    //=====================================================================================================
}
