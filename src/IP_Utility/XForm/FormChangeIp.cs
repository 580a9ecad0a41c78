using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using EVVADEX.FUNC;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    // change IP of the selected devices: DHCP, static from a start address, or the DHCP address kept
    // as static (the ChangeIp runs close the form)
    internal class FormChangeIp : Form
    {
        internal readonly RadioButton Dynamic;
        internal readonly RadioButton Static;
        internal readonly RadioButton FollowDhcp;
        internal readonly TextBox StartIpBox;
        internal readonly TextBox MaskBox;
        internal readonly TextBox GatewayBox;

        public FormChangeIp()
        {
            DoDraw.Dialog(this, "FormChangeIp", CText.IDC_BT_IP_SET, new Size(360, 230));
            CForm.ChangeIp = this;
            Dynamic = new RadioButton { Text = CText.IDC_RA_DYNAMIC, Location = new Point(12, 10), Size = new Size(330, 20) };
            FollowDhcp = new RadioButton { Text = CText.NEW_CHANGE_IP_FOLLOW_DHCP, Location = new Point(12, 34), Size = new Size(330, 20) };
            // Static starts checked and the boxes start enabled, so the handler below need not run
            // once at start.
            Static = new RadioButton { Text = CText.IDC_RA_STATIC, Location = new Point(12, 58), Size = new Size(330, 20), Checked = true };
            StartIpBox = new TextBox { Name = "StartIpBox", Location = new Point(150, 86), Size = new Size(180, 21), Text = Default.WanIp };
            MaskBox = new TextBox { Name = "MaskBox", Location = new Point(150, 114), Size = new Size(180, 21), Text = Default.Mask };
            GatewayBox = new TextBox { Name = "GatewayBox", Location = new Point(150, 142), Size = new Size(180, 21), Text = Default.Getway };
            var labels = new[]
            {
                new Label { Text = CText.IDS_UI_IP_STARTIP, Location = new Point(30, 89), Size = new Size(115, 18) },
                new Label { Text = CText.IDS_UI_IP_MASK, Location = new Point(30, 117), Size = new Size(115, 18) },
                new Label { Text = CText.IDS_UI_IP_GATEWAY, Location = new Point(30, 145), Size = new Size(115, 18) }
            };
            Static.CheckedChanged += (sender, e) =>
            {
                StartIpBox.Enabled = MaskBox.Enabled = GatewayBox.Enabled = Static.Checked;
            };
            CPictureBox.ChangeIpConfirm = DoEvent.PictureButton(new Point(135, 186), new Size(90, 28), ConfirmClick);
            Controls.AddRange(new Control[] { Dynamic, FollowDhcp, Static, StartIpBox, MaskBox, GatewayBox });
            Controls.AddRange(labels);
            Controls.Add(CPictureBox.ChangeIpConfirm);
        }

        internal void ConfirmClick(object sender, EventArgs e)
        {
            G.StopStop = false;
            if (Dynamic.Checked)
            {
                Default.WanType = 1;
                // the button is disabled only once a run starts. Every early return leaves it
                // enabled so the user can correct the input.
                CPictureBox.ChangeIpConfirm.Enabled = false;
                ChangeIp.RunDhcp();
                return;
            }
            if (FollowDhcp.Checked)
            {
                Default.WanType = 2;
                CPictureBox.ChangeIpConfirm.Enabled = false;
                ChangeIp.RunD2S();
                return;
            }
            var start = ReadIp(StartIpBox);
            var mask = ReadIp(MaskBox);
            // all three boxes are read before the check, so when several are bad the focus ends on
            // the last bad one.
            var gateway = ReadIp(GatewayBox);
            if (start == null || mask == null || gateway == null) return;
            // the devices must stay reachable from the chosen network interface
            var local = G.LockIp == null ? Net.LocationIp() : new List<IPAddress> { G.LockIp };
            // only the start address is tested. Addresses whose mask is unknown are skipped, and
            // if none remain the change is refused.
            if (!local.Any(ip => Net.GetSubnetMask(ip) != null &&
                                 start.IsInSameSubnet(ip, IPAddress.Parse(Net.GetSubnetMask(ip)))))
            {
                SimpleMBox.ShowCentered(CText.NEW_IS_NOT_SAME_SUBNET);
                return;
            }
            // FollowDhcp uses the same type 2 as static; only DHCP uses 1.
            Default.WanType = 2;
            // the values kept in Default are the ones the constructor puts in the boxes next time.
            Default.WanIp = start.ToString();
            Default.Mask = mask.ToString();
            Default.Getway = gateway.ToString();
            CPictureBox.ChangeIpConfirm.Enabled = false;
            ChangeIp.RunStatic();
        }

        // a dotted IPv4 address, or null (the box gets the focus)
        private static IPAddress ReadIp(TextBox box)
        {
            IPAddress ip;
            var text = box.Text.Trim();
            // the four-part check matters because IPAddress.TryParse also accepts short forms. For
            // example, "192.168.1" parses but has 3 parts and is rejected, and "::1" has 1 part.
            if (text.Split('.').Length == 4 && IPAddress.TryParse(text, out ip)) return ip;
            box.Focus();
            box.SelectAll();
            return null;
        }
    }
}
