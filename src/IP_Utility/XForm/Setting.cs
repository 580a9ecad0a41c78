/*
 * Runs a settings window whose four picture boxes act as tab headers over tabControl1, plus
 * checkbox-style toggles that expand or collapse the form for each page. Clicking a header or
 * changing the tab index swaps the header images, sets exactly one CStatus.SettingPageN flag and
 * resizes the form from that page's SettingPageNDo flag. The static CStatus and CPictureBox hold
 * the shared state. The header Paint handler reads that state to choose text and highlight, while
 * the mouse handlers write the MouseIn flags and refresh to force a repaint. Closing the form
 * resets the flags so the next instance starts clean, and EnablePir asks devices for their motion
 * source to decide whether the red-line controls are enabled.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;
using IP_Utility.Properties;


namespace IP_Utility.XForm
{
    public partial class Setting : Form
    {
        /// <summary>
        /// Wires every runtime handler in one place, and most handlers are shared and told apart by
        /// sender or by Name.
        /// </summary>
        private void SetEvent()
        {
            // The four header boxes share one Paint handler, which finds its page by comparing the
            // sender's Name with CPictureBox.SettingPage1 to SettingPage4.
            pictureBox1.Paint += pictureBox1_Paint;
            pictureBox2.Paint += pictureBox1_Paint;
            pictureBox3.Paint += pictureBox1_Paint;
            pictureBox4.Paint += pictureBox1_Paint;

            // Each tab page draws its own border through TabBoardColor, and Setting_Move refreshes
            // the selected page so the border is redrawn.
            tabPage1.Paint += TabBoardColor;
            tabPage2.Paint += TabBoardColor;
            tabPage3.Paint += TabBoardColor;
            tabPage4.Paint += TabBoardColor;

            // Hyperlink to Event
            label_page1_checkmsg.MouseEnter += label_MouseEnter;
            label_page1_checkmsg.MouseLeave += label_MouseLeave;
            label_page2_checkmsg.MouseEnter += label_MouseEnter;
            label_page2_checkmsg.MouseLeave += label_MouseLeave;
            label_page3_checkmsg.MouseEnter += label_MouseEnter;
            label_page3_checkmsg.MouseLeave += label_MouseLeave;
            label_page4_checkmsg.MouseEnter += label_MouseEnter;
            label_page4_checkmsg.MouseLeave += label_MouseLeave;
            label_page1_timesaving.MouseEnter += label_MouseEnter;
            label_page1_timesaving.MouseLeave += label_MouseLeave;
            labelPage2redline.MouseEnter += label_MouseEnter;
            labelPage2redline.MouseLeave += label_MouseLeave;

            // RadioButton to Event
            radioButtonTimeAuto.MouseEnter += radioButton_MouseEnter;
            radioButtonTimeAuto.MouseLeave += radioButton_MouseLeave;
            radioButtonTimeManual.MouseEnter += radioButton_MouseEnter;
            radioButtonTimeManual.MouseLeave += radioButton_MouseLeave;

            // Digit Filter
            textBox_ip1.KeyPress += DoEvent.DigitFilter;
            textBox_ip2.KeyPress += DoEvent.DigitFilter;
            textBox_ip3.KeyPress += DoEvent.DigitFilter;
            textBox_ip4.KeyPress += DoEvent.DigitFilter;
            textBox_ip1.TextChanged += DoEvent.AutoTab;
            textBox_ip2.TextChanged += DoEvent.AutoTab;
            textBox_ip3.TextChanged += DoEvent.AutoTab;
            textBox_ip4.TextChanged += DoEvent.AutoTab;
            // Save Picturebox
            CPictureBox.SettingConfirm.Paint += DoEvent.PictureBoxPaint;
            CPictureBox.SettingConfirm.MouseEnter += DoEvent.PictureBoxMouseEnter;
            CPictureBox.SettingConfirm.MouseLeave += DoEvent.PictureBoxMouseLeave;
            CPictureBox.SettingConfirm.MouseDown += DoEvent.PictureBoxMouseDown;
            CPictureBox.SettingConfirm.MouseUp += DoEvent.PictureBoxMouseUp;
            DoDraw.AddHeaderCheckBox(CPictureBox.XUrl);
            CDataGridView.XUrl.CellPainting += DoEvent.DViewCellPainting;
            CDataGridView.XUrl.CellClick += DoEvent.DViewCellClick;
            CDataGridView.XUrl.MouseLeave += DoEvent.DViewMouseLeave;
            CDataGridView.XUrl.MouseMove += DoEvent.DViewMouseMove;
            // ADD Panel
            CPictureBox.XUrlAdd = pictureBox_url_add;
            CPictureBox.XUrlAdd.Paint += DoEvent.PictureBoxPaint;
            CPictureBox.XUrlAdd.MouseEnter += DoEvent.PictureBoxMouseEnter;
            CPictureBox.XUrlAdd.MouseLeave += DoEvent.PictureBoxMouseLeave;
            CPictureBox.XUrlAdd.MouseDown += DoEvent.PictureBoxMouseDown;
            CPictureBox.XUrlAdd.MouseUp += DoEvent.PictureBoxMouseUp;
            // The add button's click goes straight to Function.Setting4.UrlAdd, so the behaviour
            // of adding a URL lives there and not in this form.
            CPictureBox.XUrlAdd.Click += Function.Setting4.UrlAdd;
        }

        /// <summary>
        /// DoubleBuffered is a protected member of Control, so it is set through reflection with
        /// NonPublic, Instance and SetProperty. The member is looked up on typeof(Control), so the
        /// argument has to be a Control at run time even though the parameter is typed IDisposable.
        /// </summary>
        private static void SetDoubleBuffered(IDisposable control)
        {
            typeof(Control).InvokeMember("DoubleBuffered",
                BindingFlags.SetProperty |
                BindingFlags.Instance |
                BindingFlags.NonPublic, null,
                control, new object[] {true});
        }

        /// <summary>
        /// Draws a one-pixel border in CColor.GyBule around the region being painted. Width and
        /// height are reduced by 1 because a one-pixel pen covers the pixel just past the given
        /// size. For example, a full repaint of a 400x300 page draws from (0,0) to (399,299), which
        /// keeps the right and bottom edges visible.
        /// </summary>
        private void TabBoardColor(object sender, PaintEventArgs e)
        {
            // Create first pen.
            Pen borderPen = new Pen(CColor.GyBule, 1.0F);
            // Relative center
            e.Graphics.DrawRectangle(borderPen, e.ClipRectangle.Left, e.ClipRectangle.Top,
                e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1);
            // The pen holds a GDI handle, so it is released once the rectangle is drawn.
            borderPen.Dispose();
            // Control default function, DO NOT DELETE !
            OnPaint(e);
        }

        //------------------------------------------------- Collection --------------------------------------------------

        private void Setting_FormClosed(object sender, FormClosedEventArgs e)
        {
            // CStatus and G are static and outlive this form, so every page, toggle and hover flag
            // is returned to its start value here: page 1 selected, nothing expanded, nothing
            // hovered. Without this reset, the next Setting window would open with the selection
            // and size left from this one.
            G.StopStop = true;
            CStatus.SettingPage1 = true;
            CStatus.SettingPage2 = false;
            CStatus.SettingPage3 = false;
            CStatus.SettingPage4 = false;
            CStatus.SettingPage1Do = false;
            CStatus.SettingPage2Do = false;
            CStatus.SettingPage3Do = false;
            CStatus.SettingPage4Do = false;
            CStatus.SettingPage1MouseIn = false;
            CStatus.SettingPage2MouseIn = false;
            CStatus.SettingPage3MouseIn = false;
            CStatus.SettingPage4MouseIn = false;
            // Reset Time Saving
            CStatus.TimeSaving = false;
            // The chained assignment clears all three Montion flags in one statement, right to
            // left.
            CStatus.Montion1 = CStatus.Montion2 = CStatus.Montion3 = false;
        }

        /// <summary>
        /// Builds a DoEvent.Pbox with black and white colours and fills its text, selected and
        /// hover values from the CPictureBox entry whose Name matches the sender. The null checks
        /// let the handler run before those static entries are assigned. If no entry matches, Pbox
        /// keeps its defaults, and if two entries shared a name, the last matching block would win.
        /// </summary>
        private static void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            PictureBox pictureBox = sender as PictureBox;
            if (pictureBox == null)
            {
                return;
            }

            DoEvent.Pbox pbox = new DoEvent.Pbox
            {
                E = e,
                C = pictureBox,
                Color = Color.Black,
                Color2 = Color.White
            };

            if (CPictureBox.SettingPage1 != null && CPictureBox.SettingPage1.Name.Equals(pictureBox.Name))
            {
                pbox.Text = CText.IDS_UI_DT_TITLE;
                pbox.Click = CStatus.SettingPage1;
                pbox.MouseIn = CStatus.SettingPage1MouseIn;
            }
            if (CPictureBox.SettingPage2 != null && CPictureBox.SettingPage2.Name.Equals(pictureBox.Name))
            {
                pbox.Text = CText.IDS_UI_MT_TITLE;
                pbox.Click = CStatus.SettingPage2;
                pbox.MouseIn = CStatus.SettingPage2MouseIn;
            }
            if (CPictureBox.SettingPage3 != null && CPictureBox.SettingPage3.Name.Equals(pictureBox.Name))
            {
                pbox.Text = CText.IDS_UI_AV_TITLE;
                pbox.Click = CStatus.SettingPage3;
                pbox.MouseIn = CStatus.SettingPage3MouseIn;
            }
            if (CPictureBox.SettingPage4 != null && CPictureBox.SettingPage4.Name.Equals(pictureBox.Name))
            {
                pbox.Text = CText.IDS_UI_URL_TITLE;
                pbox.Click = CStatus.SettingPage4;
                pbox.MouseIn = CStatus.SettingPage4MouseIn;
            }

            DoEvent.ReDrawPbString(pbox);
        }

        /// <summary>
        /// Hover changes only a status flag and a repaint, and Setmouse does both, so the header
        /// picks up its hover look on the next paint.
        /// </summary>
        private void pictureBox1_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pictureBox = sender as PictureBox;
            if (pictureBox == null)
            {
                return;
            }

            Setmouse(pictureBox, true);
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pictureBox = sender as PictureBox;
            if (pictureBox == null)
            {
                return;
            }

            Setmouse(pictureBox, false);

        }

        /// <summary>
        /// Goes through the devices returned by Data.Select for DEVICE_WAN_IP and checks only
        /// platforms "02" and "03". For each one it reads CUrl.SYSTEM_INFO line by line until it
        /// finds MD_SRC_CURRENT. The first such device whose source contains MD_SENSOR, or that
        /// gives no MD_SRC_CURRENT line, enables all six red-line controls and ends the loop. The
        /// port must be stored as a boxed int, or the cast throws InvalidCastException, and an
        /// unparsable address makes IPAddress.Parse throw FormatException.
        /// </summary>
        private void EnablePir()
        {
            foreach (string ip in Data.Select("DEVICE_WAN_IP", true))
            {
                string platform = (string) Data.QGet(ip, "DEVICE_PLATFORM", false);

                if (platform == "02" || platform == "03")
                {
                    int port = (int) Data.QGet(ip, "DEVICE_PORT", true);

                    string motionSource = null;

                    using (StreamReader streamReader = CUrl.SYSTEM_INFO(System.Net.IPAddress.Parse(ip), port, 1))
                    {
                        // A StreamReader.Null result skips the device without enabling anything.
                        // The using block still disposes the reader on continue.
                        if (streamReader == StreamReader.Null)
                        {
                            continue;
                        }

                        while (streamReader.Peek() >= 0)
                        {
                            string scLine = streamReader.ReadLine();
                            if (scLine != null)
                            {
                                // Trimming spaces, CR and LF from both ends lets the ordinal
                                // search match lines that end in a stray carriage return.
                                string cmdWord = scLine.Trim(new[] {' ', '\r', '\n'});
                                if (cmdWord.IndexOf("MD_SRC_CURRENT =", StringComparison.Ordinal) != -1)
                                {
                                    // Example: the line "MD_SRC_CURRENT = 'MD_SENSOR'" becomes
                                    // "MD_SENSOR\n" after the prefix and the single quotes are
                                    // removed, so the check below succeeds.
                                    motionSource = string.Format("{0}\n", cmdWord.Replace("MD_SRC_CURRENT = ", "").Replace("'", ""));
                                    break;
                                }
                            }
                        }
                    }

                    // A null motionSource means the device answered but had no MD_SRC_CURRENT
                    // line, and that case enables the controls too.
                    if (motionSource == null || motionSource.IndexOf("MD_SENSOR", StringComparison.Ordinal) != -1)
                    {
                        pictureBoxPage2redline.Enabled = true;
                        labelPage2redline.Enabled = true;
                        labelRedlineSen.Enabled = true;
                        comboBoxRedlineSen.Enabled = true;
                        labelRedlineSec.Enabled = true;
                        comboBoxRedlineSec.Enabled = true;
                        break;
                    }
                }
            }
        }
             
        /// <summary>
        /// Puts focus on tabControl1, then applies the look for the clicked header. The selected
        /// header gets the focus image (TabHFocus for the first header) and the header to its right
        /// gets TabPreFocus. pictureBox5, the tail piece, gets TabTFocus only when the last page is
        /// chosen. Setting SelectedIndex to a new value also raises
        /// tabControl1_SelectedIndexChanged, which applies the same images, flags and size, so the
        /// two methods must be changed together.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            PictureBox pictureBox = sender as PictureBox;
            if (pictureBox == null)
            {
                return;
            }
            tabControl1.Focus();

            //------------------------------------------------- Picture / Event ---------------------------------------
            if (CPictureBox.SettingPage1 != null && CPictureBox.SettingPage1.Name.Equals(pictureBox.Name))
            {
                if (pictureBox1 != null) pictureBox1.Image = Resources.TabHFocus;
                if (pictureBox2 != null) pictureBox2.Image = Resources.TabPreFocus;
                if (pictureBox3 != null) pictureBox3.Image = Resources.TabBody;
                if (pictureBox4 != null) pictureBox4.Image = Resources.TabBody;
                if (pictureBox5 != null) pictureBox5.Image = Resources.TabTBody;
                CStatus.SettingPage1 = true;
                CStatus.SettingPage2 = false;
                CStatus.SettingPage3 = false;
                CStatus.SettingPage4 = false;
                tabControl1.SelectedIndex = 0;
                ChangeUiSize(CStatus.SettingPage1Do);
            }

            if (CPictureBox.SettingPage2 != null && CPictureBox.SettingPage2.Name.Equals(pictureBox.Name))
            {
                if (pictureBox2 != null) pictureBox2.Image = Resources.TabFocus;
                if (pictureBox1 != null) pictureBox1.Image = Resources.TabHBody;
                if (pictureBox3 != null) pictureBox3.Image = Resources.TabPreFocus;
                if (pictureBox4 != null) pictureBox4.Image = Resources.TabBody;
                if (pictureBox5 != null) pictureBox5.Image = Resources.TabTBody;
                CStatus.SettingPage1 = false;
                CStatus.SettingPage2 = true;
                CStatus.SettingPage3 = false;
                CStatus.SettingPage4 = false;
                tabControl1.SelectedIndex = 1;
                ChangeUiSize(CStatus.SettingPage2Do);
            }

            if (CPictureBox.SettingPage3 != null && CPictureBox.SettingPage3.Name.Equals(pictureBox.Name))
            {
                if (pictureBox3 != null) pictureBox3.Image = Resources.TabFocus;
                if (pictureBox1 != null) pictureBox1.Image = Resources.TabHBody;
                if (pictureBox2 != null) pictureBox2.Image = Resources.TabBody;
                if (pictureBox4 != null) pictureBox4.Image = Resources.TabPreFocus;
                if (pictureBox5 != null) pictureBox5.Image = Resources.TabTBody;
                CStatus.SettingPage1 = false;
                CStatus.SettingPage2 = false;
                CStatus.SettingPage3 = true;
                CStatus.SettingPage4 = false;
                tabControl1.SelectedIndex = 2;
                ChangeUiSize(CStatus.SettingPage3Do);
            }

            if (CPictureBox.SettingPage4 != null && CPictureBox.SettingPage4.Name.Equals(pictureBox.Name))
            {
                if (pictureBox4 != null) pictureBox4.Image = Resources.TabFocus;
                if (pictureBox1 != null) pictureBox1.Image = Resources.TabHBody;
                if (pictureBox2 != null) pictureBox2.Image = Resources.TabBody;
                if (pictureBox3 != null) pictureBox3.Image = Resources.TabBody;
                if (pictureBox5 != null) pictureBox5.Image = Resources.TabTFocus;
                CStatus.SettingPage1 = false;
                CStatus.SettingPage2 = false;
                CStatus.SettingPage3 = false;
                CStatus.SettingPage4 = true;
                tabControl1.SelectedIndex = 3;
                ChangeUiSize(CStatus.SettingPage4Do);
            }
        }

        /// <summary>
        /// Records the hover state for whichever header matches by Name. Refresh then repaints at
        /// once, so pictureBox1_Paint reads the new MouseIn value.
        /// </summary>
        private static void Setmouse(Control o, bool status)
        {
            if (CPictureBox.SettingPage1 != null && CPictureBox.SettingPage1.Name.Equals(o.Name))
            {
                CStatus.SettingPage1MouseIn = status;
            }
            if (CPictureBox.SettingPage2 != null && CPictureBox.SettingPage2.Name.Equals(o.Name))
            {
                CStatus.SettingPage2MouseIn = status;
            }
            if (CPictureBox.SettingPage3 != null && CPictureBox.SettingPage3.Name.Equals(o.Name))
            {
                CStatus.SettingPage3MouseIn = status;
            }
            if (CPictureBox.SettingPage4 != null && CPictureBox.SettingPage4.Name.Equals(o.Name))
            {
                CStatus.SettingPage4MouseIn = status;
            }

            o.Refresh();
        }

        /// <summary>
        /// Hover colouring for the link-style labels. MouseLeave restores the static
        /// Control.DefaultForeColor, not any colour set on the label.
        /// </summary>
        private static void label_MouseEnter(object sender, EventArgs e)
        {
            Label label = sender as Label;
            if (label == null)
            {
                return;
            }

            label.ForeColor = CColor.GyBule;
        }

        /// <summary>
        /// The radio buttons use the same hover colouring as the labels.
        /// </summary>
        private static void radioButton_MouseEnter(object sender, EventArgs e)
        {
            RadioButton radioButtom = sender as RadioButton;
            if (radioButtom == null)
            {
                return;
            }

            radioButtom.ForeColor = CColor.GyBule;
        }

        /// <summary>
        /// Restores Control.DefaultForeColor, so a custom ForeColor set on the label beforehand is
        /// not brought back.
        /// </summary>
        private static void label_MouseLeave(object sender, EventArgs e)
        {
            Label label = sender as Label;
            if (label == null)
            {
                return;
            }

            label.ForeColor = DefaultForeColor;
        }

        /// <summary>
        /// Like label_MouseLeave, this puts back the default fore colour and not the button's own
        /// one.
        /// </summary>
        private static void radioButton_MouseLeave(object sender, EventArgs e)
        {
            RadioButton radioButtom = sender as RadioButton;
            if (radioButtom == null)
            {
                return;
            }

            radioButtom.ForeColor = DefaultForeColor;
        }

        //-------------------------------------------------- Control ----------------------------------------------------
        private void ChangeUiSize(bool on = false)
        {
            // When on is true, the form grows to 615 pixels high and tabControl1 to 500. The form
            // is also moved to 30 pixels below the top of CForm.Main, keeping its X position.
            // Otherwise the sizes shrink to 215 and 100 and the location stays put. Both heights
            // change by the same 400 pixels, so the space between the form and the tab control
            // stays 115 pixels either way.
            if (on)
            {
                Size = new Size(Width, 615);
                tabControl1.Size = new Size(tabControl1.Width, 500);
                Point mainLoc = CForm.Main.Location;
                int top = mainLoc.Y + 30;
                Location = new Point(Location.X, top);
            }
            else
            {
                Size = new Size(Width, 215);
                tabControl1.Size = new Size(tabControl1.Width, 100);
            }
        }

        /// <summary>
        /// Toggles page 1's expanded state, its check image and the form size. Only when expanding
        /// does it sync the time-saving panel with CStatus.TimeSaving, so that panel shows the
        /// state that remained from an earlier toggle.
        /// </summary>
        private void Page1Enable()
        {
            if (CStatus.SettingPage1Do)
            {
                pictureBox_page1_checkbox.Image = Resources.UnCheck;
                CStatus.SettingPage1Do = false;
                ChangeUiSize();
                return;
            }

            pictureBox_page1_checkbox.Image = Resources.Check;
            CStatus.SettingPage1Do = true;
            ChangeUiSize(true);
            // Time Saving
            tableLayoutPanel_timesaving.Visible = CStatus.TimeSaving;
        }

        /// <summary>
        /// Both the label and the check image call Page2Enable, so a click on either toggles page
        /// 2.
        /// </summary>
        private void label_page2_checkmsg_Click(object sender, EventArgs e)
        {
            Page2Enable();
        }

        /// <summary>
        /// Puts back the normal help image when the pointer leaves the help icon.
        /// </summary>
        private void pictureBox12_MouseLeave(object sender, EventArgs e)
        {
            pictureBox12.Image = Resources.Help;
        }

        private void pictureBox_page2_checkbox_Click(object sender, EventArgs e)
        {
            Page2Enable();
        }

        /// <summary>
        /// Same toggle as page 1, with no time-saving step.
        /// </summary>
        private void Page2Enable()
        {
            if (CStatus.SettingPage2Do)
            {
                pictureBox_page2_checkbox.Image = Resources.UnCheck;
                CStatus.SettingPage2Do = false;
                ChangeUiSize();
                return;
            }

            pictureBox_page2_checkbox.Image = Resources.Check;
            CStatus.SettingPage2Do = true;
            ChangeUiSize(true);
        }

        /// <summary>
        /// The label and the check image share Page3Enable, so either one toggles page 3.
        /// </summary>
        private void label_page3_checkmsg_Click(object sender, EventArgs e)
        {
            Page3Enable();
        }

        private void pictureBox_page3_checkbox_Click(object sender, EventArgs e)
        {
            Page3Enable();
        }

        /// <summary>
        /// Toggles page 3's expanded flag, check image and form size in the same way as page 2.
        /// </summary>
        private void Page3Enable()
        {
            if (CStatus.SettingPage3Do)
            {
                pictureBox_page3_checkbox.Image = Resources.UnCheck;
                CStatus.SettingPage3Do = false;
                ChangeUiSize();
                return;
            }

            pictureBox_page3_checkbox.Image = Resources.Check;
            CStatus.SettingPage3Do = true;
            ChangeUiSize(true);
        }

        /// <summary>
        /// The label and the check image share Page4Enable, so either one toggles page 4.
        /// </summary>
        private void label_page4_checkmsg_Click(object sender, EventArgs e)
        {
            Page4Enable();
        }

        private void pictureBox_page4_checkbox_Click(object sender, EventArgs e)
        {
            Page4Enable();
        }

        /// <summary>
        /// Toggles page 4's expanded flag, check image and form size in the same way as page 2.
        /// </summary>
        private void Page4Enable()
        {
            if (CStatus.SettingPage4Do)
            {
                pictureBox_page4_checkbox.Image = Resources.UnCheck;
                CStatus.SettingPage4Do = false;
                ChangeUiSize();
                return;
            }

            pictureBox_page4_checkbox.Image = Resources.Check;
            CStatus.SettingPage4Do = true;
            ChangeUiSize(true);
        }

        /// <summary>
        /// The red-line label and its check image both go through Page2Redline, so either one flips
        /// the setting.
        /// </summary>
        private void labelPage2redline_Click(object sender, EventArgs e)
        {
            Page2Redline();
        }

        private void pictureBoxPage2redline_Click(object sender, EventArgs e)
        {
            Page2Redline();
        }

        /// <summary>
        /// Flips the form-level _redline flag and its check image, and does nothing else, so any
        /// use of the flag happens elsewhere.
        /// </summary>
        private void Page2Redline()
        {
            if (_redline)
            {
                pictureBoxPage2redline.Image = Resources.UnCheck;
                _redline = false;
                return;
            }

            pictureBoxPage2redline.Image = Resources.Check;
            _redline = true;
        }

        /// <summary>
        /// Uses the same image and flag layout as pictureBox1_Click, keyed by index. The default
        /// branch covers index 0 and any other value, such as -1 when no tab is selected. Example:
        /// with -1 it forces SelectedIndex to 0, which raises this handler once more with 0. That
        /// call sets 0 again with no change, so the recursion ends there.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            int p = tabControl1.SelectedIndex;
            switch (p)
            {
                default:
                    pictureBox1.Image = Resources.TabHFocus;
                    pictureBox2.Image = Resources.TabPreFocus;
                    pictureBox3.Image = Resources.TabBody;
                    pictureBox4.Image = Resources.TabBody;
                    pictureBox5.Image = Resources.TabTBody;
                    CStatus.SettingPage1 = true;
                    CStatus.SettingPage2 = false;
                    CStatus.SettingPage3 = false;
                    CStatus.SettingPage4 = false;
                    tabControl1.SelectedIndex = 0;
                    ChangeUiSize(CStatus.SettingPage1Do);
                    break;
                case 1:
                    pictureBox2.Image = Resources.TabFocus;
                    pictureBox1.Image = Resources.TabHBody;
                    pictureBox3.Image = Resources.TabPreFocus;
                    pictureBox4.Image = Resources.TabBody;
                    pictureBox5.Image = Resources.TabTBody;
                    CStatus.SettingPage1 = false;
                    CStatus.SettingPage2 = true;
                    CStatus.SettingPage3 = false;
                    CStatus.SettingPage4 = false;
                    tabControl1.SelectedIndex = 1;
                    ChangeUiSize(CStatus.SettingPage2Do);
                    break;
                case 2:
                    pictureBox3.Image = Resources.TabFocus;
                    pictureBox1.Image = Resources.TabHBody;
                    pictureBox2.Image = Resources.TabBody;
                    pictureBox4.Image = Resources.TabPreFocus;
                    pictureBox5.Image = Resources.TabTBody;
                    CStatus.SettingPage1 = false;
                    CStatus.SettingPage2 = false;
                    CStatus.SettingPage3 = true;
                    CStatus.SettingPage4 = false;
                    tabControl1.SelectedIndex = 2;
                    ChangeUiSize(CStatus.SettingPage3Do);
                    break;
                case 3:
                    pictureBox4.Image = Resources.TabFocus;
                    pictureBox1.Image = Resources.TabHBody;
                    pictureBox2.Image = Resources.TabBody;
                    pictureBox3.Image = Resources.TabBody;
                    pictureBox5.Image = Resources.TabTFocus;
                    CStatus.SettingPage1 = false;
                    CStatus.SettingPage2 = false;
                    CStatus.SettingPage3 = false;
                    CStatus.SettingPage4 = true;
                    tabControl1.SelectedIndex = 3;
                    ChangeUiSize(CStatus.SettingPage4Do);
                    break;
            }
        }

        /// <summary>
        /// Moving the form can leave the hand-drawn border stale, so only the visible page is
        /// refreshed and its TabBoardColor runs again. Index 0 and any unexpected index fall to
        /// tabPage1.
        /// </summary>
        private void Setting_Move(object sender, EventArgs e)
        {
            int p = tabControl1.SelectedIndex;
            switch (p)
            {
                default:
                    tabPage1.Refresh();
                    break;
                case 1:
                    tabPage2.Refresh();
                    break;
                case 2:
                    tabPage3.Refresh();
                    break;
                case 3:
                    tabPage4.Refresh();
                    break;
            }
        }

        /// <summary>
        /// Whichever radio button is checked decides the layout. Auto shows the time-server panel
        /// and the cycle box and sets CStatus.TimeServer to true. Manual shows both manual panels,
        /// places them at (21,10) and sets CStatus.TimeServer to false. If Auto is checked, the
        /// early return leaves the manual panels hidden. If neither is checked, nothing changes.
        /// </summary>
        private void radioButton_page1_r1_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonTimeAuto.Checked)
            {
                panel_timeserver.Visible = true;
                comboBox_cycle.Visible = true;
                panel_timemanual.Visible = false;
                panel_timemanualb.Visible = false;
                label_timea.Text = CText.IDS_UI_DT_IP;
                label_timeb.Text = CText.IDS_UI_DT_SYNC;
                CStatus.TimeServer = true;
            }

            if (!radioButtonTimeManual.Checked)
            {
                return;
            }

            panel_timeserver.Visible = false;
            comboBox_cycle.Visible = false;
            panel_timemanual.Visible = true;
            panel_timemanualb.Visible = true;
            panel_timemanual.Location = new Point(21, 10);
            panel_timemanualb.Location = new Point(21, 10);
            label_timea.Text = CText.IDS_UI_DT_DATE;
            label_timeb.Text = CText.IDS_UI_DT_TIME;
            CStatus.TimeServer = false;
        }

        /// <summary>
        /// The label and the check image share PageTimesavingClick, so either one flips the
        /// time-saving option.
        /// </summary>
        private void label_page1_timesaving_Click(object sender, EventArgs e)
        {
            PageTimesavingClick();
        }

        /// <summary>
        /// Flips CStatus.TimeSaving, the check image and the panel's visibility together. tabPage1
        /// is refreshed so its border is redrawn after the layout change.
        /// </summary>
        private void PageTimesavingClick()
        {
            if (CStatus.TimeSaving)
            {
                pictureBox_page1_timesaving.Image = Resources.UnCheck;
                CStatus.TimeSaving = false;
                tableLayoutPanel_timesaving.Visible = false;
                tabPage1.Refresh();
            }
            else
            {
                pictureBox_page1_timesaving.Image = Resources.Check;
                CStatus.TimeSaving = true;
                tableLayoutPanel_timesaving.Visible = true;
                tabPage1.Refresh();
            }
        }
    }
}
