/*
 * Builds HTTP GET requests against a device's CGI endpoints (system, encoder, update, test), sends
 * them and hands back the response body as a StreamReader. Each public command method formats a
 * URL from the target address, port, the shared credentials in Parameter.Default and an optional
 * channel, then passes it to SendUrl, which does the network call. Setter-style methods read a
 * setting when their value argument is left at its default and write it when a value is given.
 * BadAccout and CheckError inspect a response afterwards, UrlError records a failed connection,
 * and SaveFile copies a response to disk; the last four report status through Function.Data.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace IP_Utility.Function
{
    /// <summary>
    /// Stateless: every method reads the user name and password from Parameter.Default at call
    /// time, so a change to those settings applies to the next request built.
    /// </summary>
    internal static class CUrl
    {
        /// <summary>
        /// Milliseconds, so 15000 gives each request 15 seconds before HttpWebRequest gives up and
        /// SendUrl's catch block runs.
        /// </summary>
        private const Int32 WebTimeout = 15000;

        /// <summary>
        /// Shared sender for every command method; ip is used only for error reporting, since the
        /// host is already inside url. The caller owns the returned reader and must dispose it to
        /// release the connection. On failure the caller gets StreamReader.Null instead of an
        /// exception.
        /// </summary>
        private static StreamReader SendUrl(string url,
            IPAddress ip)
        {
            // Logs the full request with everything after "PWD=" up to the next '&' replaced, so
            // "USER=a&PWD=secret&CHANNEL=1" prints as "USER=a&PWD=***&CHANNEL=1".
            Console.WriteLine(Regex.Replace(url, "PWD=[^&]*", "PWD=***"));
            try
            {
// ReSharper disable AssignNullToNotNullAttribute
                var request = (HttpWebRequest) WebRequest.Create(new Uri(url));
// ReSharper restore AssignNullToNotNullAttribute
                request.Method = "GET";
                // Applies to waiting for the response in GetResponse below.
                request.Timeout = WebTimeout;
                // Sends Connection: close, so every command opens and closes its own TCP
                // connection instead of reusing one.
                request.KeepAlive = false;
                // GetResponse throws WebException for timeouts, refused connections and HTTP error
                // statuses alike, so all of these take the catch path below.
                var response = request.GetResponse();
                // Neither the response nor its stream is disposed here; they stay open for as long
                // as the returned StreamReader is in use.
                var data = response.GetResponseStream();
// ReSharper disable AssignNullToNotNullAttribute
                var sr = new StreamReader(data);
// ReSharper restore AssignNullToNotNullAttribute
                return sr;
            }
            catch (Exception e)
            {
                // Any exception is swallowed after logging; UrlError then records a TCP failure
                // for this address unless a scan is running.
                Console.WriteLine("捕捉例外 {0}", e);
                UrlError(ip.ToString());
                // An empty reader: Peek returns -1 and ReadLine returns null at once, so reading
                // loops end without data.
                return StreamReader.Null;
            }
        }


        /// <summary>
        /// Generic form for any CGI script: cmd is appended after the channel exactly as given,
        /// with no encoding, so it may carry several "&amp;NAME=value" pairs.
        /// </summary>
        public static StreamReader Urlcmd(IPAddress ip, Int32 port,
            string cgi, String cmd, Int32 ch = 1)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/{2}?USER={3}&PWD={4}&CHANNEL={5}&{6}",
                ip, port, cgi, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// -1 is the read sentinel, so -1 itself can never be written. WAN_TYPE(ip, 80) sends
        /// "...&amp;CHANNEL=1&amp;WAN_TYPE", while WAN_TYPE(ip, 80, 2) sends
        /// "...&amp;CHANNEL=1&amp;WAN_TYPE=2".
        /// </summary>
        public static StreamReader WAN_TYPE(IPAddress ip, Int32 port,
            Int32 value = -1, Int32 ch = 1)
        {
            var cmd = value == -1 ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}&CHANNEL={4}" +
                "&WAN_TYPE{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Unlike most commands, this URL carries no CHANNEL parameter.
        /// </summary>
        public static StreamReader V2_WAN_STATUS(IPAddress ip,
            Int32 port)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                "&V2_WAN_STATUS",
                ip, port, Parameter.
                            Default.CUser, Parameter.Default.CPwd);
            return SendUrl(url, ip);
        }


        public static StreamReader WAN_IP(IPAddress ip, Int32 port,
            IPAddress value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}&CHANNEL={4}" +
                "&WAN_IP{5}",
                ip, port, Parameter.
                    Default.CUser, Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }

        /// <summary>
        /// Same read/write pattern as WAN_IP, applied to the WAN_NETMASK parameter.
        /// </summary>
        public static StreamReader WAN_NETMASK(IPAddress ip, Int32 port,
            IPAddress value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}&CHANNEL={4}" +
                "&WAN_NETMASK{5}",
                ip, port, Parameter.
                    Default.CUser, Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Same read/write pattern as WAN_IP, applied to the WAN_GATEWAY parameter.
        /// </summary>
        public static StreamReader WAN_GATEWAY(IPAddress ip, Int32 port,
            IPAddress value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}&CHANNEL={4}" +
                    "&WAN_GATEWAY{5}", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }

        /// <summary>
        /// Same read/write pattern as WAN_IP, applied to DNS_PRIMARY.
        /// </summary>
        public static StreamReader DNS_PRIMARY(IPAddress ip, Int32 port,
            IPAddress value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}&CHANNEL={4}" +
                    "&DNS_PRIMARY{5}", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Same read/write pattern as WAN_IP, applied to DNS_SECONDARY.
        /// </summary>
        public static StreamReader DNS_SECONDARY(IPAddress ip, Int32 port,
            IPAddress value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}&CHANNEL={4}" +
                    "&DNS_SECONDARY{5}", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Goes to the "test" script rather than "system" and sends no CHANNEL parameter.
        /// </summary>
        public static StreamReader GET_BLACKBOX_MSG(IPAddress ip, Int32 port)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/test?USER={2}&PWD={3}" +
                    "&GET_BLACKBOX_MSG", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Read-only query on the encoder script; there is no value parameter, so this method
        /// cannot set the name.
        /// </summary>
        public static StreamReader VIDEO_CAMERA_NAME(IPAddress ip,
            Int32 port, Int32 ch = 1)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&VIDEO_CAMERA_NAME", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Read-only system query for the given channel.
        /// </summary>
        public static StreamReader SYSTEM_INFO(IPAddress ip,
            Int32 port, Int32 ch = 1)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&SYSTEM_INFO", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Read-only system query for the given channel.
        /// </summary>
        public static StreamReader V2_PORT_RTSP(IPAddress ip, Int32 port,
            Int32 ch = 1)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&V2_PORT_RTSP", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Read-only system query; the log comes back as the response body, which SaveFile can
        /// write to disk.
        /// </summary>
        public static StreamReader SYSTEM_LOG(IPAddress ip,
            Int32 port, Int32 ch = 1)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&SYSTEM_LOG", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// For string values only null means read. An empty string still writes, producing
        /// "&amp;VIDEO_RESOLUTION=" with an empty value.
        /// </summary>
        public static StreamReader VIDEO_RESOLUTION(IPAddress ip,
            Int32 port, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}&CHANNEL=" +
                    "{4}&VIDEO_RESOLUTION{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Same null-reads, anything-else-writes rule as VIDEO_RESOLUTION, applied to the V2_
        /// parameter.
        /// </summary>
        public static StreamReader V2_VIDEO_RESOLUTION(IPAddress ip,
            Int32 port, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&V2_VIDEO_RESOLUTION{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Integer setting on the encoder script with -1 as the read sentinel, e.g. value 15 sends
        /// "&amp;VIDEO_FPS_NUM=15".
        /// </summary>
        public static StreamReader VIDEO_FPS_NUM(IPAddress ip, Int32 port,
            Int32 value = -1, Int32 ch = 1)
        {
            var cmd = value == -1 ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&VIDEO_FPS_NUM{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Integer setting on the system script, not the encoder, with -1 meaning read.
        /// </summary>
        public static StreamReader V2_AUDIO_ENABLED(IPAddress ip,
            Int32 port, Int32 value = -1, Int32 ch = 1)
        {
            var cmd = value == -1 ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&V2_AUDIO_ENABLED{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// String setting where null reads; the value is inserted unencoded.
        /// </summary>
        public static StreamReader AUDIO_IN_SENSITIVITY(IPAddress ip,
            Int32 port, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}&CHANNEL={4}" +
                    "&AUDIO_IN_SENSITIVITY{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// With -1 cmd is empty, so the first URL below matches what the second would produce; both
        /// branches end up sending the same kind of request.
        /// </summary>
        public static StreamReader AUDIO_OUT_VOLUME(IPAddress ip,
            Int32 port, Int32 value = -1, Int32 ch = 1)
        {
            var cmd = value == -1 ? "" : String.Format("={0}", value);
            var url = value == -1
                          ? String.Format(
                              "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                                  "&CHANNEL={4}&AUDIO_OUT_VOLUME",
                              ip, port,
                              Parameter.
                                  Default.
                                  CUser,
                              Parameter.Default.CPwd, ch)
                          : String.Format(
                              "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                                  "&CHANNEL={4}&AUDIO_OUT_VOLUME{5}", ip, port,
                              Parameter.Default.CUser,
                              Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Read-only query of the PORT parameter for the given channel.
        /// </summary>
        public static StreamReader PORT(IPAddress ip, Int32 port, Int32 ch = 1)
        {
            var url =
                String.Format(
                    "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                        "&CHANNEL={4}&PORT", ip, port,
                    Parameter.Default.CUser,
                    Parameter.
                        Default.
                        CPwd, ch);
            return SendUrl(url, ip);
        }

        /// <summary>
        /// Sent to the "update" script rather than "system".
        /// </summary>
        public static StreamReader CONFIG_GET(IPAddress ip,
            Int32 port, Int32 ch = 1)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/update?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&CONFIG_GET", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Read-only system query for the given channel.
        /// </summary>
        public static StreamReader V2_MULTICAST_IP(IPAddress ip,
            Int32 port, Int32 ch = 1)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&V2_MULTICAST_IP", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// String setting where null reads; a non-null value is appended unencoded after
        /// "DATE_CONFIG=".
        /// </summary>
        public static StreamReader DATE_CONFIG(IPAddress ip,
            Int32 port, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&DATE_CONFIG{5}", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Same string read/write rule, applied to DAYLIGHT_SAVING_CONFIG.
        /// </summary>
        public static StreamReader DAYLIGHT_SAVING_CONFIG(IPAddress ip,
            Int32 port, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&DAYLIGHT_SAVING_CONFIG{5}", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// String setting on the encoder script; null reads the current motion configuration.
        /// </summary>
        public static StreamReader MOTION_CONFIG(IPAddress ip,
            Int32 port, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&MOTION_CONFIG{5}",
                ip, port, Parameter.
                    Default.CUser, Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Same encoder read/write rule, applied to PIR_MD_CONFIG.
        /// </summary>
        public static StreamReader PIR_MD_CONFIG(IPAddress ip,
            Int32 port, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&PIR_MD_CONFIG{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Same encoder read/write rule, applied to VIDEO_ENCODER.
        /// </summary>
        public static StreamReader VIDEO_ENCODER(IPAddress ip,
            Int32 port, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&VIDEO_ENCODER{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Goes to the "system" script even though the parameter name starts with VIDEO.
        /// </summary>
        public static StreamReader VIDEO_RESOLUTION_CAP(IPAddress ip,
            Int32 port, Int32 ch = 1)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&VIDEO_RESOLUTION_CAP", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Sends CONFIG_RESET as a plain GET with no value; the response is returned like any other
        /// command.
        /// </summary>
        public static StreamReader CONFIG_RESET(IPAddress ip,
            Int32 port, Int32 ch = 1)
        {
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&CONFIG_RESET", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Sends SAVE_REBOOT with no value; the response is returned like any other command.
        /// </summary>
        public static StreamReader SAVE_REBOOT(IPAddress ip,
            Int32 port, Int32 ch = 1)
        {
            var url =
                String.Format(
                    "http://{0}:{1}/cgi-bin/system?USER={2}&PWD={3}" +
                        "&CHANNEL={4}&SAVE_REBOOT", ip, port,
                    Parameter.Default.CUser,
                    Parameter.
                        Default.
                        CPwd, ch);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// String setting on the encoder script; null reads, anything else writes.
        /// </summary>
        public static StreamReader VIDEO_MAX_BITRATE(IPAddress ip,
            Int32 port, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : string.Format("={0}", value);
            var url = string.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&VIDEO_MAX_BITRATE{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.
                    Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Same encoder string rule, applied to VIDEO_BITRATE.
        /// </summary>
        public static StreamReader VIDEO_BITRATE(IPAddress ip, Int32 port,
            string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&VIDEO_BITRATE{5}",
                ip, port, Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// name is spliced into the parameter name: name "X" with value "5" sends
        /// "&amp;VIDEO_X_QUALITY=5", and with value null it sends "&amp;VIDEO_X_QUALITY".
        /// </summary>
        public static StreamReader VIDEO_QUALITY(IPAddress ip, Int32 port,
            string name, string value = null, Int32 ch = 1)
        {
            var cmd = value == null ? "" : String.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&VIDEO_{5}_QUALITY{6}", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, name, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Integer encoder setting with -1 as the read sentinel.
        /// </summary>
        public static StreamReader VIDEO_GOP_LENGTH(IPAddress ip,
            Int32 port, Int32 value = -1, Int32 ch = 1)
        {
            var cmd = value == -1 ? "" : string.Format("={0}", value);
            var url = String.Format(
                "http://{0}:{1}/cgi-bin/encoder?USER={2}&PWD={3}" +
                    "&CHANNEL={4}&VIDEO_GOP_LENGTH{5}", ip, port,
                Parameter.Default.CUser,
                Parameter.Default.CPwd, ch, cmd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Free-form command for the update script. No CHANNEL parameter is added, and cmd follows
        /// the password unencoded.
        /// </summary>
        public static StreamReader UpdateCmd(IPAddress ip, Int32 port,
                                             String cmd)
        {
            var url = String.Format("http://{0}:{1}/cgi-bin/update?USER={2}" +
                                    "&PWD={3}&{4}",
                                    ip, port, Parameter.Default.CUser,
                                    Parameter.Default.CPwd,
                                    cmd);
            return SendUrl(url, ip);
        }

        /// <summary>
        /// Update script query with no CHANNEL parameter.
        /// </summary>
        public static StreamReader CHECK_NEW_FIRMWARE(IPAddress ip, Int32 port)
        {
            var url =
                String.Format(
                    "http://{0}:{1}/cgi-bin/update?USER={2}&" +
                        "PWD={3}&CHECK_NEW_FIRMWARE", ip, port,
                    Parameter.Default.CUser,
                    Parameter.
                        Default.CPwd);
            return SendUrl(url, ip);
        }


        /// <summary>
        /// Returns true when the response text r shows the device rejected the credentials, after
        /// recording that in the data store; otherwise it returns false and changes nothing. r must
        /// not be null.
        /// </summary>
        public static bool BadAccout(string r, String ip)
        {
            // Ordinal, case-sensitive substring checks; either message alone is enough to count as
            // an authentication failure.
            if ((r.IndexOf("bad account/password", StringComparison.Ordinal)
                 == -1) &&
                (r.IndexOf("missing USER/PWD", StringComparison.Ordinal)
                 == -1))
            {
                return false;
            }
            Console.WriteLine("{0} {1}",
                              ip, Parameter.CText.IDS_ST_AUTH_FAIL);
            // Targets the record whose DEVICE_WAN_IP equals ip and sets its DEVICE_STATUS_REPORT
            // to the authentication-failure text and code.
            var report = new Parameter.Report
                {
                    FilterField = "DEVICE_WAN_IP",
                    FilterText = ip,
                    SelectField = "DEVICE_STATUS_REPORT",
                    Text = Parameter.CText.IDS_ST_AUTH_FAIL,
                    Code = Parameter.Code.IDS_ST_AUTH_FAIL
                };
            Function.Data.Update(report);
            return true;
        }


        /// <summary>
        /// Called from SendUrl's catch block for any request failure, and also usable directly. It
        /// always logs, but writes nothing to the data store while a scan is in progress.
        /// </summary>
        public static void UrlError(String ip)
        {
            Console.WriteLine("{0} {1}", ip,
                              Parameter.CText.IDS_ST_TCP_FAIL);
            // During a scan the failure is only logged: neither the status report nor the
            // QCheckSelect call below happens.
            if (Parameter.G.OnXScan)
            {
                return;
            }
            var report = new Parameter.Report
                {
                    FilterField = "DEVICE_WAN_IP",
                    FilterText = ip,
                    SelectField = "DEVICE_STATUS_REPORT",
                    Text = Parameter.CText.IDS_ST_TCP_FAIL,
                    Code = Parameter.Code.IDS_ST_TCP_FAIL
                };
            Function.Data.Update(report);
            // Runs only after the status update, passing false for this address.
            Function.Data.QCheckSelect(ip, false);
        }


        /// <summary>
        /// Returns true when the response counts as an error. That is the case for a reader equal
        /// to TextReader.Null, for an empty reader (the loop never runs), and for a first line that
        /// contains "ERROR" or "WARNING". Returns false as soon as a line contains neither.
        /// </summary>
        public static bool CheckError(IPAddress ip, TextReader reader)
        {
            if (reader.Equals(TextReader.Null))
            {
                return true;
            }
            // In practice only the first line decides the result: the loop either returns false or
            // records a failure and breaks on it, so later lines are never read.
            while (reader.Peek() >= 0)
            {
                var line = reader.ReadLine();
                if (line == null)
                {
                    continue;
                }
                // Only spaces, CR and LF are stripped; tabs and other whitespace are kept.
                var saveline = line.Trim(' ', '\r', '\n');
                Console.WriteLine("Url Check {0} =>{1}",
                                  ip, saveline);
                // Case-sensitive, so a line with "error" in lower case counts as success.
                if ((saveline.IndexOf(
                     "ERROR", StringComparison.Ordinal)
                     == -1) &&
                    (saveline.IndexOf(
                        "WARNING", StringComparison.Ordinal) == -1))
                {
                    return false;
                }
                // Records the configuration-failure status for this address, then the loop stops
                // so only one update is written.
                Function.Data.QUpdate(ip.ToString(), "DEVICE_STATUS_REPORT",
                                      Parameter.CText.IDS_ST_URLSET_FAIL,
                                      Parameter.Code.IDS_ST_URLSET_FAIL);
                break;
            }
            return true;
        }

        /// <summary>
        /// Copies the reader's remaining text to saveName line by line. An existing file is
        /// overwritten, and nothing is created when the reader is one of the two null readers. The
        /// reader is left open for the caller.
        /// </summary>
        public static void SaveFile(TextReader reader, string saveName)
        {
            if (reader.Equals(TextReader.Null) || reader.Equals(StreamReader.Null))
            {
                return;
            }
            // StreamWriter(path) creates the file or truncates an existing one and writes UTF-8.
            // The using block closes it even if reading throws.
            using (var streamWriter = new StreamWriter(saveName))
            {
                while (true)
                {
                    var line =
                        reader.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    // WriteLine normalizes line endings to Environment.NewLine and adds one after
                    // the last line, even if the source text had none.
                    streamWriter.WriteLine(line);
                }
            }
        }
    }
}
