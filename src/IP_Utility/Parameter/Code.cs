namespace IP_Utility.Parameter
{
    // Status codes of the CMD_RETURN cell, one meaning each, named after the CText status text they show:
    // Fu.ChangeStatusLanguage re-translates a row's status by this name. Colours: Data.GetColor.
    // Codes without a text of their own: 0 nothing to show (black, CReport.Null), 1 advanced info read (AdvInfo),
    // 3 to be set (Setting), 8 IP change sent (CReport.Back, UdpSend.Send), 10 UDP send failed,
    // 11 waiting for a re-scan (Wait.AutoScan), 12 seen again (Data.RowUpdateMain), 22 file sent, rebooting.
    internal static class Code
    {
        public const int IDS_ST_FAIL = 2;
        public const int IDS_ST_UPGRADING = 4;
        public const int IDS_ST_TCP_FAIL = 5;
        public const int IDS_ST_AUTH_FAIL = 6;
        public const int IDS_ST_OK_SETIP = 7;
        public const int IDS_ST_FAIL_SETIP = 9;
        public const int IDS_ST_UPLOAD_TM = 13;
        public const int IDS_ST_OK_RESET = 14;
        public const int IDS_ST_PROCESS = 15;
        public const int IDS_ST_REBOOTING = 16;
        public const int IDS_ST_OK_REBOOT = 17;
        public const int IDS_ST_OK_GLOBAL = 18;
        public const int IDS_ST_FAIL_RESET = 19;
        public const int IDS_ST_OK = 20;
        public const int IDS_ST_FAIL_REBOOT = 21;
        public const int IDS_ST_UPLOAD_FAIL = 23;
        public const int IDS_ST_FINDFILE_FW = 25;
        public const int NEW_NOT_SUPPORT = 26;
        public const int IDS_ST_UPG_FAIL = 30;
        public const int IDS_ST_MANUALADD_OK = 31;
        public const int IDS_ST_MANUALADD_FAIL = 32;
        public const int IDS_PP_VERSION = 36;
        public const int IDS_ST_IPCONFLICT = 37;
        public const int NEW_DOWNLOAD_CENTER_ERROR = 39;
        public const int NEW_DOWNLOAD_CENTER_GET_NEW_FW = 40;
        public const int NEW_DOWNLOAD_CENTER_DOWNLOAD_FAIL = 41;
        public const int IDS_ST_URLSET_FAIL = 44;
    }
}
