/*
 * Shares static label references, null until set, along with DeviceTotalText, which starts as the
 * CText.IDS_UI_TOTAL string.
 */
using System.Windows.Forms;

namespace IP_Utility.Parameter
{
    class CLabel
    {
        public static Label DeviceTotal = null;
        public static string DeviceTotalText = CText.IDS_UI_TOTAL;
        public static Label User = null;
        public static Label Pwd = null;
        public static Label AddRemove = null;
        public static Label Port = null;
        public static Label MBox = null;
    } // END CLabel
}
