/*
 * Runs upgrades on the devices selected in the shared Data table and reports progress by writing
 * status text and codes to each device's DEVICE_STATUS_REPORT. Go can first run a blocking
 * sequential pre-check that may warn the user. It then works on a background task, choosing a
 * command and file per device from Mode and Auto, and hands each device to Set. Set calls
 * Update.Go or Update.GoEnr, waits for the reboot, and then calls VerCheck. GoBootFw does the same
 * for bootloader images on the caller's thread, and GoDownLoaderCenter asks devices to fetch
 * firmware over the network. CanUpgType probes the devices and sets G.CanIspUpgItem, which Go
 * checks before it starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Parameter;
using IP_Utility.XForm;
using EVVADEX;
using EVVADEX.FUNC;
using G = IP_Utility.Parameter.G;

namespace IP_Utility.Function
{
    /// <summary>
    /// An instance serves as a parameter bag. Go reads File, Auto and Mode from the caller's
    /// instance, and a fresh instance for each device carries Ip, Port, File, Cmd and Mode into
    /// Set.
    /// </summary>
    internal class Upgrade
    {
        /// <summary>
        /// In auto mode this is passed to XData.GetLastFile as the place to search. Otherwise it is
        /// the firmware path used for every device, and CheckFwName requires that this file exists.
        /// </summary>
        public string File { get; set; }

        /// <summary>
        /// The getter is private, so only this class reads the flag. Go uses it to choose between
        /// searching for the latest file for each device and using File as given.
        /// </summary>
        public bool Auto { private get; set; }

        /// <summary>
        /// Go treats 1 as an ISP image and 2 as "FIRMWARE_ALL". Any other value falls to the
        /// default firmware branch. VerCheck also uses 1 to choose the ISP version comparison.
        /// </summary>
        public int Mode { get; set; }

        public IPAddress Ip { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// The device command name that is forwarded to Update together with the target. Nothing in
        /// this class reads it back.
        /// </summary>
        public string Cmd { get; set; }

        public static void Go(Upgrade o)
        {
            bool needIspAfterFw = false;

            // The pre-check runs only when something has set CanIspUpgItem to a non-empty value,
            // for example CanUpgType.
            if (G.CanIspUpgItem != string.Empty)
            {

                // This is a sequential pass over the selected MACs. It always uses the latest-file
                // search keyed by the first ten characters of the firmware version, even when Auto
                // is false.
                ICollection<String> s = (Data.Select("DEVICE_MAC_ADDRESS", true)); foreach (var mac in s)
                {

                    string _deviceip =  (string)(Data.QGet(mac, "DEVICE_WAN_IP", false));
                    int _port = (int)(Data.QGet(mac, "DEVICE_PORT", true));
                    string _deviceversion = (string)(Data.QGet(mac, "DEVICE_FIRMWARE_VERSION", false));
                    CONNECT _c = new CONNECT(Default.H, _deviceip, _port, 1, Default.CUser, Default.CPwd);
                    // A version shorter than ten characters is skipped, because Substring(0, 10)
                    // would throw on it.
                    if (_deviceversion.Length < 10) continue;
                    string _filepath = XData.GetLastFile(o.File, _deviceversion.Substring(0, 10), ".upg");
                    Console.WriteLine("GET LAST FILE = {0}", _filepath);
                    string filename = EVVADEX.FUNC.FUNC_DATA.GetNameFormPath(_filepath);
                    Console.WriteLine("AUTO FW GET ={0}", filename);

                    // The loop stops at the first device that needs an ISP upgrade after the
                    // firmware upgrade. One warning is enough for the whole batch.
                    needIspAfterFw = EVVADEX.FUNC.FUNC_SP_CASE.IsNeedUpgIspAfterUpgFw(filename, _c);

                    
                    if (needIspAfterFw)
                    {
                        break;
                    }
                  
                }

                if (needIspAfterFw)
                {
                    // ShowDialog blocks, so the upgrades below do not start until the user closes
                    // the warning.
                    SimpleMBox f = new SimpleMBox();

                    CLabel.MBox.Text = CText.NEW_FW_CK_HIT_MSG;

                    // The dialog is centred over the main form. For example, a main form at X=100
                    // and 800 wide with a dialog 300 wide gives X = 100 + 400 - 150 = 350.
                    f.Location = new System.Drawing.Point(CForm.Main.Location.X + CForm.Main.Size.Width / 2 - f.Width / 2, CForm.Main.Location.Y + CForm.Main.Size.Height / 2 - f.Height / 2);
                    f.ShowDialog();
                }
       
                Console.WriteLine("CHECK ISP OK");
            }


            // Go returns as soon as this task is queued. The update form is closed only after
            // every device has finished.
            Task.Factory.StartNew(delegate
            {
                ICollection<String> s = (Data.Select("DEVICE_MAC_ADDRESS", true));
                String[] macs = s.ToArray();


                
                // Each MAC is handled independently, with concurrency set by Default.ParallelMax.
                // A return inside the delegate abandons only that device.
                Parallel.ForEach(macs, Default.ParallelMax, delegate(string mac)
                {
                    IPAddress sip = IPAddress.Parse((string)(Data.QGet(mac, "DEVICE_WAN_IP", false)));
                    int _port = (int)(Data.QGet(mac, "DEVICE_PORT", true));
                    string _deviceversion = (string)(Data.QGet(mac, "DEVICE_FIRMWARE_VERSION", false));

                    Console.WriteLine("Go Upgrade  {0}:{1} cmd ={2} ", sip, _port, o.Mode);
                    string ver = null;
                    string ext;
                    string cmd;
                    string file;
                    if (o.Auto)
                    {
                        switch (o.Mode)
                        {
                            default:
                                cmd = "FIRMWARE";
                                
                                // The version is looked up by the IP string, not the MAC. It must
                                // be strictly longer than ten characters: exactly ten is reported
                                // as not supported, whereas the pre-check accepts ten.
                                ver = (string) (Data.QGet(sip.ToString(), "DEVICE_FIRMWARE_VERSION", false));
                                if (ver.Length <=10)
                                {
                                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.NEW_NOT_SUPPORT, Code.NEW_NOT_SUPPORT); return;
                                }
                                else
                                {
                                    ver = ver.Substring(0, 10);
                                }

                                ext = ".upg";
                                break;

                            case 1:
                                cmd = "ISP_IMAGE";
                                
                                // GetIspVer returns the ISP version text, the not-supported text,
                                // or the auth-failure text.
                                ver = GetIspVer(sip, _port);

                                
                                if (ver.Equals(CText.NEW_NOT_SUPPORT))
                                {
                                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.NEW_NOT_SUPPORT, Code.NEW_NOT_SUPPORT);
                                    

                                    return;
                                }

                                if (ver.Length <= 10)
                                {
                                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.NEW_NOT_SUPPORT, Code.NEW_NOT_SUPPORT);
                                    return;
                                }
                                else
                                {
                                    ver = ver.Substring(0, 10);
                                }

                                ext = ".bin";
                                break;

                            case 2:
                                cmd = "FIRMWARE_ALL";
                                ver = (string) (Data.QGet(sip.ToString(), "DEVICE_FIRMWARE_VERSION", false));
                                if (ver.Length <= 10)
                                {
                                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.NEW_NOT_SUPPORT, Code.NEW_NOT_SUPPORT); return;
                                }
                                else
                                {
                                    ver = ver.Substring(0, 10);
                                }

                                ext = ".upg";
                                break;
                        }

                        // The code treats the returned IDS_ST_FINDFILE_FW text as "no matching
                        // file found" for this version prefix and extension.
                        file = XData.GetLastFile(o.File, ver, ext);
                        Console.WriteLine("GET LAST FILE = {0}", file);
                        if (file.Equals(CText.IDS_ST_FINDFILE_FW))
                        {
                            Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_FINDFILE_FW, Code.IDS_ST_FINDFILE_FW); return;
                        }
                    }
                    else
                    {
                        // In manual mode the given File is used for every device, provided
                        // CheckFwName accepts it against that device's version. For mode 1 the
                        // device's ISP version replaces its firmware version in that check.
                        switch (o.Mode)
                        {
                            default:
                                if (CheckFwName(_deviceversion, o.File))
                                {
                                    file = o.File;
                                    cmd = "FIRMWARE";
                                }
                                else
                                {
                                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_PP_VERSION, Code.IDS_PP_VERSION);
                                    return;
                                }
                                break;

                            case 1:
                                _deviceversion = GetIspVer(sip, _port);
                                if (CheckFwName(_deviceversion, o.File))
                                {
                                    file = o.File;
                                    cmd = "ISP_IMAGE";
                                }
                                else
                                {
                                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_PP_VERSION, Code.IDS_PP_VERSION);
                                    return;
                                }
                                break;

                            case 2:
                                if (CheckFwName(_deviceversion, o.File))
                                {
                                    file = o.File;
                                    cmd = "FIRMWARE_ALL";
                                }
                                else
                                {
                                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_PP_VERSION, Code.IDS_PP_VERSION);
                                    return;
                                }
                                break;
                        }
                    }
                    // In manual mode ver stays null, so this log line shows an empty version.
                    Console.WriteLine("Upgrade {0} use fw {1} path = {2}", mac,  ver, file);
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_UPGRADING, Code.IDS_ST_UPGRADING);
                    // A new object is built for each device, so parallel workers never share Ip or
                    // Cmd. Auto is left at false.
                    var g = new Upgrade();
                    {
                        g.Ip = sip;
                        g.Port = _port;
                        g.File = file;
                        g.Cmd = cmd;
                        g.Mode = o.Mode;
                    }

                    Set(g);
                    
                });

                // The form must be closed on its own UI thread. BeginInvoke queues the close there
                // without waiting for it.
                if (CForm.Update.InvokeRequired)
                    CForm.Update.BeginInvoke((MethodInvoker) (() =>CForm.Update.Close()));
                else
                    CForm.Update.Close();
            });
        }

        /// <summary>
        /// Runs synchronously, because Parallel.ForEach returns only after every device is done.
        /// Mode is not set on the objects it builds, so VerCheck later uses the firmware
        /// comparison.
        /// </summary>
        public static void GoBootFw(Upgrade o)
        {
            ICollection<String> s = (Data.Select("DEVICE_MAC_ADDRESS", true));
            String[] macs = s.ToArray();
           

            // Every device is checked against the same File and sent the BOOTLOADER_FIRMWARE
            // command.
            Parallel.ForEach(macs, Default.ParallelMax, delegate(string mac)
            {
                
                IPAddress sip = IPAddress.Parse((string)(Data.QGet(mac, "DEVICE_WAN_IP", false)));
                int _port = (int)(Data.QGet(mac, "DEVICE_PORT", true));
                string _deviceversion = (string)(Data.QGet(mac, "DEVICE_FIRMWARE_VERSION", false));

                o.Ip = sip;
                string filepath;
                if (CheckFwName(_deviceversion,o.File))
                {
                    filepath = o.File;
                }
                else
                {
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_PP_VERSION, Code.IDS_PP_VERSION);
                    return;
                }

                Console.WriteLine("Go Upgrade  {0}:{1}", sip, _port);
                Console.WriteLine("Upgrade {0} use fw = {1}", mac, filepath);
                Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_UPGRADING, Code.IDS_ST_UPGRADING);
                var g = new Upgrade();
                {
                    g.Ip = sip;
                    g.Port = _port;
                    g.File = filepath;
                    g.Cmd = "BOOTLOADER_FIRMWARE";
                }
                
                Set(g);

                });
        }

        /// <summary>
        /// Iterates by WAN IP. The device itself looks for newer firmware online, and then this
        /// code triggers the device-side download and install through the update CGI.
        /// </summary>
        public static void GoDownLoaderCenter()
        {
            Task.Factory.StartNew(delegate
            {
                ICollection<String> s = (Data.Select("DEVICE_WAN_IP", true));
                String[] sips = s.ToArray();

                Parallel.ForEach(sips, Default.ParallelMax, delegate(string sip)
                {
                    IPAddress ip = IPAddress.Parse(sip);
                    string mac = (string) (Data.QGet(sip, "DEVICE_MAC_ADDRESS", false));
                    int _port = (int) (Data.QGet(sip, "DEVICE_PORT", true));
                    string platform = (string) (Data.QGet(sip, "DEVICE_PLATFORM", false));

                    // Platforms in G.NoAdvInfo are rejected first. After that, only platforms 05,
                    // 06, 07 and 0E continue.
                    if (G.NoAdvInfo.Contains(platform))
                    {
                        Data.QUpdate(ip.ToString(), "DEVICE_STATUS_REPORT",CText.NEW_NOT_SUPPORT, Code.NEW_NOT_SUPPORT);
                        return;
                    }

                    if (platform != "05" && platform != "06" && platform != "07" && platform != "0E")
                    {
                        Data.QUpdate(sip, "DEVICE_STATUS_REPORT",CText.NEW_NOT_SUPPORT, Code.NEW_NOT_SUPPORT);
                        return;
                    }

                    using (StreamReader reader = CUrl.CHECK_NEW_FIRMWARE(ip, _port))
                    {
                        if (CUrl.CheckError(ip, reader))
                        {
                            
                            Data.QUpdate(sip, "DEVICE_STATUS_REPORT",CText.NEW_DOWNLOAD_CENTER_ERROR, Code.NEW_DOWNLOAD_CENTER_ERROR);
                            return;
                        }

                        
                        // Stays "0" when no NEW_FIRMWARE_COUNT line appears. For example,
                        // "NEW_FIRMWARE_COUNT='2'" becomes "2" once the prefix and quotes are
                        // stripped.
                        string newFwCount = "0";

                        while (reader.Peek() >= 0)
                        {
                            string read = reader.ReadLine();
                            if (null == read) continue;

                            string fwCountStr = read.Trim(new char[3] {' ', '\r', '\n'});
                            if (fwCountStr.IndexOf("NEW_FIRMWARE_COUNT", StringComparison.Ordinal) == -1) continue;
                          
                            newFwCount = fwCountStr.Replace("NEW_FIRMWARE_COUNT=", "").Replace("'", "");
                            break;
                        }

                        if (newFwCount == "0")
                        {
                            Data.QUpdate(sip, "DEVICE_STATUS_REPORT",CText.IDS_ST_FINDFILE_FW, Code.IDS_ST_FINDFILE_FW);
                            return;
                        }

                        Data.QUpdate(sip, "DEVICE_STATUS_REPORT",CText.NEW_DOWNLOAD_CENTER_GET_NEW_FW, Code.NEW_DOWNLOAD_CENTER_GET_NEW_FW);
                        Thread.Sleep(1000);

                        try
                        {
                            // The credentials go in the query string. The device performs the
                            // download and replies with a text body.
                            string url =
                                string.Format("http://{0}:{1}/cgi-bin/update?USER={2}&PWD={3}&FIRMWARE_NETWORK", ip,
                                    _port, Default.CUser, Default.CPwd);

                            Data.QUpdate(sip, "DEVICE_STATUS_REPORT",CText.IDS_ST_UPGRADING, Code.IDS_ST_UPGRADING);

                            HttpWebRequest req = (HttpWebRequest) WebRequest.Create(new Uri(url));
                            req.Method = "GET";
                            // 1800000 ms is 30 minutes. The request stays open while the device
                            // downloads the firmware.
                            req.Timeout = 1800000;
                            req.KeepAlive = false;

                            WebResponse response = req.GetResponse();
                            Stream stream = response.GetResponseStream();
                            StreamReader reader1 = new StreamReader(stream);
                            string html = reader1.ReadToEnd();
                            response.Close();
                            Console.WriteLine(html);

                            // Any occurrence of "ERROR" anywhere in the reply counts as a failed
                            // download.
                            if (html.IndexOf("ERROR", StringComparison.Ordinal) != -1)
                            {
                                Data.QUpdate(sip, "DEVICE_STATUS_REPORT",CText.NEW_DOWNLOAD_CENTER_DOWNLOAD_FAIL, Code.NEW_DOWNLOAD_CENTER_DOWNLOAD_FAIL);
                                return;
                            }
                            // The literal 22 is the same rebooting code that Set handles. From
                            // here on, status is written under the MAC.
                            Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_REBOOTING, 22);

                            Wait.Ping(mac, sip, false, false);
                            // Platforms 05 and 06 wait 120 seconds, and 07 and 0E wait 60 seconds.
                            int stime =
                                platform == "05" || platform == "06" || platform == "08" || platform == "09" ||
                                platform == "0A" || platform == "0B" || platform == "0C" || platform == "0D"
                                    ? 120
                                    : 60;

                            // The order matches Set: ping, then wait a fixed number of seconds,
                            // then rescan until the device reports OK.
                            Wait.Loop(stime, mac);
                            Wait.AutoScan(mac, "OK");
                            Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_OK, Code.IDS_ST_OK);
                        }
                        catch (Exception ex)
                        {
                            Data.QUpdate(sip, "DEVICE_STATUS_REPORT",CText.NEW_DOWNLOAD_CENTER_DOWNLOAD_FAIL, Code.NEW_DOWNLOAD_CENTER_DOWNLOAD_FAIL);
                        }
                    }
                });

               if (CForm.Update.InvokeRequired)
                CForm.Update.BeginInvoke((MethodInvoker) (() => CForm.Update.Close()));
                else
                CForm.Update.Close();
            });
        }

        /// <summary>
        /// Returns false when the new file does not exist. A path without "A1D" is always accepted.
        /// A path with "A1D" must contain the first ten characters of the device version, or the
        /// whole version if it is shorter. For example, old version "ABCDEFGHIJKL" gives the prefix
        /// "ABCDEFGHIJ". The search covers the full path, including folder names.
        /// </summary>
        private static bool CheckFwName(string oldfw, string newfw)
        {
            if (!System.IO.File.Exists(newfw)) return false;

            bool ok = false;
            string platform = oldfw.Substring(0, Math.Min(10, oldfw.Length));
            Console.WriteLine("Fw Rule = {0}", platform);

            ok = newfw.IndexOf("A1D", StringComparison.Ordinal) == -1 || newfw.IndexOf(platform, StringComparison.Ordinal) != -1;


            return ok;

        }

        /// <summary>
        /// Upgrades one device. The MAC is resolved from the IP so that status updates go under the
        /// MAC key.
        /// </summary>
        private static void Set(Upgrade o)
        {
            
            string mac = (string) (Data.QGet(o.Ip.ToString(), "DEVICE_MAC_ADDRESS", false));
            Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_UPGRADING, Code.IDS_ST_UPGRADING);

            string platform = (string) (Data.QGet(o.Ip.ToString(), "DEVICE_PLATFORM", false));
            //check times
            bool _2times = Update.NeedUpg2Times(o);
            if (_2times)
            {
                // The two-pass check stops the device when CMD_RETURN already holds the
                // upload-failure code.
                int cmdret = (int) (Data.QGet(mac, "CMD_RETURN", true));
                if (cmdret.Equals(Code.IDS_ST_UPG_FAIL))
                {
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_UPG_FAIL, Code.IDS_ST_UPG_FAIL); return;
                }
                Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_UPGRADING, Code.IDS_ST_UPGRADING);
            }

            // NoAdvInfo platforms go through Update.GoEnr. A file name containing "A1D" or "ISP"
            // clears the flag and forces Update.Go instead.
            bool noadvinfo = G.NoAdvInfo.Contains(platform);
            
            if (FUNC_DATA.GetNameFormPath(o.File).IndexOf("A1D", StringComparison.Ordinal) != -1)
            {
                if (noadvinfo) noadvinfo = false;
            }

            if (FUNC_DATA.GetNameFormPath(o.File).IndexOf("ISP", StringComparison.Ordinal) != -1)
            {
                if (noadvinfo) noadvinfo = false;
            }

            int result = noadvinfo ? Update.GoEnr(o) : Update.Go(o);
            // Reboot wait: 120 seconds for the GoEnr path and for platforms 05, 06 and 08 to 0D,
            // otherwise 60. For example, platform 07 on Update.Go waits 60 seconds.
            int bootSec = noadvinfo
                ? 120
                : platform == "05" || platform == "06" || platform == "08" || platform == "09" || platform == "0A" ||
                  platform == "0B" || platform == "0C" || platform == "0D"
                    ? 120
                    : 60;
            switch (result)
            {
                // Code 22 means the upload was accepted and the device is rebooting. Only this
                // outcome goes on to wait for the device and verify the version.
                case 22:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_REBOOTING, 22);
                    Wait.Ping(mac, o.Ip.ToString(), false, false);

                    Wait.Loop(bootSec, mac);

                    Wait.AutoScan(mac, "OK");

                    Console.WriteLine("MODE = {0}", o.Mode);
                    VerCheck(mac, o.File, o.Mode);
                    break;
                case Code.IDS_ST_UPLOAD_FAIL:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_UPLOAD_FAIL, Code.IDS_ST_UPLOAD_FAIL);
                    break;

                case Code.IDS_ST_UPLOAD_TM:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_UPLOAD_TM, Code.IDS_ST_UPLOAD_TM);
                    break;

                case Code.IDS_ST_AUTH_FAIL:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_AUTH_FAIL, Code.IDS_ST_AUTH_FAIL);
                    break;

                case Code.NEW_NOT_SUPPORT:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.NEW_NOT_SUPPORT, Code.NEW_NOT_SUPPORT);
                    break;

                // Every result code not listed above, known or not, is shown as a TCP failure.
                default:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_TCP_FAIL, Code.IDS_ST_TCP_FAIL);
                    break;
            }
        }

        /// <summary>
        /// Reads the system log and takes the first line containing "ISP Firmware Version ". It
        /// returns the last 19 characters of that line, with "ISP-F" changed to "ISP-U" and the
        /// result trimmed. VerCheck searches for this text inside the image file name.
        /// </summary>
        public static string GetIspVer(IPAddress ip, int port)
        {
            string ver;
            using (StreamReader reader = CUrl.SYSTEM_LOG(ip, port, 1))
            {
                // The code treats StreamReader.Null as a failed log request.
                if (reader.Equals(StreamReader.Null))
                {
                    ver = CText.NEW_NOT_SUPPORT;
                    return ver;
                }
                while (reader.Peek() >= 0)
                {
                    string read = reader.ReadLine();
                    if (read == null) continue;
                    // A line that signals a bad account ends the search with the auth-failure
                    // text.
                    if (CUrl.BadAccout(read, ip.ToString()))
                    {
                        ver = CText.IDS_ST_AUTH_FAIL;
                        return ver;
                    }

                    string info = read.Trim(new char[3] {' ', '\r', '\n'});
                    if (info.IndexOf("ISP Firmware Version ", StringComparison.Ordinal) == -1) continue;
                    ver = XData.Right(info, 19).Replace("ISP-F", "ISP-U").Trim();
                    return ver;
                }
            }
            // Reached when no ISP version line exists in the log.
            return CText.NEW_NOT_SUPPORT;
        }

        /// <summary>
        /// Mode 1 fetches the ISP version again and passes only if the file name contains it. Other
        /// modes pass if the full path contains the stored firmware version, or if that version
        /// lacks "A1D". With noshow set, the existing status text is kept and only the code
        /// changes.
        /// </summary>
        public static void VerCheck(string mac, string filepath, int mode, bool noshow = false)
        {
            string ip;
            int port;
            string isvver;

            if (mode.Equals(1))
            {
                ip = (string)(Data.QGet(mac, "DEVICE_WAN_IP", false));
                port = (int)(Data.QGet(mac, "DEVICE_PORT", true));
                isvver = GetIspVer((IPAddress.Parse(ip)), port);

                Console.WriteLine("ISP ={0}", isvver);
                Console.WriteLine("FILE = {0}", FUNC_DATA.GetNameFormPath(filepath));
                if (FUNC_DATA.GetNameFormPath(filepath).IndexOf(isvver, StringComparison.Ordinal) != -1)
                {
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_OK, Code.IDS_ST_OK);
                }
                else
                {
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",CText.IDS_ST_UPG_FAIL, Code.IDS_ST_UPG_FAIL);
                }
            }
            else
            {
                string fw = (string)(Data.QGet(mac, "DEVICE_FIRMWARE_VERSION", false));
                if (filepath.IndexOf(fw, StringComparison.Ordinal) != -1 ||
                    fw.IndexOf("A1D", StringComparison.Ordinal) == -1)
                {
                    string msg = (string)(Data.QGet(mac, "DEVICE_STATUS_REPORT", false));
                    if (!noshow) msg = CText.IDS_ST_OK;
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",msg, Code.IDS_ST_OK);
                }
                else
                {
                    string msg = (string)(Data.QGet(mac, "DEVICE_STATUS_REPORT", false));
                    if (!noshow) msg = CText.IDS_ST_UPG_FAIL;
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",msg, Code.IDS_ST_UPG_FAIL);
                }
            }
        }

        /// <summary>
        /// Blocks until every probe finishes. A wait form is shown on a separate task meanwhile.
        /// </summary>
        public static void CanUpgType()
        {
            ICollection<String> s = (Data.Select("DEVICE_WAN_IP", true));
            // With nothing selected, the method returns without showing the wait form.
            if (s.Count == 0) return;

            Task.Factory.StartNew(delegate
            {
                CForm.SimpleWait = new SimpleWait();
                App.OpenForm(CForm.SimpleWait);
            });


            Task.Factory.StartNew(delegate
            {
                String[] sips = s.ToArray();
                Parallel.ForEach(sips, Default.ParallelMax, delegate(string sip)
                {
                    // The inner task is waited on at once, so each parallel slot still handles one
                    // device at a time.
                    Task.Factory.StartNew(delegate
                    {
                        try
                        {
                            int _port = (int) (Data.QGet(sip, "DEVICE_PORT", true));
                            if (!MDevice.ConnectCheck((IPAddress.Parse(sip)), _port))
                            {
                                CUrl.UrlError(sip);
                                return;
                            }

                            string platform = (string) (Data.QGet(sip, "DEVICE_PLATFORM", false));
                            // Platforms in CANNTISPPlatform are skipped without being probed.
                            if (G.CANNTISPPlatform.Contains(platform))
                            {
                                return;
                            }

                            string strisp = string.Empty;
                            using (
                                StreamReader reader = CUrl.SYSTEM_INFO(IPAddress.Parse(sip), _port, 1))
                            {
                                if (reader.Equals(StreamReader.Null))
                                {
                                    return;
                                }
                                while (reader.Peek() >= 0)
                                {
                                    string read = reader.ReadLine();
                                    if (null == read) continue;

                                    string info = read.Trim(new char[3] {' ', '\r', '\n'});
                                    if (info.IndexOf("ISP_GENERATION =", StringComparison.Ordinal) == -1) continue;
                                    // The appended "\n" keeps strisp non-empty once a line is
                                    // found, even when the value itself is empty.
                                    strisp = String.Format("{0}\n",
                                        info.Replace("ISP_GENERATION =", "").Replace("'", ""));
                                    Console.WriteLine(info);
                                    break;
                                }
                            }

                            // Once the flag is set, later devices stop here. Concurrent workers
                            // can only ever write the same value.
                            if (G.CanIspUpgItem == "ISP Image" || strisp == string.Empty) return;
                            //check match
                            if (strisp.IndexOf("C", StringComparison.Ordinal) == -1) return;
                            Console.WriteLine("GET From {0} Key ={1} ", sip, strisp);
                            // Any single device whose ISP generation contains "C" enables the ISP
                            // Image option for the whole batch.
                            G.CanIspUpgItem = "ISP Image";
                        }
                        catch
                        {
                            // A device that throws during the probe is deselected, which removes
                            // it from later batch operations.
                            Data.QCheckSelect(sip, false);
                        }
                    }).Wait();
                });

                Thread.Sleep(1000);
            }).ContinueWith(task =>
            {
                // The close is queued on the wait form's own thread, and only if the form exists.
                if(CForm.SimpleWait!=null)
                
                    CForm.SimpleWait.BeginInvoke((MethodInvoker) (() => CForm.SimpleWait.Close()));
                
            }).Wait();
        }
    }
}
