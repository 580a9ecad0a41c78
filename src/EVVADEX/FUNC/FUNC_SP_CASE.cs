using System;

namespace EVVADEX.FUNC
{
    public static class FUNC_SP_CASE
    {
        public static bool CHECK_NET_VER()
        {
            // True on CLR 4 or later.
            return Environment.Version.Major >= 4;
        }

        /// <summary>
        /// True when the device's ISP firmware (SYSTEM_LOG) is not of the platform the firmware
        /// file is made for: after this firmware the ISP image has to be upgraded as well.
        /// </summary>
        public static bool IsNeedUpgIspAfterUpgFw(string file, CONNECT c)
        {
            var platform = file.FW2PLATFORM();
            // An unknown platform or a failed SYSTEM_LOG request means no ISP upgrade is asked
            // for.
            if (platform == PLATFORM.UNKNOW) return false;
            var r = c.SEND_URL(URL_CMD.SYSTEM_LOG);
            if (r.IsUrkNg()) return false;
            var isp = r.SYSTEM_LOG().ISP_FIRMWARE;
            c.H.CONSOLE(string.Format("{0} ISP = {1} FW = {2}", c.Ip, isp, file));
            return isp != null && isp.PLATFORM_BY_ISP() != platform;
        }
    }
}
