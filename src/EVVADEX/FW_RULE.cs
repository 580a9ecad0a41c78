namespace EVVADEX
{
    /// <summary>
    /// First 7 characters of a firmware version / file name, per platform (FUNC_DATA.FW2PLATFORM).
    /// </summary>
    public enum FW_RULE
    {
        [StringValue("A1D-500")] A1,
        [StringValue("ASD-500")] AS,
        [StringValue("ABD-288")] AB288,
        [StringValue("ABD-266")] AB266,
        [StringValue("AHD-500")] AH1,
        [StringValue("ENR-100")] ENRG1,
        [StringValue("ENR-200")] ENRG2,
        [StringValue("ENR-300")] ENRG3
    }
}
