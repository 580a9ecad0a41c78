/*
 * Broadcasts UDP datagrams on each port in UdpData from every local IPv4 address, or from only the
 * locked one, and builds the IP-change request that it sends this way. SendIpChg fills a
 * fixed-layout UdpPack.DevIpChgPattern from the caller's MAC and new IP and from the saved
 * defaults for user, password, WAN type, mask and gateway. It then marshals the struct to bytes
 * and passes them to Send with G.LockIp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using IP_Utility.Parameter;

namespace IP_Utility.Function
{
    static class UdpSend
    {
        /// <summary>
        /// Returns CReport.Back when every send succeeds and 10 when any socket call throws; the
        /// first failure skips all remaining sends.
        /// </summary>
        public static int Send(IPAddress lockIp, byte[] data)
        {
            List<IPAddress> netips = Net.LocationIp();
            int nRet = (int)CReport.Back;
            try
            {
                for (int i = 0; i < IP_Utility.Parameter.UdpData.Socket.Length; i++)
                {
                    foreach (var sendIp in netips.Where(sendIp => lockIp == null || lockIp.Equals(sendIp)))
                    {
                        Console.WriteLine("send ... {0}:{1}", sendIp, IP_Utility.Parameter.UdpData.Port[i]);
                        // A fresh socket is created and disposed for each address and port pair,
                        // so nothing stays bound after the send.
                        using (Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { EnableBroadcast = true })
                        {
                            // DontRoute keeps the broadcast on the directly attached network, and
                            // binding to sendIp picks the interface it leaves from.
                            sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, true);
                            sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                            sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                            // Binding to the listen port works next to the UdpListen socket on the
                            // same endpoint because both set ReuseAddress.
                            sock.Bind(new IPEndPoint(sendIp, IP_Utility.Parameter.UdpData.Port[i]));
                            sock.SendTo(data, new IPEndPoint(IPAddress.Broadcast, IP_Utility.Parameter.UdpData.Port[i]));
                        }
                    }
                }
            }
            catch
            {
                nRet = 10;
            }
            return nRet;
        }



        public static int SendIpChg(string cmac, string changip)
        {
            // Each array must match its field's SizeConst for marshalling to succeed; lanIp and
            // lanMask are never filled and stay all zero.
            UdpPack.DevIpChgPattern devIpChg = new UdpPack.DevIpChgPattern()
            {
                header = new byte[4],
                msgType = new byte[4],
                mac = new byte[32],
                username = new byte[32],
                password = new byte[64],
                wanType = new byte[4],
                wanIp = new byte[16],
                wanMask = new byte[16],
                wanGw = new byte[16],
                lanIp = new byte[16],
                lanMask = new byte[16],
                length = new byte[4]
            };

            // Every field is copied with Math.Min, so longer text is cut to fit and shorter text
            // leaves trailing zero bytes; here only the first 4 of the 8 header characters fit.
            Array.Copy(System.Text.Encoding.ASCII.GetBytes("ZalvaRel"), devIpChg.header, Math.Min(devIpChg.header.Length, System.Text.Encoding.ASCII.GetBytes("ZalvaRel").Length));
            // BitConverter uses the host's byte order, so on a little-endian host the uint 1 is
            // stored as 01 00 00 00.
            Array.Copy(BitConverter.GetBytes((uint)1), devIpChg.msgType, Math.Min(devIpChg.msgType.Length, BitConverter.GetBytes((uint)1).Length));
            Array.Copy(System.Text.Encoding.ASCII.GetBytes(cmac), devIpChg.mac, Math.Min(devIpChg.mac.Length, System.Text.Encoding.ASCII.GetBytes(cmac).Length));
            Array.Copy(System.Text.Encoding.ASCII.GetBytes(Parameter.Default.CUser), devIpChg.username, Math.Min(devIpChg.username.Length, System.Text.Encoding.ASCII.GetBytes(Parameter.Default.CUser).Length));
            // The password field holds XData.EncodeTo64 of "user:password", cut to 64 bytes.
            Array.Copy(System.Text.Encoding.ASCII.GetBytes(XData.EncodeTo64(string.Format("{0}:{1}", Parameter.Default.CUser, Parameter.Default.CPwd))), 0, devIpChg.password, 0, Math.Min(devIpChg.password.Length, System.Text.Encoding.ASCII.GetBytes(XData.EncodeTo64(string.Format("{0}:{1}", Parameter.Default.CUser, Parameter.Default.CPwd))).Length));
            Array.Copy(BitConverter.GetBytes(Parameter.Default.WanType), devIpChg.wanType, Math.Min(devIpChg.wanType.Length, BitConverter.GetBytes(Parameter.Default.WanType).Length));
            Array.Copy(System.Text.Encoding.ASCII.GetBytes(changip), devIpChg.wanIp, Math.Min(devIpChg.wanIp.Length, System.Text.Encoding.ASCII.GetBytes(changip).Length));
            Array.Copy(System.Text.Encoding.ASCII.GetBytes(Parameter.Default.Mask), devIpChg.wanMask, Math.Min(devIpChg.wanMask.Length, System.Text.Encoding.ASCII.GetBytes(Parameter.Default.Mask).Length));
            Array.Copy(System.Text.Encoding.ASCII.GetBytes(Parameter.Default.Getway), devIpChg.wanGw, Math.Min(devIpChg.wanGw.Length, System.Text.Encoding.ASCII.GetBytes(Parameter.Default.Getway).Length));
            // The stored length excludes the first 12 bytes (header, msgType and length): the
            // struct marshals to 4+4+4+32+32+64+4+16*5 = 224 bytes, so 212 is stored.
            Array.Copy(BitConverter.GetBytes(Marshal.SizeOf(devIpChg) - 12), devIpChg.length, Math.Min(devIpChg.length.Length, BitConverter.GetBytes(Marshal.SizeOf(devIpChg) - 12).Length));

            // StructToBytes writes fields in declaration order with Pack = 1 and no padding, so
            // length sits at byte offset 8 even though it is filled last.
            byte[] buffSend = UdpPack.StructToBytes(devIpChg);
            return Send(G.LockIp,buffSend);
        }


    } // END UdpSend
} // END IP_Utility.Function
