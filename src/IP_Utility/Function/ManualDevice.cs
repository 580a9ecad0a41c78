/*
 * Adds or removes a device that the user enters by IPv4 octets and port, outside of discovery. Add
 * validates the input, then starts two independent tasks. One opens a wait window. The other
 * probes TCP, reads the device's system info and multicast address, writes the result into the
 * device table, saves a successful device and finally closes the wait window. GetDeviceForAuto
 * repeats the read for an IP already in G.Mip, setting G.OnLoadManualDevice so GetDevice does not
 * save it again. The shared lists G.Lip, G.Lmac and G.Mip and the Data table are the state all
 * these paths update, with G.Lip and G.Lmac changed under locks.
 */
using IP_Utility.Parameter;
using IP_Utility.XForm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using Console = System.Console;

namespace IP_Utility.Function
{
    /// <summary>
    /// Result of input validation, also passed to the save and delete calls. Ok is false if any
    /// check failed.
    /// </summary>
    class MFormat
    {
        public bool Ok { get; set; }
        public IPAddress Ip { get; set; }
        public string Mac { get; set; }
        public int Port { get; set; }
    }
    static class MDevice
    {
        private static Action _action;
        public static void Add(object sender, EventArgs e)
        {
            // CheckInput returns an empty string, after focusing the box, when any octet box is
            // blank.
            string _input = CheckInput();
            if (_input.Equals(string.Empty)) return;
            //--
            MFormat ip = CheckInputOk(_input);
            if (!ip.Ok) return;
            //--
            Task.Factory.StartNew(() =>
            {
                CForm.SimpleWait = new SimpleWait();
                App.OpenForm(CForm.SimpleWait);
            });
            Task.Factory.StartNew(() =>
            {
                Parameter.RowViewFormat row = new Parameter.RowViewFormat
                {
                    Ip = ip.Ip.ToString(),
                    Port = ip.Port
                };
                // Only a reachable endpoint is queried. Exceptions from GetDevice are swallowed so
                // the wait window is still closed.
                if (ConnectCheck(ip.Ip, ip.Port))
                {
                    row.Status = CText.IDS_ST_MANUALADD_OK;
                    row.Code = Code.IDS_ST_MANUALADD_OK;
                    try
                    {
                        GetDevice(row);
                    }
                    catch
                    {
                        // ignored
                    }
                }
                else
                {
                    row.Status = CText.IDS_ST_MANUALADD_FAIL;
                    row.Code = Code.IDS_ST_MANUALADD_FAIL;
                    // An unreachable IP already in G.Lip only gets its status updated, and a new
                    // IP gets a row. Doing this under the lock stops two adds for the same IP from
                    // both creating rows.
                    lock (G.Lip)
                    {
                        if (G.Lip.Contains(row.Ip)) Data.QUpdate(row.Ip, "DEVICE_STATUS_REPORT",
                            CText.IDS_ST_MANUALADD_FAIL, Code.IDS_ST_MANUALADD_FAIL);
                        else Data.RowAdd(row);
                    }
                }
                //--
                System.Threading.SpinWait.SpinUntil(() => CForm.SimpleWait != null && CForm.SimpleWait.Visible && CForm.SimpleWait.IsHandleCreated, 5000); // the wait window is open
                // Close is posted to the form's own thread when this task runs elsewhere.
                if (CForm.SimpleWait.InvokeRequired)
                {
                    CForm.SimpleWait.BeginInvoke((MethodInvoker)delegate ()
                    {
                        CForm.SimpleWait.Close();
                    });
                }
                else
                {
                    CForm.SimpleWait.Close();
                }
            });
        }
        public static void Remove(object sender, EventArgs e)
        {
            string _input = CheckInput();
            if (_input.Equals(string.Empty)) return;
            //--
            MFormat ip = CheckInputOk(_input);
            if (!ip.Ok) return;
            //--
            Data.QDelete(ip.Ip.ToString());
            lock (G.Lip) G.Lip.Remove(ip.Ip.ToString());
            LoadSave.ManualDeviceDelete(ip);
        }

        private static string CheckInput()
        {
            // Focuses the first blank box. Otherwise it joins the four boxes with dots, without
            // range checks; IPAddress.TryParse in CheckInputOk does that.
            if (CTextBox.Ip1.Text == "")
            {
                CTextBox.Ip1.Focus();
                return string.Empty;
            }
            if (CTextBox.Ip2.Text == "")
            {
                CTextBox.Ip2.Focus();
                return string.Empty;
            }
            if (CTextBox.Ip3.Text == "")
            {
                CTextBox.Ip3.Focus();
                return string.Empty;
            }
            if (CTextBox.Ip4.Text == "")
            {
                CTextBox.Ip4.Focus();
                return string.Empty;
            }
            return $"{CTextBox.Ip1.Text}.{CTextBox.Ip2.Text}.{CTextBox.Ip3.Text}.{CTextBox.Ip4.Text}";
        }

