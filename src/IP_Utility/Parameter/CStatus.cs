/*
 * Holds program-wide boolean flags as public static fields. Most of them share a name with a
 * picture box in CPictureBox, plus HeaderCheck, which has one header flag per grid. Every CStatus
 * field starts false, since none is initialized and bool defaults to false. Each setting page
 * carries a plain flag, a MouseIn flag and a Do flag, so three flags track each page.
 */
namespace IP_Utility.Parameter
{
    class CStatus
    {
        public static bool Add;
        public static bool Remove;

        public static bool MScanAdd;
        public static bool MScanGo;
        public static bool MScanStop;
        //Setting
        public static bool SettingPage1;
        public static bool SettingPage2;
        public static bool SettingPage3;
        public static bool SettingPage4;
        public static bool SettingPage1MouseIn;
        public static bool SettingPage2MouseIn;
        public static bool SettingPage3MouseIn;
        public static bool SettingPage4MouseIn;
        public static bool SettingPage1Do;
        public static bool SettingPage2Do;
        public static bool SettingPage3Do;
        public static bool SettingPage4Do;
        public static bool TimeSaving;
        public static bool SettingConfirm;
        //IP Config
        public static bool ChangeIpConfirm;
        public static bool ConfigGetConfirm;
        public static bool ConfigSetConfirm;
        public static bool ConfigResetConfirm;
        public static bool ConfigResetCancel;
        //Update
        public static bool UpdateConfirm;
        public static bool TimeServer;
        public static bool Montion1;
        public static bool Montion2;
        public static bool Montion3;
        //XUrl
        public static bool XUrlAdd;

        public static bool DeBugConfirm;

        public static bool ConfigGetSelect;
        public static bool ConfigSetSelect;
        public static bool UpdateSelect;
        public static bool DeBugSelect;

        public static bool SaveRebootConfirm;
        public static bool SaveRebootCancel;

        public static bool MBox;
    }
    /// <summary>
    /// Its three flags pair by name with the View, XScan and XUrl fields of CDataGridView and
    /// CPictureBox. XScan and XUrl start true and View starts false, in line with the initial Check
    /// and UnCheck images.
    /// </summary>
    class HeaderCheck
    {
        public static bool View;
        public static bool XScan = true;
        public static bool XUrl = true;
    }
}
