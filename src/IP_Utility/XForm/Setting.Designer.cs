using System.Drawing;
using System.Windows.Forms;
using IP_Utility.Parameter;
using IP_Utility.Properties;

namespace IP_Utility.XForm
{
    public partial class Setting
    {
        private bool _redline;
        private bool _motionAllc;

        public Setting()
        {
            InitializeComponent();
            Set();
            SetText();
            SetEvent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "Setting";
            Text = CText.IDC_BT_DEV_SET;
            AutoScaleMode = AutoScaleMode.None;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.White;
            Size = new Size(776, 215);

            // Tab images (pictureBox1-4 select the pages, pictureBox5 closes the row)
            pictureBox1 = NewPicture("pictureBox1", 8, 6, 150, 30, Resources.TabHFocus);
            pictureBox2 = NewPicture("pictureBox2", 158, 6, 150, 30, Resources.TabPreFocus);
            pictureBox3 = NewPicture("pictureBox3", 308, 6, 150, 30, Resources.TabBody);
            pictureBox4 = NewPicture("pictureBox4", 458, 6, 150, 30, Resources.TabBody);
            pictureBox5 = NewPicture("pictureBox5", 608, 6, 144, 30, Resources.TabTBody);
            pictureBox5.Cursor = Cursors.Default;

            tabControl1 = new CustomTabControl
            {
                Name = "tabControl1",
                Location = new Point(8, 36),
                Size = new Size(744, 100),
                Appearance = TabAppearance.FlatButtons,
                ItemSize = new Size(0, 1),
                SizeMode = TabSizeMode.Fixed
            };
            tabPage1 = NewPage("tabPage1");
            tabPage2 = NewPage("tabPage2");
            tabPage3 = NewPage("tabPage3");
            tabPage4 = NewPage("tabPage4");
            tabControl1.Controls.AddRange(new Control[] { tabPage1, tabPage2, tabPage3, tabPage4 });

            SettingConfirm = new PictureBox
            {
                Name = "SettingConfirm",
                Size = new Size(100, 28),
                Location = new Point(ClientSize.Width - 116, ClientSize.Height - 36),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                Cursor = Cursors.Hand
            };

            InitializePage1();
            InitializePage2();
            InitializePage3();
            InitializePage4();

            Controls.AddRange(new Control[] { pictureBox1, pictureBox2, pictureBox3, pictureBox4, pictureBox5, tabControl1, SettingConfirm });

            FormClosed += Setting_FormClosed;
            SettingConfirm.Click += SettingConfirm_Click;
            Move += Setting_Move;
            tabControl1.SelectedIndexChanged += tabControl1_SelectedIndexChanged;
            foreach (PictureBox tab in new[] { pictureBox1, pictureBox2, pictureBox3, pictureBox4 })
            {
                tab.Click += pictureBox1_Click;
                tab.MouseEnter += pictureBox1_MouseEnter;
                tab.MouseLeave += pictureBox1_MouseLeave;
            }
            pictureBox_page1_checkbox.Click += pictureBox_page1_checkbox_Click;
            label_page1_checkmsg.Click += label_page1_checkmsg_Click;
            pictureBox_page2_checkbox.Click += pictureBox_page2_checkbox_Click;
            label_page2_checkmsg.Click += label_page2_checkmsg_Click;
            pictureBox_page3_checkbox.Click += pictureBox_page3_checkbox_Click;
            label_page3_checkmsg.Click += label_page3_checkmsg_Click;
            pictureBox_page4_checkbox.Click += pictureBox_page4_checkbox_Click;
            label_page4_checkmsg.Click += label_page4_checkmsg_Click;

            radioButtonTimeAuto.CheckedChanged += radioButton_page1_r1_CheckedChanged;
            radioButtonTimeManual.CheckedChanged += radioButton_page1_r1_CheckedChanged;
            label_page1_timesaving.Click += label_page1_timesaving_Click;
            pictureBox_page1_timesaving.Click += label_page1_timesaving_Click;
            comboBox_saving_s_type.SelectedIndexChanged += comboBox_saving_s_type_SelectedIndexChanged;
            comboBox_saving_e_type.SelectedIndexChanged += comboBox_saving_e_type_SelectedIndexChanged;

            pictureBoxMotionAllc.Click += pictureBoxMotionAllc_Click;
            pictureBoxMotionC1.Click += pictureBoxMotionC1_Click;
            pictureBoxMotionC2.Click += pictureBoxMotionC2_Click;
            pictureBoxMotionC3.Click += pictureBoxMotionC3_Click;
            pictureBoxPage2redline.Click += pictureBoxPage2redline_Click;
            labelPage2redline.Click += labelPage2redline_Click;
            pictureBox10.Click += pictureBox10_Click;
            pictureBox10.MouseEnter += pictureBox10_MouseEnter;
            pictureBox10.MouseLeave += pictureBox10_MouseLeave;

            radioButton_page3_stream1.CheckedChanged += radioButton_page3_stream1_CheckedChanged;
            radioButton_page3_stream2.CheckedChanged += radioButton_page3_stream2_CheckedChanged;
            radioButton_page3_stream3.CheckedChanged += radioButton_page3_stream3_CheckedChanged;
            comboBox_page3_encoder1.SelectedIndexChanged += comboBox_page3_encoder1_SelectedIndexChanged;
            comboBox_page3_encoder2.SelectedIndexChanged += comboBox_page3_encoder2_SelectedIndexChanged;
            comboBox_page3_encoder3.SelectedIndexChanged += comboBox_page3_encoder3_SelectedIndexChanged;
            comboBox_page3_datamode1.SelectedIndexChanged += comboBox_page3_datamode1_SelectedIndexChanged;
            comboBox_page3_datamode2.SelectedIndexChanged += comboBox_page3_datamode2_SelectedIndexChanged;
            comboBox_page3_datamode3.SelectedIndexChanged += comboBox_page3_datamode3_SelectedIndexChanged;
            comboBox_page3_datarate1.SelectedIndexChanged += comboBox_page3_datarate1_SelectedIndexChanged;
            comboBox_page3_datarate2.SelectedIndexChanged += comboBox_page3_datarate2_SelectedIndexChanged;
            comboBox_page3_datarate3.SelectedIndexChanged += comboBox_page3_datarate3_SelectedIndexChanged;
            radioButton_page3_audio_e.CheckedChanged += radioButton_page3_audio_e_CheckedChanged;

            pictureBox12.Click += pictureBox12_Click;
            pictureBox12.MouseEnter += pictureBox12_MouseEnter;
            pictureBox12.MouseLeave += pictureBox12_MouseLeave;

            // Default choices, set after the wiring so the pages follow them
            radioButtonTimeAuto.Checked = true;
            radioButton_page3_stream1.Checked = true;
            radioButton_page3_audio_s.Checked = true;

            ResumeLayout(false);
        }

