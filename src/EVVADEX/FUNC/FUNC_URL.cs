/*
 * Sends HTTP GET commands to a networked device's cgi-bin interface and turns each reply into a
 * URL_RESULT. SEND_URL builds the full address from the CONNECT's IP, port, account and channel,
 * then sends it with SEND_URL_DIRECT, which blocks until the whole reply is read. GET_CTRL_MSG
 * goes through SEND_URL_ASYNC instead: there BeginGetResponse, URLAysnc and READ_ASYNC_DATA pass
 * one URL_ASYNC object along, TimeoutCallback aborts a request that runs too long, and the outcome
 * reaches the caller only through the H.URL callback. CK_URL then maps a URL_RESULT status onto
 * the program's STATUS values.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using EVVADEX.OBJECT;

namespace EVVADEX.FUNC
{
    public static class FUNC_URL
    {
        #region __Function__
        /// <summary>
        /// Blocking send of a ready-made URL with HTTP Basic credentials. The returned status comes
        /// from the first matching step: ERROR_IP_FORMAT, CONNECT_FAIL, BAD_ACCOUNT, URL_ERROR or
        /// OK.
        /// </summary>
        public static URL_RESULT SEND_URL_DIRECT(this CONNECT xConnect, string url)
        {
            var xres = new URL_RESULT();
            // Both checks run before any request is built, so an address that fails them returns
            // at once and nothing goes on the wire.
            if (!xConnect.Ip.IS_IP())
            {
                xres.STATUS = URL_STATUS.ERROR_IP_FORMAT;
                return xres;
            }
            if (!xConnect.IS_CONNECT())
            {
                xres.STATUS = URL_STATUS.CONNECT_FAIL;
                return xres;
            }
            try
            {
                // Only the logged copy is masked; the request still carries the password. For
                // example "PWD=abc&CHANNEL=1" is logged as "PWD=***&CHANNEL=1", because [^&]*
                // stops at the next '&'.
                xConnect.H.CONSOLE(Regex.Replace(url, "PWD=[^&]*", "PWD=***"));
                var webRequest = (HttpWebRequest) WebRequest.Create(new Uri(url));
                webRequest.Method = "GET";
                // HttpWebRequest.Timeout is in milliseconds and covers this synchronous
                // GetResponse call. Expiry raises a WebException with status Timeout, which the
                // catch below turns into URL_TIMEOUT.
                webRequest.Timeout = xConnect.H.URL_TIMEOUT_MTIME;
                // KeepAlive false makes each call open its own connection and close it afterwards,
                // rather than reusing one across commands.
                webRequest.KeepAlive = false;
                // The header is "Basic " followed by "user:pwd" in Base64, with the string encoded
                // as bytes by Encoding.Default. It is sent alongside the USER/PWD query parameters
                // that SEND_URL puts into most URLs.
                webRequest.Headers.Add("Authorization",
                    "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(string.Format("{0}:{1}", xConnect.User, xConnect.Pwd))));

                // closed also when the read fails: frees the connection for the next request to this device
                using (var response = webRequest.GetResponse())
                using (var streamReader = new StreamReader(response.GetResponseStream()))
                {
                    var data = streamReader.ReadToEnd();
                    // The device answers with HTTP success even for rejected commands, so the body
                    // text decides the status. The account test runs first, so a body that holds
                    // both "bad account/password" and "ERROR:" counts as BAD_ACCOUNT.
                    xres.STATUS = data.IS_BADACCOUNT() ? URL_STATUS.BAD_ACCOUNT :
                        data.IS_URL_ERROR() ? URL_STATUS.URL_ERROR : URL_STATUS.OK;
                    // Single quotes are stripped from the stored text, so a reply such as 'ok'
                    // becomes ok. RESULT is filled for BAD_ACCOUNT and URL_ERROR as well as OK.
                    xres.RESULT = data.Replace("'", "");
                }
            }
            catch (WebException ex)
            {
                // Besides network failures, an HTTP error code such as 401 or 404 also surfaces as
                // a WebException (ProtocolError), so it reports CONNECT_FAIL. Exceptions of any
                // other type, such as a UriFormatException from new Uri, are not caught here and
                // reach the caller.
                xres.STATUS = ex.Status == WebExceptionStatus.Timeout ? URL_STATUS.URL_TIMEOUT : URL_STATUS.CONNECT_FAIL;
            }
            return xres;
        }

        /// <summary>
        /// Starts a request without waiting for its reply. The returned URL_RESULT carries a status
        /// only when the IP check, the connect check or BeginGetResponse fails; otherwise the
        /// answer is delivered later through H.URL from the thread pool.
        /// </summary>
        public static URL_RESULT SEND_URL_ASYNC(this CONNECT xConnect, string url, string filter = null, int timeout = 3000)
        {
            var xres = new URL_RESULT();
            if (!xConnect.Ip.IS_IP())
            {
                xres.STATUS = URL_STATUS.ERROR_IP_FORMAT;
                return xres;
            }

            if (!xConnect.IS_CONNECT())
            {
                xres.STATUS = URL_STATUS.CONNECT_FAIL;
                return xres;
            }

            try
            {
                xConnect.H.CONSOLE(Regex.Replace(url, "PWD=[^&]*", "PWD=***"));
                var h = xConnect.H;
                var webRequest = (HttpWebRequest) WebRequest.Create(new Uri(url));
                webRequest.Method = "GET";
                // This value has no effect on asynchronous requests. It is here for parity with
                // SEND_URL_DIRECT, and the same time limit is enforced by the wait registration
                // below.
                webRequest.Timeout = xConnect.H.URL_TIMEOUT_MTIME;
                webRequest.KeepAlive = false;
                webRequest.Headers.Add("Authorization",
                    "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(xConnect.User + ":" + xConnect.Pwd)));
                // One URL_ASYNC holds everything the callbacks need: the request, the result
                // object, the filter, and the read buffer and stream that READ_ASYNC_DATA uses. It
                // is passed as async state from one step to the next.
                var request = new URL_ASYNC(h, xConnect, webRequest, xres, filter);
                // BeginGetResponse returns at once, and URLAysnc runs on a pool thread once
                // response headers arrive or the request fails.
                IAsyncResult result = webRequest.BeginGetResponse(URLAysnc, request);
                // The wait fires once: either when the response handle is signalled, or after
                // URL_TIMEOUT_MTIME milliseconds with timedOut set. In the second case
                // TimeoutCallback aborts webRequest, and URLAysnc then sees RequestCanceled.
                ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle,
                    TimeoutCallback, webRequest, xConnect.H.URL_TIMEOUT_MTIME, true);
            }
            catch (WebException ex)
            {
                // Only synchronous failures of BeginGetResponse land here. Failures after the
                // request has started are reported by URLAysnc through the callback instead.
                xres.STATUS = ex.Status == WebExceptionStatus.Timeout ? URL_STATUS.URL_TIMEOUT : URL_STATUS.CONNECT_FAIL;
            }

            return xres;
        }

        /// <summary>
        /// First async step: it completes the response. On failure it sets the status and calls
        /// H.URL; on success it starts the first chunk read, handing the same URL_ASYNC on to
        /// READ_ASYNC_DATA.
        /// </summary>
        private static void URLAysnc(IAsyncResult iar)
        {
            var request = (URL_ASYNC) iar.AsyncState;
            HttpWebResponse response;
            try
            {
                // EndGetResponse rethrows any error from the request, including the cancellation
                // caused by Abort in TimeoutCallback.
                response = (HttpWebResponse) request.HttpWebRequest.EndGetResponse(iar);
            }
            catch (WebException ex)
            {
                // failed, or aborted by TimeoutCallback: the caller's result and callback tell it
                request.URL.STATUS = ex.Status == WebExceptionStatus.Timeout || ex.Status == WebExceptionStatus.RequestCanceled
                    ? URL_STATUS.URL_TIMEOUT : URL_STATUS.CONNECT_FAIL;
                // When no H.URL handler is set, the failure is recorded only in request.URL and
                // nothing is called.
                if (request.H.URL != null) request.H.URL.Invoke(request.H.URL_CALLBACK_USER_PARAM, request.URL);
                return;
            }
            var responseStream = response.GetResponseStream();
            // The stream is kept in the state object because READ_ASYNC_DATA receives nothing but
            // that object and needs the stream to call EndRead and to issue further reads.
            request.STREAM = responseStream;
            if (responseStream != null)
                responseStream.BeginRead(request.BufferRead, 0, request.BufferSize, READ_ASYNC_DATA, request);
        }

        /// <summary>
        /// Shape of the completion handler: the user parameter stored in H.URL_CALLBACK_USER_PARAM
        /// and the finished result, which matches the arguments of the H.URL.Invoke calls.
        /// </summary>
        public delegate void URL_CALLBACK(IntPtr UserParam, URL_RESULT data);

        /// <summary>
        /// Runs once per request, from RegisterWaitForSingleObject. timedOut is false when the
        /// response handle was signalled in time, which leaves the request alone.
        /// </summary>
        private static void TimeoutCallback(object state, bool timedOut)
        {
            if (!timedOut)
            {
                return;
            }
            if (state is HttpWebRequest request)
            {
                // Abort cancels the pending request, so EndGetResponse in URLAysnc throws a
                // WebException with status RequestCanceled, which is reported as URL_TIMEOUT.
                request.Abort();
                Console.WriteLine(@"TimeoutCallback");
            }
        }
        /// <summary>
        /// Reads the response one buffer at a time and starts the next read until a chunk contains
        /// FILTER. At that point it closes the stream, fills the result and calls H.URL. Reaching
        /// the end of the stream without a match closes the stream without calling H.URL.
        /// </summary>
        private static void READ_ASYNC_DATA(IAsyncResult asyncResult)
        {
            #region __Process Data
            var param = (URL_ASYNC) asyncResult.AsyncState;
            var h = param.H;
            var stream = param.STREAM;
            int read;
            try
            {
                // IO and web errors during the read end the request as CONNECT_FAIL. Exceptions of
                // other types are not caught here.
                read = stream.EndRead(asyncResult);
            }
            catch (Exception ex) when (ex is IOException || ex is WebException)
            {
                // the connection failed while the answer came: told as a request that failed
                stream.Close();
                param.URL.STATUS = URL_STATUS.CONNECT_FAIL;
                if (h.URL != null) h.URL.Invoke(h.URL_CALLBACK_USER_PARAM, param.URL);
                return;
            }
            // A read of 0 bytes means the device closed the stream, and the else branch handles
            // it.
            if (read > 0)
            {
                var charBuffer = new char[param.BufferSize];
                // StreamDecode turns the raw bytes into text for the filter test, log and result.
                // RequestData keeps its own ASCII copy of the same bytes, which is printed only
                // when the stream ends without a match.
                var len = param.StreamDecode.GetChars(param.BufferRead, 0, read, charBuffer, 0);
                var piece = new string(charBuffer, 0, len);
                param.RequestData.Append(Encoding.ASCII.GetString(param.BufferRead, 0, read));
                // Newlines are removed, so a multi-line chunk is logged, filtered and returned as
                // one line.
                var pieceOneLine = piece.Replace("\n", "");
                h.CONSOLE(string.Format("[AYSNC]\r\n{0}", pieceOneLine));
                // FILTER is searched for in this chunk only, with an ordinal, case-sensitive
                // match; earlier chunks in RequestData are not searched.
                if (pieceOneLine.IndexOf(param.FILTER, StringComparison.Ordinal) == -1)
                {
                    // No match yet, so the same buffer is read into again with the same state.
                    // Each chunk therefore replaces the previous one in BufferRead.
                    stream.BeginRead(param.BufferRead, 0, param.BufferSize, READ_ASYNC_DATA, param);
                    return;
                }

                #region __Url Callback__

                stream.Close(); // the awaited text came: nothing more is read, the connection is let go

                // The result is stored under the device IP before its STATUS and RESULT are set
                // below, and it is stored even when no H.URL handler exists.
                h.COM_STATUS.CD_STORE(param.XConnect.Ip, param.URL);
                if (h.URL == null) return;
                // Same status rules as the synchronous path, but applied to the matching chunk
                // with newlines removed rather than to the whole body.
                param.URL.STATUS = pieceOneLine.IS_BADACCOUNT() ? URL_STATUS.BAD_ACCOUNT :
                    pieceOneLine.IS_URL_ERROR() ? URL_STATUS.URL_ERROR : URL_STATUS.OK;
                param.URL.RESULT = pieceOneLine.Replace("'", "");
                h.URL.Invoke((h.URL_CALLBACK_USER_PARAM), param.URL);
                #endregion
            }
            else
            {
                // End of stream: accumulated text, if any, goes to the console and the stream is
                // closed.
                if (param.RequestData.Length > 0)
                {
                    Console.WriteLine(param.RequestData.ToString());
                }
                stream.Close();
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Turns a URL_CMD, plus an optional value, into a cgi-bin URL and sends it with
        /// SEND_URL_DIRECT. GET_CTRL_MSG is the exception and goes through SEND_URL_ASYNC. A value
        /// the command requires but is null gives NG, and an unlisted command throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static URL_RESULT SEND_URL(this CONNECT xConnect, URL_CMD cmd, object value = null)
        {
            var xres = new URL_RESULT();
            #region __Function__
            // Every address shares this root, so a change to port or path here applies to all
            // commands.
            string TARGET = string.Format("http://{0}:{1}/cgi-bin/", xConnect.Ip, xConnect.Port);
            // The query ends in '&', so the command name is appended directly after it. For
            // example VIDEO_FPS_NUM with value 25 gives TARGET + "encoder" + URL +
            // "VIDEO_FPS_NUM=25".
            string URL = string.Format("?USER={0}&PWD={1}&CHANNEL={2}&", xConnect.User, xConnect.Pwd, xConnect.Ch);
            // Used for commands that apply to the whole device and not to one channel, so it
            // leaves CHANNEL out.
            string URL_NO_CHANNEL = string.Format("?USER={0}&PWD={1}&", xConnect.User, xConnect.Pwd);
            // A null value gives an empty suffix, which turns a command into a read; any other
            // value is appended as "=" plus its ToString text, with no URL escaping.
            string VALUE = value == null ? "" : string.Format("={0}", value);

            string FULL_URL = "";
            switch (cmd)
            {
                case URL_CMD.SYSTEM_INFO:
                    FULL_URL = string.Format("{0}system{1}SYSTEM_INFO", TARGET, URL);
                    break;
                case URL_CMD.SYSTEM_LOG:
                    FULL_URL = string.Format("{0}system{1}SYSTEM_LOG", TARGET, URL);
                    break;
                case URL_CMD.OEM_INFO:
                    FULL_URL = string.Format("{0}system{1}OEM_INFO", TARGET, URL);
                    break;
                case URL_CMD.AUDIO_MIC_TYPE:
                    FULL_URL = string.Format("{0}system{1}AUDIO_MIC_TYPE{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.V2_WAN_STATUS:
                    FULL_URL = string.Format("{0}system{1}V2_WAN_STATUS{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.WAN_TYPE:
                    FULL_URL = string.Format("{0}system{1}WAN_TYPE{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.SAVE_REBOOT:
                    FULL_URL = string.Format("{0}system{1}SAVE_REBOOT", TARGET, URL);
                    break;
                case URL_CMD.WAN_IP:
                    FULL_URL = string.Format("{0}system{1}WAN_IP{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.WAN_NETMASK:
                    FULL_URL = string.Format("{0}system{1}WAN_NETMASK{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.WAN_GATEWAY:
                    FULL_URL = string.Format("{0}system{1}WAN_GATEWAY{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.DNS_PRIMARY:
                    FULL_URL = string.Format("{0}system{1}DNS_PRIMARY{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.DNS_SECONDARY:
                    FULL_URL = string.Format("{0}system{1}DNS_SECONDARY{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.V2_MULTICAST_IP:
                    FULL_URL = string.Format("{0}system{1}V2_MULTICAST_IP{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.MACDEV:
                    if (value == null)
                    {
                        xres.STATUS = URL_STATUS.NG;
                        return xres;
                    }
                    // The value must be a SETMAC_REQ, or the cast throws. Colons are removed from
                    // the MAC, so "00:11:22:33:44:55" is sent as "001122334455". This URL carries
                    // no USER/PWD query, so only the Basic header carries credentials.
                    var macReq = (SETMAC_REQ) value;
                    FULL_URL = string.Format("{0}macdev?mac={1}&dev={2}&serial={3}&model={4}",
                        TARGET, macReq.MAC.Replace(":", ""), macReq.DEV, macReq.SN, macReq.MODEL);
                    break;
                case URL_CMD.MACDEV_ENR:
                    if (value == null)
                    {
                        xres.STATUS = URL_STATUS.NG;
                        return xres;
                    }
                    var enrMacReq = (SETMAC_ENR_REQ) value;
                    // Same pattern for two MACs. Both must be non-null strings, since Replace is
                    // called on each.
                    FULL_URL = string.Format("{0}macdev?mac1={1}&mac2={2}&serial={3}", TARGET, enrMacReq.MAC1.Replace(":", ""), enrMacReq.MAC2.Replace(":", ""), enrMacReq.SN);
                    break;
                case URL_CMD.DATE_CONFIG:
                    FULL_URL = string.Format("{0}system{1}DATE_CONFIG{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.DAYLIGHT_SAVING_CONFIG:
                    FULL_URL = string.Format("{0}system{1}DAYLIGHT_SAVING_CONFIG{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.MOTION_CONFIG:
                    FULL_URL = string.Format("{0}encoder{1}MOTION_CONFIG{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.OBJ_MD_REGION:
                    FULL_URL = string.Format("{0}encoder{1}OBJ_MD_REGION{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.OBJ_MD_EXCLUDE_REGIONS:
                    FULL_URL = string.Format("{0}encoder{1}OBJ_MD_EXCLUDE_REGIONS{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_RESOLUTION:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_RESOLUTION{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_ENCODER:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_ENCODER{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_FPS_NUM:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_FPS_NUM{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_MAX_BITRATE:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_MAX_BITRATE{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_BITRATE:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_BITRATE{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_MJPEG_QUALITY:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_MJPEG_QUALITY{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_MPEG4_QUALITY:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_MPEG4_QUALITY{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_H264_QUALITY:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_H264_QUALITY{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_H265_QUALITY:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_H265_QUALITY{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_GOP:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_GOP{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_GOP_LENGTH:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_GOP_LENGTH{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.V2_AUDIO_ENABLED:
                    if (value != null)
                    {
                        // The enum is sent as its integer, so an ONOFF member whose value is 1
                        // gives "V2_AUDIO_ENABLED=1". A null value reads the setting instead.
                        var audioEnabled = (ONOFF) value;
                        FULL_URL = string.Format("{0}system{1}V2_AUDIO_ENABLED={2}", TARGET, URL, (int) audioEnabled);
                    }
                    else
                        FULL_URL = string.Format("{0}system{1}V2_AUDIO_ENABLED", TARGET, URL);
                    break;

                case URL_CMD.AUDIO_OUT_VOLUME:
                    FULL_URL = string.Format("{0}system{1}AUDIO_OUT_VOLUME{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.AUDIO_IN_SENSITIVITY:
                    FULL_URL = string.Format("{0}system{1}AUDIO_IN_SENSITIVITY{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.AUDIO_IN_LEVEL:
                    FULL_URL = string.Format("{0}system{1}AUDIO_IN_LEVEL{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_CAMERA_NAME:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_CAMERA_NAME", TARGET, URL);
                    break;
                case URL_CMD.PORT:
                    FULL_URL = string.Format("{0}system{1}PORT", TARGET, URL);
                    break;
                case URL_CMD.V2_PORT_RTSP:
                    FULL_URL = string.Format("{0}system{1}V2_PORT_RTSP", TARGET, URL);
                    break;
                case URL_CMD.DIO_OUTPUT:
                    FULL_URL = string.Format("{0}encoder{1}DIO_OUTPUT{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.DIO_STATUS:
                    FULL_URL = string.Format("{0}encoder{1}DIO_STATUS", TARGET, URL);
                    break;
                case URL_CMD.DIO_PORT_CONFIG:
                    if (value is DIO_PORT_CONFIG)
                    {
                        var dioConfig = (DIO_PORT_CONFIG) value;
                        FULL_URL = string.Format("{0}system{1}DIO_PORT_CONFIG={2},{3}", TARGET, URL_NO_CHANNEL, dioConfig.DIO, dioConfig.VALUE);
                    }
                    else
                        FULL_URL = string.Format("{0}system{1}DIO_PORT_CONFIG{2}", TARGET, URL_NO_CHANNEL, VALUE); // e.g. "DO,1" as FLOW_DIO gives it
                    break;
                case URL_CMD.SERIAL_HEX:
                    FULL_URL = string.Format("{0}encoder{1}SERIAL_HEX{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.SERIAL_HEX_VPLATFORM:
                    if (value == null)
                    {
                        xres.STATUS = URL_STATUS.NG;
                        return xres;
                    }
                    var serialHex = (SET_VALUE_VPLATFORM) value;
                    // The channel goes into a separate SERIAL_PORT_CHANNEL parameter. VALUE is
                    // appended right after SERIAL_HEX with no "=" added, unlike the VALUE suffix
                    // used by the other commands.
                    FULL_URL = string.Format("{0}encoder{1}SERIAL_PORT_CHANNEL={2}&SERIAL_HEX{3}", TARGET, URL, serialHex.CH, serialHex.VALUE);
                    break;
                case URL_CMD.SERIAL_SETTING:
                    FULL_URL = string.Format("{0}encoder{1}SERIAL_SETTING{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.SERIAL_SETTING_VPLATFORM:
                    if (value == null)
                    {
                        xres.STATUS = URL_STATUS.NG;
                        return xres;
                    }
                    var serialSetting = (SET_VALUE_VPLATFORM) value;
                    FULL_URL = string.Format("{0}encoder{1}SERIAL_PORT_CHANNEL={2}&SERIAL_SETTING{3}", TARGET, URL, serialSetting.CH, serialSetting.VALUE);
                    break;
                case URL_CMD.SERIAL_PORT:
                    FULL_URL = string.Format("{0}system{1}SERIAL_PORT{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_STREAM:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_STREAM{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIEW_MODE:
                    FULL_URL = string.Format("{0}encoder{1}VIEW_MODE{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.FISHEYE_INSTALL:
                    FULL_URL = string.Format("{0}encoder{1}FISHEYE_INSTALL{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.AUDIO_ECHO:
                    FULL_URL = string.Format("{0}test{1}AUDIO_ECHO{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_DAYNIGHT_MODE:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_DAYNIGHT_MODE{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.VIDEO_DN_IRLED:
                    FULL_URL = string.Format("{0}encoder{1}VIDEO_DN_IRLED{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.ADAPT_LR_LED:
                    if (value == null)
                    {
                        xres.STATUS = URL_STATUS.NG;
                        return xres;
                    }
                    var lrLed = (SET_ADAPT_LR_LED) value;
                    // TYPE and ONOFF are written in uppercase hex without padding. Then every
                    // "0000" in the TYPE text and every "000000" in the ONOFF text is replaced
                    // with "0x", and the two are joined by a comma.
                    FULL_URL = string.Format("{0}test{1}reg_Set{2}", TARGET, URL, string.Format("{0},{1}", lrLed.TYPE.ToString("X").Replace("0000", "0x"), lrLed.ONOFF.ToString("X").Replace("000000", "0x")));
                    break;
                case URL_CMD.DATE_MANUAL_ZONE:
                    FULL_URL = string.Format("{0}system{1}DATE_MANUAL_ZONE{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.FACTORY_DEFAULT:
                    FULL_URL = string.Format("{0}system{1}FACTORY_DEFAULT", TARGET, URL);
                    break;
                case URL_CMD.OEM_REMOVE:
                    // This path takes no USER/PWD query, so authentication rests on the Basic
                    // header alone.
                    FULL_URL = string.Format("{0}80503736?OEM_REMOVE", TARGET);
                    break;
                case URL_CMD.POSITION:
                    FULL_URL = string.Format("{0}encoder{1}POSITION{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.PTZ_PRESET_SET:
                    FULL_URL = string.Format("{0}encoder{1}PTZ_PRESET_SET{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.PTZ_TOUR_SET:
                    FULL_URL = string.Format("{0}encoder{1}PTZ_TOUR_SET{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.PTZ_TOUR_STATE:
                    FULL_URL = string.Format("{0}encoder{1}PTZ_TOUR_STATE{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.PTZ_AUTO_SPEED:
                    FULL_URL = string.Format("{0}encoder{1}PTZ_AUTO_SPEED{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.FOCUS:
                    FULL_URL = string.Format("{0}encoder{1}FOCUS{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.PT_ERROR_IN_STEPS:
                    // Two requests are made in order: this fixed register write is sent first and
                    // synchronously, and the PT_ERROR_IN_STEPS query is sent below only when it
                    // returned OK.
                    FULL_URL = string.Format("{0}test{1}&reg_set=0x20a5,0x05,0x05,0xbb,0x40,0x11,0x94", TARGET, URL_NO_CHANNEL);
                    var xsend = xConnect.SEND_URL_DIRECT(FULL_URL);
                    if (xsend.STATUS != URL_STATUS.OK)
                    {
                        // A failed first step returns its own result, so the caller sees why the
                        // write failed and the query is never sent.
                        return xsend;
                    }
                    FULL_URL = string.Format("{0}test{1}PT_ERROR_IN_STEPS", TARGET, URL_NO_CHANNEL);
                    break;
                case URL_CMD.INVERT_DI:
                    FULL_URL = string.Format("{0}system{1}INVERT_DI{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.PTZ_VENDOR:
                    FULL_URL = string.Format("{0}encoder{1}PTZ_VENDOR{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.ADDR:
                    FULL_URL = string.Format("{0}encoder{1}ADDR{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.MOVE:
                    FULL_URL = string.Format("{0}encoder{1}MOVE{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.ZOOM:
                    FULL_URL = string.Format("{0}encoder{1}ZOOM{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.V2_STREAMING_METHOD:
                    FULL_URL = string.Format("{0}system{1}V2_STREAMING_METHOD{2}", TARGET, URL, VALUE);
                    break;
                case URL_CMD.GET_CTRL_MSG:
                    #region __SPECIAL_CASE__
                    if (value == null)
                    {
                        xres.STATUS = URL_STATUS.NG;
                        return xres;
                    }
                    var ctrlMsg = (SET_ASYNC_URL) value;
                    FULL_URL = string.Format("{0}encoder{1}GET_CTRL_MSG={2}", TARGET, URL, ctrlMsg.CMD);
                    // Returns as soon as the request has started. The device's answer, cut off at
                    // the first chunk containing ctrlMsg.FILTER, arrives later through H.URL.
                    return xConnect.SEND_URL_ASYNC(FULL_URL, ctrlMsg.FILTER);
                    #endregion
                case URL_CMD.CHECK_NEW_FIRMWARE:
                    FULL_URL = string.Format("{0}update{1}CHECK_NEW_FIRMWARE", TARGET, URL_NO_CHANNEL);
                    break;
                case URL_CMD.FIRMWARE_NETWORK:
                    FULL_URL = string.Format("{0}update{1}FIRMWARE_NETWORK", TARGET, URL_NO_CHANNEL);
                    break;
                case URL_CMD.VIDEO_FPS_CAP:
                    FULL_URL = string.Format("{0}system{1}VIDEO_FPS_CAP", TARGET, URL_NO_CHANNEL);
                    break;
                case URL_CMD.VIDEO_RESOLUTION_CAP:
                    FULL_URL = string.Format("{0}system{1}VIDEO_RESOLUTION_CAP", TARGET, URL);
                    break;
                case URL_CMD.FIRMWARE_NETWORK_TEST:
                    FULL_URL = string.Format("{0}test{1}FIRMWARE_NETWORK_TEST{2}", TARGET, URL_NO_CHANNEL, VALUE);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("cmd", cmd, null);
            }

            // Every case that breaks out of the switch ends here, so FULL_URL is never sent while
            // still empty.
            xres = xConnect.SEND_URL_DIRECT(FULL_URL);
            #endregion
            return xres;
        }

        /// <summary>
        /// Maps a URL_RESULT to the program's STATUS. The checks run in order and the first match
        /// wins. A device-reported command error returns the caller's status, so each caller
        /// decides how that failure is labelled; anything else is OK.
        /// </summary>
        public static STATUS CK_URL(this URL_RESULT r, STATUS status)
        {
            if (r.IsErrorIP())
            {
                return STATUS.ERROR_IP;
            }
            if (r.IsUrlTm())
            {
                return STATUS.URL_TIMEOUT;
            }
            if (r.IsConnectNg())
            {
                return STATUS.CONNECT_FAIL;
            }
            if (r.IsBadAccunt())
            {
                return STATUS.ACCOUNT_FAIL;
            }
            // status is the fallback the caller passes in, for example a step-specific failure
            // code, and it is used only for this last case.
            return r.IsUrkNg() ? status : STATUS.OK;
        }
        #region __Is__
        /// <summary>
        /// Ordinal, case-sensitive substring tests against the reply text; either phrase marks a
        /// rejected login.
        /// </summary>
        private static bool IS_BADACCOUNT(this string r)
        {
            return r.IndexOf("bad account/password", StringComparison.Ordinal) != -1 ||
                   r.IndexOf("missing USER/PWD", StringComparison.Ordinal) != -1;
        }

        /// <summary>
        /// A reply that contains either marker anywhere, even in the middle of other text, counts
        /// as a command error.
        /// </summary>
        private static bool IS_URL_ERROR(this string r)
        {
            return r.IndexOf("ERROR:", StringComparison.Ordinal) != -1 ||
                   r.IndexOf("WARNING:", StringComparison.Ordinal) != -1;
        }
        #endregion
    }
}
