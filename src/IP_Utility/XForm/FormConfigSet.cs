/*
 * Restores device configuration through Config.Restore, from a folder in latest mode or from one
 * .ini file in manual mode. A single PathBox serves both modes. _folder and _file hold the two
 * paths apart, TextChanged writes each edit into the one that matches the current radio, and
 * ShowPath swaps the box text when the mode changes. Both paths are loaded from and saved under
 * the CONFIG_SET key, so each mode keeps its own last path. Confirm checks the path against the
 * current mode before anything starts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    // config restore: the latest file of each device (by MAC) in a folder, or one file for all
    // (Config.Restore closes the form)
    internal class FormConfigSet : Form
    {
        private const string PathKey = "CONFIG_SET";
        internal readonly RadioButton RadioLatest;
        internal readonly RadioButton RadioManual;
        internal readonly TextBox PathBox;
        private readonly Label _pathLabel;
        /// <summary>
        /// Latest-mode folder and manual-mode file; only one of them is shown in PathBox at a time.
        /// </summary>
        private string _folder;
        private string _file;

        public FormConfigSet()
        {
            DoDraw.Dialog(this, "FormConfigSet", CText.IDC_BT_CONFIG_RS, new Size(420, 175));
            CForm.ConfigSet = this;
            RadioLatest = new RadioButton { Text = CText.IDC_RA_CR_LATEST, Location = new Point(12, 10), Size = new Size(195, 22), Checked = true };
            RadioManual = new RadioButton { Text = CText.IDC_RA_CR_MANUAL, Location = new Point(212, 10), Size = new Size(195, 22) };
            _pathLabel = new Label { Location = new Point(12, 42), Size = new Size(300, 18) };
            PathBox = new TextBox { Name = "PathBox", Location = new Point(12, 62), Size = new Size(300, 21) };
            CPictureBox.ConfigSetSelect = DoEvent.PictureButton(new Point(320, 59), new Size(90, 26), SelectClick);
            var rule = new Label { Text = CText.IDS_UI_BK_RULE, Location = new Point(12, 93), Size = new Size(396, 36) };
            CPictureBox.ConfigSetConfirm = DoEvent.PictureButton(new Point(165, 135), new Size(90, 28), ConfirmClick);
            Controls.AddRange(new Control[]
            {
                RadioLatest, RadioManual, _pathLabel, PathBox, CPictureBox.ConfigSetSelect, rule, CPictureBox.ConfigSetConfirm
            });
            var last = LoadSave.PathFileLoad(PathKey);
            _folder = last != null ? last[0] : Application.StartupPath;
            // Element 1 is the stored file path; with nothing stored, manual mode starts with an
            // empty box.
            _file = last != null ? last[1] : string.Empty;
            ShowPath();
            PathBox.TextChanged += (sender, e) =>
            {
                if (RadioManual.Checked) _file = PathBox.Text;
                else _folder = PathBox.Text;
            };
            // CheckedChanged fires on RadioManual both when it becomes checked and when it is
            // cleared, so one handler covers both switches. When ShowPath then sets PathBox.Text,
            // TextChanged sees the new radio state and writes the same value back into the field
            // it came from.
            RadioManual.CheckedChanged += (sender, e) => ShowPath();
        }

        private void ShowPath()
        {
            _pathLabel.Text = RadioManual.Checked ? CText.IDS_UI_CR_FILE : CText.IDS_UI_CR_PATH;
            PathBox.Text = RadioManual.Checked ? _file : _folder;
        }

        internal void SelectClick(object sender, EventArgs e)
        {
            DoDraw.Browse(this, PathBox, RadioManual.Checked, "ini|*.ini");
        }

        internal void ConfirmClick(object sender, EventArgs e)
        {
            var manual = RadioManual.Checked;
            var path = PathBox.Text.Trim();
            // Manual mode needs an existing file and latest mode an existing folder; otherwise the
            // browser opens again and nothing is saved or started.
            if (manual ? !File.Exists(path) : !Directory.Exists(path))
            {
                SelectClick(sender, e);
                return;
            }
            // Both paths are saved, not only the one in use, so the next opening restores each
            // mode's last value.
            LoadSave.PathFileSave(_folder, _file, PathKey);
            CPictureBox.ConfigSetSelect.Enabled = false;
            CPictureBox.ConfigSetConfirm.Enabled = false;
            // The stop flag is cleared just before the restore begins.
            G.StopStop = false;
            Config.Restore(path, manual);
        }
    }
}
