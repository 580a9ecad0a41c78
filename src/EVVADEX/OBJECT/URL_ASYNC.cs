using System.IO;
using System.Net;
using System.Text;

namespace EVVADEX.OBJECT
{
    /// <summary>
    /// State of one async request (FUNC_URL.SEND_URL_ASYNC): the answer is read piece by piece
    /// until a piece holds FILTER, then handed to G.URL.
    /// </summary>
    public class URL_ASYNC
    {
        public readonly int BufferSize = 1024;
        public readonly byte[] BufferRead;
        public readonly Decoder StreamDecode = Encoding.UTF8.GetDecoder();
        public readonly StringBuilder RequestData = new StringBuilder();
        public readonly G H;
        public readonly CONNECT XConnect;
        public readonly HttpWebRequest HttpWebRequest;
        public readonly URL_RESULT URL;
        public readonly string FILTER;
        public Stream STREAM;

        public URL_ASYNC(G h, CONNECT xConnect, HttpWebRequest request, URL_RESULT url, string filter)
        {
            H = h;
            XConnect = xConnect;
            HttpWebRequest = request;
            URL = url;
            FILTER = filter ?? string.Empty;
            BufferRead = new byte[BufferSize];
        }
    }
}
