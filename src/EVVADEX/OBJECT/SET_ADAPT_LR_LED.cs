namespace EVVADEX.OBJECT
{
    /// <summary>
    /// reg_Set of the LR LED: register and state, both sent as hexadecimal (0x...).
    /// </summary>
    public struct SET_ADAPT_LR_LED
    {
        public LR_LED_REG TYPE;
        public ONOFF ONOFF;
    }
}
