using System.Net;

namespace EVVADEX.FUNC
{
    public static class FUNC_IP
    {
        /// <summary>
        /// True for a dotted IPv4 address of four numbers (0-255).
        /// </summary>
        public static bool IS_IP(this string ip)
        {
            IPAddress address;
            // The dot count rejects short forms TryParse accepts, e.g. "10.1", and IPv6.
            return ip != null && ip.Split('.').Length == 4 && IPAddress.TryParse(ip, out address);
        }
    }
}
