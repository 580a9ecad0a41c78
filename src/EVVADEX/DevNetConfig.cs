/*
 * New network settings as fixed byte fields: a 4-byte WanType, then five 16-byte address texts, 84
 * bytes unpadded.
 */
using System.Runtime.InteropServices;

namespace EVVADEX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DevNetConfig
    {
        /// <summary>
        /// When marshalled to bytes, an array shorter than its SizeConst makes the marshaller
        /// throw, so every field must be filled to full length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] WanType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] WanIP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] WanMask;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] WanGW;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] LanIP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] LanMask;
    }
}
