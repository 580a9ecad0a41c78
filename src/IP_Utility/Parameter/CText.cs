/*
 * Holds the program's user-visible strings as static fields that start empty and are filled by
 * reflection from a per-culture XML string table. Alongside them sit fixed codec, resolution and
 * bitrate labels and aliases of Code status values. ChangeLanguage picks the embedded resource for
 * a culture, saves the choice and copies each STRING_TABLE child into the field of the same name.
 * It then calls RefreshMainPage, which pushes the new texts into the shared labels, buttons, grid
 * headers and menus and finally asks Fu to retranslate each row's status cell. Fields the table
 * lacks keep whatever text they already held.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using IP_Utility.Function;
using IP_Utility.Properties;

namespace IP_Utility.Parameter
{
    internal class CText
    {
        /// <summary>
        /// Each of these stays string.Empty until ChangeLanguage finds an element with exactly the
        /// field's name under STRING_TABLE; a field must stay public and static for the reflection
        /// lookup to see and set it.
        /// </summary>
        public static string IDS_PP_SELECTDEVICE = string.Empty;
        public static string IDS_PP_NOGLOBAL = string.Empty;
        public static string IDC_BT_ADD = string.Empty;
        public static string IDC_BT_REMOVE = string.Empty;
        public static string IDS_UI_TOTAL = string.Empty;
        public static string IDS_UI_DT_TITLE = string.Empty;
        public static string IDS_UI_MT_TITLE = string.Empty;
        public static string IDS_UI_AV_TITLE = string.Empty;
        public static string IDS_UI_URL_TITLE = string.Empty;
        public static string IDC_CHK_DT_ENABLE = string.Empty;
        public static string IDC_CHK_MT_ENABLE = string.Empty;
        public static string IDC_CHK_VA_ENABLE = string.Empty;
        public static string IDC_CHK_URL_ENABLE = string.Empty;
        public static string IDC_RA_SERVER = string.Empty;
        public static string IDC_RA_MANUAL = string.Empty;
        public static string IDC_CHK_DLS = string.Empty;
        public static string IDS_UI_DT_SYNC = string.Empty;
        public static string IDS_UI_DT_ZONE = string.Empty;
        public static string IDS_UI_DT_DATE = string.Empty;
        public static string IDS_UI_DT_TIME = string.Empty;
        public static string SELECT_DATE_TIME_UPDATE_5MINS = string.Empty;
        public static string SELECT_DATE_TIME_UPDATE_1HOUR = string.Empty;
        public static string SELECT_DATE_TIME_UPDATE_6HOURS = string.Empty;
        public static string SELECT_DATE_TIME_UPDATE_12HOURS = string.Empty;
        public static string SELECT_DATE_TIME_UPDATE_1DAY = string.Empty;
        public static string SELECT_DATE_TIME_TYPE1 = string.Empty;
        public static string SELECT_DATE_TIME_TYPE2 = string.Empty;
        public static string SELECT_DATE_TIME_FIRST = string.Empty;
        public static string SELECT_DATE_TIME_SECOND = string.Empty;
        public static string SELECT_DATE_TIME_THIRD = string.Empty;
        public static string SELECT_DATE_TIME_LAST = string.Empty;
        public static string IDC_BT_APPLY = string.Empty;
        public static string IDC_RA_AUDIO_ENABLE = string.Empty;
        public static string IDC_RA_AUDIO_DISABLE = string.Empty;
        public static string IDS_AUDIO_HIGH = string.Empty;
        public static string IDS_AUDIO_LOW = string.Empty;
        public static string IDS_UI_MT_SENSITIVE = string.Empty;
        public static string IDS_UI_MT_TM = string.Empty;
        public static string IDS_UI_MT_REGION = string.Empty;
        public static string IDS_UI_MT_SIZE = string.Empty;
        public static string IDC_RA_FULL1 = string.Empty;
        public static string IDC_BT_KEEPSIZE1 = string.Empty;
        public static string IDS_UI_MT_TH = string.Empty;
        public static string IDS_UI_MT_PIR_TITLE = string.Empty;
        public static string IDS_UI_AV_STREAM = string.Empty;
        public static string IDS_UI_AV_STREAMSET = string.Empty;
        public static string IDS_UI_AV_ENCODER = string.Empty;
        public static string IDS_UI_AV_RESOLUTION = string.Empty;
        public static string IDS_UI_AV_FRATE = string.Empty;
        public static string IDS_UI_AV_BMODE = string.Empty;
        public static string IDS_UI_AV_MAXBRATE = string.Empty;
        public static string IDS_UI_AV_BRATE = string.Empty;
        public static string IDS_UI_AV_QUALITY = string.Empty;
        public static string IDS_UI_AV_GOP = string.Empty;
        public static string IDS_UI_AV_ASTATE = string.Empty;
        public static string IDS_UI_AV_ASENSITIVE = string.Empty;
        public static string IDS_UI_AV_AVOLUME = string.Empty;
        public static string IDC_RA_SINGLE = string.Empty;
        public static string IDC_RA_DUAL = string.Empty;
        public static string IDC_RA_TRIPLE = string.Empty;
        public static string IDS_VAL_MAX = string.Empty;
        public static string IDS_VAL_CONSTANT = string.Empty;
        public static string IDS_VAL_VARIABLE = string.Empty;
        public static string IDS_VAL_HALF = string.Empty;
        public static string IDS_VAL_QUARTER = string.Empty;
        public static string IDS_MAXBRATE_UNLIMITED = string.Empty;
        public static string IDS_UI_URL_CGI = string.Empty;
        public static string IDS_UI_URL_COMMAND = string.Empty;
        public static string IDS_UI_DT_STIME = string.Empty;
        public static string IDS_UI_DT_ETIME = string.Empty;
        public static string IDS_UI_ACCOUNT = string.Empty;
        public static string IDS_UI_PASSWORD = string.Empty;
        public static string IDS_UI_AR_IP = string.Empty;
        public static string IDS_UI_HTTPPORT = string.Empty;
        public static string IDC_BT_REFRESH = string.Empty;
        public static string IDC_BT_DEV_SET = string.Empty;
        public static string IDC_BT_IP_SET = string.Empty;
        public static string IDC_BT_FW_UPG = string.Empty;
        public static string IDC_BT_CONFIG_BK = string.Empty;
        public static string IDC_BT_CONFIG_RS = string.Empty;
        public static string IDC_BT_RESET = string.Empty;
        public static string IDS_TT_REBOOT = string.Empty;
        public static string IDC_BT_DEBUG = string.Empty;
        public static string IDS_UI_DT_IP = string.Empty;
        public static string IDS_HEAD_SN = string.Empty;
        public static string IDS_HEAD_MAC = string.Empty;
        public static string IDS_HEAD_FW = string.Empty;
        public static string IDS_HEAD_NAME = string.Empty;
        public static string IDS_HEAD_MODEL = string.Empty;
        public static string IDS_HEAD_MULTI_IP = string.Empty;
        public static string IDS_HEAD_STATUS = string.Empty;
        public static string IDC_RA_DYNAMIC = string.Empty;
        public static string IDC_RA_STATIC = string.Empty;
        public static string IDS_UI_IP_STARTIP = string.Empty;
        public static string IDS_UI_IP_MASK = string.Empty;
        public static string IDS_UI_IP_GATEWAY = string.Empty;
        public static string IDS_PP_WAITING = string.Empty;
        public static string IDS_UI_BK_RULE = string.Empty;
        public static string IDC_BT_UPG_BROWSE = string.Empty;
        public static string IDC_RA_CR_LATEST = string.Empty;
        public static string IDC_RA_CR_MANUAL = string.Empty;
        public static string IDC_RA_FW_LATEST = string.Empty;
        public static string IDC_RA_FW_MANUAL = string.Empty;
        public static string IDC_RA_FW_LATEST_HIT = string.Empty;
        public static string IDS_PP_WAITING_FW = string.Empty;
        public static string IDS_UI_FW_PATH = string.Empty;
        public static string IDS_UI_FW_UPGFILE = string.Empty;
        /// <summary>
        /// Many of these status names also exist in Code: Fu.ChangeStatusLanguage pairs a row's
        /// CMD_RETURN value with the Code member holding it and shows the CText field of the same
        /// name, so renaming only one side breaks the pairing.
        /// </summary>
        public static string IDS_ST_AUTH_FAIL = string.Empty;
        public static string IDS_ST_TCP_FAIL = string.Empty;
        public static string IDS_ST_PROCESS = string.Empty;
        public static string IDS_ST_UPGRADING = string.Empty;
        /// <summary>
        /// Written as the status by AutoScan and PingCompleted when their waits give up.
        /// </summary>
        public static string IDS_ST_UPLOAD_TM = string.Empty;
        public static string IDS_ST_OK_SETIP = string.Empty;
        public static string IDS_ST_FAIL_SETIP = string.Empty;
        public static string IDS_ST_FAIL = string.Empty;
        public static string IDS_ST_FINDFILE_FW = string.Empty;
        /// <summary>
        /// Written by PingCompleted when an echo times out, while IDS_ST_PROCESS is written when
        /// one succeeds.
        /// </summary>
        public static string IDS_ST_REBOOTING = string.Empty;
        public static string IDS_ST_UPLOAD_FAIL = string.Empty;
        public static string IDS_ST_OK = string.Empty;
        public static string IDS_ST_UPG_FAIL = string.Empty;
        public static string IDS_ST_MANUALADD_OK = string.Empty;
        public static string IDS_ST_MANUALADD_FAIL = string.Empty;
        public static string IDS_ST_OK_GLOBAL = string.Empty;
        public static string IDS_ST_OK_RESET = string.Empty;
        public static string IDS_ST_FAIL_RESET = string.Empty;
        public static string IDOK = string.Empty;
        public static string IDS_PP_VERSION = string.Empty;
        public static string IDS_PP_RESET = string.Empty;
        public static string IDCANCEL = string.Empty;
        public static string IDS_PP_REBOOT = string.Empty;
        public static string IDS_ST_OK_REBOOT = string.Empty;
        public static string IDS_ST_FAIL_REBOOT = string.Empty;
        public static string IDS_ST_IPCONFLICT = string.Empty;
        public static string IDS_UI_MT_HELP1 = string.Empty;
        public static string IDS_UI_MT_HELP2 = string.Empty;
        public static string IDS_UI_MT_HELP3 = string.Empty;
        public static string IDS_UI_URL_HELP1 = string.Empty;
        public static string IDS_UI_URL_HELP2 = string.Empty;
        public static string IDS_UI_BASIC = string.Empty;
        public static string IDS_UI_ADVANCE = string.Empty;
        public static string IDS_PP_CHECKDEVICE = string.Empty;
        public static string IDS_PP_PLATFORM = string.Empty;
        public static string IDS_ST_URLSET_FAIL = string.Empty;
        public static string IDS_UI_CR_PATH = string.Empty;
        public static string IDS_UI_CR_FILE = string.Empty;
        public static string NEW_NOT_SUPPORT = string.Empty;
        public static string NEW_CHANGE_SETTING_FAIL = string.Empty;
        public static string NEW_CHANGE_IP_FOLLOW_DHCP = string.Empty;
        public static string NEW_SELECT = string.Empty;
        public static string NEW_UNSELECT = string.Empty;
        public static string NEW_DOWNLOAD_CENTER_ERROR = string.Empty;
        public static string NEW_DOWNLOAD_CENTER = string.Empty;
        public static string NEW_END_RANGE = string.Empty;
        public static string NEW_XSCAN = string.Empty;
        public static string NEW_XSCAN_GO = string.Empty;
        public static string NEW_XSCAN_STOP = string.Empty;
        public static string NEW_QTY = string.Empty;
        public static string NEW_RANGE = string.Empty;
        public static string NEW_SAVE_FILE_PATH = string.Empty;
        public static string NEW_DOWNLOAD_CENTER_DOWNLOAD_FAIL = string.Empty;
        public static string NEW_DOWNLOAD_CENTER_GET_NEW_FW = string.Empty;
        public static string NEW_FW_CK_HIT_MSG = string.Empty;
        public static string NEW_IS_NOT_SAME_SUBNET = string.Empty;

        /// <summary>
        /// Fixed codec labels, the same in every language; as consts, their values are copied into
        /// each use at compile time.
        /// </summary>
        public const string H264 = "H264";
        public const string MPEG4 = "MPEG4";
        public const string MJPEG = "MJPEG";
        /// <summary>
        /// Named resolution labels; the next group holds labels in width x height form.
        /// </summary>
        public const string AV_1080P = "1080P";
        public const string AV_720P = "720P";
        public const string AV_D1 = "D1";
        public const string AV_VGA = "VGA";
        public const string AV_CIF = "CIF";
        public const string AV_QVGA = "QVGA";
        public const string AV_QCIF = "QCIF";
        public const string AV_QQVGA = "QQVGA";

        public const string AV_N2048X1536 = "2048x1536";
        public const string AV_N1440X1080 = "1440x1080";
        public const string AV_N1280X960 = "1280x960";
        public const string AV_N800X600 = "800x600";

        /// <summary>
        /// Bitrate labels; a D in the name stands for the decimal point, e.g. AV_5D5M holds 5.5M.
        /// </summary>
        public const string AV_6M = "6M";
        public const string AV_5D5M = "5.5M";
        public const string AV_5M = "5M";
        public const string AV_4D5M = "4.5M";
        public const string AV_4M = "4M";
        public const string AV_3D5M = "3.5M";
        public const string AV_3M = "3M";
        public const string AV_2D5M = "2.5M";
        public const string AV_2M = "2M";
        public const string AV_1D5M = "1.5M";
        public const string AV_1D2M = "1.2M";
        public const string AV_1M = "1M";
        public const string AV_750K = "750K";
        public const string AV_500K = "500K";
        public const string AV_384K = "384K";
        public const string AV_256K = "256K";
        public const string AV_128K = "128K";
        public const string AV_56K = "56K";
        public const string AV_28K = "28K";

        /// <summary>
        /// Default hitmessage of Wait.AutoScan, so a success there shows this literal rather than a
        /// translated text.
        /// </summary>
        public const string OK = "OK";

        /// <summary>
        /// Aliases whose values equal the Code constants of the matching name, so a status code can
        /// be compared against either; they carry no text.
        /// </summary>
        public const int IDS_ST_OK_COLR = Code.IDS_ST_OK;
        public const int IDS_ST_FAIL_COLR = Code.IDS_ST_FAIL;
        public const int IDS_ST_PROCESS_COLR = Code.IDS_ST_PROCESS;
        public const int IDS_ST_TCP_FAIL_COLR = Code.IDS_ST_TCP_FAIL;
        public const int IDS_ST_AUTH_FAIL_COLR = Code.IDS_ST_AUTH_FAIL;
        public const int IDS_ST_UPLOAD_FAIL_COLR = Code.IDS_ST_UPLOAD_FAIL;
        public const int IDS_ST_UPLOAD_TM_COLR = Code.IDS_ST_UPLOAD_TM;
        public const int IDS_ST_OK_RESET_COLR = Code.IDS_ST_OK_RESET;
        public const int IDS_ST_FAIL_RESET_COLR = Code.IDS_ST_FAIL_RESET;
        public const int NEW_NOT_SUPPORT_COLR = Code.NEW_NOT_SUPPORT;

        /// <summary>
        /// Culture names are matched exactly, so a culture outside the list such as de-DE, or a
        /// neutral one such as en, falls back to the en-US table.
        /// </summary>
        public static void ChangeLanguage(CultureInfo ci)
        {
            XDocument xml;
            switch (ci.Name)
            {
                // XDocument.Parse throws on malformed resource XML, before the choice is saved or
                // any field changes.
                case "zh-TW":
                    xml = XDocument.Parse(Resources.zh_TW);
                    break;
                case "zh-CN":
                    xml = XDocument.Parse(Resources.zh_CN);
                    break;
                case "ru-RU":
                    xml = XDocument.Parse(Resources.ru_RU);
                    break;
                case "ro-RO":
                    xml = XDocument.Parse(Resources.ro_RO);
                    break;
                case "nl-NL":
                    xml = XDocument.Parse(Resources.nl_NL);
                    break;
                case "ja-JP":
                    xml = XDocument.Parse(Resources.ja_JP);
                    break;
                case "it-IT":
                    xml = XDocument.Parse(Resources.it_IT);
                    break;
                case "hu-HU":
                    xml = XDocument.Parse(Resources.hu_HU);
                    break;
                case "fr-FR":
                    xml = XDocument.Parse(Resources.fr_FR);
                    break;
                case "es-ES":
                    xml = XDocument.Parse(Resources.es_ES);
                    break;
                case "en-US":
                    xml = XDocument.Parse(Resources.en_US);
                    break;
                case "cs-CZ":
                    xml = XDocument.Parse(Resources.cs_CZ);
                    break;
                case "pl-PL":
                    xml = XDocument.Parse(Resources.pl_PL);
                    break;
                default:
                    xml = XDocument.Parse(Resources.en_US);
                    break;
            }
            // The choice is saved before the table is checked, so it is stored even when the
            // resource holds no STRING_TABLE.
            LoadSave.SaveLanguage(ci);
            // xml.Elements yields only the root element, so a table is found only when the root
            // itself is named STRING_TABLE; otherwise the method returns with no field changed and
            // no refresh.
            var first = xml.Elements("STRING_TABLE").FirstOrDefault();
            if (first == null) return;

            // GetMembers lists public members of every kind, methods, constructors and consts
            // included; only names that also appear as elements get past the checks below.
            var mis = typeof(CText).GetMembers();
            foreach (var member in mis)
            {
                // Dots are stripped because names such as .ctor are not valid XML names and XName
                // would throw on them.
                var node = member.Name.Replace(".", "");
                // When an element name repeats, Element below takes its first occurrence.
                if (!first.Elements(node).Any()) continue;
                var string_el = first.Element(node);
                if (string_el == null) continue;
                // The member is fetched again as a field, and SetValue with a null target works
                // only for static fields, so an element must name a public static field.
                var memberInfo = typeof(CText).GetField(member.Name);
                // Value joins all text inside the element, nested elements included; an empty
                // element sets the field to an empty string.
                memberInfo.SetValue(null, string_el.Value);
            }
            RefreshMainPage();
        }

        /// <summary>
        /// Copies the current texts onto the shared controls; it reads the fields, so it must run
        /// after they are loaded.
        /// </summary>
        private static void RefreshMainPage()
        {
            // Prefix text plus the grid's row count, e.g. if IDS_UI_TOTAL holds "Total: " and the
            // grid has 3 rows, the label reads "Total: 3".
            CLabel.DeviceTotal.Text = string.Format("{0}{1}", IDS_UI_TOTAL, CDataGridView.View.Rows.Count);
            CLabel.User.Text = IDS_UI_ACCOUNT;
            CLabel.Pwd.Text = IDS_UI_PASSWORD;
            CLabel.AddRemove.Text = IDS_UI_AR_IP;
            CLabel.Port.Text = IDS_UI_HTTPPORT;
            CButon.Reset.Text = IDC_BT_REFRESH;
            CButon.OpenSetting.Text = IDC_BT_DEV_SET;
            CButon.OpenChangeIp.Text = IDC_BT_IP_SET;
            CButon.OpenUpdate.Text = IDC_BT_FW_UPG;
            CButon.OpenConfigGet.Text = IDC_BT_CONFIG_BK;
            CButon.OpenConfigSet.Text = IDC_BT_CONFIG_RS;
            CButon.OpenConfigReset.Text = IDC_BT_RESET;
            CButon.OpenSaveReboot.Text = IDS_TT_REBOOT;
            CButon.OpenXScan.Text = NEW_XSCAN;
            CButon.OpenTroubleShooting.Text = IDC_BT_DEBUG;
            // Columns are looked up by their data name, and a column missing from the grid is
            // skipped instead of failing.
            var ipaddressColumn = CDataGridView.View.Columns["DEVICE_WAN_IP"];
            if (ipaddressColumn != null) ipaddressColumn.HeaderText = IDS_UI_DT_IP;
            var pidColumn = CDataGridView.View.Columns["DEVICE_PRODUCTION_ID"];
            if (pidColumn != null) pidColumn.HeaderText = IDS_HEAD_SN;
            var macColumn = CDataGridView.View.Columns["DEVICE_MAC_ADDRESS"];
            if (macColumn != null) macColumn.HeaderText = IDS_HEAD_MAC;
            var firmwareColumn = CDataGridView.View.Columns["DEVICE_FIRMWARE_VERSION"];
            if (firmwareColumn != null) firmwareColumn.HeaderText = IDS_HEAD_FW;
            var modelColumn = CDataGridView.View.Columns["DEVICE_MODEL"];
            if (modelColumn != null) modelColumn.HeaderText = IDS_HEAD_MODEL;
            var multicastColumn = CDataGridView.View.Columns["DEVICE_MULTICAST_IP"];
            if (multicastColumn != null) multicastColumn.HeaderText = IDS_HEAD_MULTI_IP;
            var statusColumn = CDataGridView.View.Columns["DEVICE_STATUS_REPORT"];
            if (statusColumn != null) statusColumn.HeaderText = IDS_HEAD_STATUS;
            var nameColumn = CDataGridView.View.Columns["DEVICE_NAME"];
            if (nameColumn != null) nameColumn.HeaderText = IDS_HEAD_NAME;

            // The search-type items and context-menu texts are replaced only when the combo box
            // holds exactly two entries; with any other count they keep their old text.
            if (CComboBox.SearchType.Items.Count == 2)
            {
                CComboBox.SearchType.Items[0] = IDS_UI_BASIC;
                CComboBox.SearchType.Items[1] = IDS_UI_ADVANCE;
                G.MenuSelect.Text = NEW_SELECT;
                G.MenuUnselect.Text = NEW_UNSELECT;
                G.MenuRemove.Text = IDC_BT_REMOVE;
            }
            // Repaints the add and remove icons and the grid so the new texts show at once.
            CPictureBox.Add.Refresh();
            CPictureBox.Remove.Refresh();
            CDataGridView.View.Refresh();
            // Runs last so status cells are rewritten from the fields just loaded.
            Fu.ChangeStatusLanguage();
        }
    }
}
