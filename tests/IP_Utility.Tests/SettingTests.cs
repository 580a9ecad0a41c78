using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Camera;
using IP_Utility.Parameter;
using Xunit;

namespace IP_Utility.Tests
{
    [Collection("Lab")]
    public class SettingTests : IDisposable
    {
        public SettingTests()
        {
            Lab.Reset();
        }

        public void Dispose()
        {
            Lab.Ui(() =>
            {
                // Setting is null when no test has opened the window.
                if (CForm.Setting != null && CForm.Setting.Visible) CForm.Setting.Close();
            });
        }

        [Fact]
        public void DateAndDaylightSavingGoToBothCameras()
        {
            var devices = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.91", 80, "04"),
                new Device(Family.LORVALIA, "10.77.0.92", 8080, "0F"));
            Open(devices);
            Lab.Ui(() =>
            {
                Click("pictureBox_page1_checkbox");
                Find<RadioButton>("radioButtonTimeAuto").Checked = true;
                TimeServer("10", "77", "0", "5");
                CComboBox.SntpUpdate.SelectedIndex = 2; // 6 hours
                // Takes the first zone whose name contains "+08", and throws if there is none.
                CComboBox.TimeZone.SelectedItem = CComboBox.TimeZone.Items.Cast<object>().First(z => z.ToString().Contains("+08"));
                // A click toggles the option, so it is clicked only when the option is off.
                if (!CStatus.TimeSaving) Click("pictureBox_page1_timesaving");
                CComboBox.TimeSavingSType.SelectedIndex = 0; // by weekday: second Sunday of April, 02:00
                CComboBox.TimeSavingSMon.SelectedIndex = 3;
                CComboBox.TimeSavingSWeek.SelectedIndex = 1;
                CComboBox.TimeSavingSDay.SelectedIndex = 0;
                CComboBox.TimeSavingSTime.SelectedIndex = 2;
                CComboBox.TimeSavingEType.SelectedIndex = 1; // by date: 15 October, 03:00
                CComboBox.TimeSavingEMon.SelectedIndex = 9;
                CComboBox.TimeSavingEWeek.SelectedIndex = 14;
                CComboBox.TimeSavingETime.SelectedIndex = 3;
            });
            Apply();
            foreach (var d in devices)
            {
                // SntpUpdate index 2 is 6 hours, sent as 21600 seconds (6 × 3600).
                Assert.Equal("2,10.77.0.5,21600,+08", d.Get("DATE_CONFIG"));
                // The combos are zero-based but the values sent are one-based: SMon 3 gives 4,
                // SWeek 1 gives 2, EMon 9 gives 10 and EWeek 14 gives 15.
                Assert.Equal("1,1,4,2,02:00,7,2,10,15,03:00", d.Get("DAYLIGHT_SAVING_CONFIG"));
                Assert.Equal(CText.IDS_ST_OK_GLOBAL, Lab.Cell(d.Mac, VCol.Status));
            }
            // a zone whose name has a hyphen after its offset, as Windows names some
            Lab.Ui(() => CComboBox.TimeZone.SelectedIndex = CComboBox.TimeZone.Items.Add("(UTC+07:00) Barnaul, Gorno-Altaysk"));
            Apply();
            // Only the offset changes. "+07" is taken from before the hyphen in the zone's name.
            Assert.All(devices, d => Assert.Equal("2,10.77.0.5,21600,+07", d.Get("DATE_CONFIG")));
        }

