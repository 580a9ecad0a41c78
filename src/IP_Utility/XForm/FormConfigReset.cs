/*
 * Asks for confirmation and then resets the selected devices. Confirm clears G.StopStop, disables
 * both buttons and calls Config.Reset; Cancel only closes the dialog. The form and its buttons are
 * published through CForm.ConfigReset and CPictureBox so other code can reach them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    // factory reset of the selected devices after a confirm (Config.Reset closes the form)
    internal class FormConfigReset : Form
    {
        public FormConfigReset()
        {
            DoDraw.Dialog(this, "FormConfigReset", CText.IDC_BT_RESET, new Size(320, 130));
            CForm.ConfigReset = this;
            var label = new Label { Text = CText.IDS_PP_RESET, Location = new Point(10, 10), Size = new Size(300, 70), TextAlign = ContentAlignment.MiddleCenter };
            CPictureBox.ConfigResetConfirm = DoEvent.PictureButton(new Point(60, 88), new Size(90, 28), ConfirmClick);
            CPictureBox.ConfigResetCancel = DoEvent.PictureButton(new Point(170, 88), new Size(90, 28), (sender, e) => Close());
            Controls.AddRange(new Control[] { label, CPictureBox.ConfigResetConfirm, CPictureBox.ConfigResetCancel });
        }

        internal void ConfirmClick(object sender, EventArgs e)
        {
            // G.StopStop is cleared before the reset starts, as the other device actions in these
            // dialogs also do before their work.
            G.StopStop = false;
            // Both buttons are disabled so neither a second reset nor a Cancel can be clicked
            // while Config.Reset runs.
            CPictureBox.ConfigResetConfirm.Enabled = false;
            CPictureBox.ConfigResetCancel.Enabled = false;
            Config.Reset();
        }
    }
}
