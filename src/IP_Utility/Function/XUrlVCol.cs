/*
 * Groups six fixed string constants under short names, so every user shares one spelling of each
 * text.
 */
using System.Windows.Forms;

namespace IP_Utility.Function
{
    internal static class XUrlVCol
    {
        public const string Select = "DEVICE_SELECT";
        public const string SPic = "DEVICE_SELECT_PIC";
        public const string No = "NO";
        public const string Cgi = "URL_CGI";
        public const string Cmd = "URL_CMD";
        public const string Remove = "URL_REMOVE";
    }
}
