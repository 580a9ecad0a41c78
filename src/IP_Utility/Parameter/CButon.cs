/*
 * Holds static references to the application's buttons so other classes can reach them; each one
 * is null until code elsewhere assigns it.
 */
using System.Windows.Forms;

namespace IP_Utility.Parameter
{
    class CButon
    {
        public static Button Reset = null;
        public static Button OpenChangeIp = null;
        public static Button OpenConfigGet = null;
        public static Button OpenConfigSet = null;
        public static Button OpenConfigReset = null;
        public static Button OpenUpdate = null;
        public static Button OpenSetting = null;
        public static Button OpenXScan = null;
        public static Button OpenTroubleShooting = null;
        public static Button OpenSaveReboot = null;

    } // END CButon
}
