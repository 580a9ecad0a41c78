/*
 * Port numbers of one device as plain ints; every field is 0 until assigned.
 */
namespace EVVADEX
{
    public class PORT_INFO
    {
        public int PORT_HTTP;
        public int PORT_SEARCH_1;
        public int PORT_SEARCH_2;
        public int PORT_REGISTER;
        public int PORT_CONTROL;
        public int PORT_VIDEO;
        public int PORT_MULTICAST;
        public int V2_PORT_RTSP;
        public int PORT_HTTPS;
    }
}
