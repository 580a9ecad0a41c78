/*
 * Holds a firmware check answer: status, count of new firmware, a link and four info texts;
 * strings start empty, the count at zero.
 */
namespace EVVADEX
{
    /// <summary>
    /// CHECK_NEW_FIRMWARE answer (download center).
    /// </summary>
    public class AUTO_FIRMWARE
    {
        public string STATUS = string.Empty;
        public int NEW_FIRMWARE_COUNT;
        public string HREF = string.Empty;
        public string FIRMWARE_INFO_1 = string.Empty;
        public string FIRMWARE_INFO_2 = string.Empty;
        public string FIRMWARE_INFO_3 = string.Empty;
        public string FIRMWARE_INFO_4 = string.Empty;
    }
}