        private void InitializePage1()
        {
            NewPageHead(tabPage1, out label_page1_title, out label_page1_line, out pictureBox_page1_checkbox, out label_page1_checkmsg, "1");

            tableLayoutPanel_page1_t1 = new TableLayoutPanel
            {
                Name = "tableLayoutPanel_page1_t1",
                Location = new Point(16, 96),
                Size = new Size(704, 176),
                ColumnCount = 2,
                RowCount = 5
            };
            tableLayoutPanel_page1_t1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            tableLayoutPanel_page1_t1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            foreach (float height in new[] { 30F, 40F, 40F, 34F, 30F })
            {
                tableLayoutPanel_page1_t1.RowStyles.Add(new RowStyle(SizeType.Absolute, height));
            }

            radioButtonTimeAuto = NewRadio("radioButtonTimeAuto", 0, 0);
            radioButtonTimeManual = NewRadio("radioButtonTimeManual", 0, 0);
            radioButtonTimeAuto.Anchor = AnchorStyles.Left;
            radioButtonTimeManual.Anchor = AnchorStyles.Left;
            label_timea = NewLabel("label_timea", 0, 0);
            label_timeb = NewLabel("label_timeb", 0, 0);
            label_page1_timezone = NewLabel("label_page1_timezone", 0, 0);
            label_timea.Anchor = AnchorStyles.Left;
            label_timeb.Anchor = AnchorStyles.Left;
            label_page1_timezone.Anchor = AnchorStyles.Left;

            textBox_ip1 = NewText("textBox_ip1", 0, 0, 36);
            textBox_ip2 = NewText("textBox_ip2", 44, 0, 36);
            textBox_ip3 = NewText("textBox_ip3", 88, 0, 36);
            textBox_ip4 = NewText("textBox_ip4", 132, 0, 36);
            foreach (TextBox ip in new[] { textBox_ip1, textBox_ip2, textBox_ip3, textBox_ip4 })
            {
                ip.MaxLength = 3;
                ip.TextAlign = HorizontalAlignment.Center;
            }
            panel_timeserver = NewPanel("panel_timeserver", 21, 10, 180, 24);
            panel_timeserver.Controls.AddRange(new Control[]
            {
                textBox_ip1, textBox_ip2, textBox_ip3, textBox_ip4,
                NewLabel("label_dot1", 36, 6, "."), NewLabel("label_dot2", 80, 6, "."), NewLabel("label_dot3", 124, 6, ".")
            });

            dateTimePicker1 = new DateTimePicker { Name = "dateTimePicker1", Location = new Point(0, 0), Width = 160, Format = DateTimePickerFormat.Short };
            panel_timemanual = NewPanel("panel_timemanual", 21, 10, 180, 24);
            panel_timemanual.Controls.Add(dateTimePicker1);
            var panelTimeA = NewPanel("panel_timea", 0, 0, 0, 0);
            panelTimeA.Dock = DockStyle.Fill;
            panelTimeA.Margin = Padding.Empty;
            panelTimeA.Controls.AddRange(new Control[] { panel_timeserver, panel_timemanual });

            comboBox_cycle = NewCombo("comboBox_cycle", 21, 10, 180);
            dateTimePicker2 = new DateTimePicker { Name = "dateTimePicker2", Location = new Point(0, 0), Width = 160, Format = DateTimePickerFormat.Time, ShowUpDown = true };
            panel_timemanualb = NewPanel("panel_timemanualb", 21, 10, 180, 24);
            panel_timemanualb.Controls.Add(dateTimePicker2);
            var panelTimeB = NewPanel("panel_timeb", 0, 0, 0, 0);
            panelTimeB.Dock = DockStyle.Fill;
            panelTimeB.Margin = Padding.Empty;
            panelTimeB.Controls.AddRange(new Control[] { comboBox_cycle, panel_timemanualb });

            comboBox_zone = NewCombo("comboBox_zone", 0, 0, 480);
            comboBox_zone.Anchor = AnchorStyles.Left;
            comboBox_zone.DropDownWidth = 480;

            pictureBox_page1_timesaving = NewCheck("pictureBox_page1_timesaving", 2, 8);
            label_page1_timesaving = NewLabel("label_page1_timesaving", 22, 7);
            label_page1_timesaving.Cursor = Cursors.Hand;
            var panelSaving = NewPanel("panel_timesaving", 0, 0, 0, 0);
            panelSaving.Dock = DockStyle.Fill;
            panelSaving.Margin = Padding.Empty;
            panelSaving.Controls.AddRange(new Control[] { pictureBox_page1_timesaving, label_page1_timesaving });

            tableLayoutPanel_page1_t1.Controls.Add(radioButtonTimeAuto, 0, 0);
            tableLayoutPanel_page1_t1.Controls.Add(radioButtonTimeManual, 1, 0);
            tableLayoutPanel_page1_t1.Controls.Add(label_timea, 0, 1);
            tableLayoutPanel_page1_t1.Controls.Add(panelTimeA, 1, 1);
            tableLayoutPanel_page1_t1.Controls.Add(label_timeb, 0, 2);
            tableLayoutPanel_page1_t1.Controls.Add(panelTimeB, 1, 2);
            tableLayoutPanel_page1_t1.Controls.Add(label_page1_timezone, 0, 3);
            tableLayoutPanel_page1_t1.Controls.Add(comboBox_zone, 1, 3);
            tableLayoutPanel_page1_t1.Controls.Add(panelSaving, 0, 4);
            tableLayoutPanel_page1_t1.SetColumnSpan(panelSaving, 2);

            // Daylight saving: start row and end row, weekday mode shows the day box before the time box
            label_page1_saving1 = NewLabel("label_page1_saving1", 4, 6);
            comboBox_saving_s_type = NewCombo("comboBox_saving_s_type", 134, 3, 214);
            comboBox_saving_s_mon = NewCombo("comboBox_saving_s_mon", 24, 31, 104);
            comboBox_saving_s_week = NewCombo("comboBox_saving_s_week", 134, 31, 104);
            comboBox_saving_s_day = NewCombo("comboBox_saving_s_day", 244, 31, 104);
            comboBox_saving_s_time = NewCombo("comboBox_saving_s_time", 354, 31, 104);
            var panelStart = NewPanel("panel_saving_s", 0, 0, 0, 0);
            panelStart.Dock = DockStyle.Fill;
            panelStart.Controls.AddRange(new Control[] { label_page1_saving1, comboBox_saving_s_type, comboBox_saving_s_mon, comboBox_saving_s_week, comboBox_saving_s_day, comboBox_saving_s_time });

            label_page1_saving2 = NewLabel("label_page1_saving2", 4, 6);
            comboBox_saving_e_type = NewCombo("comboBox_saving_e_type", 134, 3, 214);
            comboBox_saving_e_mon = NewCombo("comboBox_saving_e_mon", 24, 31, 104);
            comboBox_saving_e_week = NewCombo("comboBox_saving_e_week", 134, 31, 104);
            comboBox_saving_e_day = NewCombo("comboBox_saving_e_day", 244, 31, 104);
            comboBox_saving_e_time = NewCombo("comboBox_saving_e_time", 354, 31, 104);
            var panelEnd = NewPanel("panel_saving_e", 0, 0, 0, 0);
            panelEnd.Dock = DockStyle.Fill;
            panelEnd.Controls.AddRange(new Control[] { label_page1_saving2, comboBox_saving_e_type, comboBox_saving_e_mon, comboBox_saving_e_week, comboBox_saving_e_day, comboBox_saving_e_time });

            tableLayoutPanel_timesaving = new TableLayoutPanel
            {
                Name = "tableLayoutPanel_timesaving",
                Location = new Point(16, 276),
                Size = new Size(704, 130),
                ColumnCount = 1,
                RowCount = 2,
                Visible = false
            };
            tableLayoutPanel_timesaving.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel_timesaving.RowStyles.Add(new RowStyle(SizeType.Absolute, 62F));
            tableLayoutPanel_timesaving.RowStyles.Add(new RowStyle(SizeType.Absolute, 62F));
            tableLayoutPanel_timesaving.Controls.Add(panelStart, 0, 0);
            tableLayoutPanel_timesaving.Controls.Add(panelEnd, 0, 1);

            tabPage1.Controls.AddRange(new Control[] { tableLayoutPanel_page1_t1, tableLayoutPanel_timesaving });
        }

