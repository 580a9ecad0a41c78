using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Parameter;
using Xunit;
using Device = Camera.Device;
using Family = Camera.Family;

namespace IP_Utility.Tests
{
    [Collection("Lab")]
    public class SearchTests
    {
        private readonly Device[] _devices;

        public SearchTests()
        {
            Lab.Reset();
            // The constructor runs before each test, so every test gets these three devices
            // freshly started after Reset.
            _devices = Lab.Devices(
                new Device(Family.ZalvaRel, "10.77.0.31", 80, "04"),
                new Device(Family.LORVALIA, "10.77.0.32", 8080, "05"),
                new Device(Family.ENR, "10.77.0.33", 80, "31"));
        }

        [Fact]
        public void RefreshListsEveryFamilyWithItsValues()
        {
            Lab.Search(_devices);
            foreach (var d in _devices)
            {
                Assert.Equal(d.Ip.ToString(), Lab.Cell(d.Mac, VCol.Ip));
                Assert.Equal(d.Serial, Lab.Cell(d.Mac, VCol.Sn));
                Assert.Equal(d.Firmware, Lab.Cell(d.Mac, VCol.Fw));
                Assert.Equal(d.Model, Lab.Cell(d.Mac, VCol.Model));
                Assert.Equal(d.Platform.Code, Lab.Cell(d.Mac, VCol.Platform));
                Assert.Equal(d.HttpPort.ToString(), Lab.Cell(d.Mac, VCol.Port));
            }
            // The label holds the caption, one space, then the count.
            Assert.Equal(CText.IDS_UI_TOTAL + " 3", Lab.Ui(() => CLabel.DeviceTotal.Text));
        }

        [Fact]
        public void AdvancedSearchFillsNamesAndInfo()
        {
            // Switched off again in finally, because this static flag is process-wide and the
            // other tests run with it off.
            Control.CheckForIllegalCrossThreadCalls = true; // the grid is filled on its own thread only
            try
            {
                Lab.Ui(() => CComboBox.SearchType.SelectedIndex = 1);
                // Only the first two devices are expected to get a name. Each name ends in a
                // newline.
                Assert.True(Lab.WaitFor(() => _devices.Take(2).All(d => Lab.Cell(d.Mac, VCol.Name) == d.Get("VIDEO_CAMERA_NAME") + "\n")));
                // The picture cell's tooltip lists settings as KEY=value. 8080 is the second
                // device's port.
                Assert.Contains("PORT_HTTP=8080", Lab.Ui(() => Lab.Row(_devices[1].Mac).Cells[VCol.APic].ToolTipText));
            }
            finally
            {
                Control.CheckForIllegalCrossThreadCalls = false;
            }
            Assert.True(Lab.Ui(() => CDataGridView.View.Columns[VCol.Name].Visible));
        }

        [Fact]
        public void WrongAccountShowsTheAuthenticationFailure()
        {
            Lab.Ui(() =>
            {
                CTextBox.Pwd.Text = "wrong";
                // The handler is called directly, so the wrong password is taken before the search
                // type change starts the advanced search.
                DoEvent.ChangeAccount(CTextBox.Pwd, EventArgs.Empty);
                CComboBox.SearchType.SelectedIndex = 1;
            });
            Assert.True(Lab.WaitFor(() => Lab.Cell(_devices[0].Mac, VCol.Status) == CText.IDS_ST_AUTH_FAIL));
        }

        [Fact]
        public void HeaderCheckMenuAndRemoveActOnRows()
        {
            Lab.Search(_devices);
            // OnClick is protected, so it is invoked through reflection. The header click checks
            // all three rows.
            Lab.Ui(() => CPictureBox.View.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(CPictureBox.View, new object[] { EventArgs.Empty }));
            Assert.Equal(3, Lab.Ui(() => Function.Data.Select(VCol.Mac).Count));

            Lab.Ui(() =>
            {
                // Only the first row may be selected when the menu acts.
                CDataGridView.View.ClearSelection();
                Lab.Row(_devices[0].Mac).Selected = true;
                G.MenuUnselect.PerformClick();
            });
            // The false argument selects the unchecked rows: after Unselect, that is only the
            // first device.
            Assert.Equal(new[] { _devices[0].Mac }, Lab.Ui(() => Function.Data.Select(VCol.Mac, false)));

            Lab.Ui(() => G.MenuRemove.PerformClick());
            Assert.Null(Lab.Row(_devices[0].Mac));
            Assert.Equal(CText.IDS_UI_TOTAL + " 2", Lab.Ui(() => CLabel.DeviceTotal.Text));
        }

        [Fact]
        public void ControlSExportsTheListToCsv()
        {
            Lab.Search(_devices);
            var before = Directory.GetFiles(Application.StartupPath, "IPUtility_*.csv");
            // FormMain_KeyDown is private. It is called with Ctrl+S and the form as sender.
            Lab.Ui(() => CForm.Main.GetType().GetMethod("FormMain_KeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(CForm.Main, new object[] { CForm.Main, new KeyEventArgs(Keys.Control | Keys.S) }));
            // Files from before are excluded. Single fails if the export wrote none, or more than
            // one.
            var file = Directory.GetFiles(Application.StartupPath, "IPUtility_*.csv").Except(before).Single();
            var lines = File.ReadAllLines(file);
            File.Delete(file);
            // Three devices give four lines: one line more than there are rows.
            Assert.Equal(4, lines.Length);
            Assert.Contains(lines, l => l.Contains(_devices[2].Ip + "," + _devices[2].Serial + "," + _devices[2].Mac));
        }
    }
}
