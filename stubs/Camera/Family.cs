// Stand-in device for IP_Utility's tests and lab runs (not a real device).
namespace Camera
{
    /// <summary>
    /// Device family: decides the UDP port it answers searches on and the form of the answer.
    /// </summary>
    public enum Family
    {
        ZalvaRel, // UDP 6005, search answer = UdpPack.DevSearchResp2Pkt
        LORVALIA, // UDP 6055, search answer = UdpPack.DevSearchResp2Pkt
        ENR       // UDP 2900, search answer = <ENR>...</ENR> (FUNC_DATA.ENR_INFO)
    }
}
