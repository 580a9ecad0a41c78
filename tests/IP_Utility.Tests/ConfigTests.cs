using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IP_Utility.Parameter;
using IP_Utility.XForm;
using Xunit;
using Device = Camera.Device;
using Family = Camera.Family;

namespace IP_Utility.Tests
{
    /// <summary>
    /// Shares the lab devices and program state with the other "Lab" tests, so these run one after
    /// another.
    /// </summary>
    [Collection("Lab")]
    public class ConfigTests : IDisposable
    {
        private readonly List<string> _folders = new List<string>();

        public ConfigTests()
        {
            Lab.Reset();
        }

        /// <summary>
        /// xUnit calls Dispose after every test, so each folder made by NewFolder is removed with
        /// its files.
        /// </summary>
        public void Dispose()
        {
            foreach (var dir in _folders) Directory.Delete(dir, true);
        }

        private string NewFolder()
        {
            // The Guid gives every test its own empty folder, so the file listing holds only this
            // backup's files.
            var dir = Path.Combine(Path.GetTempPath(), "iputility-config-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            _folders.Add(dir);
            return dir;
        }

        private static T Open<T>(Func<T> create) where T : Form
        {
            return Lab.Ui(() =>
            {
                var form = create();
                form.Show(CForm.Main);
                return form;
            });
        }

        private static void WaitClosed(Form form, int seconds)
        {
            Assert.True(Lab.WaitFor(() => form.IsDisposed || !form.Visible, seconds), form.Name + " stayed open");
        }

        /// <summary>
        /// Returns only once the backup form has closed or hidden, waiting up to 60 s.
        /// </summary>
        private string Backup(string dir)
        {
            var form = Open(() => new FormConfigGet());
            Lab.Ui(() =>
            {
                form.PathBox.Text = dir;
                form.ConfirmClick(null, EventArgs.Empty);
            });
            WaitClosed(form, 60);
            return dir;
        }

        [Fact]
        public void BackupWritesOneFileOfItsOwnValuesPerDeviceAndRemembersTheFolder()
        {
            var devices = Lab.Devices(
                new Device(Family.ZalvaRel, "10.77.0.71", 80, "04"),
                new Device(Family.LORVALIA, "10.77.0.72", 8072, "05"));
            devices[0].Set("VIDEO_CAMERA_NAME", "Backup-First");
            devices[1].Set("VIDEO_CAMERA_NAME", "Backup-Second");
            devices[0].Set("VIDEO_GOP_LENGTH", "5", 3); // at the end of its long answer
            Lab.Search(devices);
            Lab.Select(devices);
            var dir = Backup(NewFolder());
            var files = Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            // A MAC of 00:1A:77:00:00:11 gives "Conf_001A77000011_01_" followed by today's date as
            // yyyyMMdd and ".ini". DateTime.Now is read here, at assertion time.
            var expected = devices.Select(d => string.Format("Conf_{0}_01_{1:yyyyMMdd}.ini", d.Mac.Replace(":", ""), DateTime.Now))
                .OrderBy(f => f).ToArray();
            Assert.Equal(expected, files);
            // Each device's file is found by its MAC without colons.
            var first = File.ReadAllText(Path.Combine(dir, expected.First(f => f.Contains(devices[0].Mac.Replace(":", "")))));
            Assert.Contains("VIDEO_CAMERA_NAME=Backup-First", first);
            Assert.DoesNotContain("Backup-Second", first);
            Assert.Contains("VIDEO_GOP_LENGTH=5", first);
            var second = File.ReadAllText(Path.Combine(dir, expected.First(f => f.Contains(devices[1].Mac.Replace(":", "")))));
            Assert.Contains("VIDEO_CAMERA_NAME=Backup-Second", second);
            Assert.All(devices, d => Assert.Equal(CText.IDS_ST_OK, Lab.Cell(d.Mac, VCol.Status)));
            // A fresh backup form must show the folder used last.
            var again = Open(() => new FormConfigGet());
            Assert.Equal(dir, Lab.Ui(() => again.PathBox.Text));
            Lab.Ui(() => again.Close());
        }

        [Fact]
        public void RestoreFromTheFolderBringsBackAChangedValue()
        {
            var d = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.73", 80, "04"))[0];
            d.Set("AUDIO_OUT_VOLUME", "40");
            Lab.Search(d);
            Lab.Select(d);
            var dir = Backup(NewFolder());
            // Changed after the backup, so only the restore can bring back 40.
            d.Set("AUDIO_OUT_VOLUME", "99");
            var form = Open(() => new FormConfigSet());
            Lab.Ui(() =>
            {
                form.RadioLatest.Checked = true;
                form.PathBox.Text = dir;
                form.ConfirmClick(null, EventArgs.Empty);
            });
            WaitClosed(form, 240);
            Assert.Equal("40", d.Get("AUDIO_OUT_VOLUME"));
            Assert.Equal(CText.IDS_ST_OK, Lab.Cell(d.Mac, VCol.Status));
        }

        [Fact]
        public void ResetReturnsAChangedValueToItsDefault()
        {
            var d = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.74", 80, "04"))[0];
            // Read before the change: this is the value a reset has to return to.
            var factory = d.Get("AUDIO_OUT_VOLUME");
            d.Set("AUDIO_OUT_VOLUME", "12");
            Lab.Search(d);
            Lab.Select(d);
            var form = Open(() => new FormConfigReset());
            Lab.Ui(() => form.ConfirmClick(null, EventArgs.Empty));
            WaitClosed(form, 240);
            Assert.Equal(factory, d.Get("AUDIO_OUT_VOLUME"));
            Assert.Equal(CText.IDS_ST_OK_RESET, Lab.Cell(d.Mac, VCol.Status));
        }

        [Fact]
        public void RecorderIsNotSupported()
        {
            // A recorder must be marked unsupported and keep its changed value of 12.
            var d = Lab.Devices(new Device(Family.ENR, "10.77.0.75", 80, "31"))[0];
            d.Set("AUDIO_OUT_VOLUME", "12");
            Lab.Search(d);
            Lab.Select(d);
            var form = Open(() => new FormConfigReset());
            Lab.Ui(() => form.ConfirmClick(null, EventArgs.Empty));
            WaitClosed(form, 30);
            Assert.Equal(CText.NEW_NOT_SUPPORT, Lab.Cell(d.Mac, VCol.Status));
            Assert.Equal("12", d.Get("AUDIO_OUT_VOLUME"));
        }
    }
}
