/*
 * Handles completed UDP receives for the three listening slots. DoReceive maps a slot index to its
 * callback: 1 and 2 pick their own handlers, and any other value falls to slot 0's. Each handler
 * ends the receive on the socket passed as async state and copies the bytes out of the shared
 * buffer. It then starts the next receive on the slot's socket, and only after that hands the copy
 * to XData for parsing and Fill. A SocketException restarts the receive through ReceiveAgain; any
 * other exception is dropped.
 */
using System;
using System.Net.Sockets;

namespace IP_Utility.Function
{
    static class UdpRevice
    {
        /// <summary>
        /// Listen passes each Socket index here; 0 and any index other than 1 or 2 reach the
        /// default case and get the slot 0 handler.
        /// </summary>
        public static AsyncCallback DoReceive(int type)
        {
            switch(type)
            {
                default:
                    return new AsyncCallback(DoReceiveZalvarel);
                case 1:
                    return new AsyncCallback(DoReceiveLorvalia);
                case 2:
                    return new AsyncCallback(DoReceiveEnr);
            }
        }

        private static void DoReceiveZalvarel(IAsyncResult iar)
        {
            try
            {
                System.Net.Sockets.Socket sock = (System.Net.Sockets.Socket)iar.AsyncState;
                // EndReceiveFrom stores the sender in ClientEp[0] and returns the datagram length,
                // for example 300 for a 300-byte packet.
                int recLen = sock.EndReceiveFrom(iar, ref IP_Utility.Parameter.UdpData.ClientEp[0]);
                Byte[] temp = new Byte[recLen];

                // The copy must come before the next receive starts, because that receive writes
                // into the same Buffer[0].
                Array.Copy(IP_Utility.Parameter.UdpData.Buffer[0], temp, recLen);
                // Re-arming before parsing keeps the port listening while XData works on this
                // packet.
                IP_Utility.Parameter.UdpData.Socket[0].BeginReceiveFrom(IP_Utility.Parameter.UdpData.Buffer[0], 0, IP_Utility.Parameter.UdpData.Buffer[0].Length, SocketFlags.None, ref IP_Utility.Parameter.UdpData.ClientEp[0], DoReceive(0), IP_Utility.Parameter.UdpData.Socket[0]);

                XData.Fill(XData.UdpDataRevice(temp));
            }
            catch (SocketException)
            {
                // Only a SocketException restarts the receive. A socket closed by CloseSocket
                // makes EndReceiveFrom throw ObjectDisposedException instead, which the general
                // catch drops, so that slot's receive chain ends there.
                ReceiveAgain(0);
            }
            catch (Exception)
            {
            }
        }

        private static void DoReceiveLorvalia(IAsyncResult iar)
        {
            try
            {
                System.Net.Sockets.Socket sock = (System.Net.Sockets.Socket)iar.AsyncState;
                int recLen = sock.EndReceiveFrom(iar, ref IP_Utility.Parameter.UdpData.ClientEp[1]);
                Byte[] temp = new Byte[recLen];

                Array.Copy(IP_Utility.Parameter.UdpData.Buffer[1], temp, recLen);
                IP_Utility.Parameter.UdpData.Socket[1].BeginReceiveFrom(IP_Utility.Parameter.UdpData.Buffer[1], 0, IP_Utility.Parameter.UdpData.Buffer[1].Length, SocketFlags.None, ref IP_Utility.Parameter.UdpData.ClientEp[1], DoReceive(1), IP_Utility.Parameter.UdpData.Socket[1]);

                // Slot 1 packets go through the same parser as slot 0.
                XData.Fill(XData.UdpDataRevice(temp));
            }
            catch (SocketException)
            {
                ReceiveAgain(1);
            }
            catch (Exception)
            {
            }
        }

        private static void DoReceiveEnr(IAsyncResult iar)
        {
            try
            {
                System.Net.Sockets.Socket sock = (System.Net.Sockets.Socket)iar.AsyncState;
                int recLen = sock.EndReceiveFrom(iar, ref IP_Utility.Parameter.UdpData.ClientEp[2]);
                Byte[] temp = new Byte[recLen];

                Array.Copy(IP_Utility.Parameter.UdpData.Buffer[2], temp, recLen);
                IP_Utility.Parameter.UdpData.Socket[2].BeginReceiveFrom(IP_Utility.Parameter.UdpData.Buffer[2], 0, IP_Utility.Parameter.UdpData.Buffer[2].Length, SocketFlags.None, ref IP_Utility.Parameter.UdpData.ClientEp[2], DoReceive(2), IP_Utility.Parameter.UdpData.Socket[2]);

                // Slot 2 alone uses the UdpDataReviceEnr parser.
                XData.Fill(XData.UdpDataReviceEnr(temp));
            }
            catch (SocketException)
            {
                ReceiveAgain(2);
            }
            catch (Exception)
            {
            }
        }

        // a failed receive (e.g. a reset reported on the socket) must not end listening on that port;
        // a socket closed by a new UdpListen.Listen stays closed
        private static void ReceiveAgain(int i)
        {
            // Any failure here, including another socket error, is swallowed without retry, so one
            // failed restart ends listening on that slot until Listen runs again.
            try
            {
                IP_Utility.Parameter.UdpData.Socket[i].BeginReceiveFrom(IP_Utility.Parameter.UdpData.Buffer[i], 0, IP_Utility.Parameter.UdpData.Buffer[i].Length, SocketFlags.None, ref IP_Utility.Parameter.UdpData.ClientEp[i], DoReceive(i), IP_Utility.Parameter.UdpData.Socket[i]);
            }
            catch (Exception)
            {
            }
        }

    } // END UdpRevice
} // END IP_Utility.Function
