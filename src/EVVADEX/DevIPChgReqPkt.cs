using System.Runtime.InteropServices;

namespace EVVADEX
{
    /// <summary>
    /// UDP IP change request; same bytes as IP_Utility's UdpPack.DevIpChgPattern.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DevIPChgReqPkt
    {
        public PktHeader Header;
        public DevIPChgPattern Pattern;
    }
}
