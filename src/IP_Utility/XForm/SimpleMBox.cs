using System;
using System.Drawing;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    // a message (CLabel.MBox, set by the caller) with an OK picture button
    internal class SimpleMBox : Form
    {
        public SimpleMBox()
        {
            DoDraw.Dialog(this, "SimpleMBox", string.Empty, new Size(320, 130));
            // Each new box replaces the shared static label, so the text must be set after
            // construction, as ShowCentered does.
            CLabel.MBox = new Label { Location = new Point(10, 10), Size = new Size(300, 70), TextAlign = ContentAlignment.MiddleCenter };
            CPictureBox.MBox = DoEvent.PictureButton(new Point(115, 88), new Size(90, 28), (sender, e) => Close());
            Controls.Add(CLabel.MBox);
            Controls.Add(CPictureBox.MBox);
        }

        // the message centred on the main window, as App.OpenForm places its messages
        internal static void ShowCentered(string text)
        {
            // A form shown with ShowDialog is not disposed on close, so using disposes it.
            using (var box = new SimpleMBox())
            {
                CLabel.MBox.Text = text;
                box.Location = new Point(
                    CForm.Main.Location.X + CForm.Main.Size.Width / 2 - box.Width / 2,
                    CForm.Main.Location.Y + CForm.Main.Size.Height / 2 - box.Height / 2);
                box.ShowDialog();
            }
        }
    }
}
