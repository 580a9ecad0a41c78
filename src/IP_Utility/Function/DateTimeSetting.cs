/*
 * Fills the date/time and daylight-saving combo boxes with their choices and defaults, turns the
 * current selections into two comma-separated command strings, and sends those strings to every
 * ready device. Set has to run before Load, because Load reads selected indexes and items that
 * only Set adds. Both read and write the shared static controls in CComboBox, CTextBox and
 * CDateTimePicker, and Load also reads the CStatus flags. Load packs its result into a
 * DateTimeSetting, which Run sends to each device in parallel: the daylight-saving command goes
 * first, then the date command.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using IP_Utility.Parameter;
using System.IO;
using System.Threading.Tasks;
using Console = System.Console;

namespace IP_Utility.Function
{
    /// <summary>
    /// Holds daylight-saving start and end rules together with the time-source values: server
    /// address or date, sync cycle or time, and zone.
    /// </summary>
    class DateTimeSavingFormat
    {
        public bool TimeSaving { get; set; }
        public int StartType { get; set; }
        public int StartMonth { get; set; }
        public int StartWeek { get; set; }
        public string StartTime { get; set; }
        public int StartDay { get; set; }
        public int EndType { get; set; }
        public int EndMonth { get; set; }
        public int EndWeek { get; set; }
        public string EndTime { get; set; }
        public int EndDay { get; set; }
        public bool TimeServer { get; set; }
        public string ServerIpOrDate { get; set; }
        public string CycleOrTime { get; set; }
        public string TimeZone { get; set; }
    }

    /// <summary>
    /// Carries the two command strings that Load builds and Run sends.
    /// </summary>
    class DateTimeSetting
    {
        public string Savingcmd { get; set; }
        public string Datecmd { get; set; }
    }

    static class Setting1
    {
        public static void Set()
        {
            // The order of these five entries must match the switch in Load: index 0 maps to 300
            // s, 1 to 3600 s, 2 to 21600 s, 3 to 43200 s and 4 to 86400 s. The default index 1
            // therefore means hourly.
            CComboBox.SntpUpdate.Items.Add(CText.SELECT_DATE_TIME_UPDATE_5MINS);
            CComboBox.SntpUpdate.Items.Add(CText.SELECT_DATE_TIME_UPDATE_1HOUR);
            CComboBox.SntpUpdate.Items.Add(CText.SELECT_DATE_TIME_UPDATE_6HOURS);
            CComboBox.SntpUpdate.Items.Add(CText.SELECT_DATE_TIME_UPDATE_12HOURS);
            CComboBox.SntpUpdate.Items.Add(CText.SELECT_DATE_TIME_UPDATE_1DAY);
            CComboBox.SntpUpdate.SelectedIndex = 1;
            //--
            ReadOnlyCollection<TimeZoneInfo> ts = TimeZoneInfo.GetSystemTimeZones();
            foreach (TimeZoneInfo t in ts)
            {
                CComboBox.TimeZone.Items.Add(t.DisplayName);
            }
            TimeZoneInfo localZone = TimeZoneInfo.Local;
            // TimeZoneInfo.ToString returns the display name, so this normally selects the local
            // zone. If no entry matches, SelectedIndex stays -1, and the name is appended and
            // selected through the index that Items.Add returns.
            CComboBox.TimeZone.SelectedItem = localZone.ToString();
            if (CComboBox.TimeZone.SelectedIndex == -1) CComboBox.TimeZone.SelectedIndex = CComboBox.TimeZone.Items.Add(localZone.ToString());
            //--
            CComboBox.TimeSavingSType.Items.Add(CText.SELECT_DATE_TIME_TYPE1);
            CComboBox.TimeSavingSType.Items.Add(CText.SELECT_DATE_TIME_TYPE2);
            CComboBox.TimeSavingEType.Items.Add(CText.SELECT_DATE_TIME_TYPE1);
            CComboBox.TimeSavingEType.Items.Add(CText.SELECT_DATE_TIME_TYPE2);
            CComboBox.TimeSavingSType.SelectedIndex = 0;
            CComboBox.TimeSavingEType.SelectedIndex = 0;
            //--
            foreach (string mon in System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.MonthNames)
            {
                // MonthNames has a thirteenth, empty entry. Skipping it keeps index 0 as the first
                // month, so Load's +1 gives the numbers 1–12. The defaults 2 and 9 become months 3
                // and 10.
                if (mon == "") continue;
                CComboBox.TimeSavingSMon.Items.Add(mon);
                CComboBox.TimeSavingEMon.Items.Add(mon);
            }
            CComboBox.TimeSavingSMon.SelectedIndex = 2;
            CComboBox.TimeSavingEMon.SelectedIndex = 9;
            //--
            foreach (string d in System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DayNames)
            {
                // DayNames starts with Sunday. Load turns index 0 into 7, so the days go out as
                // 1–6 for Monday to Saturday and 7 for Sunday.
                CComboBox.TimeSavingSDay.Items.Add(d);
                CComboBox.TimeSavingEDay.Items.Add(d);
            }
            CComboBox.TimeSavingSDay.SelectedIndex = 0;
            CComboBox.TimeSavingEDay.SelectedIndex = 0;
            //--
            for (int i = 0; i <= 24; i++)
            {
                // Builds 25 entries, "00:00" to "23:00", with "23:59" in place of "24:00". The
                // defaults at index 2 and 3 are "02:00" and "03:00".
                string tt = string.Format("{0:00}:00", i);
                if (i == 24) tt = "23:59";
                CComboBox.TimeSavingSTime.Items.Add(tt);
                CComboBox.TimeSavingETime.Items.Add(tt);
            }
            CComboBox.TimeSavingSTime.SelectedIndex = 2;
            CComboBox.TimeSavingETime.SelectedIndex = 3;
        }

        public static DateTimeSetting Load()
        {
            string savingcmd = null;
            // A type index plus one gives 1 or 2. Type 1 sends the day-of-week field and type 2
            // leaves it out, so the four branches below cover every pair of types.
            int enableType1 = CComboBox.TimeSavingSType.SelectedIndex + 1;
            int enableType2 = CComboBox.TimeSavingEType.SelectedIndex + 1;
            int enable = 0;
            if (CStatus.TimeSaving)
            {
                enable = 1;
            }
            int mon1 = CComboBox.TimeSavingSMon.SelectedIndex + 1;
            int mon2 = CComboBox.TimeSavingEMon.SelectedIndex + 1;
            int week1 = CComboBox.TimeSavingSWeek.SelectedIndex + 1;
            int week2 = CComboBox.TimeSavingEWeek.SelectedIndex + 1;
            string hour1 = CComboBox.TimeSavingSTime.Items[CComboBox.TimeSavingSTime.SelectedIndex].ToString();
            string hour2 = CComboBox.TimeSavingETime.Items[CComboBox.TimeSavingETime.SelectedIndex].ToString();
            int dd = CComboBox.TimeSavingSDay.SelectedIndex;
            int day1 = dd.Equals(0) ? 7 : CComboBox.TimeSavingSDay.SelectedIndex;
            int ee = CComboBox.TimeSavingEDay.SelectedIndex;
            int day2 = ee.Equals(0) ? 7 : CComboBox.TimeSavingEDay.SelectedIndex;
            if (enableType1 == 1 && enableType2 == 1)
            {
                // For example, enable 1, March week 2 at 02:00 on Sunday, to October week 1 at
                // 03:00 on Sunday gives "1,1,3,2,02:00,7,1,10,1,03:00,7".
                savingcmd = $"{enable},{enableType1},{mon1},{week1},{hour1},{day1},{enableType2},{mon2},{week2},{hour2},{day2}";
            }
            if (enableType1 == 1 && enableType2 == 2)
            {
                savingcmd = $"{enable},{enableType1},{mon1},{week1},{hour1},{day1},{enableType2},{mon2},{week2},{hour2}";
            }
            if (enableType1 == 2 && enableType2 == 1)
            {
                savingcmd = $"{enable},{enableType1},{mon1},{week1},{hour1},{enableType2},{mon2},{week2},{hour2},{day2}";
            }
            if (enableType1 == 2 && enableType2 == 2)
            {
                savingcmd = $"{enable},{enableType1},{mon1},{week1},{hour1},{enableType2},{mon2},{week2},{hour2}";
            }

            Console.WriteLine(savingcmd);
            //--
            string tz = "+00";
            string disp = CComboBox.TimeZone.Items[CComboBox.TimeZone.SelectedIndex].ToString();
            var idx1 = disp.IndexOf("+", StringComparison.Ordinal);
            if (idx1 != -1) tz = disp.Substring(idx1, Math.Min(6, disp.Length - idx1)).Replace(":00", "");
            var idx2 = disp.IndexOf("-", StringComparison.Ordinal);
            // A minus sign wins only when it comes before any plus sign, so a hyphen later in the
            // display name cannot replace a plus offset.
            if (idx2 != -1 && (idx1 == -1 || idx2 < idx1)) tz = disp.Substring(idx2, Math.Min(6, disp.Length - idx2)).Replace(":00", "");
            //--
            string datecmd;
            if (CStatus.TimeServer)
            {
                // The server address is the four octet text boxes joined with dots.
                string sip = $"{CTextBox.DIp1.Text}.{CTextBox.DIp2.Text}.{CTextBox.DIp3.Text}.{CTextBox.DIp4.Text}";
                int syncSec;
                switch (CComboBox.SntpUpdate.SelectedIndex)
                {
                    default: syncSec = 300; break;
                    case 1: syncSec = 3600; break;
                    case 2: syncSec = 21600; break;
                    case 3: syncSec = 43200; break;
                    case 4: syncSec = 86400; break;
                }
                //--
                datecmd = $"2,{sip},{syncSec},{tz}";
            }
            else
            {
                // Formats as two-digit month, two-digit day, four literal zeros, then the
                // four-digit year. Manual mode starts with 1 and adds the picker's time as
                // HH:mm:ss.
                string day = CDateTimePicker.Date.Value.ToString("MMdd0000yyyy");
                string hour = CDateTimePicker.Time.Value.ToString("HH:mm:ss");
                datecmd = $"1,{day},{hour},{tz}";
            }
            Console.WriteLine(datecmd);
            //--
            Console.WriteLine("Date Read Setting Done");

            return new DateTimeSetting
            {
                Savingcmd = savingcmd,
                Datecmd = datecmd
            };
        }

        public static void Run(DateTimeSetting o)
        {
            if (o == null) return;
            Console.WriteLine("Run DateTime");

            // Only devices whose CMD_RETURN equals 3 receive the commands. Default.ParallelMax
            // limits how many run at once.
            Parallel.ForEach(Data.Select("DEVICE_WAN_IP", true), Default.ParallelMax, sip =>
            {
                if (!Data.QGet(sip, "CMD_RETURN", true).Equals(3)) return;
                Console.WriteLine("Run DateTime Cmd {0}", sip);
                //--
                var ip = System.Net.IPAddress.Parse(sip);
                int port = (int)Data.QGet(sip, "DEVICE_PORT", true);
                string platform = (string)Data.QGet(sip, "DEVICE_PLATFORM", false);
                //--
                if (G.NoAdvInfo.Contains(platform))
                {
                    // Platforms listed in G.NoAdvInfo are marked not supported and get neither
                    // command.
                    Data.QUpdate(sip, "DEVICE_STATUS_REPORT", CText.NEW_NOT_SUPPORT, Code.NEW_NOT_SUPPORT);
                    return;
                }
                using (StreamReader sr = CUrl.DAYLIGHT_SAVING_CONFIG(ip, port, o.Savingcmd))
                {
                    // When the daylight-saving reply counts as an error, the date command is
                    // skipped for this device. The date reply is checked, but nothing follows it.
                    if (CUrl.CheckError(ip, sr)) return;
                }
                using (StreamReader sr = CUrl.DATE_CONFIG(ip, port, o.Datecmd))
                {
                    CUrl.CheckError(ip, sr);
                }
            });
        }
    }
}
