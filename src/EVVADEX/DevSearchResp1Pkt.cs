/*
 * Byte layout of the search answer's common part, 176 bytes with no padding: a 12-byte header,
 * then names, addresses and MAC, four single bytes, the firmware text and eight 2-byte port
 * fields. Sequential layout with Pack = 1 makes each field's offset the sum of the sizes before
 * it, so reordering or resizing any field shifts every later one.
 */
using System.Runtime.InteropServices;

namespace EVVADEX
{
    /// <summary>
    /// Search answer, first protocol (SearchVersion 1): the part every answer starts with.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DevSearchResp1Pkt
    {
        public PktHeader Header;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public byte[] HostName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] ProductId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] WanIp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] LanIp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] MulticastIp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] Mac;
        /// <summary>
        /// Offset 124 (12 + 112); one-element arrays keep single bytes in the same ByValArray form
        /// as the other fields.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] Platform;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] SearchVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] Channel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] Rsvd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] FirmwareVersion;
        /// <summary>
        /// Ports start at offset 160; each is two raw bytes, left for the reader to combine.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] PortHttp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] PortSearch1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] PortSearch2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] PortRegister;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] PortControl;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] PortStream;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] PortMcast;
        /// <summary>
        /// Pad, at offset 174, brings the total to 176 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] Pad;
    }
}
