/*
 * Outcome codes; OK is 0, so an unassigned STATUS reads OK.
 */
namespace EVVADEX
{
    public enum STATUS
    {
        OK,
        ERROR_IP,
        URL_TIMEOUT,
        CONNECT_FAIL,
        ACCOUNT_FAIL,
        BOOT_OFF,
        BOOT_ON,
        GET_VIDEO_FPS_CAP_NG
    }
}
