using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using IP_Utility.Function;
using IP_Utility.Parameter;
using IP_Utility.XForm;
using Xunit;

namespace IP_Utility.Tests
{
    [Collection("Lab")]
    public class ManualScanTests
    {
        public ManualScanTests()
        {
            Lab.Reset();
        }

        private static void TypeAddress(string ip, int port)
        {
            // The address must have four dotted parts, or the indexing below throws.
            var parts = ip.Split('.');
            Lab.Ui(() =>
            {
                CTextBox.Ip1.Text = parts[0];
                CTextBox.Ip2.Text = parts[1];
                CTextBox.Ip3.Text = parts[2];
                CTextBox.Ip4.Text = parts[3];
                CTextBox.Port.Text = port.ToString();
            });
        }

        private static XElement Saved(string section, string element, string attribute, string value)
        {
            var s = XDocument.Load(Lab.SettingFile).Root.Element(section);
            // Returns null when the section is missing. An element without the attribute makes the
            // lambda throw.
            return s == null ? null : s.Elements(element).FirstOrDefault(x => x.Attribute(attribute).Value == value);
        }

        // saved devices come back with every search: none for the tests after these
        private static void ForgetManualDevices()
        {
            Lab.Ui(() =>
            {
                // The entries are removed from the in-memory settings and then saved, so the
                // program and the file both forget them.
                G.SettingXml.Elements("MANUAL_IP").Remove();
                LoadSave.SaveXml();
            });
        }

        // the "please wait" window of an add closes once the add is done
        private static bool WaitWindowClosed()
        {
            // The first second gives the wait window time to appear. A window that was never
            // created counts as not closed.
            Thread.Sleep(1000);
            return Lab.WaitFor(() => CForm.SimpleWait != null && !CForm.SimpleWait.Visible, 10);
        }

        [Fact]
        public void AddByAddressListsTheDeviceWithItsValuesSavesItAndRemoveForgetsIt()
        {
            var d = Lab.Devices(new Camera.Device(Camera.Family.ZalvaRel, "10.77.0.61", 8061, "04"))[0];
            try
            {
                TypeAddress("10.77.0.61", 8061);
                Lab.Ui(() => MDevice.Add(null, EventArgs.Empty));
                Assert.True(Lab.WaitFor(() => Lab.Row("10.77.0.61") != null), "the device was not listed");
                Assert.Equal(d.Mac, Lab.Cell("10.77.0.61", VCol.Mac));
                Assert.Equal(d.Serial, Lab.Cell("10.77.0.61", VCol.Sn));
                Assert.Equal(d.Firmware, Lab.Cell("10.77.0.61", VCol.Fw));
                Assert.Equal(d.Model, Lab.Cell("10.77.0.61", VCol.Model));
                Assert.Equal(d.Get("V2_MULTICAST_IP"), Lab.Cell("10.77.0.61", VCol.MulticastIp));
                Assert.Equal("31", Lab.Cell("10.77.0.61", VCol.Code));
                Assert.Equal(CText.IDS_ST_MANUALADD_OK, Lab.Cell("10.77.0.61", VCol.Status));
                Assert.True(WaitWindowClosed(), "the wait window stayed open");
                var saved = Saved("MANUAL_IP", "DEVICE", "Ip", "10.77.0.61");
                Assert.NotNull(saved);
                Assert.Equal(d.Mac, saved.Attribute("Mac").Value);
                Assert.Equal("8061", saved.Attribute("Port").Value);

                // Remove is checked without waiting: the row and the saved DEVICE entry are both
                // gone as soon as it returns.
                Lab.Ui(() => MDevice.Remove(null, EventArgs.Empty));
                Assert.Null(Lab.Row("10.77.0.61"));
                Assert.Null(Saved("MANUAL_IP", "DEVICE", "Ip", "10.77.0.61"));
            }
            finally
            {
                // Runs even after a failed assert, so later tests see no saved device and no
                // running camera.
                ForgetManualDevices();
                Lab.Stop(d);
            }
        }

