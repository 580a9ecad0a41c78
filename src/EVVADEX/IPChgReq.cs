namespace EVVADEX
{
    /// <summary>
    /// One UDP IP change, turned into a DevIPChgReqPkt by FUNC_DATA.IP_CHG_PATTERN.
    /// </summary>
    public struct IPChgReq
    {
        public string MAC;
        public string User;
        public string Pwd;
        public int WanType;
        public string WanIP;
        public string WanMask;
        public string WanGW;
        public string LanIP;
        public string LanMask;
    }
}
