using System.Runtime.InteropServices;

namespace EVVADEX
{
    /// <summary>
    /// Answer of a device to an IP change: header, its MAC, result.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DevIPChgRespPkt
    {
        public PktHeader Header;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] MAC;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Result;
    }
}
