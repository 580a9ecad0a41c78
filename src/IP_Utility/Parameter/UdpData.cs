/*
 * Parallel static arrays: Socket, ClientEp and Buffer are sized from Port, so index i in each
 * belongs to the port at index i.
 */
using System.Net;
using System.Net.Sockets;
namespace IP_Utility.Parameter
{
    class UdpData
    {
        public static readonly int[] Port ={ 6005, 6055, 2900 };
        public static readonly Socket[] Socket = new Socket[Port.Length];
        public static readonly EndPoint[] ClientEp = new EndPoint[Port.Length];
        public static readonly byte[][] Buffer = new byte[Port.Length][];
        public const string Cmd = "80503736";
        public const string Head = "ZalvaRel";
    }
}
