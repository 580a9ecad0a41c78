/*
 * Event handlers and readers for the Setting form's pages. The handlers keep combo boxes
 * consistent with one another: they refill item lists, move and hide controls, and enable only the
 * fields that fit the chosen encoder, data mode and stream count. The Load methods read the
 * current control values into MontionFormat, VideoFormat or AudioFormat objects, or into a list of
 * CGI and command pairs. Motion region enable state lives in the static CStatus flags, which the
 * checkbox images toggle and LoadMontion later reads. The stream 2 and 3 handlers return early
 * while their encoder box is disabled, so the stream radio buttons decide whether those handlers
 * act.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IP_Utility.Function;
using IP_Utility.Parameter;
using IP_Utility.Properties;

namespace IP_Utility.XForm
{
    public partial class Setting : Form
    {
        /// <summary>
        /// Quality names offered when the encoder index is not 2. Index 0 ("HIGH") is selected
        /// after each refill.
        /// </summary>
        private static readonly string[] Quality = new string[] { "HIGH", "MIDDLE", "LOW", "NONE" };
        private static readonly string[] Cgi = new string[] { "SYSTEM", "ENCODER", "TEST" };

        /// <summary>
        /// Tab control that skips the default display-rectangle adjustment at run time.
        /// </summary>
        private class CustomTabControl : TabControl
        {
            /// <summary>
            /// Win32 tab control message that asks the control to convert between its window
            /// rectangle and its page display rectangle.
            /// </summary>
            private const int TCM_ADJUSTRECT = 0x1328;

            protected override void WndProc(ref Message m)
            {
                // At run time the message is answered without calling the base handler, so the
                // page area is not inset for the tab strip and border. In the designer the base
                // handler still runs, so the tabs stay visible while editing.
                if (m.Msg == TCM_ADJUSTRECT && !this.DesignMode)
                {
                    m.Result = (IntPtr)1;
                    return;
                }
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Rebuilds the start-time list for the selected schedule type and lays the row out again.
        /// Type 0 gets four ordinal entries plus a visible day box. Any other type gets days "01"
        /// to "31" with the day box hidden.
        /// </summary>
        private void comboBox_saving_s_type_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list is cleared first so repeated type changes do not append duplicate entries.
            comboBox_saving_s_week.Items.Clear();

            comboBox_saving_s_day.Visible = comboBox_saving_s_type.SelectedIndex.Equals(0);

            if (comboBox_saving_s_type.SelectedIndex.Equals(0))
            {
                comboBox_saving_s_week.Items.Add(CText.SELECT_DATE_TIME_FIRST);
                comboBox_saving_s_week.Items.Add(CText.SELECT_DATE_TIME_SECOND);
                comboBox_saving_s_week.Items.Add(CText.SELECT_DATE_TIME_THIRD);
                comboBox_saving_s_week.Items.Add(CText.SELECT_DATE_TIME_LAST);

                comboBox_saving_s_day.Visible = true;
                // The time box sits at x = 354 when the day box is shown. In the other branch it
                // moves to x = 244, into the space the hidden day box leaves.
                comboBox_saving_s_time.Location = new Point(354, 31);
            }
            else
            {
                for (int i = 1; i <= 31; i++)
                {
                    // The "00" format zero-pads to two digits, so i = 7 gives "07" and i = 31
                    // gives "31".
                    string j = string.Format("{0:00}", i);
                    comboBox_saving_s_week.Items.Add(j);
                }

                comboBox_saving_s_day.Visible = false;
                comboBox_saving_s_time.Location = new Point(244, 31);
            }

            // Both branches add at least two items, so index 1 is always in range here.
            comboBox_saving_s_week.SelectedIndex = 1;
        }

        /// <summary>
        /// Toggles all three motion regions together. The _motionAllc field remembers the last
        /// all-state. When it is true, every image and CStatus flag is cleared; otherwise every one
        /// is set. The two sets always end in the same state.
        /// </summary>
        private void pictureBoxMotionAllc_Click(object sender, EventArgs e)
        {
            if (_motionAllc)
            {
                pictureBoxMotionAllc.Image = Resources.UnCheck;
                pictureBoxMotionC1.Image = Resources.UnCheck;
                pictureBoxMotionC2.Image = Resources.UnCheck;
                pictureBoxMotionC3.Image = Resources.UnCheck;

                _motionAllc = false;

                CStatus.Montion1 = false;
                CStatus.Montion2 = false;
                CStatus.Montion3 = false;
            }
            else
            {
                pictureBoxMotionAllc.Image = Resources.Check;
                pictureBoxMotionC1.Image = Resources.Check;
                pictureBoxMotionC2.Image = Resources.Check;
                pictureBoxMotionC3.Image = Resources.Check;

                _motionAllc = true;

                CStatus.Montion1 = true;
                CStatus.Montion2 = true;
                CStatus.Montion3 = true;
            }
        }

        /// <summary>
        /// Flips region 1 on its own. The image is chosen from the old flag before the flag is
        /// inverted, so a checked region (true) shows UnCheck and becomes false. Only region 1's
        /// flag and image change.
        /// </summary>
        private void pictureBoxMotionC1_Click(object sender, EventArgs e)
        {
            pictureBoxMotionC1.Image = CStatus.Montion1 ? Resources.UnCheck : Resources.Check;
            CStatus.Montion1 = !CStatus.Montion1;
        }

        private void pictureBoxMotionC2_Click(object sender, EventArgs e)
        {
            pictureBoxMotionC2.Image = CStatus.Montion2 ? Resources.UnCheck : Resources.Check;
            CStatus.Montion2 = !CStatus.Montion2;
        }

        private void pictureBoxMotionC3_Click(object sender, EventArgs e)
        {
            pictureBoxMotionC3.Image = CStatus.Montion3 ? Resources.UnCheck : Resources.Check;
            CStatus.Montion3 = !CStatus.Montion3;
        }

        /// <summary>
        /// Builds the red-line part of a MontionFormat. Enable1 is 1 or 0 from _redline. The
        /// sensitivity and seconds values are raw combo indexes, which are -1 when nothing is
        /// selected.
        /// </summary>
        private MontionFormat LoadRedline()
        {
            return new MontionFormat
            {
                Enable1 = _redline ? 1 : 0,
                Sen1 = comboBoxRedlineSen.SelectedIndex,
                Sec1 = comboBoxRedlineSec.SelectedIndex
            };

        }

        /// <summary>
        /// Reads the three motion regions from the form. Coordinates come from text boxes and
        /// enable flags come from CStatus. The result is also passed to LoadSave.SaveSetting2
        /// before it is returned, so each call has that side effect as well as building the value.
        /// </summary>
        private MontionFormat LoadMontion()
        {
            int sx1;
            // int.TryParse sets the out value to 0 when parsing fails, so an empty or non-numeric
            // box yields coordinate 0 instead of throwing.
            int.TryParse(textBoxMotionSX1.Text, out sx1);
            int sx2;
            int.TryParse(textBoxMotionSX2.Text, out sx2);
            int sx3;
            int.TryParse(textBoxMotionSX3.Text, out sx3);
            int sy1;
            int.TryParse(textBoxMotionSY1.Text, out sy1);
            int sy2;
            int.TryParse(textBoxMotionSY2.Text, out sy2);
            int sy3;
            int.TryParse(textBoxMotionSY3.Text, out sy3);
            int ex1;
            int.TryParse(textBoxMotionEX1.Text, out ex1);
            int ex2;
            int.TryParse(textBoxMotionEX2.Text, out ex2);
            int ex3;
            int.TryParse(textBoxMotionEX3.Text, out ex3);
            int ey1;
            int.TryParse(textBoxMotionEY1.Text, out ey1);
            int ey2;
            int.TryParse(textBoxMotionEY2.Text, out ey2);
            int ey3;
            int.TryParse(textBoxMotionEY3.Text, out ey3);

            // Each region n takes its enable flag as 1 or 0, two radio states, a start point (Sxn,
            // Syn), an end point (Exn, Eyn) and three combo indexes for sensitivity, seconds and
            // size.
            var montion = new MontionFormat
            {
                Enable1 = CStatus.Montion1 ? 1 : 0,
                Enable2 = CStatus.Montion2 ? 1 : 0,
                Enable3 = CStatus.Montion3 ? 1 : 0,

                AllV1 = radioButtonMontionAll1.Checked,
                AllV2 = radioButtonMontionAll2.Checked,
                AllV3 = radioButtonMontionAll3.Checked,

                Old1 = radioButtonMontionB1.Checked,
                Old2 = radioButtonMontionB2.Checked,
                Old3 = radioButtonMontionB3.Checked,

                Sx1 = sx1,
                Sx2 = sx2,
                Sx3 = sx3,
                Sy1 = sy1,
                Sy2 = sy2,
                Sy3 = sy3,
                Ex1 = ex1,
                Ex2 = ex2,
                Ex3 = ex3,
                Ey1 = ey1,
                Ey2 = ey2,
                Ey3 = ey3,
                Sen1 = comboBox_montionSen1.SelectedIndex,
                Sen2 = comboBox_montionSen2.SelectedIndex,
                Sen3 = comboBox_montionSen3.SelectedIndex,
                Sec1 = comboBox_montionSec1.SelectedIndex,
                Sec2 = comboBox_montionSec2.SelectedIndex,
                Sec3 = comboBox_montionSec3.SelectedIndex,
                Size1 = comboBox_montionR1.SelectedIndex,
                Size2 = comboBox_montionR2.SelectedIndex,
                Size3 = comboBox_montionR3.SelectedIndex
            };

            // This runs before the return, so callers receive the same object that was handed to
            // SaveSetting2.
            LoadSave.SaveSetting2(montion);

            return montion;
        }

        /// <summary>
        /// Single-stream choice: all stream 2 and stream 3 controls are disabled. Once the encoder
        /// boxes are disabled, their own change handlers return early.
        /// </summary>
        private void radioButton_page3_stream1_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires on the button being unchecked. The early return makes only
            // the newly checked button act.
            if (!radioButton_page3_stream1.Checked) return;

            comboBox_page3_encoder2.Enabled = false;
            comboBox_page3_resolution2.Enabled = false;
            comboBox_page3_fps2.Enabled = false;
            comboBox_page3_datamode2.Enabled = false;
            comboBox_page3_datarate2.Enabled = false;
            comboBox_page3_avgdatarate2.Enabled = false;
            comboBox_page3_quality2.Enabled = false;
            comboBox_page3_gop2.Enabled = false;

            comboBox_page3_encoder3.Enabled = false;
            comboBox_page3_resolution3.Enabled = false;
            comboBox_page3_fps3.Enabled = false;
            comboBox_page3_datamode3.Enabled = false;
            comboBox_page3_datarate3.Enabled = false;
            comboBox_page3_avgdatarate3.Enabled = false;
            comboBox_page3_quality3.Enabled = false;
            comboBox_page3_gop3.Enabled = false;
        }

        /// <summary>
        /// Two-stream choice: it enables stream 2 and applies the same encoder and data-mode rules
        /// as comboBox_page3_encoder2_SelectedIndexChanged, then disables all of stream 3.
        /// </summary>
        private void radioButton_page3_stream2_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButton_page3_stream2.Checked) return;

            comboBox_page3_encoder2.Enabled = true;
            comboBox_page3_resolution2.Enabled = true;
            comboBox_page3_fps2.Enabled = true;

            comboBox_page3_quality2.Items.Clear();

            // Encoder index 2 switches quality to a numeric 1 to 100 scale. In that case only the
            // quality box is editable; data mode, rates and GOP are disabled.
            if (comboBox_page3_encoder2.SelectedIndex.Equals(2))
            {
                for (int i = 1; i <= 100; i++)
                {
                    comboBox_page3_quality2.Items.Add(i);
                }

                // The items are 1 to 100 in order, so index 69 selects the value 70.
                comboBox_page3_quality2.SelectedIndex = 69;
                comboBox_page3_datamode2.Enabled = false;
                comboBox_page3_datarate2.Enabled = false;
                comboBox_page3_avgdatarate2.Enabled = false;
                comboBox_page3_quality2.Enabled = true;
                comboBox_page3_gop2.Enabled = false;
            }
            else
            {
                foreach (var text in Quality)
                {
                    comboBox_page3_quality2.Items.Add(text);
                }

                // Data mode 0 enables the two rate boxes and disables quality and GOP; any other
                // index does the reverse. For example, with mode 1 the flag is false, so quality
                // and GOP are enabled.
                var flag = comboBox_page3_datamode2.SelectedIndex == 0;

                comboBox_page3_quality2.SelectedIndex = 0;
                comboBox_page3_datamode2.Enabled = true;
                comboBox_page3_datarate2.Enabled = flag;
                comboBox_page3_avgdatarate2.Enabled = flag;
                comboBox_page3_quality2.Enabled = !flag;
                comboBox_page3_gop2.Enabled = !flag;
            }

            comboBox_page3_encoder3.Enabled = false;
            comboBox_page3_resolution3.Enabled = false;
            comboBox_page3_fps3.Enabled = false;
            comboBox_page3_datamode3.Enabled = false;
            comboBox_page3_datarate3.Enabled = false;
            comboBox_page3_avgdatarate3.Enabled = false;
            comboBox_page3_quality3.Enabled = false;
            comboBox_page3_gop3.Enabled = false;
        }

        /// <summary>
        /// Three-stream choice: it enables and configures stream 2 exactly as the two-stream
        /// handler does, then applies the same rules to stream 3 instead of disabling it.
        /// </summary>
        private void radioButton_page3_stream3_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButton_page3_stream3.Checked) return;

            comboBox_page3_encoder2.Enabled = true;
            comboBox_page3_resolution2.Enabled = true;
            comboBox_page3_fps2.Enabled = true;

            comboBox_page3_quality2.Items.Clear();

            if (comboBox_page3_encoder2.SelectedIndex.Equals(2))
            {
                for (int i = 1; i <= 100; i++)
                {
                    comboBox_page3_quality2.Items.Add(i);
                }

                comboBox_page3_quality2.SelectedIndex = 69;
                comboBox_page3_datamode2.Enabled = false;
                comboBox_page3_datarate2.Enabled = false;
                comboBox_page3_avgdatarate2.Enabled = false;
                comboBox_page3_quality2.Enabled = true;
                comboBox_page3_gop2.Enabled = false;
            }
            else
            {
                foreach (var text in Quality)
                {
                    comboBox_page3_quality2.Items.Add(text);
                }

                var flag = comboBox_page3_datamode2.SelectedIndex == 0;

                comboBox_page3_quality2.SelectedIndex = 0;
                comboBox_page3_datamode2.Enabled = true;
                comboBox_page3_datarate2.Enabled = flag;
                comboBox_page3_avgdatarate2.Enabled = flag;
                comboBox_page3_quality2.Enabled = !flag;
                comboBox_page3_gop2.Enabled = !flag;
            }

            comboBox_page3_encoder3.Enabled = true;
            comboBox_page3_resolution3.Enabled = true;
            comboBox_page3_fps3.Enabled = true;

            comboBox_page3_quality3.Items.Clear();

            // Stream 3 follows the same rule as stream 2. Encoder index 2 means numeric quality
            // with everything else locked; any other index means named quality, with the data mode
            // deciding which fields are open.
            if (comboBox_page3_encoder3.SelectedIndex.Equals(2))
            {
                for (int j = 1; j <= 100; j++)
                {
                    comboBox_page3_quality3.Items.Add(j);
                }

                comboBox_page3_quality3.SelectedIndex = 69;
                comboBox_page3_datamode3.Enabled = false;
                comboBox_page3_datarate3.Enabled = false;
                comboBox_page3_avgdatarate3.Enabled = false;
                comboBox_page3_quality3.Enabled = true;
                comboBox_page3_gop3.Enabled = false;
            }
            else
            {
                foreach (var text in Quality)
                {
                    comboBox_page3_quality3.Items.Add(text);
                }

                comboBox_page3_quality3.SelectedIndex = 0;
                comboBox_page3_datamode3.Enabled = true;

                var enable = comboBox_page3_datamode3.SelectedIndex == 0;

                comboBox_page3_datarate3.Enabled = enable;
                comboBox_page3_avgdatarate3.Enabled = enable;
                comboBox_page3_quality3.Enabled = !enable;
                comboBox_page3_gop3.Enabled = !enable;
            }
        }

        /// <summary>
        /// Stream 1 has no enable guard, because it is never disabled by the stream radio buttons.
        /// The GOP state set on the first line is then set again by whichever branch runs.
        /// </summary>
        private void comboBox_page3_encoder1_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBox_page3_gop1.Enabled = comboBox_page3_datamode1.SelectedIndex.Equals(1) && comboBox_page3_encoder1.Text != "MJPEG";

            comboBox_page3_quality1.Items.Clear();

            if (comboBox_page3_encoder1.SelectedIndex.Equals(2))
            {
                for (int i = 1; i <= 100; i++)
                {
                    comboBox_page3_quality1.Items.Add(i);
                }

                comboBox_page3_quality1.SelectedIndex = 69;
                comboBox_page3_datamode1.Enabled = false;
                comboBox_page3_datarate1.Enabled = false;
                comboBox_page3_avgdatarate1.Enabled = false;
                comboBox_page3_quality1.Enabled = true;
                comboBox_page3_gop1.Enabled = false;
            }
            else
            {
                foreach (var text in Quality)
                {
                    comboBox_page3_quality1.Items.Add(text);
                }

                comboBox_page3_quality1.SelectedIndex = 0;
                comboBox_page3_datamode1.Enabled = true;

                var enable = comboBox_page3_datamode1.SelectedIndex == 0;

                comboBox_page3_datarate1.Enabled = enable;
                comboBox_page3_avgdatarate1.Enabled = enable;
                comboBox_page3_quality1.Enabled = !enable;
                comboBox_page3_gop1.Enabled = !enable;
            }
        }

        /// <summary>
        /// The guard stops refills and programmatic selections from re-enabling stream 2 controls
        /// while the radio buttons have stream 2 turned off.
        /// </summary>
        private void comboBox_page3_encoder2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!comboBox_page3_encoder2.Enabled) return;

            comboBox_page3_gop2.Enabled = comboBox_page3_datamode2.SelectedIndex.Equals(1) && comboBox_page3_encoder2.Text != "MJPEG";

            comboBox_page3_quality2.Items.Clear();

            if (comboBox_page3_encoder2.SelectedIndex.Equals(2))
            {
                for (int i = 1; i <= 100; i++)
                {
                    comboBox_page3_quality2.Items.Add(i);
                }

                comboBox_page3_quality2.SelectedIndex = 69;
                comboBox_page3_datamode2.Enabled = false;
                comboBox_page3_datarate2.Enabled = false;
                comboBox_page3_avgdatarate2.Enabled = false;
                comboBox_page3_quality2.Enabled = true;
                comboBox_page3_gop2.Enabled = false;
            }
            else
            {
                foreach (var text in Quality)
                {
                    comboBox_page3_quality2.Items.Add(text);
                }

                comboBox_page3_quality2.SelectedIndex = 0;
                comboBox_page3_datamode2.Enabled = true;

                var enable = comboBox_page3_datamode2.SelectedIndex == 0;

                comboBox_page3_datarate2.Enabled = enable;
                comboBox_page3_avgdatarate2.Enabled = enable;
                comboBox_page3_quality2.Enabled = !enable;
                comboBox_page3_gop2.Enabled = !enable;
            }
        }

        private void comboBox_page3_encoder3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!comboBox_page3_encoder3.Enabled) return;

            comboBox_page3_gop3.Enabled = comboBox_page3_datamode3.SelectedIndex.Equals(1) && comboBox_page3_encoder3.Text != "MJPEG";

            comboBox_page3_quality3.Items.Clear();

            if (comboBox_page3_encoder3.SelectedIndex.Equals(2))
            {
                for (int i = 1; i <= 100; i++)
                {
                    comboBox_page3_quality3.Items.Add(i);
                }

                comboBox_page3_quality3.SelectedIndex = 69;
                comboBox_page3_datamode3.Enabled = false;
                comboBox_page3_datarate3.Enabled = false;
                comboBox_page3_avgdatarate3.Enabled = false;
                comboBox_page3_quality3.Enabled = true;
                comboBox_page3_gop3.Enabled = false;
            }
            else
            {
                foreach (var text in Quality)
                {
                    comboBox_page3_quality3.Items.Add(text);
                }

                comboBox_page3_quality3.SelectedIndex = 0;
                comboBox_page3_datamode3.Enabled = true;

                var enable = comboBox_page3_datamode3.SelectedIndex == 0;

                comboBox_page3_datarate3.Enabled = enable;
                comboBox_page3_avgdatarate3.Enabled = enable;
                comboBox_page3_quality3.Enabled = !enable;
                comboBox_page3_gop3.Enabled = !enable;
            }
        }

        /// <summary>
        /// Data mode 0 opens the data rate and average rate. Mode 1 opens quality, and GOP as well
        /// unless the encoder text is exactly "MJPEG". Any other index, including -1, leaves all
        /// four disabled.
        /// </summary>
        private void comboBox_page3_datamode1_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBox_page3_datarate1.Enabled = comboBox_page3_datamode1.SelectedIndex.Equals(0);
            comboBox_page3_avgdatarate1.Enabled = comboBox_page3_datamode1.SelectedIndex.Equals(0);
            comboBox_page3_quality1.Enabled = comboBox_page3_datamode1.SelectedIndex.Equals(1);
            comboBox_page3_gop1.Enabled = comboBox_page3_datamode1.SelectedIndex.Equals(1) && comboBox_page3_encoder1.Text != "MJPEG";
        }

        /// <summary>
        /// Same rule as stream 1, but it returns early while stream 2 is disabled so its controls
        /// stay locked.
        /// </summary>
        private void comboBox_page3_datamode2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!comboBox_page3_encoder2.Enabled) return;

            comboBox_page3_datarate2.Enabled = comboBox_page3_datamode2.SelectedIndex.Equals(0);
            comboBox_page3_avgdatarate2.Enabled = comboBox_page3_datamode2.SelectedIndex.Equals(0);
            comboBox_page3_quality2.Enabled = comboBox_page3_datamode2.SelectedIndex.Equals(1);
            comboBox_page3_gop2.Enabled = comboBox_page3_datamode2.SelectedIndex.Equals(1) && comboBox_page3_encoder2.Text != "MJPEG";
        }

        private void comboBox_page3_datamode3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!comboBox_page3_encoder3.Enabled) return;

            comboBox_page3_datarate3.Enabled = comboBox_page3_datamode3.SelectedIndex.Equals(0);
            comboBox_page3_avgdatarate3.Enabled = comboBox_page3_datamode3.SelectedIndex.Equals(0);
            comboBox_page3_quality3.Enabled = comboBox_page3_datamode3.SelectedIndex.Equals(1);
            comboBox_page3_gop3.Enabled = comboBox_page3_datamode3.SelectedIndex.Equals(1) && comboBox_page3_encoder3.Text != "MJPEG";
        }

        /// <summary>
        /// The average rate is editable only when data rate index 0 is selected.
        /// </summary>
        private void comboBox_page3_datarate1_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBox_page3_avgdatarate1.Enabled = comboBox_page3_datarate1.SelectedIndex.Equals(0);
        }

        private void comboBox_page3_datarate2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!comboBox_page3_encoder2.Enabled) return;

            comboBox_page3_avgdatarate2.Enabled = comboBox_page3_datarate2.SelectedIndex.Equals(0);
        }

        private void comboBox_page3_datarate3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!comboBox_page3_encoder3.Enabled) return;

            comboBox_page3_avgdatarate3.Enabled = comboBox_page3_datarate3.SelectedIndex.Equals(0);
        }

        /// <summary>
        /// Sensitivity and volume follow the audio-enable radio button; they are disabled whenever
        /// it is unchecked.
        /// </summary>
        private void radioButton_page3_audio_e_CheckedChanged(object sender, EventArgs e)
        {
            comboBox_page3_audio_sen.Enabled = radioButton_page3_audio_e.Checked;
            comboBox_page3_audio_vol.Enabled = radioButton_page3_audio_e.Checked;
        }

        /// <summary>
        /// Reads stream 1 settings as display text. Data mode index 0 becomes "MODE1" and anything
        /// else, including -1, becomes "MODE2". The localized unlimited-rate text is replaced by
        /// the fixed token "UNLIMITED"; other rate text passes through as is.
        /// </summary>
        private VideoFormat LoadPage3Stream1()
        {
            int videoGop;
            // The GOP box text is parsed as a number, and non-numeric or empty text gives 0.
            int.TryParse(comboBox_page3_gop1.Text, out videoGop);

            return new VideoFormat
            {
                StreamNum = 1,
                Encoder = comboBox_page3_encoder1.Text,
                Resolution = comboBox_page3_resolution1.Text,
                Fps = comboBox_page3_fps1.Text,
                VideoMode = comboBox_page3_datamode1.SelectedIndex.Equals(0) ? "MODE1" : "MODE2",
                VideoBitRate = comboBox_page3_datarate1.Text.Equals(CText.IDS_MAXBRATE_UNLIMITED) ? "UNLIMITED" : comboBox_page3_datarate1.Text,
                VideoBitRateAvg = comboBox_page3_avgdatarate1.Text,
                VideoQuality = comboBox_page3_quality1.Text,
                VideoGop = videoGop
            };
        }

        private VideoFormat LoadPage3Stream2()
        {
            int videoGop;
            int.TryParse(comboBox_page3_gop2.Text, out videoGop);

            // StreamNum is 2 when either the two-stream or the three-stream button is checked, and
            // 0 when single stream is chosen.
            return new VideoFormat
            {
                StreamNum = radioButton_page3_stream2.Checked ? 2 : radioButton_page3_stream3.Checked ? 2 : 0,
                Encoder = comboBox_page3_encoder2.Text,
                Resolution = comboBox_page3_resolution2.Text,
                Fps = comboBox_page3_fps2.Text,
                VideoMode = comboBox_page3_datamode2.SelectedIndex.Equals(0) ? "MODE1" : "MODE2",
                VideoBitRate = comboBox_page3_datarate2.Text.Equals(CText.IDS_MAXBRATE_UNLIMITED) ? "UNLIMITED" : comboBox_page3_datarate2.Text,
                VideoBitRateAvg = comboBox_page3_avgdatarate2.Text,
                VideoQuality = comboBox_page3_quality2.Text,
                VideoGop = videoGop
            };
        }

        private VideoFormat LoadPage3Stream3()
        {
            int videoGop;
            int.TryParse(comboBox_page3_gop3.Text, out videoGop);

            // StreamNum is 3 only with the three-stream button checked, otherwise 0. The other
            // fields are read the same way as for streams 1 and 2.
            return new VideoFormat
            {
                StreamNum = radioButton_page3_stream3.Checked ? 3 : 0,
                Encoder = comboBox_page3_encoder3.Text,
                Resolution = comboBox_page3_resolution3.Text,
                Fps = comboBox_page3_fps3.Text,
                VideoMode = comboBox_page3_datamode3.SelectedIndex.Equals(0) ? "MODE1" : "MODE2",
                VideoBitRate = comboBox_page3_datarate3.Text.Equals(CText.IDS_MAXBRATE_UNLIMITED) ? "UNLIMITED" : comboBox_page3_datarate3.Text,
                VideoBitRateAvg = comboBox_page3_avgdatarate3.Text,
                VideoQuality = comboBox_page3_quality3.Text,
                VideoGop = videoGop
            };
        }

        /// <summary>
        /// Enable is 1 or 0 from the radio button. Sensitivity index 0 maps to "HIGH" and any other
        /// index to "LOW". Volume is the raw combo index.
        /// </summary>
        private AudioFormat LoadPage3Audio()
        {
            return new AudioFormat
            {
                Enable = radioButton_page3_audio_e.Checked ? 1 : 0,
                Mode = comboBox_page3_audio_sen.SelectedIndex.Equals(0) ? "HIGH" : "LOW",
                Volume = comboBox_page3_audio_vol.SelectedIndex
            };
        }

        /// <summary>
        /// The end-time twin of the start-time handler, with the same list contents and positions.
        /// The difference is that it selects index 0, the first entry, after the refill.
        /// </summary>
        private void comboBox_saving_e_type_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBox_saving_e_week.Items.Clear();

            comboBox_saving_e_day.Visible = comboBox_saving_e_type.SelectedIndex.Equals(0);

            if (comboBox_saving_e_type.SelectedIndex.Equals(0))
            {
                comboBox_saving_e_week.Items.Add(CText.SELECT_DATE_TIME_FIRST);
                comboBox_saving_e_week.Items.Add(CText.SELECT_DATE_TIME_SECOND);
                comboBox_saving_e_week.Items.Add(CText.SELECT_DATE_TIME_THIRD);
                comboBox_saving_e_week.Items.Add(CText.SELECT_DATE_TIME_LAST);

                comboBox_saving_e_day.Visible = true;
                comboBox_saving_e_time.Location = new Point(354, 31);
            }
            else
            {
                for (int i = 1; i <= 31; i++)
                {
                    string j = string.Format("{0:00}", i);
                    comboBox_saving_e_week.Items.Add(j);
                }

                comboBox_saving_e_day.Visible = false;
                comboBox_saving_e_time.Location = new Point(244, 31);
            }

            comboBox_saving_e_week.SelectedIndex = 0;
        }

        /// <summary>
        /// The label and the checkbox image both call Page1Enable, so clicking either one has the
        /// same effect.
        /// </summary>
        private void label_page1_checkmsg_Click(object sender, EventArgs e)
        {
            Page1Enable();
        }

        private void pictureBox_page1_checkbox_Click(object sender, EventArgs e)
        {
            Page1Enable();
        }

        /// <summary>
        /// Opens the motion help window modeless, centred on CForm.Main. For example, with the main
        /// form at X = 100, width 800, and a help form 300 wide, X is 100 + 400 - 150 = 350.
        /// </summary>
        private void pictureBox10_Click(object sender, EventArgs e)
        {
            var f = new MontinHelp();

            Console.WriteLine(@"OpenForm {0}", f.Name);

            f.Location = new Point(
                CForm.Main.Location.X + CForm.Main.Size.Width / 2 - f.Width / 2,
                CForm.Main.Location.Y + CForm.Main.Size.Height / 2 - f.Height / 2);

            f.Show();
        }

        /// <summary>
        /// The hover image is swapped in here and restored by the MouseLeave handler below.
        /// </summary>
        private void pictureBox10_MouseEnter(object sender, EventArgs e)
        {
            pictureBox10.Image = Resources.Help_Down;
        }

        private void pictureBox10_MouseLeave(object sender, EventArgs e)
        {
            pictureBox10.Image = Resources.Help;
        }

        /// <summary>
        /// Opens the URL help window with the same centring arithmetic as the motion help, and it
        /// is also shown modeless.
        /// </summary>
        private void pictureBox12_Click(object sender, EventArgs e)
        {
            var f = new UrlHelp();

            Console.WriteLine(@"OpenForm {0}", f.Name);

            f.Location = new Point(
                CForm.Main.Location.X + CForm.Main.Size.Width / 2 - f.Width / 2,
                CForm.Main.Location.Y + CForm.Main.Size.Height / 2 - f.Height / 2);

            f.Show();
        }

        private void pictureBox12_MouseEnter(object sender, EventArgs e)
        {
            pictureBox12.Image = Resources.Help_Down;
        }

        /// <summary>
        /// Collects a [cgi, cmd] pair from each selected row of CDataGridView.XUrl, in row order.
        /// An empty grid or no selected rows gives an empty list.
        /// </summary>
        private static System.Collections.Generic.List<System.Collections.Generic.List<string>> LoadUrlCmd()
        {
            var xUrlCmd = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();

            for (int i = 0; i < CDataGridView.XUrl.Rows.Count; i++)
            {
                var row = CDataGridView.XUrl.Rows[i];

                // A null selection cell counts as unchecked. The (bool) unboxing throws
                // InvalidCastException if the cell holds a non-null value that is not a bool.
                if ((bool)(row.Cells["DEVICE_SELECT"].Value ?? false))
                {
                    var cgiValue = row.Cells["URL_CGI"].Value;
                    // Rows with a null CGI or command cell are skipped, not added with a
                    // placeholder.
                    if (cgiValue == null) continue;
                    var uCgi = cgiValue.ToString();

                    var cmdValue = row.Cells["URL_CMD"].Value;
                    if (cmdValue == null) continue;
                    var uCmd = cmdValue.ToString();

                    var xCmd = new System.Collections.Generic.List<string> { uCgi, uCmd };

                    // Rows whose CGI or command text is empty are also dropped, so every returned
                    // pair has two non-empty strings.
                    if(!uCgi.Equals(string.Empty) && !uCmd.Equals(string.Empty))
                    {
                        xUrlCmd.Add(xCmd);
                    }
                }
            }

            return xUrlCmd;
        }
    }
}
