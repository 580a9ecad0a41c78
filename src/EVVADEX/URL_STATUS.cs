namespace EVVADEX
{
    /// <summary>
    /// Outcome of one HTTP request; OK (0) also stands for an async request sent and not yet answered.
    /// </summary>
    public enum URL_STATUS
    {
        OK,
        NG,
        URL_ERROR,
        URL_TIMEOUT,
        CONNECT_FAIL,
        BAD_ACCOUNT,
        ERROR_IP_FORMAT
    }
}
