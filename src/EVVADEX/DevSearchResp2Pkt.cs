/*
 * Byte layout of the second-protocol search answer, 268 bytes: the whole 176-byte common part,
 * then 92 bytes of model, serial, fourteen single-byte fields, company, description and reserve.
 * Common is a nested sequential struct marshalled in place, so the first 176 bytes read the same
 * as through DevSearchResp1Pkt.
 */
using System.Runtime.InteropServices;

namespace EVVADEX
{
    /// <summary>
    /// Search answer, second protocol; same layout as IP_Utility's UdpPack.DevSearchResp2Pkt
    /// (ASCII fields zero padded, HTTP port little-endian, platform one byte).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DevSearchResp2Pkt
    {
        /// <summary>
        /// Nested by value, not by reference, so its fields sit inline from offset 0.
        /// </summary>
        public DevSearchResp1Pkt Common;
        /// <summary>
        /// ModelName starts at offset 176 and SerialNum at 192.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] ModelName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] SerialNum;
        /// <summary>
        /// The fourteen single-byte fields occupy offsets 216 to 229.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] SystemType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] DevType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] ChannelId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] Multiplexing;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] AudioWays;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] AudioType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] MotionType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] ProtocolType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] EncoderType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] AnalogVideo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] Resolution;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] BitRate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] FpsMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] FpsNumber;
        /// <summary>
        /// CompanyName starts at 230, ModelDescription at 240 and Rsvd2 at 264, ending the packet
        /// at 268.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] CompanyName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] ModelDescription;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Rsvd2;
    }
}
