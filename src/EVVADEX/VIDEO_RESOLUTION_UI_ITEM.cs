/*
 * Resolution choices; sizes get an N prefix since identifiers can't start with digits.
 */
namespace EVVADEX
{
    public enum VIDEO_RESOLUTION_UI_ITEM
    {
        MAX,
        P1080,
        P720,
        D1,
        VGA,
        CIF,
        QVGA,
        QCIF,
        QQVGA,
        N2048x1536,
        N1440x1080,
        N1280x960,
        N800x600
    }
}
