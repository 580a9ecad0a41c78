namespace EVVADEX
{
    /// <summary>
    /// Digital inputs / outputs as 16-character bit strings (lowest bit last).
    /// </summary>
    public class DIO_STATUS
    {
        public string DI;
        public string DO;
    }
}
