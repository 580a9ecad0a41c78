using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IP_Utility.Function;
using IP_Utility.Parameter;
using IP_Utility.XForm;
using Xunit;
using Device = Camera.Device;
using Family = Camera.Family;

namespace IP_Utility.Tests
{
    /// <summary>
    /// Tests in one collection run one at a time, which these need because they share the lab
    /// devices and the main window.
    /// </summary>
    [Collection("Lab")]
    public class UpgradeTests : IDisposable
    {
        private readonly List<string> _folders = new List<string>();

        public UpgradeTests()
        {
            // xUnit builds a new instance for each test, so every test starts from a reset lab.
            Lab.Reset();
        }

        public void Dispose()
        {
            foreach (var dir in _folders) Directory.Delete(dir, true);
        }

        private string NewFolder(params string[] files)
        {
            var dir = Path.Combine(Path.GetTempPath(), "iputility-fw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            _folders.Add(dir);
            // The content does not matter. The tests expect the device to report the file name
            // without its extension as its version.
            foreach (var file in files) File.WriteAllText(Path.Combine(dir, file), "firmware " + file);
            return dir;
        }

        private static FormUpdate Open()
        {
            return Lab.Ui(() =>
            {
                var form = new FormUpdate();
                form.Show(CForm.Main);
                return form;
            });
        }

        private static void Run(FormUpdate form, bool manual, string path, string item, int seconds)
        {
            Lab.Ui(() =>
            {
                form.RadioManual.Checked = manual;
                form.RadioLatest.Checked = !manual;
                form.PathBox.Text = path;
                form.ItemBox.SelectedItem = item;
                form.ConfirmClick(null, EventArgs.Empty);
            });
            // The form closes or hides once every selected device is done, so this is the end of
            // the upgrade; seconds bounds the wait.
            Assert.True(Lab.WaitFor(() => form.IsDisposed || !form.Visible, seconds), "the upgrade form stayed open");
        }

        [Fact]
        public void ManualFileUpgradesTheSelectedDevicesWhichComeBackWithItsVersion()
        {
            var devices = Lab.Devices(
                new Device(Family.ZalvaRel, "10.77.0.81", 80, "04"),
                new Device(Family.LORVALIA, "10.77.0.82", 8082, "04"));
            Lab.Search(devices);
            Lab.Select(devices);
            var file = Path.Combine(NewFolder("A1D-500-V1.20.03.upg"), "A1D-500-V1.20.03.upg");
            Run(Open(), true, file, FormUpdate.ItemFirmware, 300);
            foreach (var d in devices)
            {
                Assert.Equal("A1D-500-V1.20.03", d.Firmware);
                Assert.Equal("A1D-500-V1.20.03", Lab.Cell(d.Mac, VCol.Fw));
                Assert.Equal(CText.IDS_ST_OK, Lab.Cell(d.Mac, VCol.Status));
            }
            // A reopened form starts on Latest again but still holds the manual path last used.
            var again = Open();
            Assert.True(Lab.Ui(() => again.RadioLatest.Checked));
            Lab.Ui(() => again.RadioManual.Checked = true);
            Assert.Equal(file, Lab.Ui(() => again.PathBox.Text));
            Lab.Ui(() => again.Close());
        }

        [Fact]
        public void LatestInFolderUpgradesADeviceAddedByHandWhichComesBackWithItsVersion()
        {
            var d = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.78", 80, "04"))[0];
            try
            {
                Lab.Ui(() =>
                {
                    CTextBox.Ip1.Text = "10";
                    CTextBox.Ip2.Text = "77";
                    CTextBox.Ip3.Text = "0";
                    CTextBox.Ip4.Text = "78";
                    CTextBox.Port.Text = "80";
                    MDevice.Add(null, EventArgs.Empty);
                });
                Assert.True(Lab.WaitFor(() => Lab.Cell(d.Mac, VCol.Status) == CText.IDS_ST_MANUALADD_OK), "the device was not added");
                // The wait window must be gone before the selection changes.
                Assert.True(Lab.WaitFor(() => !CForm.SimpleWait.Visible, 10), "the wait window stayed open");
                Lab.Select(d);
                Run(Open(), false, NewFolder("A1D-500-V1.00.09.upg"), FormUpdate.ItemFirmware, 300);
                Assert.Equal("A1D-500-V1.00.09", d.Firmware);
                Assert.Equal("A1D-500-V1.00.09", Lab.Cell(d.Mac, VCol.Fw));
                Assert.Equal(CText.IDS_ST_OK, Lab.Cell(d.Mac, VCol.Status));
            }
            finally
            {
                Lab.Ui(() => MDevice.Remove(null, EventArgs.Empty)); // saved, it would come back with every search
            }
        }

        [Fact]
        public void FileOfAnotherPlatformIsRefused()
        {
            var d = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.83", 80, "04"))[0];
            Lab.Search(d);
            Lab.Select(d);
            var file = Path.Combine(NewFolder("A1D-509-V1.20.03.upg"), "A1D-509-V1.20.03.upg");
            Run(Open(), true, file, FormUpdate.ItemFirmware, 30);
            Assert.Equal(CText.IDS_PP_VERSION, Lab.Cell(d.Mac, VCol.Status));
            // Refused, so the device keeps the lab's starting version.
            Assert.Equal("A1D-500-V1.00.00", d.Firmware);
        }

        [Fact]
        public void LatestInFolderTakesTheNewestFileOfTheDevicesPlatform()
        {
            var d = Lab.Devices(new Device(Family.ZalvaRel, "10.77.0.84", 80, "04"))[0];
            Lab.Search(d);
            Lab.Select(d);
            // Only A1D-500 .upg files match this device. 1.30.02 is the newest of them, whatever
            // the order they are written in. The 509 file belongs to another platform, and the
            // .bin has a higher number but the wrong extension.
            var dir = NewFolder("A1D-500-V1.10.00.upg", "A1D-500-V1.30.02.upg", "A1D-500-V1.20.00.upg",
                "A1D-509-V1.90.00.upg", "A1D-500-V1.99.00.bin");
            var form = Open();
            // the device takes the file at once: G.StopStop ends the program's wait for its restart
            Lab.Ui(() =>
            {
                form.RadioLatest.Checked = true;
                form.PathBox.Text = dir;
                form.ItemBox.SelectedItem = FormUpdate.ItemFirmware;
                form.ConfirmClick(null, EventArgs.Empty);
            });
            try
            {
                Assert.True(Lab.WaitFor(() => d.Firmware != "A1D-500-V1.00.00", 60), "no upgrade");
                Assert.Equal("A1D-500-V1.30.02", d.Firmware);
            }
            finally
            {
                G.StopStop = true;
                Lab.WaitFor(() => form.IsDisposed || !form.Visible, 60);
                // Cleared again so the flag does not carry into the next test, which shares the
                // same program state.
                G.StopStop = false;
            }
        }

        [Fact]
        public void DownloadCenterUpgradesItsPlatformsOnly()
        {
            var devices = Lab.Devices(
                new Device(Family.LORVALIA, "10.77.0.85", 80, "05"),
                new Device(Family.ZalvaRel, "10.77.0.86", 80, "04"));
            // Read before the search so the test knows which version the download center hands
            // out.
            var offered = devices[0].CenterFirmware;
            Lab.Search(devices);
            Lab.Select(devices);
            var form = Open();
            Lab.Ui(() =>
            {
                form.ItemBox.SelectedItem = CText.NEW_DOWNLOAD_CENTER;
                form.ConfirmClick(null, EventArgs.Empty);
            });
            try
            {
                Assert.True(Lab.WaitFor(() => devices[0].Firmware == offered, 60), "no upgrade from the download center");
                Assert.True(Lab.WaitFor(() => Lab.Cell(devices[1].Mac, VCol.Status) == CText.NEW_NOT_SUPPORT, 10));
                // This family is not offered by the download center, so its version stays as it
                // started.
                Assert.Equal("A1D-500-V1.00.00", devices[1].Firmware);
            }
            finally
            {
                G.StopStop = true;
                Lab.WaitFor(() => form.IsDisposed || !form.Visible, 60);
                G.StopStop = false;
            }
        }

        [Fact]
        public void DownloadCenterReportsADeviceGoneBeforeItsDownload()
        {
            var d = Lab.Devices(new Device(Family.LORVALIA, "10.77.0.89", 80, "05"))[0];
            Lab.Search(d);
            Lab.Select(d);
            var form = Open();
            Lab.Ui(() =>
            {
                form.ItemBox.SelectedItem = CText.NEW_DOWNLOAD_CENTER;
                form.ConfirmClick(null, EventArgs.Empty);
            });
            Assert.True(Lab.WaitFor(() => Lab.Cell(d.Mac, VCol.Status) == CText.NEW_DOWNLOAD_CENTER_GET_NEW_FW), "no new firmware found");
            // Stopped after the new firmware is found but before its download, so the status must
            // end as a download failure.
            Lab.Stop(d);
            Assert.True(Lab.WaitFor(() => form.IsDisposed || !form.Visible, 60), "the upgrade form stayed open");
            Assert.Equal(CText.NEW_DOWNLOAD_CENTER_DOWNLOAD_FAIL, Lab.Cell(d.Mac, VCol.Status));
        }

        [Fact]
        public void ShortFirmwareVersionBesideADeviceThatTakesAnIspImageIsNotSupported()
        {
            var devices = Lab.Devices(
                new Device(Family.ZalvaRel, "10.77.0.80", 80, "04"),
                new Device(Family.ENR, "10.77.0.79", 80, "31", firmware: "V2.0.1"));
            Lab.Search(devices);
            Lab.Select(devices);
            // Cleared so the wait below sees the form this click opens, not one left from earlier.
            CForm.Update = null;
            // Queued with BeginInvoke rather than run through Lab.Ui, so the test thread does not
            // wait on the click's handler.
            CForm.Main.BeginInvoke((MethodInvoker)(() => CButon.OpenUpdate.PerformClick()));
            Assert.True(Lab.WaitFor(() => CForm.Update != null && CForm.Update.Visible), "the upgrade form did not open");
            // The 509 file fits neither device. The first reports no matching file, and the
            // second, with its short version, is not supported at all.
            Run((FormUpdate)CForm.Update, false, NewFolder("A1D-509-V1.90.00.upg"), FormUpdate.ItemFirmware, 30);
            Assert.Equal(CText.IDS_ST_FINDFILE_FW, Lab.Cell(devices[0].Mac, VCol.Status));
            Assert.Equal(CText.NEW_NOT_SUPPORT, Lab.Cell(devices[1].Mac, VCol.Status));
        }

        [Fact]
        public void UpgradeButtonOffersTheIspImageOnlyForADeviceThatTakesOne()
        {
            var devices = Lab.Devices(
                new Device(Family.ZalvaRel, "10.77.0.87", 80, "04"),
                new Device(Family.ZalvaRel, "10.77.0.88", 80, "01"));
            Lab.Search(devices);
            // Devices[1] is checked first, so a list left over from devices[0] cannot make the
            // test pass.
            foreach (var selected in new[] { devices[1], devices[0] })
            {
                Lab.Select(selected);
                CForm.Update = null;
                CForm.Main.BeginInvoke((MethodInvoker)(() => CButon.OpenUpdate.PerformClick()));
                Assert.True(Lab.WaitFor(() => CForm.Update != null && CForm.Update.Visible), "the upgrade form did not open");
                // Read before closing, while the form still exists.
                var items = Lab.Ui(() => ((FormUpdate)CForm.Update).ItemBox.Items.Cast<string>().ToArray());
                Lab.Ui(() => CForm.Update.Close());
                // Only the "04" device is offered the ISP image.
                Assert.Equal(selected == devices[0], items.Contains("ISP Image"));
                Assert.Contains(FormUpdate.ItemFirmware, items);
                Assert.Contains(CText.NEW_DOWNLOAD_CENTER, items);
            }
        }
    }
}
