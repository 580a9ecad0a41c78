/*
 * Frame-rate choices numbered in declared order from 0, MAX first.
 */
namespace EVVADEX
{
    public enum VIDEO_FPS_UI_ITEM
    {
        MAX,
        HALF,
        Quarter,
        FPS2,
        FPS1
    }
}
