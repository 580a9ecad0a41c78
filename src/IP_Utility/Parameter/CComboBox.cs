/*
 * Keeps static, initially null references to combo boxes shared across forms, covering interface
 * and search type, time sync and zone, daylight-saving start and end, the URL/CGI choice and
 * language.
 */
using System;
using System.Windows.Forms;

namespace IP_Utility.Parameter
{
    class CComboBox
    {
        public static ComboBox IpInterface = null;
        public static ComboBox SearchType = null;
        public static ComboBox SntpUpdate = null;
        public static ComboBox TimeZone = null;
        /// <summary>
        /// The TimeSavingS fields and the TimeSavingE fields form matching sets of type, month,
        /// week, day and time pickers.
        /// </summary>
        public static ComboBox TimeSavingSType = null;
        public static ComboBox TimeSavingSMon = null;
        public static ComboBox TimeSavingSWeek = null;
        public static ComboBox TimeSavingSDay = null;
        public static ComboBox TimeSavingSTime = null;
        public static ComboBox TimeSavingEType = null;
        public static ComboBox TimeSavingEMon = null;
        public static ComboBox TimeSavingEWeek = null;
        public static ComboBox TimeSavingEDay = null;
        public static ComboBox TimeSavingETime = null;
        public static ComboBox XUrlCgi = null;
        public static ComboBox Language = null;
    } // END CComboBox
}
