namespace EVVADEX.OBJECT
{
    /// <summary>
    /// Serial command of a multi-channel (V platform) device: port channel and "=value" text.
    /// </summary>
    public struct SET_VALUE_VPLATFORM
    {
        public int CH;
        public string VALUE;
    }
}