        [Fact]
        public void MotionWindowsAndPirGoToBothCameras()
        {
            var pir = new Device(Family.ZalvaRel, "10.77.0.93", 80, "02");
            var dome = new Device(Family.LORVALIA, "10.77.0.94", 80, "0F");
            var gone = new Device(Family.ZalvaRel, "10.77.0.90", 80, "02"); // listed before pir, off the network when the window opens
            Lab.Search(Lab.Devices(gone, pir, dome));
            Lab.Select(gone, pir, dome);
            // Stopped after being listed and checked, so the window opens with an unreachable
            // device ahead of pir.
            Lab.Stop(gone);
            // BeginInvoke leaves the test thread free, and readiness is polled instead of waited
            // on.
            CForm.Main.BeginInvoke((Action)(() => CButon.OpenSetting.PerformClick()));
            Assert.True(Lab.WaitFor(() => CForm.Setting != null && CForm.Setting.Visible), "the settings window did not open");
            Lab.Ui(() =>
            {
                Click("pictureBox_page2_checkbox");
                if (!CStatus.Montion1) Click("pictureBoxMotionC1");
                Find<RadioButton>("radioButtonMontionC1").Checked = true;
                Find<TextBox>("textBoxMotionSX1").Text = "10";
                Find<TextBox>("textBoxMotionSY1").Text = "20";
                Find<TextBox>("textBoxMotionEX1").Text = "300";
                Find<TextBox>("textBoxMotionEY1").Text = "200";
                // These combo indexes go out unchanged as values: 55, 5 and 20 in MOTION_CONFIG#1.
                Find<ComboBox>("comboBox_montionSen1").SelectedIndex = 55;
                Find<ComboBox>("comboBox_montionSec1").SelectedIndex = 5;
                Find<ComboBox>("comboBox_montionR1").SelectedIndex = 20;
                Find<RadioButton>("radioButtonMontionAll2").Checked = true;
                // a camera with a PIR sensor is selected: its motion settings are offered
                Assert.True(Find<PictureBox>("pictureBoxPage2redline").Enabled);
                Click("pictureBoxPage2redline");
                // These indexes also go out as values: "1,40,15".
                Find<ComboBox>("comboBoxRedlineSen").SelectedIndex = 40;
                Find<ComboBox>("comboBoxRedlineSec").SelectedIndex = 15;
            });
            Apply();
            foreach (var d in new[] { pir, dome })
            {
                Assert.Equal("1,1,10,20,300,200,55,5,20", d.Get("MOTION_CONFIG#1"));
                Assert.StartsWith("2,0,0,0,1919,1079,", d.Get("MOTION_CONFIG#2")); // whole picture
                Assert.Equal(CText.IDS_ST_OK_GLOBAL, Lab.Cell(d.Mac, VCol.Status));
            }
            Assert.Equal("1,40,15", pir.Get("PIR_MD_CONFIG"));
        }

