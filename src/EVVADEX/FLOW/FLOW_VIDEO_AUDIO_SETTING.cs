/*
 * Pushes video and audio settings from a request object to a device as a chain of URL commands.
 * Both extension methods first fetch and parse SYSTEM_INFO, then send each setting in a fixed
 * order. Each step is checked with FUNC_URL.CK_URL, and the first status other than STATUS.OK is
 * returned at once. Nothing already sent is undone, so a failure partway leaves the earlier
 * settings applied. A full run returns VIDEO_SETTING_OK or AUDIO_SETTING_OK rather than STATUS.OK,
 * so callers must test for those values.
 */
using System;
using EVVADEX.FUNC;

namespace EVVADEX.FLOW
{
    public static class FLOW_VIDEO_AUDIO_SETTING
    {
        public static STATUS VIDEO_GO(this VIDEO_REQ REQ)
        {
            CONNECT c = REQ.XCONNECT;
            G h = c.H;
            // The system info read here is parsed once into si and reused later for the stream,
            // encoder and bitrate limits. If this request fails, CHECK_SOURCE_NOT_FOUND (or
            // whatever CK_URL yields) is returned before any setting is written.
            URL_RESULT ur = FUNC_URL.SEND_URL(c, URL_CMD.SYSTEM_INFO);
            STATUS st = FUNC_URL.CK_URL(ur, STATUS.CHECK_SOURCE_NOT_FOUND);
            if (st != STATUS.OK) return st;
            SYSTEM_INFO si = FUNC_DATA.SYSTEM_INFO(ur);


            // The stream limit is compared against the connection's Ch before anything is sent, so
            // a rejected request leaves the device untouched.
            string sMAX_VIDEO_STREAMS = si.MAX_VIDEO_STREAMS;
            FUNC_OUTPUT.CONSOLE(h, string.Format("maxstream  = {0}", sMAX_VIDEO_STREAMS));
            //                                            檢查線數是否支援↓
            if (FUNC_DATA.IsMaxStremOK(c.Ch, sMAX_VIDEO_STREAMS) == false) { return STATUS.MAX_VIDEO_STREAMS_NG; }



            // The enum name becomes the wire value; for example VIDEO_ENCODER.H264 gives "H264".
            // The same string is used for the capability check and for the VIDEO_ENCODER command.
            string vencoder = REQ.VIDEO_ENCODER.ToString();

            string sENCODER_CAP = si.ENCODER_CAP;
            FUNC_OUTPUT.CONSOLE(h, string.Format("ENCODER_CAP  = {0}", sENCODER_CAP));
            //                                            檢查encoder是否支援↓
            if (FUNC_DATA.IsEncoderCapOK(sENCODER_CAP, vencoder) == false) { return STATUS.VIDEO_ENCODER_CAP_NG; }


            ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_ENCODER, vencoder);
            st = FUNC_URL.CK_URL(ur, STATUS.SET_ENCODER_NG);
            if (st != STATUS.OK) return st;

            // The resolution capability is fetched only after the encoder is set. The list the
            // device reports may depend on the encoder just chosen.
            ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_RESOLUTION_CAP);
            st = FUNC_URL.CK_URL(ur, STATUS.GET_VIDEO_RESOLUTION_CAP_NG);
            if (st != STATUS.OK) return st;

            string sVRES = FUNC_DATA.GET_VALUE(ur);

            FUNC_OUTPUT.CONSOLE(h, string.Format("VIDEO_RESOLUTION_CAP  = {0}", sVRES));

            // An empty capability reply and a failed selection at the check below both return
            // VIDEO_RESOLUTION_CAP_NG, so the caller cannot tell the two cases apart.
            if (sVRES == string.Empty) { return STATUS.VIDEO_RESOLUTION_CAP_NG; }

            //                                                UI選擇的RESOLUTION               ↓
            string RES = FUNC_DATA.SELECT_RESOLUTION(sVRES, REQ.VIDEO_RESOLUTION_UI_ITEM);


            if (RES == string.Empty) { return STATUS.VIDEO_RESOLUTION_CAP_NG; }





