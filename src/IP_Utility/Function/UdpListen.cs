/*
 * Opens the UDP receive sockets held in the shared UdpData arrays. It first closes whatever
 * sockets are there. Then, for each slot index, it creates a datagram socket bound to a local IPv4
 * address and that slot's port, and starts an asynchronous receive whose callback comes from
 * UdpRevice.DoReceive for the same index. The index ties Socket, Port, ClientEp and Buffer
 * together, so those arrays must be at least as long as Socket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace IP_Utility.Function
{
    static class UdpListen
    {
        // Udp Listen Close
        private static void CloseSocket()
        {
            try
            {
                foreach (var item in IP_Utility.Parameter.UdpData.Socket)
                {
                    if (item != null)
                        item.Close();
                }
            }
            catch (Exception)
            {
            }
            
        }

        public static void Listen(IPAddress lockIp = null)
        {
            // Old sockets are closed before their slots are overwritten below; otherwise they
            // would stay open and bound to the same ports with nothing holding them.
            CloseSocket();

            List<IPAddress> netips = Net.LocationIp();
            for (int i = 0; i < IP_Utility.Parameter.UdpData.Socket.Length; i++)
            {
                // With lockIp null every local IPv4 address is used, otherwise only the equal one;
                // each pass replaces Socket[i], ClientEp[i] and Buffer[i], so the slot ends up
                // holding the last address's socket.
                foreach (var ListenIp in netips.Where(listenIp => lockIp==null || lockIp.Equals(listenIp)))
                {
                    try
                    {
                        IP_Utility.Parameter.UdpData.Socket[i] = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
                        // ReuseAddress lets this bind share the endpoint with other sockets, such
                        // as the ones UdpSend binds to the same address and port.
                        IP_Utility.Parameter.UdpData.Socket[i].SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReuseAddress, true);
                        IP_Utility.Parameter.UdpData.Socket[i].Bind(new IPEndPoint(ListenIp, IP_Utility.Parameter.UdpData.Port[i]));
                        IP_Utility.Parameter.UdpData.ClientEp[i] = new IPEndPoint(ListenIp, IP_Utility.Parameter.UdpData.Port[i]);
                        // A datagram longer than 512 bytes does not fit this receive buffer.
                        IP_Utility.Parameter.UdpData.Buffer[i] = new Byte[512];
                        // The socket goes in as the async state; the callback casts it back to end
                        // the receive.
                        IP_Utility.Parameter.UdpData.Socket[i].BeginReceiveFrom(IP_Utility.Parameter.UdpData.Buffer[i], 0, IP_Utility.Parameter.UdpData.Buffer[i].Length, SocketFlags.None, ref IP_Utility.Parameter.UdpData.ClientEp[i], UdpRevice.DoReceive(i), IP_Utility.Parameter.UdpData.Socket[i]);
                    }
                    catch (Exception ex)
                    {
                        // A failed create, bind or receive start is only logged, and the loop goes
                        // on with the next address and slot.
                        Console.WriteLine(@"Listen {0}:{1} failed: {2}", ListenIp, IP_Utility.Parameter.UdpData.Port[i], ex.Message);
                    }
                }
            }
        }
    } // END UdpListen
} // END IP_Utility.Function
