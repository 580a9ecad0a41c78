/*
 * Holds text-box references as public static fields, all null until assigned. They come in groups
 * of four numbered 1 to 4 (Ip, SIp, EIp and DIp), plus the single boxes Port, SPort, User, Pwd and
 * XUrlCmd.
 */
using System.Windows.Forms;

namespace IP_Utility.Parameter
{
    class CTextBox
    {
        public static TextBox Ip1;
        public static TextBox Ip2;
        public static TextBox Ip3;
        public static TextBox Ip4;
        public static TextBox Port;
        public static TextBox SIp1;
        public static TextBox SIp2;
        public static TextBox SIp3;
        public static TextBox SIp4;
        public static TextBox EIp1;
        public static TextBox EIp2;
        public static TextBox EIp3;
        public static TextBox EIp4;
        public static TextBox SPort;
        public static TextBox User;
        public static TextBox Pwd;
        public static TextBox DIp1;
        public static TextBox DIp2;
        public static TextBox DIp3;
        public static TextBox DIp4;
        public static TextBox XUrlCmd;
    }
}
