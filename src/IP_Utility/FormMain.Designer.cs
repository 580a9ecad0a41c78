using System.Drawing;
using System.Windows.Forms;

namespace IP_Utility
{
    partial class FormMain
    {
        private Panel panelMain;
        private Panel panelView;
        private Panel panelSub;
        private DataGridView dataGridViewMain;
        private ContextMenuStrip contextMenuMain;
        private ToolStripMenuItem menuSelect;
        private ToolStripMenuItem menuUnselect;
        private ToolStripMenuItem menuRemove;
        private Button buttonReset;
        private Button buttonSetting;
        private Button buttonChangeIp;
        private Button buttonUpdate;
        private Button buttonConfigGet;
        private Button buttonConfigSet;
        private Button buttonConfigReset;
        private Button buttonSaveReboot;
        private Button buttonXScan;
        private Button buttonTroubleShooting;
        private ComboBox comboBoxIpInterface;
        private ComboBox comboBoxSearchType;
        private ComboBox comboBoxLanguage;
        private Label labelUser;
        private Label labelPwd;
        private Label labelTotal;
        private Label labelAddRemove;
        private Label labelPort;
        private TextBox textBoxUser;
        private TextBox textBoxPwd;
        private TextBox textBoxIp1;
        private TextBox textBoxIp2;
        private TextBox textBoxIp3;
        private TextBox textBoxIp4;
        private TextBox textBoxPort;
        private PictureBox pictureBoxAdd;
        private PictureBox pictureBoxRemove;

