/*
 * Shares static references to four panels, each null until assigned.
 */
using System.Windows.Forms;

namespace IP_Utility.Parameter
{
    class CPanel
    {
        public static Panel Main = null;
        public static Panel View = null;
        public static Panel Sub = null;
        public static Panel XScan = null;
    } // END CPanel
}
