using System;
using System.Collections.Concurrent;
using EVVADEX.FUNC;

namespace EVVADEX
{
    /// <summary>
    /// Handle shared by every CONNECT: timeouts, console, answers of async requests, UDP keys.
    /// </summary>
    public class G
    {
        public int URL_TIMEOUT_MTIME = 15000;
        public readonly ConcurrentDictionary<string, object> COM_STATUS = new ConcurrentDictionary<string, object>();
        public FUNC_URL.URL_CALLBACK URL;
        public IntPtr URL_CALLBACK_USER_PARAM = IntPtr.Zero;
        public readonly string SCAN_REQ = "80503736";
        public readonly string SCAN_HEAD = "ZalvaRel";
        public readonly int IP_CHG_CMD = 1;

        public void CONSOLE(string message)
        {
            Console.WriteLine(message);
        }
    }
}