        private static MFormat CheckInputOk(string input)
        {
            MFormat returnValue = new MFormat {Ok = true};
            //--
            if (input.Equals(Default.Getway) || input.Equals(Default.Mask) || input.Equals("255.255.255.255"))
            {
                MessageBox.Show($"Can't use {input}");
                returnValue.Ok = false;
            }
            //--
            IPAddress ip;
            if (!IPAddress.TryParse(input, out ip))
            {
                MessageBox.Show($"Can't use {input}");
                returnValue.Ok = false;
            }
            //--
            int port;
            if (!int.TryParse(CTextBox.Port.Text, out port))
            {
                CTextBox.Port.Focus();
                returnValue.Ok = false;
            }
            //--
            returnValue.Ip = ip;
            // The MAC is looked up from existing table data for that IP, which Remove relies on.
            returnValue.Mac = (string)Data.QGet(Convert.ToString(ip), "DEVICE_MAC_ADDRESS", false);
            returnValue.Port = port;
            return returnValue;
        }

        public static void GetDevice(Parameter.RowViewFormat o)
        {
            if (o == null) return;
            //--
            bool failed = false;
            // StreamReader.Null stands for no reply. Otherwise the reply is read as "Key = value"
            // lines, matched by substring. A bad-account line stops the loop and marks an
            // authentication failure.
            using (StreamReader sr = CUrl.SYSTEM_INFO(IPAddress.Parse(o.Ip), o.Port))
            {
                if (sr.Equals(StreamReader.Null))
                {
                    o.Status = CText.IDS_ST_TCP_FAIL;
                    o.Code = Code.IDS_ST_TCP_FAIL;
                    failed = true;
                }
                else
                {
                    string platform = null;
                    string channels = null;
                    while (sr.Peek() >= 0)
                    {
                        string strSplit = sr.ReadLine();
                        if (strSplit != null)
                        {
                            string strRead = strSplit.Trim(' ', '\r', '\n');
                            if (CUrl.BadAccout(strSplit, o.Ip))
                            {
                                o.Status = CText.IDS_ST_AUTH_FAIL;
                                o.Code = Code.IDS_ST_AUTH_FAIL;
                                failed = true;
                                break;
                            }
                            //--
                            if (strRead.IndexOf("MAC Address =", StringComparison.Ordinal) != -1)
                            {
                                o.Mac = strRead.Replace("MAC Address = ", "").Trim();
                            }
                            if (strRead.IndexOf("Production ID = ", StringComparison.Ordinal) != -1)
                            {
                                o.Sn = strRead.Replace("Production ID = ", "").Trim();
                            }
                            if (strRead.IndexOf("Firmware Version = ", StringComparison.Ordinal) != -1)
                            {
                                o.Fw = strRead.Replace("Firmware Version = ", "").Trim();
                            }
                            if (strRead.IndexOf("Platform = ", StringComparison.Ordinal) != -1)
                            {
                                platform = strRead.Replace("Platform = ", "").Trim();
                            }
                            // "Channel" matches both "Channels = " and "Channel = "; both prefixes
                            // are stripped.
                            if (strRead.IndexOf("Channel", StringComparison.Ordinal) != -1)
                            {
                                channels = strRead.Replace("Channels = ", "").Replace("Channel = ", "").Trim();
                            }
                            if (strRead.IndexOf("Unit Type = ", StringComparison.Ordinal) != -1)
                            {
                                o.Model = strRead.Replace("Unit Type = ", "").Trim();
                            }
                        }
                    }
                    if (!failed)
                    {
                        // The platform and channel text map to a platform code. A code of "00" or
                        // an empty MAC turns the row into a manual-add failure, which keeps it
                        // from being saved later.
                        o.Platform = XData.PlatformBySysInfo(platform, channels);
                        if (o.Platform.Equals("00") || o.Mac == string.Empty)
                        {
                            o.Status = CText.IDS_ST_MANUALADD_FAIL;
                            o.Code = Code.IDS_ST_MANUALADD_FAIL;
                        }
                    }
                }
            }
            // The multicast query runs only after the system-info step succeeded. A reply such as
            // "V2_MULTICAST_IP='x'" loses its quotes and its prefix.
            if (!failed)
            {
                using (StreamReader sr = CUrl.V2_MULTICAST_IP(IPAddress.Parse(o.Ip), o.Port))
                {
                    if (sr.Equals(StreamReader.Null))
                    {
                        o.Status = CText.IDS_ST_TCP_FAIL;
                        o.Code = Code.IDS_ST_TCP_FAIL;
                    }
                    else
                    {
                        while (sr.Peek() >= 0)
                        {
                            string strSplit = sr.ReadLine();
                            if (strSplit != null)
                            {
                                string strRead = strSplit.Trim(' ', '\r', '\n');
                                if (CUrl.BadAccout(strSplit, o.Ip))
                                {
                                    o.Status = CText.IDS_ST_AUTH_FAIL;
                                    o.Code = Code.IDS_ST_AUTH_FAIL;
                                    break;
                                }
                                //--
                                if (strRead.IndexOf("V2_MULTICAST_IP=", StringComparison.Ordinal) != -1)
                                {
                                    o.MulticastIp = strRead.Replace("'", "").Replace("V2_MULTICAST_IP=", "").Trim();
                                }
                            }
                        }
                    }
                }
            }
            //--
            if (G.NoShowMDeviceError) 
                RealFill(o, true);
            else
                RealFill(o);
            //--
            if (!o.Code.Equals(Code.IDS_ST_MANUALADD_OK)) return;
            //--
            Console.WriteLine("ADD DEVICE DONE");
            if (G.OnLoadManualDevice) return;
            //--
            MFormat nip = new MFormat
            {
                Ip = IPAddress.Parse(o.Ip),
                Mac = o.Mac,
                Port = o.Port
            };
            try
            {
                // Save errors are swallowed, so the device stays in the grid even if saving fails.
                LoadSave.ManualDeviceSave(nip);
            }
            catch
            {
                // ignored
            }
            
        }