        private void InitializePage2()
        {
            NewPageHead(tabPage2, out label_page2_title, out label_page2_line, out pictureBox_page2_checkbox, out label_page2_checkmsg, "2");
            pictureBox10 = NewPicture("pictureBox10", 700, 6, 20, 20, Resources.Help);

            pictureBoxMotionAllc = NewCheck("pictureBoxMotionAllc", 18, 102);
            label_page2_area = NewLabel("label_page2_area", 38, 101);
            label_page2_rule = NewLabel("label_page2_rule", 38, 128);
            label_page2_sen = NewLabel("label_page2_sen", 38, 208);
            label_page2_sec = NewLabel("label_page2_sec", 38, 234);
            label_page_ratio = NewLabel("label_page_ratio", 38, 260);
            tabPage2.Controls.AddRange(new Control[] { pictureBox10, pictureBoxMotionAllc, label_page2_area, label_page2_rule, label_page2_sen, label_page2_sec, label_page_ratio });

            // Three regions, one column each: enable, size (full / custom X-Y / keep), sensitivity, interval, threshold
            pictureBoxMotionC1 = NewCheck("pictureBoxMotionC1", 180, 102);
            pictureBoxMotionC2 = NewCheck("pictureBoxMotionC2", 360, 102);
            pictureBoxMotionC3 = NewCheck("pictureBoxMotionC3", 540, 102);
            radioButtonMontionAll1 = NewRadio("radioButtonMontionAll1", 2, 2);
            radioButtonMontionAll2 = NewRadio("radioButtonMontionAll2", 2, 2);
            radioButtonMontionAll3 = NewRadio("radioButtonMontionAll3", 2, 2);
            radioButtonMontionC1 = NewRadio("radioButtonMontionC1", 2, 28);
            radioButtonMontionC2 = NewRadio("radioButtonMontionC2", 2, 28);
            radioButtonMontionC3 = NewRadio("radioButtonMontionC3", 2, 28);
            foreach (RadioButton custom in new[] { radioButtonMontionC1, radioButtonMontionC2, radioButtonMontionC3 })
            {
                custom.AutoSize = false;
                custom.Size = new Size(18, 20);
            }
            radioButtonMontionB1 = NewRadio("radioButtonMontionB1", 2, 54);
            radioButtonMontionB2 = NewRadio("radioButtonMontionB2", 2, 54);
            radioButtonMontionB3 = NewRadio("radioButtonMontionB3", 2, 54);
            textBoxMotionSX1 = NewText("textBoxMotionSX1", 22, 27, 34);
            textBoxMotionSY1 = NewText("textBoxMotionSY1", 58, 27, 34);
            textBoxMotionEX1 = NewText("textBoxMotionEX1", 100, 27, 34);
            textBoxMotionEY1 = NewText("textBoxMotionEY1", 136, 27, 34);
            textBoxMotionSX2 = NewText("textBoxMotionSX2", 22, 27, 34);
            textBoxMotionSY2 = NewText("textBoxMotionSY2", 58, 27, 34);
            textBoxMotionEX2 = NewText("textBoxMotionEX2", 100, 27, 34);
            textBoxMotionEY2 = NewText("textBoxMotionEY2", 136, 27, 34);
            textBoxMotionSX3 = NewText("textBoxMotionSX3", 22, 27, 34);
            textBoxMotionSY3 = NewText("textBoxMotionSY3", 58, 27, 34);
            textBoxMotionEX3 = NewText("textBoxMotionEX3", 100, 27, 34);
            textBoxMotionEY3 = NewText("textBoxMotionEY3", 136, 27, 34);
            radioButtonMontionAll1.Checked = true;
            radioButtonMontionAll2.Checked = true;
            radioButtonMontionAll3.Checked = true;
            comboBox_montionSen1 = NewCombo("comboBox_montionSen1", 180, 205, 120);
            comboBox_montionSen2 = NewCombo("comboBox_montionSen2", 360, 205, 120);
            comboBox_montionSen3 = NewCombo("comboBox_montionSen3", 540, 205, 120);
            comboBox_montionSec1 = NewCombo("comboBox_montionSec1", 180, 231, 120);
            comboBox_montionSec2 = NewCombo("comboBox_montionSec2", 360, 231, 120);
            comboBox_montionSec3 = NewCombo("comboBox_montionSec3", 540, 231, 120);
            comboBox_montionR1 = NewCombo("comboBox_montionR1", 180, 257, 120);
            comboBox_montionR2 = NewCombo("comboBox_montionR2", 360, 257, 120);
            comboBox_montionR3 = NewCombo("comboBox_montionR3", 540, 257, 120);

            var region1 = NewPanel("panel_region1", 178, 124, 178, 76);
            region1.Controls.AddRange(new Control[] { radioButtonMontionAll1, radioButtonMontionC1, textBoxMotionSX1, textBoxMotionSY1, NewLabel("label_region1", 92, 30, "-"), textBoxMotionEX1, textBoxMotionEY1, radioButtonMontionB1 });
            var region2 = NewPanel("panel_region2", 358, 124, 178, 76);
            region2.Controls.AddRange(new Control[] { radioButtonMontionAll2, radioButtonMontionC2, textBoxMotionSX2, textBoxMotionSY2, NewLabel("label_region2", 92, 30, "-"), textBoxMotionEX2, textBoxMotionEY2, radioButtonMontionB2 });
            var region3 = NewPanel("panel_region3", 538, 124, 178, 76);
            region3.Controls.AddRange(new Control[] { radioButtonMontionAll3, radioButtonMontionC3, textBoxMotionSX3, textBoxMotionSY3, NewLabel("label_region3", 92, 30, "-"), textBoxMotionEX3, textBoxMotionEY3, radioButtonMontionB3 });

            tabPage2.Controls.AddRange(new Control[]
            {
                pictureBoxMotionC1, NewLabel("label_motion1", 198, 101, "1"),
                pictureBoxMotionC2, NewLabel("label_motion2", 378, 101, "2"),
                pictureBoxMotionC3, NewLabel("label_motion3", 558, 101, "3"),
                region1, region2, region3,
                comboBox_montionSen1, comboBox_montionSen2, comboBox_montionSen3,
                comboBox_montionSec1, comboBox_montionSec2, comboBox_montionSec3,
                comboBox_montionR1, comboBox_montionR2, comboBox_montionR3
            });

            // PIR (red line) motion, enabled by EnablePir for devices with a PIR sensor
            label_page2_btm = NewLabel("label_page2_btm", 16, 296);
            label_page2_btm.Font = new Font(Font, FontStyle.Bold);
            pictureBoxPage2redline = NewCheck("pictureBoxPage2redline", 18, 322);
            labelPage2redline = NewLabel("labelPage2redline", 38, 321);
            labelPage2redline.Cursor = Cursors.Hand;
            labelRedlineSen = NewLabel("labelRedlineSen", 38, 348);
            comboBoxRedlineSen = NewCombo("comboBoxRedlineSen", 180, 345, 120);
            labelRedlineSec = NewLabel("labelRedlineSec", 38, 374);
            comboBoxRedlineSec = NewCombo("comboBoxRedlineSec", 180, 371, 120);
            foreach (Control pir in new Control[] { pictureBoxPage2redline, labelPage2redline, labelRedlineSen, comboBoxRedlineSen, labelRedlineSec, comboBoxRedlineSec })
            {
                pir.Enabled = false;
            }
            tabPage2.Controls.AddRange(new Control[] { label_page2_btm, pictureBoxPage2redline, labelPage2redline, labelRedlineSen, comboBoxRedlineSen, labelRedlineSec, comboBoxRedlineSec });
        }

