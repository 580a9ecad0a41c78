/*
 * Lays the 128-byte identity directly before the network settings, unpadded.
 */
using System.Runtime.InteropServices;

namespace EVVADEX
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DevIPChgPattern
    {
        public DevID ID;
        public DevNetConfig NetConfig;
    }
}
