/*
 * Value type grouping two MAC strings with the SN string.
 */
namespace EVVADEX.OBJECT
{
    public struct SETMAC_ENR_REQ
    {
        public string MAC1;
        public string MAC2;
        public string SN;
    }
}