        private void InitializePage3()
        {
            NewPageHead(tabPage3, out label_page3_title, out label_page3_line, out pictureBox_page3_checkbox, out label_page3_checkmsg, "3");

            label_page3_field1 = NewLabel("label_page3_field1", 16, 100);
            radioButton_page3_stream1 = NewRadio("radioButton_page3_stream1", 0, 2);
            radioButton_page3_stream2 = NewRadio("radioButton_page3_stream2", 130, 2);
            radioButton_page3_stream3 = NewRadio("radioButton_page3_stream3", 260, 2);
            var panelStream = NewPanel("panel_page3_stream", 180, 96, 520, 24);
            panelStream.Controls.AddRange(new Control[] { radioButton_page3_stream1, radioButton_page3_stream2, radioButton_page3_stream3 });

            label_page3_field2 = NewLabel("label_page3_field2", 16, 126);
            label_page3_field14 = NewLabel("label_page3_field14", 180, 126);
            label_page3_field15 = NewLabel("label_page3_field15", 360, 126);
            label_page3_field16 = NewLabel("label_page3_field16", 540, 126);
            tabPage3.Controls.AddRange(new Control[] { label_page3_field1, panelStream, label_page3_field2, label_page3_field14, label_page3_field15, label_page3_field16 });

            // One row per setting (labels field3-field10), one column per stream
            label_page3_field3 = NewLabel("label_page3_field3", 16, 151);
            label_page3_field4 = NewLabel("label_page3_field4", 16, 177);
            label_page3_field5 = NewLabel("label_page3_field5", 16, 203);
            label_page3_field6 = NewLabel("label_page3_field6", 16, 229);
            label_page3_field7 = NewLabel("label_page3_field7", 16, 255);
            label_page3_field8 = NewLabel("label_page3_field8", 16, 281);
            label_page3_field9 = NewLabel("label_page3_field9", 16, 307);
            label_page3_field10 = NewLabel("label_page3_field10", 16, 333);
            comboBox_page3_encoder1 = NewCombo("comboBox_page3_encoder1", 180, 148, 170);
            comboBox_page3_encoder2 = NewCombo("comboBox_page3_encoder2", 360, 148, 170);
            comboBox_page3_encoder3 = NewCombo("comboBox_page3_encoder3", 540, 148, 170);
            comboBox_page3_resolution1 = NewCombo("comboBox_page3_resolution1", 180, 174, 170);
            comboBox_page3_resolution2 = NewCombo("comboBox_page3_resolution2", 360, 174, 170);
            comboBox_page3_resolution3 = NewCombo("comboBox_page3_resolution3", 540, 174, 170);
            comboBox_page3_fps1 = NewCombo("comboBox_page3_fps1", 180, 200, 170);
            comboBox_page3_fps2 = NewCombo("comboBox_page3_fps2", 360, 200, 170);
            comboBox_page3_fps3 = NewCombo("comboBox_page3_fps3", 540, 200, 170);
            comboBox_page3_datamode1 = NewCombo("comboBox_page3_datamode1", 180, 226, 170);
            comboBox_page3_datamode2 = NewCombo("comboBox_page3_datamode2", 360, 226, 170);
            comboBox_page3_datamode3 = NewCombo("comboBox_page3_datamode3", 540, 226, 170);
            comboBox_page3_datarate1 = NewCombo("comboBox_page3_datarate1", 180, 252, 170);
            comboBox_page3_datarate2 = NewCombo("comboBox_page3_datarate2", 360, 252, 170);
            comboBox_page3_datarate3 = NewCombo("comboBox_page3_datarate3", 540, 252, 170);
            comboBox_page3_avgdatarate1 = NewCombo("comboBox_page3_avgdatarate1", 180, 278, 170);
            comboBox_page3_avgdatarate2 = NewCombo("comboBox_page3_avgdatarate2", 360, 278, 170);
            comboBox_page3_avgdatarate3 = NewCombo("comboBox_page3_avgdatarate3", 540, 278, 170);
            comboBox_page3_quality1 = NewCombo("comboBox_page3_quality1", 180, 304, 170);
            comboBox_page3_quality2 = NewCombo("comboBox_page3_quality2", 360, 304, 170);
            comboBox_page3_quality3 = NewCombo("comboBox_page3_quality3", 540, 304, 170);
            comboBox_page3_gop1 = NewCombo("comboBox_page3_gop1", 180, 330, 170);
            comboBox_page3_gop2 = NewCombo("comboBox_page3_gop2", 360, 330, 170);
            comboBox_page3_gop3 = NewCombo("comboBox_page3_gop3", 540, 330, 170);
            tabPage3.Controls.AddRange(new Control[]
            {
                label_page3_field3, label_page3_field4, label_page3_field5, label_page3_field6,
                label_page3_field7, label_page3_field8, label_page3_field9, label_page3_field10,
                comboBox_page3_encoder1, comboBox_page3_resolution1, comboBox_page3_fps1, comboBox_page3_datamode1,
                comboBox_page3_datarate1, comboBox_page3_avgdatarate1, comboBox_page3_quality1, comboBox_page3_gop1,
                comboBox_page3_encoder2, comboBox_page3_resolution2, comboBox_page3_fps2, comboBox_page3_datamode2,
                comboBox_page3_datarate2, comboBox_page3_avgdatarate2, comboBox_page3_quality2, comboBox_page3_gop2,
                comboBox_page3_encoder3, comboBox_page3_resolution3, comboBox_page3_fps3, comboBox_page3_datamode3,
                comboBox_page3_datarate3, comboBox_page3_avgdatarate3, comboBox_page3_quality3, comboBox_page3_gop3
            });
            foreach (ComboBox stream in new[]
            {
                comboBox_page3_encoder2, comboBox_page3_resolution2, comboBox_page3_fps2, comboBox_page3_datamode2,
                comboBox_page3_datarate2, comboBox_page3_avgdatarate2, comboBox_page3_quality2, comboBox_page3_gop2,
                comboBox_page3_encoder3, comboBox_page3_resolution3, comboBox_page3_fps3, comboBox_page3_datamode3,
                comboBox_page3_datarate3, comboBox_page3_avgdatarate3, comboBox_page3_quality3, comboBox_page3_gop3
            })
            {
                stream.Enabled = false;
            }

            // Audio: state (disable / enable), input sensitivity, output volume
            label_page3_field11 = NewLabel("label_page3_field11", 16, 365);
            radioButton_page3_audio_s = NewRadio("radioButton_page3_audio_s", 0, 2);
            radioButton_page3_audio_e = NewRadio("radioButton_page3_audio_e", 130, 2);
            var panelAudio = NewPanel("panel_page3_audio", 180, 361, 520, 24);
            panelAudio.Controls.AddRange(new Control[] { radioButton_page3_audio_s, radioButton_page3_audio_e });
            label_page3_field12 = NewLabel("label_page3_field12", 16, 391);
            comboBox_page3_audio_sen = NewCombo("comboBox_page3_audio_sen", 180, 388, 170);
            label_page3_field13 = NewLabel("label_page3_field13", 16, 417);
            comboBox_page3_audio_vol = NewCombo("comboBox_page3_audio_vol", 180, 414, 170);
            comboBox_page3_audio_sen.Enabled = false;
            comboBox_page3_audio_vol.Enabled = false;
            tabPage3.Controls.AddRange(new Control[] { label_page3_field11, panelAudio, label_page3_field12, comboBox_page3_audio_sen, label_page3_field13, comboBox_page3_audio_vol });
        }

