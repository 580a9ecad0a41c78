/*
 * Holds static references to the main form and each dialog, null until assigned, so other code can
 * reach them without passing them around.
 */
using System.Windows.Forms;

namespace IP_Utility.Parameter
{
    class CForm
    {
        public static Form Main = null;
        public static Form ChangeIp = null;
        public static Form ConfigGet = null;
        public static Form ConfigSet = null;
        public static Form ConfigReset = null;
        public static Form Update = null;
        public static Form Setting = null;
        public static Form SimpleWait = null;
        public static Form XScan = null;
        public static Form DeBug = null;
        public static Form SaveReboot = null;
    } // END CForm
}
