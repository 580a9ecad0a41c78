namespace EVVADEX
{
    /// <summary>
    /// The "Platform" value of a SYSTEM_INFO answer (parsed by name in FUNC_DATA.PLATFORM_URL).
    /// </summary>
    public enum URL_PLATFORM
    {
        W,
        A,
        T,
        K,
        V,
        V2,
        AS,
        AB,
        AB2L,
        AH1,
        C,
        E,
        D,
        B,
        I
    }
}
