/*
 * A fixed dialog holding only a centred waiting message. ControlBox is off and the caption empty,
 * so the user gets no close box, and the Manual start position leaves placement to whoever shows
 * it.
 */
using System.Drawing;
using System.Windows.Forms;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    // "please wait" while a device is added; the caller closes it
    internal class SimpleWait : Form
    {
        public SimpleWait()
        {
            Name = "SimpleWait";
            Text = string.Empty;
            ClientSize = new Size(260, 70);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Controls.Add(new Label { Text = CText.IDS_PP_WAITING, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
