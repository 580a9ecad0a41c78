namespace EVVADEX
{
    /// <summary>
    /// SYSTEM_LOG answer, filled by FUNC_DATA.SYSTEM_LOG; strings stay null when the log lacks them.
    /// </summary>
    public class SYSTEM_LOG
    {
        public string ISP_FIRMWARE;
        public string BOOTLOADER;
        public string DEVCAP;
        public bool RTC;
        public bool SD_CARD;
        public bool G_SENSOR;
        public bool LIGHT_SENSOR;
    }
}