        /// <summary>
        /// Rows without a MAC never reach the grid. The IP is added to G.Mip, which
        /// GetDeviceForAuto checks. Under the G.Lmac lock, a known MAC gets its firmware and status
        /// updated, and a new MAC gets a full row through XData.Fill.
        /// </summary>
        private static void RealFill(Parameter.RowViewFormat o, bool passonly = false)
        {
            if (o.Mac == string.Empty) return;
            if (passonly)
            {
                if (!o.Code.Equals(Code.IDS_ST_MANUALADD_OK)) return;
            }
            //--
            G.Mip.Add(o.Ip);
            lock (G.Lmac)
            {
                if (G.Lmac.Contains(o.Mac))
                {
                    Data.QUpdate(o.Mac, "DEVICE_FIRMWARE_VERSION", o.Fw);
                    Data.QUpdate(o.Mac, "DEVICE_STATUS_REPORT", o.Status, o.Code);
                }
                else
                {
                    XData.Fill(o);
                }
            }
        }

        /// <summary>
        /// Acts only on IPs recorded in G.Mip by RealFill. The finally block resets the flag even
        /// if the probe or the read throws.
        /// </summary>
        public static void GetDeviceForAuto(string mac)
        {
            string address = (string) Data.QGet(mac, "DEVICE_WAN_IP", false);
            if (!G.Mip.Contains(address)) return;
            //--
            int port = (int)Data.QGet(address, "DEVICE_PORT", true);
            Parameter.RowViewFormat row = new Parameter.RowViewFormat
            {
                Ip = address,
                Port = port,
                Status = CText.IDS_ST_MANUALADD_OK,
                Code = Code.IDS_ST_MANUALADD_OK
            };
            G.OnLoadManualDevice = true;
            try
            {
                if (ConnectCheck(IPAddress.Parse(address), port)) GetDevice(row);
            }
            finally
            {
                G.OnLoadManualDevice = false;
            }
        }

        public static bool ConnectCheck(IPAddress ip, int port)
        {
            bool returnValue;
            // Ports outside 0–65535 fail without any connect attempt.
            if (port < IPEndPoint.MinPort || port > IPEndPoint.MaxPort) return false;
            using (TcpClient tc = new TcpClient())
            {
                IAsyncResult asyncresult = tc.BeginConnect(ip, port, null, null);
                System.Threading.WaitHandle waithandle = asyncresult.AsyncWaitHandle;
                try
                {
                    // Success needs the connect to finish within 5 seconds with EndConnect not
                    // throwing. A timeout or any connect error makes the result false.
                    if (!asyncresult.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(5), false))
                        throw new TimeoutException();
                    returnValue = true;
                    tc.EndConnect(asyncresult);
                }
                catch
                {
                    returnValue = false;
                }
                finally
                {
                    // a connect still pending sets this handle when it ends: closed now, that set throws and ends the program
                    if (asyncresult.IsCompleted) waithandle.Close();
                }
            }
            return returnValue;
        }
    }
}
