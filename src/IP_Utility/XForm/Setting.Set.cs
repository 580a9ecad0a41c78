/*
 * Fills the settings form across its four pages: time and daylight saving, motion, video and
 * audio, and URL commands. Set copies references to many designer controls and this form into
 * static holders (CTextBox, CComboBox, CPictureBox, CDateTimePicker, CDataGridView, CForm) so
 * other code can reach them. It also sets page colours, raises the CStatus.SettingPage1 flag and
 * finally calls Setting1.Set. SetText writes the localized CText strings into labels and fills
 * combo boxes with fixed item lists and default selections. It then overwrites those defaults with
 * whatever LoadSave returns, skipping a group when the loaded object is null. SetText reads
 * CDataGridView.XUrl, which Set assigns, so Set is expected to run first.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IP_Utility.Function;
using IP_Utility.Parameter;
using IP_Utility.Properties;

namespace IP_Utility.XForm
{
    public partial class Setting
    {
        #region SetImg

        /// <summary>
        /// Each assignment below publishes a form control through a static member, so later code
        /// that reads those members sees this form's instances rather than null.
        /// </summary>
        void Set()
        {
            SetDoubleBuffered(tabControl1);
            SetDoubleBuffered(tableLayoutPanel_page1_t1);
            SetDoubleBuffered(tableLayoutPanel_timesaving);

            // The four page titles, their underline labels and the page 2 bottom label all take
            // the same CColor.GyBule colour: text colour for titles, background colour for the
            // lines.
            label_page1_title.ForeColor = CColor.GyBule;
            label_page2_title.ForeColor = CColor.GyBule;
            label_page3_title.ForeColor = CColor.GyBule;
            label_page4_title.ForeColor = CColor.GyBule;

            label_page1_line.BackColor = CColor.GyBule;
            label_page2_line.BackColor = CColor.GyBule;
            label_page3_line.BackColor = CColor.GyBule;
            label_page4_line.BackColor = CColor.GyBule;

            label_page2_btm.ForeColor = CColor.GyBule;

            // The four textboxes each hold one dotted part of the time-server address, filled
            // separately in SetText.
            CTextBox.DIp1 = textBox_ip1;
            CTextBox.DIp2 = textBox_ip2;
            CTextBox.DIp3 = textBox_ip3;
            CTextBox.DIp4 = textBox_ip4;

            CPictureBox.SettingPage1TimeSaving = pictureBox_page1_timesaving;
            CComboBox.SntpUpdate = comboBox_cycle;
            CDateTimePicker.Date = dateTimePicker1;
            CDateTimePicker.Time = dateTimePicker2;

            // The start (S) and end (E) daylight-saving combos are published in matching groups of
            // type, month, week, day and time.
            CComboBox.TimeZone = comboBox_zone;
            CComboBox.TimeSavingSType = comboBox_saving_s_type;
            CComboBox.TimeSavingSMon = comboBox_saving_s_mon;
            CComboBox.TimeSavingSWeek = comboBox_saving_s_week;
            CComboBox.TimeSavingSDay = comboBox_saving_s_day;
            CComboBox.TimeSavingSTime = comboBox_saving_s_time;

            CComboBox.TimeSavingEType = comboBox_saving_e_type;
            CComboBox.TimeSavingEMon = comboBox_saving_e_mon;
            CComboBox.TimeSavingEWeek = comboBox_saving_e_week;
            CComboBox.TimeSavingEDay = comboBox_saving_e_day;
            CComboBox.TimeSavingETime = comboBox_saving_e_time;

            CPictureBox.SettingPage1 = pictureBox1;
            CPictureBox.SettingPage2 = pictureBox2;
            CPictureBox.SettingPage3 = pictureBox3;
            CPictureBox.SettingPage4 = pictureBox4;
            CPictureBox.SettingConfirm = SettingConfirm;
            // The form registers itself in CForm.Setting and sets the page-1 status flag to true.
            CForm.Setting = this;
            CStatus.SettingPage1 = true;

            CDataGridView.XUrl = dataGridView_url;
            CComboBox.XUrlCgi = comboBox_page4_cgi;
            CTextBox.XUrlCmd = textBox_page4_url;

            // Setting1.Set runs last, after every static holder above has been assigned, so
            // anything it reads through them is already populated.
            Setting1.Set();
        }

        #endregion

        #region SetText

        /// <summary>
        /// Runs page by page: set the labels, fill the combo lists with defaults, then apply the
        /// saved values. Lists must be filled before saved indexes are applied, because
        /// ComboBox.SelectedIndex throws ArgumentOutOfRangeException for an index past the last
        /// item.
        /// </summary>
        private void SetText()
        {
            label_page1_title.Text = CText.IDS_UI_DT_TITLE;
            label_page1_checkmsg.Text = CText.IDC_CHK_DT_ENABLE;
            radioButtonTimeAuto.Text = CText.IDC_RA_SERVER;
            radioButtonTimeManual.Text = CText.IDC_RA_MANUAL;
            label_page1_timesaving.Text = CText.IDC_CHK_DLS;
            label_timea.Text = CText.IDS_UI_DT_IP;
            label_timeb.Text = CText.IDS_UI_DT_SYNC;
            label_page1_timezone.Text = CText.IDS_UI_DT_ZONE;
            label_page1_saving1.Text = CText.IDS_UI_DT_STIME;
            label_page1_saving2.Text = CText.IDS_UI_DT_ETIME;
            // When LoadSetting1 returns null, only the labels are set and every page 1 control
            // keeps its designer state.
            var saving = LoadSave.LoadSetting1();
            if (saving != null)
            {
                // The daylight-saving combos are not filled in this method, so these saved indexes
                // must fit the items they already hold. The two time fields are set through Text
                // instead of an index.
                comboBox_saving_s_type.SelectedIndex = saving.StartType;
                comboBox_saving_s_mon.SelectedIndex = saving.StartMonth;
                comboBox_saving_s_week.SelectedIndex = saving.StartWeek;
                comboBox_saving_s_time.Text = saving.StartTime;
                comboBox_saving_s_day.SelectedIndex = saving.StartDay;

                comboBox_saving_e_type.SelectedIndex = saving.EndType;
                comboBox_saving_e_mon.SelectedIndex = saving.EndMonth;
                comboBox_saving_e_week.SelectedIndex = saving.EndWeek;
                comboBox_saving_e_time.Text = saving.EndTime;
                comboBox_saving_e_day.SelectedIndex = saving.EndDay;

                // A single TimeSaving flag drives both the check image and whether the start/end
                // panel is shown.
                pictureBox_page1_timesaving.Image = (saving.TimeSaving ? Resources.Check : Resources.UnCheck);
                tableLayoutPanel_timesaving.Visible = saving.TimeSaving;

                // In server mode ServerIpOrDate holds the dotted address and CycleOrTime holds a
                // sync-interval string. In manual mode the same two fields hold a date and a time.
                if (saving.TimeServer)
                {
                    // Each length check fills at most one box, so a value like "a.b.c" fills three
                    // boxes and leaves the fourth unchanged. Parts beyond the fourth are ignored.
                    var array = saving.ServerIpOrDate.Split('.');
                    if (array.Length > 0)
                    {
                        textBox_ip1.Text = array[0];
                    }
                    if (array.Length > 1)
                    {
                        textBox_ip2.Text = array[1];
                    }
                    if (array.Length > 2)
                    {
                        textBox_ip3.Text = array[2];
                    }
                    if (array.Length > 3)
                    {
                        textBox_ip4.Text = array[3];
                    }
                    // Array.IndexOf gives the position of CycleOrTime in the fixed list, for
                    // example "3600" gives 1. An unlisted value gives -1, which Math.Max turns
                    // into 0, so the first entry is selected.
                    comboBox_cycle.SelectedIndex = Math.Max(0, Array.IndexOf(new[] { "300", "3600", "21600", "43200", "86400" }, saving.CycleOrTime));

                    // Server mode shows the server panel and cycle combo and hides both manual
                    // panels. The two shared labels are switched to the address and sync captions.
                    panel_timeserver.Visible = true;
                    comboBox_cycle.Visible = true;
                    panel_timemanual.Visible = false;
                    panel_timemanualb.Visible = false;
                    label_timea.Text = CText.IDS_UI_DT_IP;
                    label_timeb.Text = CText.IDS_UI_DT_SYNC;

                    // CStatus.TimeServer mirrors the chosen mode for code outside this form.
                    CStatus.TimeServer = true;
                }
                else
                {
                    // The date is read from fixed positions as MMDDYYYY: month from characters
                    // 0-1, day from 2-3, year from 4-7. A failed int.TryParse leaves the value 0,
                    // which DateTime then rejects for month, day or year.
                    int month, day, year, hour, minute, second;

                    int.TryParse(saving.ServerIpOrDate.Substring(0, 2), out month);
                    int.TryParse(saving.ServerIpOrDate.Substring(2, 2), out day);
                    int.TryParse(saving.ServerIpOrDate.Substring(4, 4), out year);
                    dateTimePicker1.Value = new DateTime(year, month, day);

                    // The time is read as two-digit hour, minute and second at positions 0, 3 and
                    // 6, skipping one separator character after each. It is combined with the date
                    // parsed above for the second picker.
                    int.TryParse(saving.CycleOrTime.Substring(0, 2), out hour);
                    int.TryParse(saving.CycleOrTime.Substring(3, 2), out minute);
                    int.TryParse(saving.CycleOrTime.Substring(6, 2), out second);
                    dateTimePicker2.Value = new DateTime(year, month, day, hour, minute, second);

                    panel_timeserver.Visible = false;
                    comboBox_cycle.Visible = false;
                    panel_timemanual.Visible = true;
                    panel_timemanualb.Visible = true;
                    // Both manual panels are moved to the same point, (21, 10), inside their
                    // containers.
                    panel_timemanual.Location = new System.Drawing.Point(21, 10);
                    panel_timemanualb.Location = new System.Drawing.Point(21, 10);
                    label_timea.Text = CText.IDS_UI_DT_DATE;
                    label_timeb.Text = CText.IDS_UI_DT_TIME;

                    CStatus.TimeServer = false;
                }

                // The radio buttons are set after the panels, directly from the saved flag, so
                // exactly one of the two is checked.
                radioButtonTimeAuto.Checked = saving.TimeServer;
                radioButtonTimeManual.Checked = !saving.TimeServer;

                // If the local zone's display string contains the saved zone text (ordinal,
                // case-sensitive), that local string itself is offered as the selection. The
                // selection only takes effect if an equal item exists in the list.
                string localZone = TimeZoneInfo.Local.ToString();
                if (localZone.IndexOf(saving.TimeZone, StringComparison.Ordinal) != -1)
                {
                    comboBox_zone.SelectedItem = localZone;
                }
                else
                {
                    // Otherwise every item containing the saved text is assigned in turn, so the
                    // last matching item in list order ends up selected. If nothing matches, the
                    // selection is left alone.
                    foreach (var zone in comboBox_zone.Items.Cast<object>().Where(item => item.ToString().IndexOf(saving.TimeZone, StringComparison.Ordinal) != -1))
                    {
                        comboBox_zone.SelectedItem = zone;
                    }
                }
            }

            label_page2_title.Text = CText.IDS_UI_MT_TITLE;
            label_page2_btm.Text = CText.IDS_UI_MT_PIR_TITLE;
            labelPage2redline.Text = CText.IDC_RA_AUDIO_ENABLE;
            labelRedlineSen.Text = CText.IDS_UI_MT_SENSITIVE;
            labelRedlineSec.Text = CText.IDS_UI_MT_TM;
            label_page2_checkmsg.Text = CText.IDC_CHK_MT_ENABLE;
            label_page2_area.Text = CText.IDS_UI_MT_REGION;
            label_page2_rule.Text = CText.IDS_UI_MT_SIZE;
            label_page2_sen.Text = CText.IDS_UI_MT_SENSITIVE;
            label_page2_sec.Text = CText.IDS_UI_MT_TM;
            label_page_ratio.Text = CText.IDS_UI_MT_TH;
            radioButtonMontionAll1.Text = CText.IDC_RA_FULL1;
            radioButtonMontionAll2.Text = CText.IDC_RA_FULL1;
            radioButtonMontionAll3.Text = CText.IDC_RA_FULL1;
            radioButtonMontionB1.Text = CText.IDC_BT_KEEPSIZE1;
            radioButtonMontionB2.Text = CText.IDC_BT_KEEPSIZE1;
            radioButtonMontionB3.Text = CText.IDC_BT_KEEPSIZE1;

            // The values run 0 to 100 inclusive, giving 101 items, so each item's index equals its
            // value. SelectedIndex 70 therefore shows 70.
            for (int i = 0; i <= 100; i++)
            {
                comboBoxRedlineSen.Items.Add(i);
                comboBox_montionSen1.Items.Add(i);
                comboBox_montionSen2.Items.Add(i);
                comboBox_montionSen3.Items.Add(i);
                comboBox_montionR1.Items.Add(i);
                comboBox_montionR2.Items.Add(i);
                comboBox_montionR3.Items.Add(i);
            }

            // The values run 0 to 300 inclusive, so index and value match here too. Index 1
            // selects 1.
            for (int i = 0; i <= 300; i++)
            {
                comboBoxRedlineSec.Items.Add(i);
                comboBox_montionSec1.Items.Add(i);
                comboBox_montionSec2.Items.Add(i);
                comboBox_montionSec3.Items.Add(i);
            }

            // These defaults apply when no motion settings are loaded. Loaded values overwrite
            // them below.
            comboBoxRedlineSen.SelectedIndex = 70;
            comboBox_montionSen1.SelectedIndex = 70;
            comboBox_montionSen2.SelectedIndex = 70;
            comboBox_montionSen3.SelectedIndex = 70;

            comboBox_montionR1.SelectedIndex = 10;
            comboBox_montionR2.SelectedIndex = 10;
            comboBox_montionR3.SelectedIndex = 10;

            comboBoxRedlineSec.SelectedIndex = 1;
            comboBox_montionSec1.SelectedIndex = 1;
            comboBox_montionSec2.SelectedIndex = 1;
            comboBox_montionSec3.SelectedIndex = 1;

            var motion = LoadSave.LoadSetting2();
            if (motion != null)
            {
                // A region is enabled only when its Enable value equals 1; any other value shows
                // the unchecked image and sets a false status flag.
                pictureBoxMotionC1.Image = (motion.Enable1.Equals(1) ? Resources.Check : Resources.UnCheck);
                CStatus.Montion1 = motion.Enable1.Equals(1);
                pictureBoxMotionC2.Image = (motion.Enable2.Equals(1) ? Resources.Check : Resources.UnCheck);
                CStatus.Montion2 = motion.Enable2.Equals(1);
                pictureBoxMotionC3.Image = (motion.Enable3.Equals(1) ? Resources.Check : Resources.UnCheck);
                CStatus.Montion3 = motion.Enable3.Equals(1);

                radioButtonMontionAll1.Checked = motion.AllV1;
                radioButtonMontionAll2.Checked = motion.AllV2;
                radioButtonMontionAll3.Checked = motion.AllV3;
                // The C option is checked only when neither the full (AllV) nor the B (Old) option
                // is set, for example AllV1 false and Old1 false.
                radioButtonMontionC1.Checked = (!motion.AllV1 && !motion.Old1);
                radioButtonMontionC2.Checked = (!motion.AllV2 && !motion.Old2);
                radioButtonMontionC3.Checked = (!motion.AllV3 && !motion.Old3);
                radioButtonMontionB1.Checked = motion.Old1;
                radioButtonMontionB2.Checked = motion.Old2;
                radioButtonMontionB3.Checked = motion.Old3;

                // Saved values are used directly as indexes. Because the lists start at 0, Sen and
                // Size must be 0-100 and Sec 0-300.
                comboBox_montionSen1.SelectedIndex = motion.Sen1;
                comboBox_montionSen2.SelectedIndex = motion.Sen2;
                comboBox_montionSen3.SelectedIndex = motion.Sen3;
                comboBox_montionSec1.SelectedIndex = motion.Sec1;
                comboBox_montionSec2.SelectedIndex = motion.Sec2;
                comboBox_montionSec3.SelectedIndex = motion.Sec3;
                comboBox_montionR1.SelectedIndex = motion.Size1;
                comboBox_montionR2.SelectedIndex = motion.Size2;
                comboBox_montionR3.SelectedIndex = motion.Size3;
                // The region corners (Sx/Sy start, Ex/Ey end) are shown as plain text without any
                // range check here.
                textBoxMotionSX1.Text = motion.Sx1.ToString();
                textBoxMotionSX2.Text = motion.Sx2.ToString();
                textBoxMotionSX3.Text = motion.Sx3.ToString();
                textBoxMotionSY1.Text = motion.Sy1.ToString();
                textBoxMotionSY2.Text = motion.Sy2.ToString();
                textBoxMotionSY3.Text = motion.Sy3.ToString();
                textBoxMotionEX1.Text = motion.Ex1.ToString();
                textBoxMotionEX2.Text = motion.Ex2.ToString();
                textBoxMotionEX3.Text = motion.Ex3.ToString();
                textBoxMotionEY1.Text = motion.Ey1.ToString();
                textBoxMotionEY2.Text = motion.Ey2.ToString();
                textBoxMotionEY3.Text = motion.Ey3.ToString();
            }

            // EnablePir is called once the motion values are in place.
            EnablePir();

            label_page3_title.Text = CText.IDS_UI_AV_TITLE;
            label_page3_checkmsg.Text = CText.IDC_CHK_VA_ENABLE;
            label_page3_field1.Text = CText.IDS_UI_AV_STREAM;
            label_page3_field2.Text = CText.IDS_UI_AV_STREAMSET;
            label_page3_field3.Text = CText.IDS_UI_AV_ENCODER;
            label_page3_field4.Text = CText.IDS_UI_AV_RESOLUTION;
            label_page3_field5.Text = CText.IDS_UI_AV_FRATE;
            label_page3_field6.Text = CText.IDS_UI_AV_BMODE;
            label_page3_field7.Text = CText.IDS_UI_AV_MAXBRATE;
            label_page3_field8.Text = CText.IDS_UI_AV_BRATE;
            label_page3_field9.Text = CText.IDS_UI_AV_QUALITY;
            label_page3_field10.Text = CText.IDS_UI_AV_GOP;
            label_page3_field11.Text = CText.IDS_UI_AV_ASTATE;
            label_page3_field12.Text = CText.IDS_UI_AV_ASENSITIVE;
            label_page3_field13.Text = CText.IDS_UI_AV_AVOLUME;
            // string.Format appends the stream number, giving the localized stream caption
            // followed by " 1", " 2" or " 3".
            label_page3_field14.Text = string.Format("{0} 1", CText.IDS_UI_AV_STREAM);
            label_page3_field15.Text = string.Format("{0} 2", CText.IDS_UI_AV_STREAM);
            label_page3_field16.Text = string.Format("{0} 3", CText.IDS_UI_AV_STREAM);
            radioButton_page3_stream1.Text = CText.IDC_RA_SINGLE;
            radioButton_page3_stream2.Text = CText.IDC_RA_DUAL;
            radioButton_page3_stream3.Text = CText.IDC_RA_TRIPLE;

            var encoders = new[] { "H264", "MPEG4", "MJPEG" };
            foreach (var item in encoders)
            {
                comboBox_page3_encoder1.Items.Add(item);
                comboBox_page3_encoder2.Items.Add(item);
                comboBox_page3_encoder3.Items.Add(item);
            }
            comboBox_page3_encoder1.SelectedIndex = 0;
            comboBox_page3_encoder2.SelectedIndex = 0;
            comboBox_page3_encoder3.SelectedIndex = 0;

            // Only the first resolution entry is localized; the rest are literal strings. Index 0
            // is the default.
            var resolutions = new[] { CText.IDS_VAL_MAX, "1080P", "720P", "D1", "VGA", "CIF", "QVGA", "QCIF", "QQVGA", "2048x1536", "1440x1080", "1280x960", "800x600" };
            foreach (var item in resolutions)
            {
                comboBox_page3_resolution1.Items.Add(item);
                comboBox_page3_resolution2.Items.Add(item);
                comboBox_page3_resolution3.Items.Add(item);
            }
            comboBox_page3_resolution1.SelectedIndex = 0;
            comboBox_page3_resolution2.SelectedIndex = 0;
            comboBox_page3_resolution3.SelectedIndex = 0;

            var frameRates = new[] { CText.IDS_VAL_MAX, CText.IDS_VAL_HALF, CText.IDS_VAL_QUARTER, "2", "1" };
            foreach (var item in frameRates)
            {
                comboBox_page3_fps1.Items.Add(item);
                comboBox_page3_fps2.Items.Add(item);
                comboBox_page3_fps3.Items.Add(item);
            }
            comboBox_page3_fps1.SelectedIndex = 0;
            comboBox_page3_fps2.SelectedIndex = 0;
            comboBox_page3_fps3.SelectedIndex = 0;

            var rateModes = new[] { CText.IDS_VAL_CONSTANT, CText.IDS_VAL_VARIABLE };
            foreach (var item in rateModes)
            {
                comboBox_page3_datamode1.Items.Add(item);
                comboBox_page3_datamode2.Items.Add(item);
                comboBox_page3_datamode3.Items.Add(item);
            }
            comboBox_page3_datamode1.SelectedIndex = 0;
            comboBox_page3_datamode2.SelectedIndex = 0;
            comboBox_page3_datamode3.SelectedIndex = 0;

            // The max-rate lists start with an extra "unlimited" entry, so the same index points
            // to different rates in the two list types. Average-rate index 8 is "2M" (6M, 5.5M,
            // 5M, 4.5M, 4M, 3.5M, 3M, 2.5M, 2M), while max-rate index 0 is unlimited.
            var bitRates = new[] { "6M", "5.5M", "5M", "4.5M", "4M", "3.5M", "3M", "2.5M", "2M", "1.5M", "1.2M", "1M", "750K", "500K", "384K", "256K", "128K", "56K", "28K" };
            comboBox_page3_datarate1.Items.Add(CText.IDS_MAXBRATE_UNLIMITED);
            comboBox_page3_datarate2.Items.Add(CText.IDS_MAXBRATE_UNLIMITED);
            comboBox_page3_datarate3.Items.Add(CText.IDS_MAXBRATE_UNLIMITED);
            foreach (var item in bitRates)
            {
                comboBox_page3_datarate1.Items.Add(item);
                comboBox_page3_datarate2.Items.Add(item);
                comboBox_page3_datarate3.Items.Add(item);
                comboBox_page3_avgdatarate1.Items.Add(item);
                comboBox_page3_avgdatarate2.Items.Add(item);
                comboBox_page3_avgdatarate3.Items.Add(item);
            }
            comboBox_page3_datarate1.SelectedIndex = 0;
            comboBox_page3_datarate2.SelectedIndex = 0;
            comboBox_page3_datarate3.SelectedIndex = 0;
            comboBox_page3_avgdatarate1.SelectedIndex = 8;
            comboBox_page3_avgdatarate2.SelectedIndex = 8;
            comboBox_page3_avgdatarate3.SelectedIndex = 8;

            comboBox_page3_quality1.Items.Clear();
            // All three quality combos are filled from the Quality member in the same order, and
            // index 0 is the default.
            foreach (var quality in Quality)
            {
                comboBox_page3_quality1.Items.Add(quality);
                comboBox_page3_quality2.Items.Add(quality);
                comboBox_page3_quality3.Items.Add(quality);
            }
            comboBox_page3_quality1.SelectedIndex = 0;
            comboBox_page3_quality2.SelectedIndex = 0;
            comboBox_page3_quality3.SelectedIndex = 0;

            // The volume list holds 0 to 100, so index 84 selects the value 84.
            for (int i = 0; i <= 100; i++)
            {
                comboBox_page3_audio_vol.Items.Add(i);
            }
            comboBox_page3_audio_vol.SelectedIndex = 84;

            // GOP values run 1 to 5, so index = value - 1. The saved VideoGop is later used
            // directly as an index, so 0 shows 1 and 4 shows 5.
            for (int i = 1; i <= 5; i++)
            {
                comboBox_page3_gop1.Items.Add(i);
                comboBox_page3_gop2.Items.Add(i);
                comboBox_page3_gop3.Items.Add(i);
            }
            comboBox_page3_gop1.SelectedIndex = 0;
            comboBox_page3_gop2.SelectedIndex = 0;
            comboBox_page3_gop3.SelectedIndex = 0;

            radioButton_page3_audio_s.Text = CText.IDC_RA_AUDIO_DISABLE;
            radioButton_page3_audio_e.Text = CText.IDC_RA_AUDIO_ENABLE;
            comboBox_page3_audio_sen.Items.Add(CText.IDS_AUDIO_HIGH);
            comboBox_page3_audio_sen.Items.Add(CText.IDS_AUDIO_LOW);
            comboBox_page3_audio_sen.SelectedIndex = 0;

            // Three stream settings and the audio settings are loaded up front. The video block is
            // entered only when stream 1's settings exist, and streams 2 and 3 are read alongside
            // it.
            var video1 = LoadSave.LoadSetting3(1);
            var video2 = LoadSave.LoadSetting3(2);
            var video3 = LoadSave.LoadSetting3(3);
            var audio = LoadSave.LoadSetting3_1();
            if (video1 != null)
            {
                // A stream radio is checked when that stream's StreamNum is nonzero. Stream 3 is
                // assigned after stream 2.
                radioButton_page3_stream2.Checked = !video2.StreamNum.Equals(0);
                radioButton_page3_stream3.Checked = !video3.StreamNum.Equals(0);

                comboBox_page3_encoder1.Text = video1.Encoder;
                comboBox_page3_encoder2.Text = video2.Encoder;
                comboBox_page3_encoder3.Text = video3.Encoder;

                // The three loaded resolutions are written to the console, joined by dashes.
                Console.WriteLine("{0}-{1}-{2}", video1.Resolution, video2.Resolution, video3.Resolution);

                // A null resolution falls back to index 0, the localized maximum entry. Any other
                // value is set as combo text.
                if (video1.Resolution != null)
                {
                    comboBox_page3_resolution1.Text = video1.Resolution;
                }
                else
                {
                    comboBox_page3_resolution1.SelectedIndex = 0;
                }

                if (video2.Resolution != null)
                {
                    comboBox_page3_resolution2.Text = video2.Resolution;
                }
                else
                {
                    comboBox_page3_resolution2.SelectedIndex = 0;
                }

                if (video3.Resolution != null)
                {
                    comboBox_page3_resolution3.Text = video3.Resolution;
                }
                else
                {
                    comboBox_page3_resolution3.SelectedIndex = 0;
                }

                comboBox_page3_fps1.Text = video1.Fps;
                comboBox_page3_fps2.Text = video2.Fps;
                comboBox_page3_fps3.Text = video3.Fps;

                // Only the exact, case-sensitive string "MODE1" selects index 0 (constant rate);
                // any other value, null included, selects 1 (variable).
                comboBox_page3_datamode1.SelectedIndex = video1.VideoMode == "MODE1" ? 0 : 1;
                comboBox_page3_datamode2.SelectedIndex = video2.VideoMode == "MODE1" ? 0 : 1;
                comboBox_page3_datamode3.SelectedIndex = video3.VideoMode == "MODE1" ? 0 : 1;

                comboBox_page3_datarate1.Text = video1.VideoBitRate;
                comboBox_page3_datarate2.Text = video2.VideoBitRate;
                comboBox_page3_datarate3.Text = video3.VideoBitRate;
                comboBox_page3_avgdatarate1.Text = video1.VideoBitRateAvg;
                comboBox_page3_avgdatarate2.Text = video2.VideoBitRateAvg;
                comboBox_page3_avgdatarate3.Text = video3.VideoBitRateAvg;

                comboBox_page3_quality1.Text = video1.VideoQuality;
                comboBox_page3_quality2.Text = video2.VideoQuality;
                comboBox_page3_quality3.Text = video3.VideoQuality;

                // VideoGop must be 0-4 to fit the five GOP items.
                comboBox_page3_gop1.SelectedIndex = video1.VideoGop;
                comboBox_page3_gop2.SelectedIndex = video2.VideoGop;
                comboBox_page3_gop3.SelectedIndex = video3.VideoGop;
            }
            if (audio != null)
            {
                radioButton_page3_audio_e.Checked = audio.Enable.Equals(1);
                // "HIGH" selects the high-sensitivity entry; anything else selects low.
                comboBox_page3_audio_sen.SelectedIndex = (audio.Mode == "HIGH" ? 0 : 1);
                // Volume is matched by item equality against the boxed integers 0-100 added above,
                // unlike the index-based selections elsewhere.
                comboBox_page3_audio_vol.SelectedItem = audio.Volume;
            }

            label_page4_title.Text = CText.IDS_UI_URL_TITLE;
            label_page4_checkmsg.Text = CText.IDC_CHK_URL_ENABLE;
            label_page4_field1.Text = CText.IDS_UI_URL_CGI;
            label_page4_field2.Text = CText.IDS_UI_URL_COMMAND;

            // The URL grid is reached through CDataGridView.XUrl, set in Set. The column is looked
            // up by name, and the null check skips relabelling when no column has that name.
            DataGridViewColumn column = CDataGridView.XUrl.Columns["URL_CMD"];
            if (column != null)
            {
                column.HeaderText = CText.IDS_UI_URL_COMMAND;
            }
            foreach (var cgi in Cgi)
            {
                comboBox_page4_cgi.Items.Add(cgi);
            }
            // Index 0 requires Cgi to have supplied at least one item; on an empty list this
            // assignment throws.
            comboBox_page4_cgi.SelectedIndex = 0;

            // URL commands are loaded last, once the grid header and CGI combo are prepared.
            LoadSave.XUrlCmdLoad();
        }

        #endregion
    }
}