        private void InitializeComponent()
        {
            panelMain = new Panel { Name = "panelMain", Location = new Point(0, 0), Size = new Size(1000, 80), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            panelView = new Panel { Name = "panelView", Location = new Point(0, 80), Size = new Size(1000, 25), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            panelSub = new Panel { Name = "panelSub", Location = new Point(0, 105), Size = new Size(1000, 40), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

            buttonReset = NewButton("buttonReset", 0);
            buttonSetting = NewButton("buttonSetting", 1);
            buttonChangeIp = NewButton("buttonChangeIp", 2);
            buttonUpdate = NewButton("buttonUpdate", 3);
            buttonConfigGet = NewButton("buttonConfigGet", 4);
            buttonConfigSet = NewButton("buttonConfigSet", 5);
            buttonConfigReset = NewButton("buttonConfigReset", 6);
            buttonSaveReboot = NewButton("buttonSaveReboot", 7);
            buttonXScan = NewButton("buttonXScan", 8);
            buttonTroubleShooting = NewButton("buttonTroubleShooting", 9);

            comboBoxIpInterface = new ComboBox { Name = "comboBoxIpInterface", Location = new Point(5, 48), Size = new Size(230, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            comboBoxSearchType = new ComboBox { Name = "comboBoxSearchType", Location = new Point(240, 48), Size = new Size(135, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            labelUser = new Label { Name = "labelUser", Location = new Point(378, 51), Size = new Size(52, 18), TextAlign = ContentAlignment.MiddleRight };
            textBoxUser = new TextBox { Name = "textBoxUser", Location = new Point(432, 48), Size = new Size(90, 21) };
            labelPwd = new Label { Name = "labelPwd", Location = new Point(525, 51), Size = new Size(75, 18), TextAlign = ContentAlignment.MiddleRight };
            textBoxPwd = new TextBox { Name = "textBoxPwd", Location = new Point(602, 48), Size = new Size(90, 21), UseSystemPasswordChar = true };
            labelTotal = new Label { Name = "labelTotal", Location = new Point(700, 51), Size = new Size(160, 18) };
            comboBoxLanguage = new ComboBox { Name = "comboBoxLanguage", Location = new Point(865, 48), Size = new Size(125, 21), DropDownStyle = ComboBoxStyle.DropDownList, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            comboBoxLanguage.Items.AddRange(new object[]
            {
                Parameter.Language.CsCz, Parameter.Language.NlNl, Parameter.Language.EnUs, Parameter.Language.FrFr,
                Parameter.Language.HuHu, Parameter.Language.ItIt, Parameter.Language.JaJp, Parameter.Language.PlPl,
                Parameter.Language.RoRo, Parameter.Language.RuRu, Parameter.Language.EsEs, Parameter.Language.ZhCn,
                Parameter.Language.ZhTw
            });
            panelMain.Controls.AddRange(new Control[]
            {
                buttonReset, buttonSetting, buttonChangeIp, buttonUpdate, buttonConfigGet, buttonConfigSet,
                buttonConfigReset, buttonSaveReboot, buttonXScan, buttonTroubleShooting, comboBoxIpInterface,
                comboBoxSearchType, labelUser, textBoxUser, labelPwd, textBoxPwd, labelTotal, comboBoxLanguage
            });

            menuSelect = new ToolStripMenuItem { Name = "menuSelect" };
            menuUnselect = new ToolStripMenuItem { Name = "menuUnselect" };
            menuRemove = new ToolStripMenuItem { Name = "menuRemove" };
            contextMenuMain = new ContextMenuStrip();
            contextMenuMain.Items.AddRange(new ToolStripItem[] { menuSelect, menuUnselect, menuRemove });

            dataGridViewMain = new DataGridView
            {
                Name = "dataGridViewMain",
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                ReadOnly = true,
                BackgroundColor = Color.White,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                ColumnHeadersHeight = 25,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ScrollBars = ScrollBars.Vertical,
                ContextMenuStrip = contextMenuMain
            };
            dataGridViewMain.Columns.AddRange(new DataGridViewColumn[]
            {
                new DataGridViewCheckBoxColumn { Name = "DEVICE_SELECT", Visible = false },
                new DataGridViewImageColumn { Name = "DEVICE_MULTICH_PIC", HeaderText = "", Visible = false },
                new DataGridViewImageColumn { Name = "DEVICE_SELECT_PIC", HeaderText = "", Width = 30, SortMode = DataGridViewColumnSortMode.NotSortable },
                new DataGridViewImageColumn { Name = "DEVICE_ADVANCE_INFO_PIC", HeaderText = "", Width = 25, Visible = false },
                new DataGridViewTextBoxColumn { Name = "DEVICE_NAME", Width = 110, Visible = false, SortMode = DataGridViewColumnSortMode.Automatic },
                new DataGridViewTextBoxColumn { Name = "DEVICE_WAN_IP", Width = 110, SortMode = DataGridViewColumnSortMode.Automatic },
                new DataGridViewTextBoxColumn { Name = "DEVICE_PRODUCTION_ID", Width = 130, SortMode = DataGridViewColumnSortMode.Automatic },
                new DataGridViewTextBoxColumn { Name = "DEVICE_MAC_ADDRESS", Width = 120, SortMode = DataGridViewColumnSortMode.Automatic },
                new DataGridViewTextBoxColumn { Name = "DEVICE_FIRMWARE_VERSION", Width = 150, SortMode = DataGridViewColumnSortMode.Automatic },
                new DataGridViewTextBoxColumn { Name = "DEVICE_MODEL", Width = 120, SortMode = DataGridViewColumnSortMode.Automatic },
                new DataGridViewTextBoxColumn { Name = "DEVICE_MULTICAST_IP", Width = 110, SortMode = DataGridViewColumnSortMode.Automatic },
                new DataGridViewTextBoxColumn { Name = "DEVICE_STATUS_REPORT", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, SortMode = DataGridViewColumnSortMode.Automatic },
                new DataGridViewTextBoxColumn { Name = "DEVICE_PORT", Visible = false },
                new DataGridViewTextBoxColumn { Name = "CMD_RETURN", Visible = false },
                new DataGridViewTextBoxColumn { Name = "DEVICE_PLATFORM", Visible = false }
            });
            panelView.Controls.Add(dataGridViewMain);

            labelAddRemove = new Label { Name = "labelAddRemove", Location = new Point(5, 12), Size = new Size(120, 18), TextAlign = ContentAlignment.MiddleRight };
            textBoxIp1 = NewIpBox("textBoxIp1", 0);
            textBoxIp2 = NewIpBox("textBoxIp2", 1);
            textBoxIp3 = NewIpBox("textBoxIp3", 2);
            textBoxIp4 = NewIpBox("textBoxIp4", 3);
            labelPort = new Label { Name = "labelPort", Location = new Point(300, 12), Size = new Size(80, 18), TextAlign = ContentAlignment.MiddleRight };
            textBoxPort = new TextBox { Name = "textBoxPort", Location = new Point(382, 10), Size = new Size(50, 21), MaxLength = 5, Text = "80" };
            pictureBoxAdd = new PictureBox { Name = "Add", Location = new Point(440, 7), Size = new Size(90, 26), Cursor = Cursors.Hand, BackColor = Color.Gainsboro };
            pictureBoxRemove = new PictureBox { Name = "Remove", Location = new Point(535, 7), Size = new Size(90, 26), Cursor = Cursors.Hand, BackColor = Color.Gainsboro };
            panelSub.Controls.AddRange(new Control[]
            {
                labelAddRemove, textBoxIp1, textBoxIp2, textBoxIp3, textBoxIp4, labelPort, textBoxPort,
                pictureBoxAdd, pictureBoxRemove
            });

            Name = "FormMain";
            Text = "IP Utility";
            ClientSize = new Size(1000, 600);
            MinimumSize = new Size(1016, 300);
            StartPosition = FormStartPosition.CenterScreen;
            KeyPreview = true;
            Controls.AddRange(new Control[] { panelMain, panelView, panelSub });
            Load += FormMain_Load;
            KeyDown += FormMain_KeyDown;
            FormClosed += FormMain_FormClosed;
        }

        private static Button NewButton(string name, int n)
        {
            return new Button { Name = name, Location = new Point(5 + n * 99, 4), Size = new Size(96, 40), FlatStyle = FlatStyle.Flat, BackColor = Color.WhiteSmoke };
        }

        private static TextBox NewIpBox(string name, int n)
        {
            return new TextBox { Name = name, Location = new Point(130 + n * 42, 10), Size = new Size(38, 21), MaxLength = 3 };
        }
    }
}
