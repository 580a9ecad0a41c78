/*
 * Bundles one device's shared handle, address, port, channel and account, and tests reachability
 * by opening a TCP connection to that port within the handle's URL_TIMEOUT_MTIME milliseconds.
 */
using System;
using System.Net.Sockets;

namespace EVVADEX
{
    public class CONNECT
    {
        public G H;
        public string Ip;
        public int Port;
        public int Ch;
        public string User;
        public string Pwd;

        public CONNECT(G h, string ip, int port, int ch, string user, string pwd)
        {
            H = h;
            Ip = ip;
            Port = port;
            Ch = ch;
            User = user;
            Pwd = pwd;
        }

        /// <summary>
        /// True when the device's HTTP port takes a TCP connection within URL_TIMEOUT_MTIME.
        /// </summary>
        public bool IS_CONNECT()
        {
            using (var tc = new TcpClient())
            {
                try
                {
                    var ar = tc.BeginConnect(Ip, Port, null, null);
                    // False means no answer within the timeout (15000 ms by default); disposing
                    // the client then drops the pending attempt.
                    if (!ar.AsyncWaitHandle.WaitOne(H.URL_TIMEOUT_MTIME, false)) return false;
                    // EndConnect rethrows a refused or failed attempt as SocketException, which
                    // the catch maps to false.
                    tc.EndConnect(ar);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }
    }
}
