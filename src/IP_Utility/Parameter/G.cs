/*
 * Holds application-wide state reached through static fields. It covers the selected search type,
 * an optional local address that SendIpChg hands to Send, flags for progress and error display,
 * and the loaded settings XML. It also holds MAC and IP lists, tables of platform codes and shared
 * menu items.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Linq;

namespace IP_Utility.Parameter
{
    class G
    {
        public const string SettingName = "IP_Utility_Setting.xml";
        public static int SearchType = 0; // 0.ZalvaRel 1.LORVALIA 2 Wisp
        /// <summary>
        /// Null means Send broadcasts from every local IPv4 address; a set value limits it to the
        /// equal address.
        /// </summary>
        public static IPAddress LockIp = null;
        public static bool StopStop = false; // 結束Progress展示 
        public static bool NoShowMDeviceError = false; // 不顯示xml parser 錯誤訊息
        public static XElement SettingXml = null;
        /// <summary>
        /// Created once when G is first used and never replaced, since the field is readonly.
        /// </summary>
        public readonly static WebBrowser Web = new WebBrowser();
        /// <summary>
        /// Readonly fixes these list instances, not their contents; items can still be added and
        /// removed.
        /// </summary>
        public readonly static ICollection<string> Lmac = new List<string>();
        public readonly static ICollection<string> Lip = new List<string>();
        public readonly static ICollection<string> Mip = new List<string>();
        /// <summary>
        /// These tables hold two-character codes, and some codes, such as "30", appear in several
        /// tables, so one platform can match more than one list.
        /// </summary>
        public static string[] NoAdvInfo = { "30", "31", "32", "33", "34", "35", "36", "00" };
        public static string[] NoBlackBox = { "02", "0F", "08", "09", "0A", "0B", "0C", "0D", "30", "31", "32", "33", "34", "35", "36" };
        public static string[] WISPPlatform = { "04", "05", "06", "07", "0E" };
        public static string[] CANNTISPPlatform = { "01", "02", "03", "08", "09", "0A", "0B", "0C", "0D", "0F", "10", "30", "31", "32", "33", "34", "35", "36" };
        public static string CanIspUpgItem = string.Empty;
        public static ToolStripMenuItem MenuSelect;
        public static ToolStripMenuItem MenuUnselect;
        public static ToolStripMenuItem MenuRemove;
        public static bool OnLoadManualDevice = false;
        public static bool OnXScan = false;
        public static bool OnChangeIp = false;
    } // END G
}
