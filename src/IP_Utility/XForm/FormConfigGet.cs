/*
 * Lets the user pick a folder and backs up the configuration of the selected devices into it
 * through Config.SaveFile. The constructor builds the dialog and registers it in CForm.ConfigGet
 * and its two picture buttons in CPictureBox. It fills the path with the last folder stored under
 * the CONFIG_GET key, or with the application's startup folder. Confirm reopens the folder browser
 * while the text is not an existing folder; otherwise it stores the folder and disables both
 * buttons before handing over.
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
    // config backup: one folder, every selected device saved there (Config.SaveFile closes the form)
    internal class FormConfigGet : Form
    {
        private const string PathKey = "CONFIG_GET";
        internal readonly TextBox PathBox;

        public FormConfigGet()
        {
            DoDraw.Dialog(this, "FormConfigGet", CText.IDC_BT_CONFIG_BK, new Size(420, 150));
            CForm.ConfigGet = this;
            var label = new Label { Text = CText.NEW_SAVE_FILE_PATH, Location = new Point(12, 14), Size = new Size(300, 18) };
            PathBox = new TextBox { Name = "PathBox", Location = new Point(12, 35), Size = new Size(300, 21) };
            CPictureBox.ConfigGetSelect = DoEvent.PictureButton(new Point(320, 32), new Size(90, 26), SelectClick);
            var rule = new Label { Text = CText.IDS_UI_BK_RULE, Location = new Point(12, 66), Size = new Size(396, 36) };
            CPictureBox.ConfigGetConfirm = DoEvent.PictureButton(new Point(165, 110), new Size(90, 28), ConfirmClick);
            Controls.AddRange(new Control[] { label, PathBox, CPictureBox.ConfigGetSelect, rule, CPictureBox.ConfigGetConfirm });
            var last = LoadSave.PathFileLoad(PathKey);
            // When nothing was stored, PathFileLoad gives null and the startup folder is used;
            // otherwise element 0 holds the last folder.
            PathBox.Text = last != null ? last[0] : Application.StartupPath;
        }

        internal void SelectClick(object sender, EventArgs e)
        {
            DoDraw.Browse(this, PathBox, false);
        }

        internal void ConfirmClick(object sender, EventArgs e)
        {
            var path = PathBox.Text.Trim();
            if (!Directory.Exists(path))
            {
                SelectClick(sender, e);
                return;
            }
            // Only the folder is stored; the file slot stays empty because a backup writes into a
            // folder, not one file.
            LoadSave.PathFileSave(path, string.Empty, PathKey);
            // Both buttons are disabled so a second click cannot start another backup while
            // Config.SaveFile runs.
            CPictureBox.ConfigGetSelect.Enabled = false;
            CPictureBox.ConfigGetConfirm.Enabled = false;
            Config.SaveFile(path);
        }
    }
}
