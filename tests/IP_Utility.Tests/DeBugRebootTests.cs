using System;
using System.IO;
using System.Linq;
using IP_Utility.Function;
using IP_Utility.Parameter;
using IP_Utility.XForm;
using Xunit;
using Device = Camera.Device;
using Family = Camera.Family;

namespace IP_Utility.Tests
{
    [Collection("Lab")]
    public class DeBugRebootTests : IDisposable
    {
        /// <summary>
        /// One folder per test instance, created in the constructor and deleted in Dispose.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "iputility-blackbox-" + Guid.NewGuid().ToString("N"));

        public DeBugRebootTests()
        {
            Lab.Reset();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private static Device[] ListAndSelect(params Device[] devices)
        {
            Lab.Devices(devices);
            Lab.Search(devices);
            Lab.Select(devices);
            return devices;
        }

        private FormDeBug SaveLogs()
        {
            return Lab.Ui(() =>
            {
                var form = new FormDeBug();
                form.Show();
                form.PathBox.Text = _folder;
                form.ConfirmClick(CPictureBox.DeBugConfirm, EventArgs.Empty);
                return form;
            });
        }

        [Fact]
        public void LogOfEachDeviceLandsInItsOwnFile()
        {
            var devices = ListAndSelect(
                new Device(Family.ZalvaRel, "10.77.0.151", 80, "04"),
                new Device(Family.LORVALIA, "10.77.0.152", 80, "05"));
            var form = SaveLogs();

            // No time is given, so Lab.WaitFor's own default limit applies.
            Assert.True(Lab.WaitFor(() => devices.All(d => Lab.Cell(d.Mac, VCol.Status) == CText.IDS_ST_OK)));
            var files = Directory.GetFiles(_folder);
            // Exactly one file per selected device.
            Assert.Equal(2, files.Length);
            foreach (var d in devices)
            {
                var text = File.ReadAllText(files.Single(f => Path.GetFileName(f).Contains(d.Mac.Replace(":", ""))));
                Assert.StartsWith("BLACKBOX " + d.Mac, text);
                Assert.Contains(d.Log().First(), text);
            }
            // The folder just used must be stored as the first "DEBUG" path.
            Assert.Equal(_folder, LoadSave.PathFileLoad("DEBUG")[0]);
            Assert.True(Lab.WaitFor(() => form.IsDisposed || !form.Visible), "the form stayed open");
        }

        [Fact]
        public void RecorderIsRefused()
        {
            var enr = ListAndSelect(new Device(Family.ENR, "10.77.0.153", 80, "31"))[0];
            SaveLogs();

            Assert.True(Lab.WaitFor(() => Lab.Cell(enr.Mac, VCol.Status) == CText.NEW_NOT_SUPPORT));
            // A refused recorder must leave no file behind.
            Assert.Empty(Directory.GetFiles(_folder));
        }

        [Fact]
        public void SaveRebootReportsWhichDeviceCameBack()
        {
            var devices = ListAndSelect(
                new Device(Family.ZalvaRel, "10.77.0.154", 80, "04"),
                new Device(Family.ZalvaRel, "10.77.0.155", 80, "04"),
                new Device(Family.ZalvaRel, "10.77.1.155", 80, "04"));
            var up = devices[0];
            var gone = devices[1];
            var other = devices[2]; // outside the program's subnet: no route to it while it restarts
            // Stopped before the save and reboot, so this device never answers and must end as
            // IDS_ST_FAIL_REBOOT.
            Lab.Stop(gone);
            var form = SaveReboot();

            Assert.True(Lab.WaitFor(() => Lab.Cell(gone.Mac, VCol.Status) == CText.IDS_ST_FAIL_REBOOT, 60));
            Assert.True(Lab.WaitFor(() => Lab.Cell(up.Mac, VCol.Status) == CText.IDS_ST_OK_REBOOT, 240));
            // Only a final status is required here, either success or failure.
            Assert.True(Lab.WaitFor(() => new[] { CText.IDS_ST_OK_REBOOT, CText.IDS_ST_FAIL_REBOOT }.Contains(Lab.Cell(other.Mac, VCol.Status)), 120));
            Assert.Contains(up.Log(), l => l.Contains("restart: SAVE_REBOOT"));
            Assert.True(Lab.WaitFor(() => form.IsDisposed || !form.Visible), "the form stayed open");
        }

        [Fact]
        public void SaveRebootWaitsForTheDeviceAfterTheSettingsWindowClosed()
        {
            var d = ListAndSelect(new Device(Family.LORVALIA, "10.77.0.156", 80, "0F"))[0];
            // Posted with BeginInvoke so this thread can wait for the settings window and then
            // close it.
            CForm.Main.BeginInvoke((Action)(() => CButon.OpenSetting.PerformClick()));
            Assert.True(Lab.WaitFor(() => CForm.Setting != null && CForm.Setting.Visible), "the settings window did not open");
            Lab.Ui(() => CForm.Setting.Close());
            SaveReboot();

            Assert.True(Lab.WaitFor(() => Lab.Cell(d.Mac, VCol.Status) == CText.IDS_ST_OK_REBOOT, 240));
        }

        private static FormSaveReboot SaveReboot()
        {
            return Lab.Ui(() =>
            {
                var f = new FormSaveReboot();
                f.Show();
                f.ConfirmClick(CPictureBox.SaveRebootConfirm, EventArgs.Empty);
                return f;
            });
        }
    }
}
