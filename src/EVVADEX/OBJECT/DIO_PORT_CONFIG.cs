namespace EVVADEX.OBJECT
{
    /// <summary>
    /// DIO_PORT_CONFIG=DIO,VALUE (e.g. DO,1).
    /// </summary>
    public struct DIO_PORT_CONFIG
    {
        public string DIO;
        public int VALUE;
    }
}
