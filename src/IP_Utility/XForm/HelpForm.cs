/*
 * Base dialog for help texts. Subclasses pass a form name, a title and any number of paragraphs,
 * which are joined with blank lines into one label. The label's height is measured at a 420-pixel
 * wrapping width, and the OK button and the client size are laid out below it, so the window grows
 * with the text.
 */
using System.Drawing;
using System.Windows.Forms;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    // a help text with an OK button (MontinHelp, UrlHelp)
    public class HelpForm : Form
    {
        protected HelpForm(string name, string title, params string[] texts)
        {
            Name = name;
            Text = title;
            AutoScaleMode = AutoScaleMode.None;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.White;

            var help = new Label
            {
                Name = "label_help",
                Location = new Point(16, 16),
                AutoSize = false,
                UseMnemonic = false,
                Text = string.Join("\r\n\r\n", texts)
            };
            // Measuring with a fixed width and zero height lets WordBreak set the height; the 4
            // and 8 pixels are padding around the measured text.
            help.Size = TextRenderer.MeasureText(help.Text, help.Font, new Size(420, 0), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix) + new Size(4, 8);
            // The button's right edge is at 346 + 90 = 436, sixteen pixels inside the 452-pixel
            // client width set below.
            var ok = new Button { Name = "button_ok", Text = CText.IDOK, Size = new Size(90, 28), Location = new Point(346, help.Bottom + 16) };
            ok.Click += (sender, e) => Close();

            Controls.AddRange(new Control[] { help, ok });
            AcceptButton = ok;
            // The client height follows the button, 12 pixels below it.
            ClientSize = new Size(452, ok.Bottom + 12);
        }
    }
}
