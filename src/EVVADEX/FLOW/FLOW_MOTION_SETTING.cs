/*
 * Sends motion and object-detection region settings to a device as comma-separated URL parameters.
 * Each public method collects the fixed set of regions from its request, formats each one with a
 * private GET_CMD overload, and sends it through FUNC_URL.SEND_URL. A failed reply goes through
 * CK_URL to a status that names the failing slot. Sending stops at the first failure, and nothing
 * already sent is undone.
 */
using EVVADEX.FUNC;

namespace EVVADEX.FLOW
{
    public static class FLOW_MOTION_SETTING
    {
        /// <summary>
        /// Sends the three motion configs in the order 1, 2, 3, and CK_URL gets the NG status that
        /// matches the loop index; a failure at i = 1 returns SET_MOTION_2_NG. Success returns
        /// SET_MOTION_OK rather than OK.
        /// </summary>
        public static STATUS MOTION_GO(this MOTION_REQ REQ)
        {
            MOTION_CONFIG[] command_set = new MOTION_CONFIG[] { REQ.MOTION_CONFIG_1,
                                                                REQ.MOTION_CONFIG_2,
                                                                REQ.MOTION_CONFIG_3 };

            for (int i = 0; i < 3; i++)
            {
                URL_RESULT r = FUNC_URL.SEND_URL(REQ.XCONNECT, URL_CMD.MOTION_CONFIG, GET_CMD(command_set[i]));
                STATUS s = FUNC_URL.CK_URL(r, (i == 0) ? STATUS.SET_MOTION_1_NG : ((i == 1) ? STATUS.SET_MOTION_2_NG :
                                                                                              STATUS.SET_MOTION_3_NG));
                if (s != STATUS.OK) return s;
            }

            return STATUS.SET_MOTION_OK;
        }

        /// <summary>
        /// Sends all nine regions in order and only then the exclusion settings, so the exclusion
        /// update is never sent if any region fails. A final OK is mapped to SET_OBJ_MD_OK, and any
        /// other status is returned unchanged.
        /// </summary>
        public static STATUS OBJ_MD_GO(this OBJ_MD_REQ REQ)
        {
            OBJ_MD_REGION[] region = new OBJ_MD_REGION[] {  REQ.OBJ_MD_REGION_1,
                                                            REQ.OBJ_MD_REGION_2,
                                                            REQ.OBJ_MD_REGION_3,
                                                            REQ.OBJ_MD_REGION_4,
                                                            REQ.OBJ_MD_REGION_5,
                                                            REQ.OBJ_MD_REGION_6,
                                                            REQ.OBJ_MD_REGION_7,
                                                            REQ.OBJ_MD_REGION_8,
                                                            REQ.OBJ_MD_REGION_9 };

            for (int i = 0; i < 9; i++)
            {
                URL_RESULT r = FUNC_URL.SEND_URL(REQ.XCONNECT, URL_CMD.OBJ_MD_REGION, GET_CMD(region[i]));
                STATUS s = FUNC_URL.CK_URL(r, (i == 0) ? STATUS.SET_OBJ_MD_REGION_1_NG :
                                              (i == 1) ? STATUS.SET_OBJ_MD_REGION_2_NG :
                                              (i == 2) ? STATUS.SET_OBJ_MD_REGION_3_NG :
                                              (i == 3) ? STATUS.SET_OBJ_MD_REGION_4_NG :
                                              (i == 4) ? STATUS.SET_OBJ_MD_REGION_5_NG :
                                              (i == 5) ? STATUS.SET_OBJ_MD_REGION_6_NG :
                                              (i == 6) ? STATUS.SET_OBJ_MD_REGION_7_NG :
                                              (i == 7) ? STATUS.SET_OBJ_MD_REGION_8_NG : STATUS.SET_OBJ_MD_REGION_9_NG);
                if (s != STATUS.OK) return s;
            }

            URL_RESULT r2 = FUNC_URL.SEND_URL(REQ.XCONNECT, URL_CMD.OBJ_MD_EXCLUDE_REGIONS, GET_CMD(REQ.OBJ_MD_EXCLUDE_REGIONS));
            STATUS s2 = FUNC_URL.CK_URL(r2, STATUS.SET_OBJ_MD_EXCLUDE_REGIONS_NG);
            return (s2 == STATUS.OK) ? STATUS.SET_OBJ_MD_OK : s2;
        }

        /// <summary>
        /// Nine fields in a fixed order: region number, on/off cast to its integer value, start X
        /// and Y, end X and Y, then SEN, TIME and THD.
        /// </summary>
        private static string GET_CMD(this MOTION_CONFIG req)
        {
            return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}",
                                        req.REGION_NO,
                                        (int)req.ONOFF,
                                        req.START_PONIT.X,
                                        req.START_PONIT.Y,
                                        req.END_PONIT.X,
                                        req.END_PONIT.Y,
                                        req.SEN,
                                        req.TIME,
                                        req.THD);
        }

        /// <summary>
        /// Builds thirteen fixed fields that end with the first three vertices, which are always
        /// sent even when VX is below 3. Each further vertex pair from 4 to 12 is appended only
        /// while VX is at least its index. For VX = 5 the string gains VP04 and VP05, which gives
        /// 17 fields. A VX above 12 still stops at VP12.
        /// </summary>
        private static string GET_CMD(this OBJ_MD_REGION req)
        {
            string s = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}",
                                     req.REGION_NO,
                                     (int)req.ONOFF,
                                     req.TIMER,
                                     req.OBJX,
                                     req.OBJY,
                                     req.OBJTHD,
                                     req.VX,
                                     req.VP01.X,
                                     req.VP01.Y,
                                     req.VP02.X,
                                     req.VP02.Y,
                                     req.VP03.X,
                                     req.VP03.Y);
            if (req.VX >= 4) s = string.Format("{0},{1},{2}", s, req.VP04.X, req.VP04.Y);
            if (req.VX >= 5) s = string.Format("{0},{1},{2}", s, req.VP05.X, req.VP05.Y);
            if (req.VX >= 6) s = string.Format("{0},{1},{2}", s, req.VP06.X, req.VP06.Y);
            if (req.VX >= 7) s = string.Format("{0},{1},{2}", s, req.VP07.X, req.VP07.Y);
            if (req.VX >= 8) s = string.Format("{0},{1},{2}", s, req.VP08.X, req.VP08.Y);
            if (req.VX >= 9) s = string.Format("{0},{1},{2}", s, req.VP09.X, req.VP09.Y);
            if (req.VX >= 10) s = string.Format("{0},{1},{2}", s, req.VP10.X, req.VP10.Y);
            if (req.VX >= 11) s = string.Format("{0},{1},{2}", s, req.VP11.X, req.VP11.Y);
            if (req.VX >= 12) s = string.Format("{0},{1},{2}", s, req.VP12.X, req.VP12.Y);
            return s;
        }

        /// <summary>
        /// Five fields: on/off as its integer value, then TIMER, OBJX, OBJY and OBJTHD. Unlike a
        /// region it carries no region number and no vertices.
        /// </summary>
        private static string GET_CMD(this OBJ_MD_EXCLUDE_REGIONS req)
        {
            return string.Format("{0},{1},{2},{3},{4}",
                                        (int)req.ONOFF,
                                        req.TIMER,
                                        req.OBJX,
                                        req.OBJY,
                                        req.OBJTHD);
        }
    }
}
