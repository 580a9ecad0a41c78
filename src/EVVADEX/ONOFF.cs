/*
 * Two states; OFF is 0, so default(ONOFF) is OFF.
 */
namespace EVVADEX
{
    public enum ONOFF
    {
        OFF,
        ON
    }
}
