namespace EVVADEX.OBJECT
{
    /// <summary>
    /// GET_CTRL_MSG request: CMD sent, FILTER the text awaited in the answer.
    /// </summary>
    public struct SET_ASYNC_URL
    {
        public string CMD;
        public string FILTER;
    }
}
