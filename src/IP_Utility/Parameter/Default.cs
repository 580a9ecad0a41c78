/*
 * Holds default values and limits as public static fields and constants.
 */
using System.Threading.Tasks;
using EVVADEX;

namespace IP_Utility.Parameter
{
    class Default
    {
        /// <summary>
        /// These are mutable statics rather than constants, so an assignment anywhere changes the
        /// value for every later reader.
        /// </summary>
        public static string WanIp = "192.168.0.100";
        public static string Mask = "255.255.255.0";
        public static string Getway = "192.168.0.254";
        public static int WanType = 1;
        public static string CUser = "admin";
        public static string CPwd = "123456";
        /// <summary>
        /// One shared options object limits any parallel loop that is given it to 20 iterations
        /// running at once.
        /// </summary>
        public static ParallelOptions ParallelMax = new ParallelOptions { MaxDegreeOfParallelism = 20 };
        public static EVVADEX.G H = new EVVADEX.G();
        public const int AutoScanTimes = 20;
        public const int AutoScanSec = 5;
        public const int WaitBootSec = 60;
        public const int WaitBootSecEnr = 120;
        public const int WaitBootSecA1AS = 120;
        public const int PingTimes = 60;
    }
}
