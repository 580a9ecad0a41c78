namespace EVVADEX.OBJECT
{
    /// <summary>
    /// Register address of an LR LED, given by value ((LR_LED_REG)0x...).
    /// </summary>
    public enum LR_LED_REG
    {
    }
}