        private void InitializePage4()
        {
            NewPageHead(tabPage4, out label_page4_title, out label_page4_line, out pictureBox_page4_checkbox, out label_page4_checkmsg, "4");
            pictureBox12 = NewPicture("pictureBox12", 700, 6, 20, 20, Resources.Help);

            label_page4_field1 = NewLabel("label_page4_field1", 16, 103);
            comboBox_page4_cgi = NewCombo("comboBox_page4_cgi", 180, 100, 150);
            label_page4_field2 = NewLabel("label_page4_field2", 16, 131);
            textBox_page4_url = NewText("textBox_page4_url", 180, 128, 420);
            pictureBox_url_add = new PictureBox { Name = "pictureBox_url_add", Location = new Point(610, 124), Size = new Size(100, 28), Cursor = Cursors.Hand };

            dataGridView_url = new DataGridView
            {
                Name = "dataGridView_url",
                Location = new Point(16, 162),
                Size = new Size(704, 290),
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                BackgroundColor = Color.White,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = 24
            };
            // Column 2 holds the row check picture, as in the main list (DoDraw.ResetLocation puts the header check there)
            dataGridView_url.Columns.AddRange(new DataGridViewColumn[]
            {
                new DataGridViewTextBoxColumn { Name = "NO", HeaderText = "No.", Width = 40, ReadOnly = true },
                new DataGridViewCheckBoxColumn { Name = "DEVICE_SELECT", Visible = false },
                new DataGridViewImageColumn { Name = "DEVICE_SELECT_PIC", HeaderText = string.Empty, Width = 30 },
                new DataGridViewTextBoxColumn { Name = "URL_CGI", HeaderText = CText.IDS_UI_URL_CGI, Width = 90, ReadOnly = true },
                new DataGridViewTextBoxColumn { Name = "URL_CMD", HeaderText = CText.IDS_UI_URL_COMMAND, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, ReadOnly = true },
                new DataGridViewTextBoxColumn { Name = "URL_REMOVE", HeaderText = string.Empty, Width = 80, ReadOnly = true }
            });
            foreach (DataGridViewColumn column in dataGridView_url.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            tabPage4.Controls.AddRange(new Control[] { pictureBox12, label_page4_field1, comboBox_page4_cgi, label_page4_field2, textBox_page4_url, pictureBox_url_add, dataGridView_url });
        }

        //------------------------------------------------- Builders ---------------------------------------------------

        private static TabPage NewPage(string name)
        {
            return new TabPage { Name = name, BackColor = Color.White, UseVisualStyleBackColor = false };
        }

        private static void NewPageHead(TabPage page, out Label title, out Label line, out PictureBox check, out Label checkmsg, string n)
        {
            title = NewLabel("label_page" + n + "_title", 16, 8);
            title.Font = new Font(page.Font.FontFamily, 10F, FontStyle.Bold);
            line = new Label { Name = "label_page" + n + "_line", AutoSize = false, Location = new Point(16, 32), Size = new Size(704, 2) };
            check = NewCheck("pictureBox_page" + n + "_checkbox", 18, 50);
            checkmsg = NewLabel("label_page" + n + "_checkmsg", 38, 49);
            checkmsg.Cursor = Cursors.Hand;
            page.Controls.AddRange(new Control[] { title, line, check, checkmsg });
        }

        private static PictureBox NewPicture(string name, int x, int y, int w, int h, Image image)
        {
            return new PictureBox { Name = name, Location = new Point(x, y), Size = new Size(w, h), Image = image, Cursor = Cursors.Hand };
        }

        private static PictureBox NewCheck(string name, int x, int y)
        {
            return NewPicture(name, x, y, 14, 14, Resources.UnCheck);
        }

        private static Label NewLabel(string name, int x, int y, string text = "")
        {
            return new Label { Name = name, Location = new Point(x, y), AutoSize = true, Text = text };
        }

        private static RadioButton NewRadio(string name, int x, int y)
        {
            return new RadioButton { Name = name, Location = new Point(x, y), AutoSize = true };
        }

        private static ComboBox NewCombo(string name, int x, int y, int w)
        {
            return new ComboBox { Name = name, Location = new Point(x, y), Width = w, DropDownStyle = ComboBoxStyle.DropDownList };
        }

        private static TextBox NewText(string name, int x, int y, int w)
        {
            return new TextBox { Name = name, Location = new Point(x, y), Width = w };
        }

        private static Panel NewPanel(string name, int x, int y, int w, int h)
        {
            return new Panel { Name = name, Location = new Point(x, y), Size = new Size(w, h) };
        }

        //------------------------------------------------- Controls ---------------------------------------------------

        private CustomTabControl tabControl1;
        private TabPage tabPage1, tabPage2, tabPage3, tabPage4;
        private PictureBox pictureBox1, pictureBox2, pictureBox3, pictureBox4, pictureBox5;
        private PictureBox SettingConfirm;

        // Page 1: date and time
        private Label label_page1_title, label_page1_line, label_page1_checkmsg;
        private PictureBox pictureBox_page1_checkbox, pictureBox_page1_timesaving;
        private TableLayoutPanel tableLayoutPanel_page1_t1, tableLayoutPanel_timesaving;
        private RadioButton radioButtonTimeAuto, radioButtonTimeManual;
        private Label label_timea, label_timeb, label_page1_timezone, label_page1_timesaving, label_page1_saving1, label_page1_saving2;
        private Panel panel_timeserver, panel_timemanual, panel_timemanualb;
        private TextBox textBox_ip1, textBox_ip2, textBox_ip3, textBox_ip4;
        private DateTimePicker dateTimePicker1, dateTimePicker2;
        private ComboBox comboBox_cycle, comboBox_zone;
        private ComboBox comboBox_saving_s_type, comboBox_saving_s_mon, comboBox_saving_s_week, comboBox_saving_s_day, comboBox_saving_s_time;
        private ComboBox comboBox_saving_e_type, comboBox_saving_e_mon, comboBox_saving_e_week, comboBox_saving_e_day, comboBox_saving_e_time;

        // Page 2: motion detection
        private Label label_page2_title, label_page2_line, label_page2_checkmsg;
        private PictureBox pictureBox_page2_checkbox, pictureBox10;
        private Label label_page2_area, label_page2_rule, label_page2_sen, label_page2_sec, label_page_ratio, label_page2_btm;
        private PictureBox pictureBoxMotionAllc, pictureBoxMotionC1, pictureBoxMotionC2, pictureBoxMotionC3;
        private RadioButton radioButtonMontionAll1, radioButtonMontionAll2, radioButtonMontionAll3;
        private RadioButton radioButtonMontionC1, radioButtonMontionC2, radioButtonMontionC3;
        private RadioButton radioButtonMontionB1, radioButtonMontionB2, radioButtonMontionB3;
        private TextBox textBoxMotionSX1, textBoxMotionSY1, textBoxMotionEX1, textBoxMotionEY1;
        private TextBox textBoxMotionSX2, textBoxMotionSY2, textBoxMotionEX2, textBoxMotionEY2;
        private TextBox textBoxMotionSX3, textBoxMotionSY3, textBoxMotionEX3, textBoxMotionEY3;
        private ComboBox comboBox_montionSen1, comboBox_montionSen2, comboBox_montionSen3;
        private ComboBox comboBox_montionSec1, comboBox_montionSec2, comboBox_montionSec3;
        private ComboBox comboBox_montionR1, comboBox_montionR2, comboBox_montionR3;
        private PictureBox pictureBoxPage2redline;
        private Label labelPage2redline, labelRedlineSen, labelRedlineSec;
        private ComboBox comboBoxRedlineSen, comboBoxRedlineSec;

        // Page 3: video and audio
        private Label label_page3_title, label_page3_line, label_page3_checkmsg;
        private PictureBox pictureBox_page3_checkbox;
        private Label label_page3_field1, label_page3_field2, label_page3_field3, label_page3_field4, label_page3_field5, label_page3_field6;
        private Label label_page3_field7, label_page3_field8, label_page3_field9, label_page3_field10, label_page3_field11, label_page3_field12;
        private Label label_page3_field13, label_page3_field14, label_page3_field15, label_page3_field16;
        private RadioButton radioButton_page3_stream1, radioButton_page3_stream2, radioButton_page3_stream3;
        private ComboBox comboBox_page3_encoder1, comboBox_page3_encoder2, comboBox_page3_encoder3;
        private ComboBox comboBox_page3_resolution1, comboBox_page3_resolution2, comboBox_page3_resolution3;
        private ComboBox comboBox_page3_fps1, comboBox_page3_fps2, comboBox_page3_fps3;
        private ComboBox comboBox_page3_datamode1, comboBox_page3_datamode2, comboBox_page3_datamode3;
        private ComboBox comboBox_page3_datarate1, comboBox_page3_datarate2, comboBox_page3_datarate3;
        private ComboBox comboBox_page3_avgdatarate1, comboBox_page3_avgdatarate2, comboBox_page3_avgdatarate3;
        private ComboBox comboBox_page3_quality1, comboBox_page3_quality2, comboBox_page3_quality3;
        private ComboBox comboBox_page3_gop1, comboBox_page3_gop2, comboBox_page3_gop3;
        private RadioButton radioButton_page3_audio_s, radioButton_page3_audio_e;
        private ComboBox comboBox_page3_audio_sen, comboBox_page3_audio_vol;

        // Page 4: custom URL
        private Label label_page4_title, label_page4_line, label_page4_checkmsg, label_page4_field1, label_page4_field2;
        private PictureBox pictureBox_page4_checkbox, pictureBox12, pictureBox_url_add;
        private ComboBox comboBox_page4_cgi;
        private TextBox textBox_page4_url;
        private DataGridView dataGridView_url;
    }
}
