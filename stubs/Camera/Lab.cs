// Stand-in device for IP_Utility's tests and lab runs (not a real device).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Camera
{
    /// <summary>
    /// Puts stand-in devices on the network of the process (the lab namespace) and takes them off:
    /// each device's address (on lo, while it is on the network), HTTP on that address and its
    /// port, one UDP socket per search port shared by the devices of that family. Tests call it
    /// in-process: Lab.Start(new Device(...)), Lab.Stop().
    /// </summary>
    public static class Lab
    {
        private static readonly List<Device> Started = new List<Device>();
        private static readonly Dictionary<int, UdpResponder> Responders = new Dictionary<int, UdpResponder>();

        public static IList<Device> Devices
        {
            get
            {
                lock (Started)
                {
                    return Started.ToList();
                }
            }
        }

        public static void Start(params Device[] devices)
        {
            lock (Started)
            {
                foreach (var d in devices.Where(d => !Started.Contains(d)))
                {
                    if (!Responders.ContainsKey(d.SearchPort)) Responders[d.SearchPort] = new UdpResponder(d.SearchPort);
                    d.Start();
                    Started.Add(d);
                }
            }
        }

        /// <summary>Stops the given devices, or all of them when none is given.</summary>
        public static void Stop(params Device[] devices)
        {
            lock (Started)
            {
                foreach (var d in (devices.Length == 0 ? Started.ToArray() : devices).Where(Started.Contains))
                {
                    d.Stop();
                    Started.Remove(d);
                }
                foreach (var port in Responders.Keys.Where(p => Started.All(d => d.SearchPort != p)).ToList())
                {
                    Responders[port].Close();
                    Responders.Remove(port);
                }
            }
        }

        /// <summary>
        /// Gives the device's address to the namespace (ip addr add ADDRESS/32 dev lo) or takes it
        /// back, unless another device on the network holds it: where no device is, nothing answers,
        /// not even ping.
        /// </summary>
        internal static void Address(Device device, bool add)
        {
            lock (Started)
            {
                if (!add && Started.Any(d => d != device && d.Online && d.Ip.Equals(device.Ip))) return;
            }
            var info = new ProcessStartInfo("ip", string.Format("addr {0} {1}/32 dev lo", add ? "add" : "del", device.Ip))
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            try
            {
                using (var ip = Process.Start(info))
                {
                    var error = ip.StandardError.ReadToEnd().Trim();
                    ip.WaitForExit();
                    // "File exists": a device before it held the address; any other failure is printed
                    if (ip.ExitCode != 0 && !error.Contains("File exists"))
                        Console.WriteLine("{0}: ip addr {1}: {2}", device.Ip, add ? "add" : "del", error);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}: no ip command ({1}): run the stand-in inside stubs/lab", device.Ip, ex.Message);
            }
        }

        /// <summary>The devices on the network now that answer on this UDP port.</summary>
        internal static IList<Device> Listening(int port)
        {
            lock (Started)
            {
                return Started.Where(d => d.SearchPort == port && d.Online).ToList();
            }
        }
    }
}
