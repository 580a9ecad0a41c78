// Stand-in device for IP_Utility's tests and lab runs (not a real device).
using System.Collections.Generic;
using System.Linq;

namespace Camera
{
    /// <summary>
    /// Puts stand-in devices on the network of the process (the lab namespace) and takes them off:
    /// HTTP on each device's address and port, one UDP socket per search port shared by the
    /// devices of that family. Tests call it in-process: Lab.Start(new Device(...)), Lab.Stop().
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
