namespace EVVADEX
{
    /// <summary>
    /// Device platform, from the SYSTEM_INFO "Platform" letter, the firmware name or the recorder name.
    /// </summary>
    public enum PLATFORM
    {
        UNKNOW,
        W,
        A,
        T,
        K,
        V1,
        V2,
        V2P,
        V2A,
        A1,
        AS,
        AB_S288,
        AB_S266,
        AH1,
        C,
        ENR_G1,
        ENR_G2,
        ENR_G3,
        ECD,
        MNR,
        BNR
    }
}
