/*
 * WAN settings of a device: WAN_TYPE as a number and the others as text that starts empty, so
 * unset fields are never null.
 */
namespace EVVADEX
{
    public class V2_WAN_STATUS
    {
        public int WAN_TYPE;
        public string WAN_IP = string.Empty;
        public string WAN_NETMASK = string.Empty;
        public string WAN_GATEWAY = string.Empty;
        public string DNS_PRIMARY = string.Empty;
        public string DNS_SECONDARY = string.Empty;
        public string MAC = string.Empty;
        public string BONJOUR_CONFIG = string.Empty;
        public string LLIP = string.Empty;
        public string IPv6 = string.Empty;
    }
}
