using System;
using System.Runtime.InteropServices;

namespace IP_Utility.Parameter
{
    static class UdpPack
    {
        /// <summary>
        /// Copies a struct into a byte array of its unmanaged size, with field order and Pack taken
        /// from its StructLayout.
        /// </summary>
        public static byte[] StructToBytes(object Struct)
        {
            var rawsize = Marshal.SizeOf(Struct);
            var retval = Marshal.AllocHGlobal(rawsize);
            Marshal.StructureToPtr(Struct, retval, true);
            // The result is exactly Marshal.SizeOf bytes; for DevIpChgPattern that is 224.
            var rawdatas = new byte[rawsize];            
            Marshal.Copy(retval, rawdatas, 0, rawsize);
            Marshal.FreeHGlobal(retval);
            return rawdatas;
        }

        /// <summary>
        /// Struct is used only for its type, and the result is a new boxed copy. bff should hold at
        /// least Marshal.SizeOf of that type; bytes past that size are ignored.
        /// </summary>
        public static object BytesToStruct(byte[] bff, object Struct)
        {
            var retval = Marshal.AllocHGlobal(bff.Length);
            Marshal.Copy(bff, 0, retval, bff.Length);
            var rStruct = Marshal.PtrToStructure(retval, Struct.GetType());
            Marshal.FreeHGlobal(retval);
            return rStruct;
        }

        /// <summary>
        /// Pack = 1 leaves no padding, so the declaration order is the wire order. The size is
        /// 4+4+4+32+32+64+4+5×16 = 224 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DevIpChgPattern
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] header;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] msgType;

            /// <summary>
            /// Counts the bytes after header, msgType and length; SendIpChg sets it to 212.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] length;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] mac;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] username;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] password;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] wanType;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] wanIp;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] wanMask;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] wanGw;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] lanIp;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] lanMask;
        }

        /// <summary>
        /// Also packed with no padding, giving 268 bytes. Private and readonly fields are still
        /// filled by the marshaler and hold their place, so removing or reordering any field shifts
        /// every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DevSearchResp2Pkt
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public readonly byte[] Head;                     /*!< IP PACKET header key: Value 0x56000000; Type: constant value, read only */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private readonly byte[] MsgType;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            private readonly byte[] Length;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            private readonly byte[] HostName;                /*!< host name */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private readonly byte[] ProductId;               /*!< device ID */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public readonly byte[] WanIp;                    /*!< WAN client IP */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private readonly byte[] LanIp;                   /*!< LAN client IP */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] MulticastIp;               /*!< multicast IP */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] Mac;                       /*!< MAC Address */

            /// <summary>
            /// Single byte at offset 124.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] Platform;                  /*!< hardware model value A */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] SearchVersion;             /*!< search tool version 1 = original 2 = new search protocol */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] Channel;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] Rsvd;                      /*!< MultiHead: head number, type, bit5-7 Head bit0~4 Type retype */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] FirmwareVersion;           /*!< firmware version */

            /// <summary>
            /// Each port is two raw bytes; turning them into a number and choosing the byte order
            /// is left to the reader.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] PortHttp;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] PortSearch1;               /*!< search port #1 */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] PortSearch2;               /*!< search port #2 */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] PortRegister;              /*!< register port */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] PortControl;               /*!< control port */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] PortStream;                /*!< stream data port */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] PortMcast;                 /*!< UMTP multicast port */

            /// <summary>
            /// Keeps ModelName at offset 176; dropping it would move every later field by two
            /// bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Pad;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] ModelName;                 /*!< hardware model value B */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public byte[] SerialNum;                 /*!< serial number */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] SystemType;                /*!< system type */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] DevType;                   /*!< 0: NVR, 1: DVR, 2: IPCam */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ChannelId;                 /*!< channel ID. read only, only valid for DVR */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] Multiplexing;              /*!< exists when DevType = 0 || DevType = 1; reserved */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] AudioWays;                 /*!< audio way; unit: way */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] AudioType;                 /*!< device audio type, only valid for ENR */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] MotionType;                /*!< device motion type, only valid for ENR */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] ProtocolType;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] EncoderType;               /*!< encoder type 0 = progressive 1 = mobile */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] AnalogVideo;               /*!< analog video status 0 = NONE 255 = NODEF 1 = NTSC 2 = PAL */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] Resolution;                /*!< device Resolution, 8 bit, only valid for ENR */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] BitRate;                   /*!< device max Bit Rate value, time 3Mbps, only valid for ENR */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] FpsMode;                   /*!< device frame rate mode, only valid for ENR */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] FpsNumber;                 /*!< device max frame rate value, only valid for ENR */

            /// <summary>
            /// Fixed 10 bytes with no terminator guaranteed, so text readers must stop at the field
            /// end.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] CompanyName;               /*!< company string */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public byte[] ModelDescription;          /*!< can be empty */

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] Rsvd2;                     /*!< searchVersion == 2: DeviceFunction, function map xD1 support, Bit0=1 not SupportXd1, */
                                                  /*!< searchVersion == 2: paramVersion, parameter version, little-endian binary */
        }

    } // END UdpPack
} // END IP_Utility.Parameter
