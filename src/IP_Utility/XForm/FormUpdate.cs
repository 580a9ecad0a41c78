/*
 * Collects an upgrade item and either a folder (latest mode) or one file (manual mode), then
 * starts a firmware upgrade of the selected devices. As in the restore dialog, one PathBox serves
 * both modes: _folder and _file are kept apart, edits follow the current radio, ShowPath swaps the
 * text, and both are saved under the UPDATE key. The download-center item bypasses the path
 * entirely. Confirm maps the other items to an Upgrade Mode, locks the dialog through Started and
 * hands over to Upgrade.Go, or for Bootloader runs Upgrade.GoBootFw on a background task.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    // firmware upgrade of the selected devices: an upgrade item, and a file or the latest matching
    // file of each device in a folder (Upgrade.Go / GoDownLoaderCenter close the form)
    internal class FormUpdate : Form
    {
        private const string PathKey = "UPDATE";
        internal const string ItemFirmware = "Firmware";
        internal const string ItemFirmwareAll = "Firmware All";
        internal const string ItemBootloader = "Bootloader";
        internal readonly RadioButton RadioLatest;
        internal readonly RadioButton RadioManual;
        internal readonly TextBox PathBox;
        internal readonly ComboBox ItemBox;
        private readonly Label _hit;
        private readonly Label _pathLabel;
        private string _folder;
        private string _file;

        public FormUpdate()
        {
            DoDraw.Dialog(this, "FormUpdate", CText.IDC_BT_FW_UPG, new Size(420, 210));
            CForm.Update = this;
            RadioLatest = new RadioButton { Text = CText.IDC_RA_FW_LATEST, Location = new Point(12, 10), Size = new Size(195, 22), Checked = true };
            RadioManual = new RadioButton { Text = CText.IDC_RA_FW_MANUAL, Location = new Point(212, 10), Size = new Size(195, 22) };
            _hit = new Label { Text = CText.IDC_RA_FW_LATEST_HIT, Location = new Point(12, 36), Size = new Size(396, 32) };
            _pathLabel = new Label { Location = new Point(12, 72), Size = new Size(300, 18) };
            PathBox = new TextBox { Name = "PathBox", Location = new Point(12, 92), Size = new Size(300, 21) };
            CPictureBox.UpdateSelect = DoEvent.PictureButton(new Point(320, 89), new Size(90, 26), SelectClick);
            // DropDownList rules out typed text, so SelectedItem is one of the strings added
            // below.
            ItemBox = new ComboBox { Name = "ItemBox", Location = new Point(12, 128), Size = new Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            ItemBox.Items.Add(ItemFirmware);
            // Upgrade.CanUpgType names it when a selected device takes an ISP image
            if (G.CanIspUpgItem != string.Empty) ItemBox.Items.Add(G.CanIspUpgItem);
            // When the ISP item is present it sits at index 1, between Firmware and Firmware All.
            ItemBox.Items.AddRange(new object[] { ItemFirmwareAll, ItemBootloader, CText.NEW_DOWNLOAD_CENTER });
            // Index 0 is Firmware, so a plain Confirm upgrades firmware.
            ItemBox.SelectedIndex = 0;
            CPictureBox.UpdateConfirm = DoEvent.PictureButton(new Point(165, 168), new Size(90, 28), ConfirmClick);
            Controls.AddRange(new Control[]
            {
                RadioLatest, RadioManual, _hit, _pathLabel, PathBox, CPictureBox.UpdateSelect, ItemBox,
                CPictureBox.UpdateConfirm
            });
            var last = LoadSave.PathFileLoad(PathKey);
            _folder = last != null ? last[0] : Application.StartupPath;
            _file = last != null ? last[1] : string.Empty;
            ShowPath();
            PathBox.TextChanged += (sender, e) =>
            {
                if (RadioManual.Checked) _file = PathBox.Text;
                else _folder = PathBox.Text;
            };
            RadioManual.CheckedChanged += (sender, e) => ShowPath();
            // the next opening asks the devices again
            FormClosed += (sender, e) => G.CanIspUpgItem = string.Empty;
        }

        private void ShowPath()
        {
            // The latest-mode hint is shown only while latest mode is selected.
            _hit.Visible = RadioLatest.Checked;
            _pathLabel.Text = RadioManual.Checked ? CText.IDS_UI_FW_UPGFILE : CText.IDS_UI_FW_PATH;
            PathBox.Text = RadioManual.Checked ? _file : _folder;
        }

        internal void SelectClick(object sender, EventArgs e)
        {
            DoDraw.Browse(this, PathBox, RadioManual.Checked);
        }

        internal void ConfirmClick(object sender, EventArgs e)
        {
            var item = (string)ItemBox.SelectedItem;
            // The download center needs no path, so it starts before the path checks and stores
            // nothing under UPDATE.
            if (item == CText.NEW_DOWNLOAD_CENTER)
            {
                Started();
                Upgrade.GoDownLoaderCenter();
                return;
            }
            var path = PathBox.Text.Trim();
            if (RadioManual.Checked ? !File.Exists(path) : !Directory.Exists(path))
            {
                SelectClick(sender, e);
                return;
            }
            LoadSave.PathFileSave(_folder, _file, PathKey);
            // Firmware All gives Mode 2, and Firmware or Bootloader give 0. Any other item gives
            // 1; with the download center already handled, that leaves the ISP item named by
            // G.CanIspUpgItem.
            var o = new Upgrade
            {
                File = path,
                Auto = RadioLatest.Checked,
                Mode = item == ItemFirmwareAll ? 2 : item == ItemFirmware || item == ItemBootloader ? 0 : 1
            };
            // Started locks the dialog after the Upgrade object is built and before either upgrade
            // call.
            Started();
            if (item != ItemBootloader)
            {
                Upgrade.Go(o);
                return;
            }
            // GoBootFw is run on a task here, and the form is closed from that task through
            // BeginInvoke once it returns.
            Task.Factory.StartNew(() =>
            {
                Upgrade.GoBootFw(o);
                BeginInvoke((MethodInvoker)Close);
            });
        }

        private void Started()
        {
            // The hint label is reused as the waiting message and is made visible even in manual
            // mode.
            _hit.Text = CText.IDS_PP_WAITING_FW;
            _hit.Visible = true;
            G.StopStop = false;
            CPictureBox.UpdateSelect.Enabled = false;
            CPictureBox.UpdateConfirm.Enabled = false;
            ItemBox.Enabled = false;
        }
    }
}
