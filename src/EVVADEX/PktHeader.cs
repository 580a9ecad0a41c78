using System.Runtime.InteropServices;

namespace EVVADEX
{
    /// <summary>
    /// Header of the UDP packets: key (SCAN_HEAD), message type, length of what follows.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PktHeader
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Head;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] MsgType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Length;
    }
}