        [Fact]
        public void StreamsAndAudioGoToBothCameras()
        {
            var devices = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.95", 80, "04"),
                new Device(Family.LORVALIA, "10.77.0.96", 80, "0F"));
            // Audio is switched off first, so reading back "1" shows the change was sent.
            foreach (var d in devices) d.Set("V2_AUDIO_ENABLED", "0");
            Open(devices);
            Lab.Ui(() =>
            {
                Click("pictureBox_page3_checkbox");
                Find<RadioButton>("radioButton_page3_stream2").Checked = true;
                Find<ComboBox>("comboBox_page3_encoder1").Text = "H264";
                // 720P is sent as N1280x720 and VGA as N640x480.
                Find<ComboBox>("comboBox_page3_resolution1").Text = "720P";
                // The half rate is sent as 15.
                Find<ComboBox>("comboBox_page3_fps1").Text = CText.IDS_VAL_HALF;
                Find<ComboBox>("comboBox_page3_datamode1").SelectedIndex = 1; // variable: quality and GOP
                Find<ComboBox>("comboBox_page3_quality1").Text = "MIDDLE";
                Find<ComboBox>("comboBox_page3_gop1").Text = "3";
                Find<ComboBox>("comboBox_page3_encoder2").Text = "MJPEG"; // quality 1-100
                Find<ComboBox>("comboBox_page3_resolution2").Text = "VGA";
                Find<ComboBox>("comboBox_page3_fps2").Text = "1";
                Find<ComboBox>("comboBox_page3_quality2").Text = "40";
                Find<RadioButton>("radioButton_page3_audio_e").Checked = true;
                Find<ComboBox>("comboBox_page3_audio_sen").SelectedIndex = 1; // low
                Find<ComboBox>("comboBox_page3_audio_vol").SelectedIndex = 40;
            });
            Apply();
            foreach (var d in devices)
            {
                Assert.Equal(new[] { "H264", "N1280x720", "15", "MIDDLE", "3" },
                    new[] { d.Get("VIDEO_ENCODER"), d.Get("VIDEO_RESOLUTION"), d.Get("VIDEO_FPS_NUM"), d.Get("VIDEO_H264_QUALITY"), d.Get("VIDEO_GOP_LENGTH") });
                // The second argument of Get selects stream 2.
                Assert.Equal(new[] { "MJPEG", "N640x480", "1", "40" },
                    new[] { d.Get("VIDEO_ENCODER", 2), d.Get("VIDEO_RESOLUTION", 2), d.Get("VIDEO_FPS_NUM", 2), d.Get("VIDEO_MJPEG_QUALITY", 2) });
                Assert.Equal(new[] { "1", "40", "LOW" },
                    new[] { d.Get("V2_AUDIO_ENABLED"), d.Get("AUDIO_OUT_VOLUME"), d.Get("AUDIO_IN_SENSITIVITY") });
                Assert.Equal(CText.IDS_ST_OK_GLOBAL, Lab.Cell(d.Mac, VCol.Status));
            }
        }

        [Fact]
        public void CustomUrlListAddsRemovesAndSendsItsRows()
        {
            var devices = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.97", 80, "04"),
                new Device(Family.ZalvaRel, "10.77.0.98", 80, "05"));
            Open(devices);
            Lab.Ui(() =>
            {
                Click("pictureBox_page4_checkbox");
                while (CDataGridView.XUrl.Rows.Count > 0) RemoveUrl(0);
                AddUrl("ENCODER", "VIDEO_CAMERA_NAME=Gate");
                AddUrl("SYSTEM", "AUDIO_OUT_VOLUME=33");
                AddUrl("SYSTEM", "V2_AUDIO_ENABLED=0");
                // Removes the third row (V2_AUDIO_ENABLED=0), so the devices keep audio on.
                RemoveUrl(2);
            });
            Apply();
            foreach (var d in devices)
            {
                Assert.Equal("Gate", d.Get("VIDEO_CAMERA_NAME"));
                Assert.Equal("33", d.Get("AUDIO_OUT_VOLUME"));
                Assert.Equal("1", d.Get("V2_AUDIO_ENABLED")); // its row was removed
                Assert.Equal(CText.IDS_ST_OK_GLOBAL, Lab.Cell(d.Mac, VCol.Status));
            }
        }

        [Fact]
        public void RecorderTakesNoPageAndSaysSo()
        {
            var recorder = new Device(Family.ENR, "10.77.0.99", 80, "30");
            var camera = new Device(Family.ZalvaRel, "10.77.0.100", 80, "04");
            Open(Lab.Devices(recorder, camera));
            var date = recorder.Get("DATE_CONFIG");
            var encoder = recorder.Get("VIDEO_ENCODER");
            var status = Lab.Cell(camera.Mac, VCol.Status);
            // Apply with no page enabled only says so
            CForm.Main.BeginInvoke((Action)(() => Click(CPictureBox.SettingConfirm)));
            Assert.True(Lab.WaitFor(() => CLabel.MBox != null && CLabel.MBox.Visible && CLabel.MBox.Text == CText.IDS_PP_NOGLOBAL), "no message");
            Lab.Ui(() => CLabel.MBox.FindForm().Close());
            // With no page enabled nothing is sent, so the camera's status is unchanged.
            Assert.Equal(status, Lab.Cell(camera.Mac, VCol.Status));
            Lab.Ui(() =>
            {
                // Each click toggles a page's checkbox on.
                foreach (var page in new[] { "1", "2", "3", "4" }) Click("pictureBox_page" + page + "_checkbox");
                TimeServer("10", "77", "0", "7");
                Find<ComboBox>("comboBox_page3_encoder1").Text = "MPEG4";
            });
            Apply();
            // The recorder is refused and keeps its values, while the camera in the same Apply
            // succeeds.
            Assert.Equal(CText.NEW_NOT_SUPPORT, Lab.Cell(recorder.Mac, VCol.Status));
            Assert.Equal(Code.NEW_NOT_SUPPORT.ToString(), Lab.Cell(recorder.Mac, VCol.Code));
            Assert.Equal(date, recorder.Get("DATE_CONFIG"));
            Assert.Equal(encoder, recorder.Get("VIDEO_ENCODER"));
            Assert.Equal(CText.IDS_ST_OK_GLOBAL, Lab.Cell(camera.Mac, VCol.Status));
            Assert.Equal("MPEG4", camera.Get("VIDEO_ENCODER"));
        }

        [Fact]
        public void SettingsReopenWithTheValuesSaved()
        {
            var camera = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.101", 80, "04"));
            Open(camera);
            Lab.Ui(() =>
            {
                foreach (var page in new[] { "1", "2", "3", "4" }) Click("pictureBox_page" + page + "_checkbox");
                TimeServer("10", "77", "0", "6");
                CComboBox.SntpUpdate.SelectedIndex = 3; // 12 hours
                if (!CStatus.TimeSaving) Click("pictureBox_page1_timesaving");
                CComboBox.TimeSavingSMon.SelectedIndex = 4;
                if (!CStatus.Montion1) Click("pictureBoxMotionC1");
                Find<RadioButton>("radioButtonMontionC1").Checked = true;
                Find<TextBox>("textBoxMotionSX1").Text = "8";
                Find<RadioButton>("radioButtonMontionB2").Checked = true; // keep the size it has
                Find<RadioButton>("radioButton_page3_stream3").Checked = true;
                Find<ComboBox>("comboBox_page3_encoder3").Text = "MPEG4";
                Find<RadioButton>("radioButton_page3_audio_e").Checked = true;
                Find<ComboBox>("comboBox_page3_audio_vol").SelectedIndex = 60;
                AddUrl("ENCODER", "VIDEO_CAMERA_NAME=Hall");
            });
            Apply();
            Lab.Ui(() => CForm.Setting.Close());
            // Apply also writes DATE_TIME_SETTINGS to the settings file.
            Assert.NotNull(XDocument.Load(Lab.SettingFile).Root.Element("DATE_TIME_SETTINGS"));

            Open(camera);
            Lab.Ui(() =>
            {
                Assert.True(CStatus.TimeSaving);
                Assert.Equal(new[] { "10", "77", "0", "6" }, new[] { CTextBox.DIp1.Text, CTextBox.DIp2.Text, CTextBox.DIp3.Text, CTextBox.DIp4.Text });
                Assert.Equal(3, CComboBox.SntpUpdate.SelectedIndex);
                Assert.Equal(4, CComboBox.TimeSavingSMon.SelectedIndex);
                Assert.True(CStatus.Montion1);
                Assert.True(Find<RadioButton>("radioButtonMontionC1").Checked);
                Assert.Equal("8", Find<TextBox>("textBoxMotionSX1").Text);
                Assert.True(Find<RadioButton>("radioButtonMontionB2").Checked);
                Assert.True(Find<RadioButton>("radioButton_page3_stream3").Checked);
                Assert.Equal("MPEG4", Find<ComboBox>("comboBox_page3_encoder3").Text);
                Assert.True(Find<RadioButton>("radioButton_page3_audio_e").Checked);
                Assert.Equal(60, Find<ComboBox>("comboBox_page3_audio_vol").SelectedIndex);
                Assert.Contains(CDataGridView.XUrl.Rows.Cast<DataGridViewRow>(), r => Equals(r.Cells["URL_CMD"].Value, "VIDEO_CAMERA_NAME=Hall"));
            });
        }

        // lists the devices, selects them and opens the window as its button does
        private static void Open(params Device[] devices)
        {
            Lab.Search(devices);
            Lab.Select(devices);
            CForm.Main.BeginInvoke((Action)(() => CButon.OpenSetting.PerformClick()));
            Assert.True(Lab.WaitFor(() => CForm.Setting != null && CForm.Setting.Visible), "the settings window did not open");
        }

        private static void Apply()
        {
            Lab.Ui(() => Click(CPictureBox.SettingConfirm));
            // SettingConfirm is disabled while Apply runs. Its re-enabling marks the end, within
            // 90 seconds.
            Assert.True(Lab.WaitFor(() => CPictureBox.SettingConfirm.Enabled, 90), "Apply did not end");
        }

        private static void TimeServer(params string[] ip)
        {
            CTextBox.DIp1.Text = ip[0];
            CTextBox.DIp2.Text = ip[1];
            CTextBox.DIp3.Text = ip[2];
            CTextBox.DIp4.Text = ip[3];
        }

        private static void AddUrl(string cgi, string cmd)
        {
            CComboBox.XUrlCgi.Text = cgi;
            CTextBox.XUrlCmd.Text = cmd;
            Click(CPictureBox.XUrlAdd);
        }

        private static void RemoveUrl(int row)
        {
            // A click on the URL_REMOVE cell of the given row.
            Raise(CDataGridView.XUrl, "OnCellClick",
                new DataGridViewCellEventArgs(CDataGridView.XUrl.Columns["URL_REMOVE"].Index, row));
        }

        private static T Find<T>(string name) where T : Control
        {
            // The name must match exactly one control, nested ones included, or Single throws.
            return (T)CForm.Setting.Controls.Find(name, true).Single();
        }

        private static void Click(string name)
        {
            Click(Find<Control>(name));
        }

        private static void Click(Control control)
        {
            Raise(control, "OnClick", EventArgs.Empty);
        }

        // the event a user's click raises
        private static void Raise(Control control, string method, EventArgs e)
        {
            // OnClick and OnCellClick are protected, so they are found as non-public. The overload
            // is picked by the event-args type.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }
    }
}
