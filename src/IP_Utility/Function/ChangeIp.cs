/*
 * Reassigns device network settings in bulk on background tasks. RunDhcp and RunStatic pair each
 * selected MAC with a target address, send the change over UDP, wait for the device to come back
 * and record the outcome in Data. RunD2S instead reconfigures each selected device over HTTP,
 * rebooting it once or twice. All three close the change-IP form when every device is done, and
 * RunDhcp and RunStatic hold G.OnChangeIp true meanwhile. VerCheck reads the device record, so for
 * each device it runs only after the waits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Parameter;
using Parallel = System.Threading.Tasks.Parallel;

namespace IP_Utility.Function
{
    internal static class ChangeIp
    {
        /// <summary>
        /// Returns at once. The task handles all devices in parallel, at most Default.ParallelMax
        /// at a time.
        /// </summary>
        public static void RunDhcp()
        {
            G.OnChangeIp = true;
            Task.Factory.StartNew(() =>
                {
                    Console.WriteLine(@"Go ChangeIp");

                    ICollection<string> allIp = new List<string>();
                    var allMac = Data.Select("DEVICE_MAC_ADDRESS", true);
                    // Adds Default.WanIp once per selected MAC, at most 255 times. With no MACs
                    // the count never matches, so all 255 entries are added, but Zip then yields
                    // no pairs.
                    for(var i = 0; i < 255; i++)
                    {
                        var ip = Default.WanIp;
                        allIp.Add(ip);
                        if(allIp.Count.Equals(allMac.Count))
                        {
                            break;
                        }
                    }

                    // Zip stops at the shorter list, so MACs beyond the 255th get no pair and are
                    // left untouched.
                    var pairs =
                        allMac.Zip(allIp, (mac, ip) => new {mac, ip});

                    Parallel.ForEach(pairs, Default.ParallelMax, o =>
                    {
                        var mac = o.mac;
                        Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_PROCESS, (int) CReport.Change);
                        var ip = o.ip;

                        // Only a CReport.Back reply counts as accepted; any other code marks the
                        // device as a TCP failure.
                        var code = UdpSend.SendIpChg(mac, ip);
                        switch(code)
                        {
                            case (int) CReport.Back:
                                // Read before the waits, this is still the address from before the
                                // change, and it is what Wait.Ping is given.
                                var oldIp = (string) Data.QGet(mac, "DEVICE_WAN_IP", false);
                                Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_PROCESS, (int) CReport.Back);
                                Wait.Ping(mac, oldIp, false, false);
                                // The three waits run in this order and must finish before
                                // VerCheck compares the stored address with the requested one.
                                Wait.Loop(60, mac);
                                Wait.AutoScan(mac, "OK");
                                VerCheck(mac, ip);
                                break;
                            default:
                                Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_TCP_FAIL, (int) CReport.Fail);
                                break;
                        }
                    });

                    // The task runs off the UI thread, so closing the form is queued with
                    // BeginInvoke when required.
                    if(CForm.ChangeIp.InvokeRequired)
                    {
                        CForm.ChangeIp.BeginInvoke(new MethodInvoker(() => CForm.ChangeIp.Close()));
                    }
                    else
                    {
                        CForm.ChangeIp.Close();
                    }

                    // Cleared once the close has been queued, which may be before the form has
                    // actually closed.
                    G.OnChangeIp = false;
                });
        }

        /// <summary>
        /// Same per-device flow as RunDhcp, but each MAC gets its own free address. Addresses are
        /// counted upward from Default.WanIp and keep its first three octets.
        /// </summary>
        public static void RunStatic()
        {
            G.OnChangeIp = true;
            Task.Factory.StartNew(() =>
                {
                    Console.WriteLine(@"Go ChangeIp");

                    ICollection<string> allIp = new List<string>();
                    var allMac = Data.Select("DEVICE_MAC_ADDRESS", true);
                    // These addresses are never handed out: the device addresses from Data, the
                    // broadcast address, the configured gateway and mask, and the local machine's
                    // addresses and masks.
                    var takenIps = Data.Select("DEVICE_WAN_IP", false);
                    takenIps.Add("255.255.255.255");
                    takenIps.Add(Default.Getway);
                    takenIps.Add(Default.Mask);
                    foreach(var o in Net.LocationIp())
                    {
                        takenIps.Add(o.ToString());
                    }

                    foreach(var o in Net.LocationMasks())
                    {
                        takenIps.Add(o.ToString());
                    }

                    var ips = Default.WanIp.Split('.');
                    var pre = string.Format("{0}.{1}.{2}", ips[0], ips[1], ips[2]);
                    var suffix = ips[3];
                    int first;
                    // If the last octet does not parse, first stays 0 and the scan starts at .0.
                    int.TryParse(suffix, out first);

                    for(var i = 0; i < 255; i++)
                    {
                        var ip = string.Format("{0}.{1}", pre, i + first);
                        IPAddress address;
                        var valid = IPAddress.TryParse(ip, out address);

                        if(!valid || takenIps.Contains(ip))
                        {
                            continue;
                        }

                        Console.WriteLine(@"Can use ip {0}", ip);
                        allIp.Add(ip);
                        if(allIp.Count.Equals(allMac.Count))
                        {
                            break;
                        }
                    }

                    var pairs =
                        allMac.Zip(allIp, (mac, ip) => new {mac, ip});

                    Parallel.ForEach(pairs, Default.ParallelMax, o =>
                    {
                        var mac = o.mac;
                        Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_PROCESS, (int) CReport.Change);
                        var ip = o.ip;
                        Console.WriteLine(@"Assign mac {0} ues new ip {1}", mac, ip);

                        var code = UdpSend.SendIpChg(mac, ip);
                        switch(code)
                        {
                            case (int) CReport.Back:
                                var oldIp = (string) Data.QGet(mac, "DEVICE_WAN_IP", false);
                                Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_PROCESS, (int) CReport.Back);
                                Wait.Ping(mac, oldIp, false, false);
                                Wait.Loop(60, mac);
                                Wait.AutoScan(mac, "OK");
                                VerCheck(mac, ip);
                                break;
                            default:
                                Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_TCP_FAIL, (int) CReport.Fail);
                                break;
                        }
                    });

                    if(CForm.ChangeIp.InvokeRequired)
                    {
                        CForm.ChangeIp.BeginInvoke(new MethodInvoker(() => CForm.ChangeIp.Close()));
                    }
                    else
                    {
                        CForm.ChangeIp.Close();
                    }

                    G.OnChangeIp = false;
                });
        }

        /// <summary>
        /// Works per selected address rather than per MAC, and never sets G.OnChangeIp. A
        /// CheckError on any request returns from that device's lambda only. This skips that
        /// device's remaining steps while the other devices carry on.
        /// </summary>
        public static void RunD2S()
        {
            Task.Factory.StartNew(() =>
                {
                    var data = Data.Select("DEVICE_WAN_IP", true);
                    Parallel.ForEach(data, Default.ParallelMax, sip =>
                        {
                            var address = IPAddress.Parse(sip);
                            var mac = (string) Data.QGet(sip, "DEVICE_MAC_ADDRESS", false);
                            // The MAC and port are looked up by the current address before
                            // anything changes, and the MAC later finds the device again.
                            var port = (int) Data.QGet(sip, "DEVICE_PORT", true);
                            var swan = XData.WAN_STATUS(address, port);
                            Console.WriteLine(swan.WAN_TYPE);
                            // When WAN_TYPE is 2, the device is first sent WAN_TYPE with argument
                            // 1, then saved and rebooted. After the waits, the address is re-read
                            // from Data by MAC and the WAN status is fetched again from it.
                            if(swan.WAN_TYPE == 2)
                            {
                                using(var sr = CUrl.WAN_TYPE(address, port, 1, 1))
                                {
                                    if(CUrl.CheckError(address, sr))
                                    {
                                        return;
                                    }
                                }

                                using(var sr = CUrl.SAVE_REBOOT(address, port, 1))
                                {
                                    if(CUrl.CheckError(address, sr))
                                    {
                                        return;
                                    }
                                }

                                Wait.Ping(mac, address.ToString(), false, false);
                                Wait.Loop(60, mac);
                                Wait.AutoScan(mac, "OK");
                                address = IPAddress.Parse((string) Data.QGet(mac, "DEVICE_WAN_IP", false));
                                swan = XData.WAN_STATUS(address, port);
                            }

                            // The WAN_TYPE request with argument 2 is followed by the address,
                            // mask, gateway and both DNS values taken from the status, in this
                            // order. One save and reboot comes last, and any failing step aborts
                            // the device.
                            using(var sr = CUrl.WAN_TYPE(address, port, 2, 1))
                            {
                                if(CUrl.CheckError(address, sr))
                                {
                                    return;
                                }
                            }

                            Console.WriteLine(swan.WAN_IP);
                            using(var sr = CUrl.WAN_IP(address, port, swan.WAN_IP, 1))
                            {
                                if(CUrl.CheckError(address, sr))
                                {
                                    return;
                                }
                            }

                            Console.WriteLine(swan.WAN_NETMASK);
                            using(var sr = CUrl.WAN_NETMASK(address, port, swan.WAN_NETMASK, 1))
                            {
                                if(CUrl.CheckError(address, sr))
                                {
                                    return;
                                }
                            }

                            Console.WriteLine(swan.WAN_GATEWAY);
                            using(var sr = CUrl.WAN_GATEWAY(address, port, swan.WAN_GATEWAY, 1))
                            {
                                if(CUrl.CheckError(address, sr))
                                {
                                    return;
                                }
                            }

                            Console.WriteLine(swan.DNS_PRIMARY);
                            using(var sr = CUrl.DNS_PRIMARY(address, port, swan.DNS_PRIMARY, 1))
                            {
                                if(CUrl.CheckError(address, sr))
                                {
                                    return;
                                }
                            }

                            Console.WriteLine(swan.DNS_SECONDARY);
                            using(var sr = CUrl.DNS_SECONDARY(address, port, swan.DNS_SECONDARY, 1))
                            {
                                if(CUrl.CheckError(address, sr))
                                {
                                    return;
                                }
                            }

                            using(var sr = CUrl.SAVE_REBOOT(address, port, 1))
                            {
                                if(CUrl.CheckError(address, sr))
                                {
                                    return;
                                }
                            }

                            Wait.Ping(mac, address.ToString(), false, false);
                            Wait.Loop(60, mac);
                            Wait.AutoScan(mac, "OK");
                            // Verification uses the WAN_IP from the status, compared against what
                            // Data holds for the MAC after the waits.
                            VerCheck(mac, swan.WAN_IP.ToString());
                        });

                    // Runs after Parallel.ForEach returns, that is, after every device has
                    // finished or aborted.
                    if(CForm.ChangeIp.InvokeRequired)
                    {
                        CForm.ChangeIp.BeginInvoke(new MethodInvoker(() => CForm.ChangeIp.Close()));
                    }
                    else
                    {
                        CForm.ChangeIp.Close();
                    }
                });
        }

        /// <summary>
        /// Records the final status after an address change. Unless Default.WanType is 2, it
        /// reports success without checking. Otherwise success requires the stored DEVICE_WAN_IP to
        /// equal ip, and a mismatch is recorded as SetAssigned with the set-IP failure text.
        /// </summary>
        private static void VerCheck(string mac, string ip)
        {
            if(!Default.WanType.Equals(2))
            {
                Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_OK_SETIP, (int) CReport.Noip);
            }
            else
            {
                var oldip = Data.QGet(mac, "DEVICE_WAN_IP", false);
                if(oldip.Equals(ip))
                {
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_OK_SETIP, (int) CReport.Noip);
                }
                else
                {
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_FAIL_SETIP, (int) CReport.SetAssigned);
                }
            }
        }
    }
}
