/*
 * One member whose StringValue text, "UNLIMITED", is read through FUNC_DATA.GET_STRING.
 */
namespace EVVADEX
{
    public enum VIDEO_MAX_BITRATE
    {
        [StringValue("UNLIMITED")] UNLIMITED
    }
}
