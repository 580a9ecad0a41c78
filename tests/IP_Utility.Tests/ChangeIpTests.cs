using System;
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
    /// xUnit runs the tests of one collection one after another. These share the lab devices and
    /// the one program window.
    /// </summary>
    [Collection("Lab")]
    public class ChangeIpTests
    {
        private readonly Device[] _devices;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from Lab.Reset with
        /// these two devices listed and selected.
        /// </summary>
        public ChangeIpTests()
        {
            Lab.Reset();
            _devices = Lab.Devices(
                new Device(Family.ZalvaRel, "10.77.0.141", 80, "04"),
                new Device(Family.LORVALIA, "10.77.0.142", 80, "05"));
            Lab.Search(_devices);
            Lab.Select(_devices);
        }

        private static FormChangeIp OpenStatic(string start)
        {
            return Lab.Ui(() =>
            {
                var form = new FormChangeIp();
                form.Show();
                form.Static.Checked = true;
                form.StartIpBox.Text = start;
                form.MaskBox.Text = "255.255.255.0";
                form.GatewayBox.Text = "10.77.0.1";
                return form;
            });
        }

        [Fact]
        public void StaticAddressesFromTheStartAddressAreTakenAndListed()
        {
            var form = OpenStatic("10.77.0.160");
            Lab.Ui(() => form.ConfirmClick(CPictureBox.ChangeIpConfirm, EventArgs.Empty));

            Assert.True(Lab.WaitFor(() => _devices.All(d => Lab.Cell(d.Mac, VCol.Status) == CText.IDS_ST_OK_SETIP), 240),
                "not every device reported its new address");
            var expected = new[] { "10.77.0.160", "10.77.0.161" };
            // Which device gets which address is not asserted, so both sides are compared sorted.
            Assert.Equal(expected, _devices.Select(d => Lab.Cell(d.Mac, VCol.Ip)).OrderBy(ip => ip));
            Assert.Equal(expected, _devices.Select(d => d.Ip.ToString()).OrderBy(ip => ip));
            Assert.Equal(2, Default.WanType);
            Assert.True(Lab.WaitFor(() => form.IsDisposed || !form.Visible), "the form stayed open");
            Assert.False(G.OnChangeIp);
        }

        [Fact]
        public void StartAddressInAnotherSubnetIsRefused()
        {
            var form = OpenStatic("192.168.77.10");
            // Posted with BeginInvoke so this thread stays free to find the message box and close
            // it.
            Lab.Ui(() => CForm.Main.BeginInvoke(new Action(() => form.ConfirmClick(CPictureBox.ChangeIpConfirm, EventArgs.Empty))));

            Assert.True(Lab.WaitFor(() => Application.OpenForms.OfType<SimpleMBox>().Any(), 10), "no message");
            Assert.Equal(CText.NEW_IS_NOT_SAME_SUBNET, Lab.Ui(() => CLabel.MBox.Text));
            Lab.Ui(() => Application.OpenForms.OfType<SimpleMBox>().First().Close());
            // A refused start address must leave the confirm button usable and reach no device.
            Assert.True(Lab.Ui(() => CPictureBox.ChangeIpConfirm.Enabled));
            Assert.False(G.OnChangeIp);
            Assert.NotEqual("192.168.77.10", Default.WanIp);
            Assert.Equal(new[] { "10.77.0.141", "10.77.0.142" }, _devices.Select(d => d.Ip.ToString()));
            Assert.All(_devices, d => Assert.DoesNotContain(d.Log(), l => l.Contains("ip change")));
            Lab.Ui(() => form.Close());
        }
    }
}
