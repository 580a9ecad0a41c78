/*
 * Runs three bulk device jobs over the rows in the shared Data table: backing up each device's
 * configuration to an ini file, restoring a configuration, and factory resetting. Each job starts
 * a background task that processes devices through Parallel.ForEach, with concurrency capped by
 * Default.ParallelMax. For each device it reads the address, port and platform from Data.
 * Platforms listed in G.NoAdvInfo are marked not supported and skipped; every other device first
 * gets an in-process status, then a result status written back into Data. After every device has
 * been handled, the matching dialog form is closed on its own UI thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Parameter;

namespace IP_Utility.Function
{
    static class Config
    {
        /// <summary>
        /// config get save all ini files
        /// </summary>
        /// <param name="path"></param>
        public static void SaveFile(string path)
        {
            // StartNew returns at once, so SaveFile does not wait for the backup to finish; the
            // form close at the end is what signals completion.
            Task.Factory.StartNew(() =>
            {
                //multi thread control
                Parallel.ForEach(
                    Data.Select("DEVICE_MAC_ADDRESS", true),
                    Default.ParallelMax,
                    (mac) =>
                    {
                        // The stored WAN IP must be a parseable address string, or IPAddress.Parse
                        // throws for this device.
                        IPAddress ip =
                        IPAddress.Parse((String)Data.QGet(mac, "DEVICE_WAN_IP", false));
                        int port = (int)Data.QGet(mac, "DEVICE_PORT", true);
                        string platform = (string)Data.QGet(mac,
                            "DEVICE_PLATFORM", false);
                        //skip device can get restore ini
                        if (G.NoAdvInfo.Contains(platform))
                        {
                            Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                                CText.NEW_NOT_SUPPORT,
                                CText.NEW_NOT_SUPPORT_COLR);
                            // Returning here ends only this device's iteration; Parallel.ForEach
                            // keeps processing the remaining devices.
                            return;
                        }
                        Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                            CText.IDS_ST_PROCESS,
                            CText.IDS_ST_PROCESS_COLR);
                        Console.WriteLine("ConfigGet {0}:{1}", ip, port);
                        // Get writes its own success or failure status, keyed by the IP string
                        // rather than the MAC.
                        Get(ip, port, path);
                    }
                    );
                // Parallel.ForEach blocks until every iteration has finished, so the form is
                // closed only after all devices are done. This code runs on a pool thread, so the
                // Close is normally queued onto the form's thread through BeginInvoke.
                if (CForm.ConfigGet.InvokeRequired)
                    CForm.ConfigGet.BeginInvoke((MethodInvoker)delegate
                    {
                        CForm.ConfigGet.Close();
                    });
                else
                {
                    CForm.ConfigGet.Close();
                }
            }
            );
        }

        /// <summary>
        /// config set restore all ini files
        /// </summary>
        /// <param name="path"></param>
        public static void Restore(string path, bool manual)
        {
            Task.Factory.StartNew(() =>
                {
                    Parallel.ForEach(
                        Data.Select("DEVICE_MAC_ADDRESS", true),
                        Default.ParallelMax,
                        (mac) =>
                        {
                            IPAddress ip = IPAddress.Parse((string)
                                Data.QGet(mac, "DEVICE_WAN_IP", false));
                            int port = (int)Data.QGet(mac, "DEVICE_PORT", true);
                            string platform = (string)Data.QGet(mac,
                                "DEVICE_PLATFORM", false);
                            //skip device can get restore ini
                            if (G.NoAdvInfo.Contains(platform))
                            {
                                Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                                    CText.NEW_NOT_SUPPORT,
                                    CText.NEW_NOT_SUPPORT_COLR);
                                return;
                            }
                            Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                                    CText.IDS_ST_PROCESS,
                                    CText.IDS_ST_PROCESS_COLR);
                            Console.WriteLine("ConfigSet {0}:{1} Type ={2}",
                                ip, port, manual);
                            // In manual mode, path is one file used for every device. Otherwise
                            // path is a folder, and XData.GetLastFile picks a file for each device
                            // from its MAC with the colons removed (the same form SaveName uses)
                            // and the "ini" extension.
                            string file = manual ? path :
                                XData.GetLastFile(path, mac.Replace(":", ""), "ini");
                            Console.WriteLine("Restore {0} use file = {1}",
                                    mac, file);
                            // The file and address are bundled with the CONFIG_SET command so that
                            // Set can hand them to Update.Go as one request.
                            Upgrade upg = new Upgrade
                            {
                                Ip = ip,
                                Port = port,
                                File = file,
                                Cmd = "CONFIG_SET"
                            };
                            Set(upg);
                        }
                    );
                    if (CForm.ConfigSet.InvokeRequired)
                        CForm.ConfigSet.BeginInvoke((MethodInvoker)delegate
                        {
                            CForm.ConfigSet.Close();
                        });
                    else
                    {
                        CForm.ConfigSet.Close();
                    }
                }
            );
        }

        /// <summary>
        /// factory reset all device
        /// </summary>
        public static void Reset()
        {
            Task.Factory.StartNew(() =>
            {
                // Reset iterates over WAN IPs instead of MACs. The IP string is the key for the
                // port and MAC lookups, and the MAC is then the key for the platform and status.
                Parallel.ForEach(Data.Select("DEVICE_WAN_IP", true),
                    Default.ParallelMax,
                    (sip) =>
                    {
                        IPAddress ip = IPAddress.Parse(sip);
                        int port = (int)Data.QGet(sip, "DEVICE_PORT", true);
                        string mac = (string)Data.QGet(sip,
                            "DEVICE_MAC_ADDRESS", false);
                        string platform = (string)Data.QGet(mac, "DEVICE_PLATFORM", false);
                        //skip device can get restore ini
                        if (G.NoAdvInfo.Contains(platform))
                        {
                            Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                                CText.NEW_NOT_SUPPORT,
                                CText.NEW_NOT_SUPPORT_COLR);
                            return;
                        }
                        Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                                CText.IDS_ST_PROCESS,
                                CText.IDS_ST_PROCESS_COLR);
                        // The reader holds the device's reply to the reset request and is disposed
                        // once the reply has been checked.
                        using (StreamReader sr = CUrl.CONFIG_RESET(ip, port, 1))
                        {
                            // On success, this worker thread blocks through the ping, the loop and
                            // the rescan before setting the reset-OK status. Only this device
                            // waits; the other iterations keep running.
                            if (!CUrl.CheckError(ip, sr))
                            {
                                Wait.Ping(mac, sip, false, false);
                                Wait.Loop(60, mac);
                                Wait.AutoScan(mac, "OK");
                                Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                                    CText.IDS_ST_OK_RESET,
                                CText.IDS_ST_OK_RESET_COLR);
                            }
                            else
                            {
                                // Any reply that CheckError flags leaves the device with the
                                // reset-failed status and skips the waits entirely.
                                Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                                    CText.IDS_ST_FAIL_RESET,
                                    CText.IDS_ST_FAIL_RESET_COLR);
                            }
                        }
                    }
                );
                if (CForm.ConfigReset.InvokeRequired)
                    CForm.ConfigReset.BeginInvoke((MethodInvoker)delegate
                    {
                        CForm.ConfigReset.Close();
                    });
                else
                {
                    CForm.ConfigReset.Close();
                }
            }
                );
        }

        /// <summary>
        /// standar restore function
        /// </summary>
        /// <param name="o"></param>
        private static void Set(Upgrade o)
        {
            // Upgrade carries only the address, so the MAC needed as the status key is looked up
            // by the IP string.
            string mac = (string)Data.QGet(o.Ip.ToString(),
                "DEVICE_MAC_ADDRESS", false);
            // Update.Go returns an integer code. Code 22 takes the same ping, loop and rescan path
            // as Reset before reporting OK. Listed failure codes map to their matching status
            // text, and any unlisted code is reported as a TCP failure.
            switch (Update.Go(o))
            {
                case 22:
                    Wait.Ping(mac, o.Ip.ToString(), false, false);
                    Wait.Loop(60, mac);
                    Wait.AutoScan(mac, "OK");
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                        CText.IDS_ST_OK, CText.IDS_ST_OK_COLR);
                    break;
                case Code.IDS_ST_UPLOAD_FAIL:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                       CText.IDS_ST_UPLOAD_FAIL, CText.IDS_ST_UPLOAD_FAIL_COLR);
                    break;
                case Code.IDS_ST_UPLOAD_TM:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                       CText.IDS_ST_UPLOAD_TM, CText.IDS_ST_UPLOAD_TM_COLR);
                    break;
                case Code.IDS_ST_AUTH_FAIL:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                       CText.IDS_ST_AUTH_FAIL, CText.IDS_ST_AUTH_FAIL_COLR);
                    break;
                case CText.NEW_NOT_SUPPORT_COLR:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                       CText.NEW_NOT_SUPPORT, CText.NEW_NOT_SUPPORT_COLR);
                    break;
                default:
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT",
                       CText.IDS_ST_TCP_FAIL, CText.IDS_ST_TCP_FAIL_COLR);
                    break;
            }
        }

        /// <summary>
        /// standar backup function
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="path"></param>
        private static void Get(IPAddress ip, int port, string path)
        {
            using (StreamReader sr = CUrl.CONFIG_GET(ip, port, 1))
            {
                // CONFIG_GET's result is compared with StreamReader.Null to detect a failed
                // request. In that case the failed status is set and no file is created, because
                // the writer is opened only after this check.
                if (sr.Equals(StreamReader.Null))
                {
                    Data.QUpdate(ip.ToString(), "DEVICE_STATUS_REPORT",
                    CText.IDS_ST_FAIL, CText.IDS_ST_FAIL_COLR);
                    return;
                }
                // StreamWriter creates or overwrites the file. The name carries only the date, so
                // a second backup of the same device on the same day replaces the first.
                using (StreamWriter sw = new StreamWriter(SaveName(ip, path)))
                {
                    bool badAccount = false;
                    // Each line is checked by CUrl.BadAccout before it is written. When the check
                    // fires, copying stops, leaving a partial file with only the lines before it,
                    // and this method sets no status for that device.
                    while (!sr.EndOfStream)
                    {
                        string str = sr.ReadLine();
                        if (str != null)
                        {
                            if (CUrl.BadAccout(str, ip.ToString()))
                            {
                                badAccount = true;
                                break;
                            }
                            sw.WriteLine(str);
                        }
                    }
                    // The OK status is written only when the whole reply was copied without
                    // tripping the account check.
                    if (!badAccount)
                    {
                        Data.QUpdate(ip.ToString(), "DEVICE_STATUS_REPORT",
                            CText.IDS_ST_OK, CText.IDS_ST_OK_COLR);
                    }
                }
            }
        }

        /// <summary>
        /// get file name to save
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static String SaveName(IPAddress ip, string path)
        {
            // A null path falls back to the application's startup folder; an empty string is kept
            // as given.
            if (path == null)
                path = Application.StartupPath;
            // The MAC is looked up by IP and stripped of its colons, so six two-character groups
            // become one twelve-character block.
            string mac = Data.QGet(ip.ToString(), "DEVICE_MAC_ADDRESS", false).
                ToString().Replace(":", "");
            // DateTime.Now is local time, so the date in the name follows the machine's clock and
            // time zone.
            DateTime ts = DateTime.Now;
            string d = ts.ToString("yyyyMMdd");
            // The name is Conf_, the colon-free MAC, the fixed "01", and the date in yyyyMMdd
            // form, for example Conf_<MAC>_01_<yyyyMMdd>.ini.
            string file = string.Format("Conf_{0}_{1}_{2}.ini", mac, "01", d);
            // Folder and file name are joined with a literal backslash rather than Path.Combine,
            // so this builds a Windows-style path.
            return string.Format("{0}\\{1}", path, file);
        }
    }
}