            FUNC_OUTPUT.CONSOLE(h, string.Format("RESOLUTION  = {0}", RES));

            ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_RESOLUTION, RES);
            st = FUNC_URL.CK_URL(ur, STATUS.SET_RESOLUTION_NG);
            if (st != STATUS.OK) return st;



            // The frame rate capability is read after the resolution is applied, following the
            // same fetch, select and set pattern as resolution.
            ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_FPS_CAP);
            st = FUNC_URL.CK_URL(ur, STATUS.GET_VIDEO_FPS_CAP_NG);
            if (st != STATUS.OK) return st;

            string sFPS = FUNC_DATA.GET_VALUE(ur);

            FUNC_OUTPUT.CONSOLE(h, string.Format("VIDEO_FPS_CAP  = {0}", sFPS));

            if (sFPS == string.Empty) { return STATUS.VIDEO_FPS_CAP_NG; }

            //                                                                                    UI選擇的FPS                      ↓
            string FPS = FUNC_DATA.SELECT_FPS(sFPS, REQ.XCONNECT.Ch, REQ.VIDEO_FPS_UI_ITEM);


            // SELECT_FPS also receives the channel value. An empty result is reported with the
            // same status as an empty capability reply.
            if (FPS == string.Empty) { return STATUS.VIDEO_FPS_CAP_NG; }

            FUNC_OUTPUT.CONSOLE(h, string.Format("FPS  = {0}", FPS));

            ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_FPS_NUM, FPS);
            st = FUNC_URL.CK_URL(ur, STATUS.SET_FPS_NG);
            if (st != STATUS.OK) return st;


            // MJPEG gets only its quality value. The rate-control branch below, with bitrate or
            // GOP settings, runs only for the other encoders.
            if (REQ.VIDEO_ENCODER == VIDEO_ENCODER.MJPEG) //如果是MJPEG，只需要設定MJPEG的品質參數
            {
                ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_MJPEG_QUALITY, REQ.VIDEO_MJPEG_QUALITY);
                st = FUNC_URL.CK_URL(ur, STATUS.SET_MJPEG_QUALITY_NG);
                if (st != STATUS.OK) return st;
            }
            else
            {
                // VIDEO_FPS selects the rate-control path: MODE1 writes the quality as the literal
                // "NONE" and then sets max and average bitrate, while MODE2 writes
                // REQ.VIDEO_QUALITY and a GOP length.
                switch (REQ.VIDEO_FPS)
                {
                    case VIDEO_FPS.MODE1://一般版  Video Setting CBR mode
                        switch (REQ.VIDEO_ENCODER)
                        {
                            case VIDEO_ENCODER.MJPEG:
                                break;
                            case VIDEO_ENCODER.MPEG4:
                                ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_MPEG4_QUALITY, "NONE");
                                st = FUNC_URL.CK_URL(ur, STATUS.SET_MPEG4_QUALITY_NG);
                                if (st != STATUS.OK) return st;
                                break;
                            case VIDEO_ENCODER.H264:
                                ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_H264_QUALITY, "NONE");
                                st = FUNC_URL.CK_URL(ur, STATUS.SET_H264_QUALITY_NG);
                                if (st != STATUS.OK) return st;
                                break;
                            case VIDEO_ENCODER.H265:
                                ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_H265_QUALITY, "NONE");
                                st = FUNC_URL.CK_URL(ur, STATUS.SET_H265_QUALITY_NG);
                                if (st != STATUS.OK) return st;
                                break;
                            // An encoder value outside the listed cases throws instead of
                            // returning a STATUS. By this point the encoder, resolution and FPS
                            // have already been sent to the device.
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        // The bitrate limit comes from the SYSTEM_INFO read at the start, not from
                        // a fresh request.
                        string sVBC = si.VIDEO_BITRATE_CAP;
                        FUNC_OUTPUT.CONSOLE(h, string.Format("videobitratecap  = {0}", sVBC));
                        if (sVBC == string.Empty) { return STATUS.VIDEO_BITRATE_CAP_NG; }
                        string maxbit = FUNC_DATA.GET_STRING(REQ.VIDEO_MAX_BITRATE);


                        // Both bitrates are checked against the same cap, but the max bitrate is
                        // sent before the average is checked. An average that fails the check
                        // therefore returns VIDEO_BITRATE_CAP_NG with the new max already applied.
                        if (FUNC_DATA.IsBitrateCapOK(sVBC, maxbit) == false) { return STATUS.VIDEO_BITRATE_CAP_NG; }


                        ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_MAX_BITRATE, maxbit);
                        st = FUNC_URL.CK_URL(ur, STATUS.SET_MAX_BITRATE_NG);
                        if (st != STATUS.OK) return st;

                        string avgbit = FUNC_DATA.GET_STRING(REQ.VIDEO_BITRATE);
                        if (FUNC_DATA.IsBitrateCapOK(sVBC, avgbit) == false) { return STATUS.VIDEO_BITRATE_CAP_NG; }

                        ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_BITRATE, avgbit);
                        st = FUNC_URL.CK_URL(ur, STATUS.SET_BITRATE_NG);
                        if (st != STATUS.OK) return st;
                        break;
                    case VIDEO_FPS.MODE2: //VBR Mode
                        switch (REQ.VIDEO_ENCODER)
                        {
                            case VIDEO_ENCODER.MJPEG:
                                break;
                            case VIDEO_ENCODER.MPEG4:
                                ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_MPEG4_QUALITY, REQ.VIDEO_QUALITY);
                                st = FUNC_URL.CK_URL(ur, STATUS.SET_MPEG4_QUALITY_NG);
                                if (st != STATUS.OK) return st;
                                break;
                            case VIDEO_ENCODER.H264:
                                ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_H264_QUALITY, REQ.VIDEO_QUALITY);
                                st = FUNC_URL.CK_URL(ur, STATUS.SET_H264_QUALITY_NG);
                                if (st != STATUS.OK) return st;
                                break;
                            case VIDEO_ENCODER.H265:
                                ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_H265_QUALITY, REQ.VIDEO_QUALITY);
                                st = FUNC_URL.CK_URL(ur, STATUS.SET_H265_QUALITY_NG);
                                if (st != STATUS.OK) return st;
                                break;

                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        if (REQ.VIDEO_ENCODER != VIDEO_ENCODER.MJPEG)
                        {
                            // The GOP length is sent only on the MODE2 path; the MODE1 path never
                            // writes it.
                            ur = FUNC_URL.SEND_URL(c, URL_CMD.VIDEO_GOP_LENGTH, REQ.VIDEO_GOP_LENGTH);
                            st = FUNC_URL.CK_URL(ur, STATUS.SET_VIDEO_GOP_LENGTH_NG);
                            if (st != STATUS.OK) return st;
                        }
                        break;


                    // Any VIDEO_FPS value other than MODE1 or MODE2 throws
                    // ArgumentOutOfRangeException rather than returning a STATUS.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }


            return STATUS.VIDEO_SETTING_OK;
        }


        public static STATUS AUDIO_GO(this AUDIO_REQ REQ)
        {
            CONNECT c = REQ.XCONNECT;
            G h = c.H;
            // Audio setup fetches the same system info as video setup, here only to learn which
            // input-level controls the device reports.
            URL_RESULT ur = FUNC_URL.SEND_URL(c, URL_CMD.SYSTEM_INFO);
            STATUS st = FUNC_URL.CK_URL(ur, STATUS.CHECK_SOURCE_NOT_FOUND);
            if (st != STATUS.OK) return st;
            SYSTEM_INFO si = FUNC_DATA.SYSTEM_INFO(ur);



            //10.5V2 API audio
            ur = FUNC_URL.SEND_URL(c, URL_CMD.V2_AUDIO_ENABLED, REQ.ONOFF);
            st = FUNC_URL.CK_URL(ur, STATUS.SET_V2_AUDIO_ENABLED_NG);
            if (st != STATUS.OK) return st;

            // Output volume is sent after the enable flag and before any input setting, regardless
            // of the input option reported.
            ur = FUNC_URL.SEND_URL(c, URL_CMD.AUDIO_OUT_VOLUME, REQ.AUDIO_OUT_VOLUME);
            st = FUNC_URL.CK_URL(ur, STATUS.SET_AUDIO_OUT_VOLUME_NG);
            if (st != STATUS.OK) return st;
            FUNC_OUTPUT.CONSOLE(h, si.AUDIO_IN_LEVEL_OPTION);
            // Matching is an exact string comparison. For example, "LEVELS,MICBOOST" or a value
            // with spaces does not match the combined case and falls through to the default.
            switch (si.AUDIO_IN_LEVEL_OPTION)
            {
                case "MICBOOST":
                    ur = FUNC_URL.SEND_URL(c, URL_CMD.AUDIO_IN_SENSITIVITY, REQ.AUDIO_IN_SENSITIVITY);
                    st = FUNC_URL.CK_URL(ur, STATUS.SET_AUDIO_IN_SENSITIVITY_NG);
                    if (st != STATUS.OK) return st;
                    break;
                case "LEVELS":
                    ur = FUNC_URL.SEND_URL(c, URL_CMD.AUDIO_IN_LEVEL, REQ.AUDIO_IN_LEVEL);
                    st = FUNC_URL.CK_URL(ur, STATUS.SET_AUDIO_IN_LEVEL_NG);
                    if (st != STATUS.OK) return st;
                    break;
                // With both controls present, sensitivity is written before level. If sensitivity
                // fails, level is never sent.
                case "MICBOOST,LEVELS":

                    //                                              先寫靈敏度 再寫LEVEL
                    ur = FUNC_URL.SEND_URL(c, URL_CMD.AUDIO_IN_SENSITIVITY, REQ.AUDIO_IN_SENSITIVITY);
                    st = FUNC_URL.CK_URL(ur, STATUS.SET_AUDIO_IN_SENSITIVITY_NG);
                    if (st != STATUS.OK) return st;

                    ur = FUNC_URL.SEND_URL(c, URL_CMD.AUDIO_IN_LEVEL, REQ.AUDIO_IN_LEVEL);
                    st = FUNC_URL.CK_URL(ur, STATUS.SET_AUDIO_IN_LEVEL_NG);
                    if (st != STATUS.OK) return st;
                    break;

                // An unrecognised or empty option only logs the value; no input setting is sent,
                // yet the method still returns AUDIO_SETTING_OK.
                default:
                    FUNC_OUTPUT.CONSOLE(h, si.AUDIO_IN_LEVEL_OPTION);
                    break;
            }

            return STATUS.AUDIO_SETTING_OK;


        }
    }
}
