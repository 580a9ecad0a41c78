/*
 * Uploads an update file to a device and reports the outcome as a Parameter.Code value or 22. Go
 * and GoEnr first fetch the device's update page through GetKeyWorld, which extracts the file
 * field's name or returns a failure text. They then post the file, under that field name, to
 * cgi-bin/update?<cmd>_SAVE through Send. NeedUpg2Times decides from the file name whether a
 * preliminary pass is needed. If so, it runs Go, waits for the device to return through Wait, and
 * checks its version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace IP_Utility.Function
{
    internal static class Update
    {
        ///<summary>
        /// Run Update
        /// </summary>
        public static int Go(Upgrade o)
        {
            // The key is the auth-fail text, the not-supported text, an empty string, or the form
            // field name. Only a field name reaches the upload.
            var keyStr = GetKeyWorld(o.Ip, o.Port, o.Cmd);
            if (keyStr.Equals(Parameter.CText.IDS_ST_AUTH_FAIL)) return Parameter.Code.IDS_ST_AUTH_FAIL;
            if (keyStr.Equals(Parameter.CText.NEW_NOT_SUPPORT)) return Parameter.Code.NEW_NOT_SUPPORT; //A0->26
            var keyLen = keyStr.Length;
            if (keyLen.Equals(0)) return Parameter.Code.NEW_NOT_SUPPORT; //A0->26
            Console.WriteLine(@"Your Update Key = {0}", keyStr);
            // CONFIG_SET is posted as CONFIG. For example, cmd "CONFIG_SET" gives
            // ".../cgi-bin/update?CONFIG_SAVE". GoEnr differs only in keeping the command
            // unchanged.
            var cmdStr = string.Format("http://{0}:{1}/cgi-bin/update?{2}_SAVE", o.Ip, o.Port, o.Cmd.Equals("CONFIG_SET") ? "CONFIG" : o.Cmd);
            var data = XData.FileToStream(o.File);
            Console.WriteLine(@"Your Update Cmd = {0}", cmdStr);
            return Send(cmdStr, keyStr, o.File, data);
        }

        public static int GoEnr(Upgrade o)
        {
            var keyStr = GetKeyWorld(o.Ip, o.Port, o.Cmd);
            if (keyStr.Equals(Parameter.CText.IDS_ST_AUTH_FAIL)) return Parameter.Code.IDS_ST_AUTH_FAIL;
            if (keyStr.Equals(Parameter.CText.NEW_NOT_SUPPORT)) return Parameter.Code.NEW_NOT_SUPPORT; //A0->26
            var keyLen = keyStr.Length;
            if (keyLen.Equals(0)) return Parameter.Code.NEW_NOT_SUPPORT; //A0->26
            Console.WriteLine(@"ENR Your Update Key = {0}", keyStr);
            var cmdStr = string.Format("http://{0}:{1}/cgi-bin/update?{2}_SAVE", o.Ip, o.Port, o.Cmd);
            var data = XData.FileToStream(o.File);
            Console.WriteLine(@"ENR Your Update Cmd = {0}", cmdStr);
            return Send(cmdStr, keyStr, o.File, data);
        }

        ///<summary>
        /// Need Update Double Times
        /// </summary>
        public static bool NeedUpg2Times(Upgrade o)
        {
            // Takes the part after the last backslash as the file name.
            var tmpArr = o.File.Split('\\');
            var fwName = tmpArr[tmpArr.Length - 1];
            // Characters 11 and 12 are read below, so names shorter than 13 characters never
            // qualify.
            if (fwName.Length < 13) return false;
            var key = fwName.Substring(0, 10);
            // For a name starting with "A1D-500-V6" whose characters 11 and 12 are "08", ver is 8,
            // so the extra pass runs. Digits that fail to parse give 0, which also counts as below
            // 9.
            int.TryParse(fwName.Substring(11, 2), out var ver);
            if (ver >= 9 || !key.Equals("A1D-500-V6")) return false;
            Console.WriteLine(@"升級兩次 Key = {0} Ver = {1}", key, ver);
            // The result of Go is not checked. The wait and version steps run after it regardless.
            Go(o);
            var mac = (string)Data.QGet(o.Ip.ToString(), "DEVICE_MAC_ADDRESS", false);
            Wait.Ping(mac, o.Ip.ToString());
            Wait.Loop(120, mac);
            var status = (string)Data.QGet(mac, "DEVICE_STATUS_REPORT", false);
            Wait.AutoScan(mac, status);
            Upgrade.VerCheck(mac, o.File, o.Mode);
            return true;
        }
        //---------
        private static string GetKeyWorld(IPAddress ip, int port, string cmd)
        {
            using (var reader = CUrl.UpdateCmd(ip, port, cmd))
            {
                // An empty string here becomes NEW_NOT_SUPPORT in Go and GoEnr.
                if (reader.Equals(StreamReader.Null)) return string.Empty;
                var context = reader.ReadToEnd();
                Console.WriteLine(context);
                if (CUrl.BadAccout(context, ip.ToString())) return Parameter.CText.IDS_ST_AUTH_FAIL;
                // The matched text is 23 characters long, so offset 24 skips the opening quote of
                // the name value. For 'input type="FILE" name="abc" value=""' starting at 0,
                // "value" is at 29, and a length of 29-0-26 = 3 yields "abc".
                var indexKeyOfName = context.IndexOf("input type=\"FILE\" name=", StringComparison.Ordinal);
                if (indexKeyOfName == -1) return string.Empty;
                var indexKeyOfValue = context.IndexOf("value=\"\"", indexKeyOfName, StringComparison.Ordinal);
                // An empty value="" is looked for first. Otherwise any later "value" marks the end
                // of the name.
                if (indexKeyOfValue == -1) indexKeyOfValue = context.IndexOf("value", indexKeyOfName, StringComparison.Ordinal);
                if (indexKeyOfValue == -1) return Parameter.CText.NEW_NOT_SUPPORT; //A0->26
                if (context.Length <= indexKeyOfName + 24)
                    return Parameter.CText.NEW_NOT_SUPPORT; //A0->26
                return context.Length > indexKeyOfName + 24
                    ? context.Substring(indexKeyOfName + 24, indexKeyOfValue - indexKeyOfName - 26)
                    : Parameter.CText.NEW_NOT_SUPPORT; //A0->26
            }
        }

        /// <summary>
        /// Returns 22 when the reply contains "OK", UPLOAD_FAIL for any other reply, UPLOAD_TM or
        /// UPLOAD_FAIL for a WebException depending on whether it was a timeout, and 0 when no
        /// response object comes back. Other exception types propagate.
        /// </summary>
        private static int Send(string postUrl, string name, string file, byte[] data)
        {
            var res = 0;
            // The form field is named by the key read from the device's page, and the file is sent
            // as application/octet-stream.
            var parameters = new Dictionary<string, object>
            {
                {name, new Upload.FileParameter(data, file, "application/octet-stream")}
            };
            try
            {
                using (var webResponse = Upload.MultipartFormDataPost(postUrl, "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)", parameters))
                {
                    if (webResponse != null)
                    {
                        var s = webResponse.GetResponseStream();
                        var sr = new StreamReader(s);
                        var cont = sr.ReadToEnd();
                        Console.WriteLine(cont);
                        res = cont.IndexOf("OK", StringComparison.Ordinal) != -1 ? 22 : Parameter.Code.IDS_ST_UPLOAD_FAIL;
                    }
                }
            }
            catch (WebException ex)
            {
                Console.WriteLine(ex);
                res = ex.Status == WebExceptionStatus.Timeout ? Parameter.Code.IDS_ST_UPLOAD_TM : Parameter.Code.IDS_ST_UPLOAD_FAIL;
            }
            return res;
        }
    }
}
