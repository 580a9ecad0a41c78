namespace EVVADEX
{
    /// <summary>
    /// A recorder's UDP search answer (xml text) and the handle that sent the search.
    /// </summary>
    public class ENR
    {
        public G SDK;
        public string XML;
    }
}
