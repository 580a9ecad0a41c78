/*
 * Outcome of one request plus its text; a new instance's STATUS is OK (0).
 */
namespace EVVADEX
{
    public class URL_RESULT
    {
        public URL_STATUS STATUS;
        public string RESULT;
    }
}