        [Fact]
        public void AddWhereNothingAnswersReportsTheFailureAndSavesNothing()
        {
            // No device was started at this address.
            TypeAddress("10.77.0.69", 80);
            Lab.Ui(() => MDevice.Add(null, EventArgs.Empty));
            Assert.True(Lab.WaitFor(() => Lab.Row("10.77.0.69") != null), "the failure was not listed");
            Assert.Equal("32", Lab.Cell("10.77.0.69", VCol.Code));
            Assert.Equal(CText.IDS_ST_MANUALADD_FAIL, Lab.Cell("10.77.0.69", VCol.Status));
            Assert.True(WaitWindowClosed(), "the wait window stayed open");
            Assert.Null(Saved("MANUAL_IP", "DEVICE", "Ip", "10.77.0.69"));

            // a port beyond 65535 fails the same way
            TypeAddress("10.77.0.67", 70000);
            Lab.Ui(() => MDevice.Add(null, EventArgs.Empty));
            Assert.True(Lab.WaitFor(() => Lab.Row("10.77.0.67") != null), "the failure was not listed");
            Assert.Equal("32", Lab.Cell("10.77.0.67", VCol.Code));
            Assert.True(WaitWindowClosed(), "the wait window stayed open");

            // a host that never answers a connect (what is sent to it goes to a MAC that nobody has): the check gives up, the program goes on
            using (var ip = System.Diagnostics.Process.Start("ip", "neigh replace 10.77.0.58 lladdr 02:00:00:00:00:58 dev lab0 nud permanent")) ip.WaitForExit();
            TypeAddress("10.77.0.58", 80);
            Lab.Ui(() => MDevice.Add(null, EventArgs.Empty));
            Assert.True(Lab.WaitFor(() => Lab.Row("10.77.0.58") != null), "the failure was not listed");
            Thread.Sleep(1000); // the connect still pending ends once its socket is closed
            Assert.Equal("32", Lab.Cell("10.77.0.58", VCol.Code));
        }

        [Fact]
        public void EmptyIpBoxAddsNothing()
        {
            TypeAddress("10.77.0.68", 80);
            // With one octet empty, the address is incomplete.
            Lab.Ui(() => CTextBox.Ip3.Text = string.Empty);
            // The wait window is kept from before the add. Seeing the same instance afterwards
            // shows none was created.
            var wait = CForm.SimpleWait;
            Lab.Ui(() => MDevice.Add(null, EventArgs.Empty));
            // No state changes, so there is nothing to poll for. A fixed second is allowed
            // instead.
            Thread.Sleep(1000);
            Assert.Equal(0, Lab.Ui(() => CDataGridView.View.Rows.Count));
            Assert.Same(wait, CForm.SimpleWait);
        }

        [Fact]
        public void ScanOverARangeListsBothDevices()
        {
            var devices = Lab.Devices(new Camera.Device(Camera.Family.ZalvaRel, "10.77.0.64", 80, "04"),
                new Camera.Device(Camera.Family.LORVALIA, "10.77.0.65", 80, "09"));
            try
            {
                Lab.Ui(() =>
                {
                    // The constructor is run only for its effect; the object is not kept.
                    new XScan();
                    // Existing zones are unticked, so only the zone added below is scanned.
                    foreach (DataGridViewRow row in CDataGridView.XScan.Rows) row.Cells[VCol.Select].Value = false;
                    CTextBox.SIp1.Text = CTextBox.EIp1.Text = "10";
                    CTextBox.SIp2.Text = CTextBox.EIp2.Text = "77";
                    CTextBox.SIp3.Text = CTextBox.EIp3.Text = "0";
                    // The range 63 to 66 is inclusive, giving QTY 4. Devices sit at 64 and 65, and
                    // both ends stay empty.
                    CTextBox.SIp4.Text = "63";
                    CTextBox.EIp4.Text = "66";
                    CTextBox.SPort.Text = "80";
                    XScan.ZoneAdd(null, EventArgs.Empty);
                    var zone = CDataGridView.XScan.Rows.Cast<DataGridViewRow>().Last();
                    Assert.Equal("10.77.0.63", zone.Cells["IP_START"].Value);
                    Assert.Equal(4, zone.Cells["QTY"].Value);
                    XScan.ScanGo(null, EventArgs.Empty);
                    // ScanGo returns while the scan still runs. G.OnXScan stays true until the
                    // scan ends.
                    Assert.True(G.OnXScan);
                });
                // The zone is already in the file when ScanGo returns.
                Assert.Equal("4", Saved("SCAN_ZONE", "ZONE", "IPSTART", "10.77.0.63").Attribute("QTY").Value);
                Assert.True(Lab.WaitFor(() => !G.OnXScan, 60), "the scan did not end");
                foreach (var d in devices)
                {
                    Assert.Equal(d.Mac, Lab.Cell(d.Ip.ToString(), VCol.Mac));
                    Assert.Equal("31", Lab.Cell(d.Ip.ToString(), VCol.Code));
                }
                Assert.Null(Lab.Row("10.77.0.63"));
                Assert.Null(Lab.Row("10.77.0.66"));
            }
            finally
            {
                // Any manual devices saved during the scan are removed before the next test.
                ForgetManualDevices();
                Lab.Stop(devices);
            }
        }
    }
}
