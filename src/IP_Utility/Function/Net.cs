/*
 * Finds the local machine's IPv4 addresses by resolving its own host name through DNS, and finds
 * each address's subnet mask by matching it against the unicast addresses of every network
 * interface. LocationMasks chains the two: it resolves the addresses, asks GetSubnetMask for each
 * one, drops those with no answer and parses the rest back to IPAddress values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace IP_Utility.Function
{
    static class Net
    {
        public static List<IPAddress> LocationIp()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            return host.AddressList.Where(hostip => hostip.AddressFamily == AddressFamily.InterNetwork).ToList();
        }

        public static IEnumerable<IPAddress> LocationMasks()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            // An address with no matching interface entry, or whose IPv4Mask is null, yields null
            // and is filtered out, so this list can be shorter than LocationIp's and need not line
            // up with it by index.
            return host.AddressList.Where(hostip => hostip.AddressFamily == AddressFamily.InterNetwork).Select(hostip => GetSubnetMask(hostip)).Where(mask => mask != null).Select(mask => IPAddress.Parse(mask)).ToList();
        }

        public static string GetSubnetMask(IPAddress address)
        {
            // Returns the mask text of the first interface address equal to the given one, or null
            // when none matches.
            return NetworkInterface.GetAllNetworkInterfaces()
                                   .SelectMany(adapter => adapter.GetIPProperties().UnicastAddresses)
                                   .Where(unicastIpAddressInformation => unicastIpAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                                   .Where(unicastIpAddressInformation => address.Equals(unicastIpAddressInformation.Address))
                                   .Select(unicastIpAddressInformation => unicastIpAddressInformation.IPv4Mask == null ? null : unicastIpAddressInformation.IPv4Mask.ToString()).FirstOrDefault();
        }

    } // END Net

} // END IP_Utility.Function
