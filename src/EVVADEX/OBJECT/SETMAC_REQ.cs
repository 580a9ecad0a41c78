/*
 * Value type grouping a MAC with the DEV, SN and MODEL strings.
 */
namespace EVVADEX.OBJECT
{
    public struct SETMAC_REQ
    {
        public string MAC;
        public string DEV;
        public string SN;
        public string MODEL;
    }
}
