/*
 * Recorder details as text, with Platform as an enum; strings start empty and Platform starts
 * UNKNOW, so an unset field is never null.
 */
namespace EVVADEX
{
    public class ENR_INFO
    {
        public string Manufacture = string.Empty;
        public string Model = string.Empty;
        public PLATFORM Platform = PLATFORM.UNKNOW;
        public string MAC = string.Empty;
        public string IP = string.Empty;
        public string SysName = string.Empty;
        public string Firmware = string.Empty;
        public string Upgradable = string.Empty;
        public string Serial = string.Empty;
        public string HttpPort = string.Empty;
    }
}
