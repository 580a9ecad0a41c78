/*
 * Fixed 128-byte device identity for the IP change packet: 32-byte MAC, 32-byte Name, 64-byte
 * Challenge, with no padding between.
 */
using System.Runtime.InteropServices;

namespace EVVADEX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DevID
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] MAC;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] Name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] Challenge;
    }
}
