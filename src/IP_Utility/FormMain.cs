using System;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;

namespace IP_Utility
{
    internal partial class FormMain : Form
    {
        /// <summary>
        /// WM_HOTKEY; WndProc also matches the id, so only this form's registration triggers the
        /// export.
        /// </summary>
        private const int WmHotkey = 0x0312;
        private const int HotkeyId = 1;
        private const HOTKEY.KeyModifier ExportModifier = HOTKEY.KeyModifier.Control;
        private const Keys ExportKey = Keys.S;
        /// <summary>
        /// true only while RegisterHotKey has succeeded and not yet been undone; the KeyDown
        /// fallback stays idle then, so one Ctrl+S never exports twice.
        /// </summary>
        private bool _hotkey;

        // the one EVVADEX handle, also Default.H
        internal static EVVADEX.G H { get { return Default.H; } }

        public FormMain()
        {
            InitializeComponent();
            // the shared holders are filled only after InitializeComponent, since the fields are
            // still null before it.
            CForm.Main = this;
            CPanel.Main = panelMain;
            CPanel.View = panelView;
            CPanel.Sub = panelSub;
            CDataGridView.View = dataGridViewMain;
            CComboBox.IpInterface = comboBoxIpInterface;
            CComboBox.SearchType = comboBoxSearchType;
            CComboBox.Language = comboBoxLanguage;
            CTextBox.Ip1 = textBoxIp1;
            CTextBox.Ip2 = textBoxIp2;
            CTextBox.Ip3 = textBoxIp3;
            CTextBox.Ip4 = textBoxIp4;
            CTextBox.Port = textBoxPort;
            CTextBox.User = textBoxUser;
            CTextBox.Pwd = textBoxPwd;
            CLabel.DeviceTotal = labelTotal;
            CLabel.User = labelUser;
            CLabel.Pwd = labelPwd;
            CLabel.AddRemove = labelAddRemove;
            CLabel.Port = labelPort;
            CButon.Reset = buttonReset;
            CButon.OpenSetting = buttonSetting;
            CButon.OpenChangeIp = buttonChangeIp;
            CButon.OpenUpdate = buttonUpdate;
            CButon.OpenConfigGet = buttonConfigGet;
            CButon.OpenConfigSet = buttonConfigSet;
            CButon.OpenConfigReset = buttonConfigReset;
            CButon.OpenSaveReboot = buttonSaveReboot;
            CButon.OpenXScan = buttonXScan;
            CButon.OpenTroubleShooting = buttonTroubleShooting;
            CPictureBox.Add = pictureBoxAdd;
            CPictureBox.Remove = pictureBoxRemove;
            G.MenuSelect = menuSelect;
            G.MenuUnselect = menuUnselect;
            G.MenuRemove = menuRemove;
            G.MenuSelect.Click += DoEvent.MenuClick;
            G.MenuUnselect.Click += DoEvent.MenuClick;
            G.MenuRemove.Click += DoEvent.MenuClick;
            textBoxUser.Text = Default.CUser;
            textBoxPwd.Text = Default.CPwd;
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            LoadSave.OpenXml();
            DoDraw.Customization();
            IeView.Load();
            UdpListen.Listen(G.LockIp);
            App.MSearch();
        }

        // the export hotkey is held only while this window is active, so other programs keep their Ctrl+S
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            try
            {
                _hotkey = NativeMethods.RegisterHotKey(Handle, HotkeyId, (int)ExportModifier, (int)ExportKey);
            }
            catch (Exception ex)
            {
                // no user32 (Mono): the window's own key handler exports instead
                Console.WriteLine(@"RegisterHotKey: {0}", ex.Message);
            }
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // the flag clears only when UnregisterHotKey succeeds; on failure it stays set and
            // FormClosed tries again.
            if (_hotkey) _hotkey = !NativeMethods.UnregisterHotKey(Handle, HotkeyId);
            base.OnDeactivate(e);
        }

        protected override void WndProc(ref Message m)
        {
            // the message still goes to the base handler after the export.
            if (m.Msg == WmHotkey && m.WParam.ToInt32() == HotkeyId) LoadSave.SaveSearch();
            base.WndProc(ref m);
        }

        private void FormMain_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see the key before the focused control. The modifiers must
            // be exactly Control, so Ctrl+Shift+S does not export.
            if (_hotkey || e.KeyCode != ExportKey || e.Modifiers != Keys.Control) return;
            LoadSave.SaveSearch();
            e.Handled = true;
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // covers a close while the window is still active, when OnDeactivate has not released
            // the key.
            if (_hotkey) NativeMethods.UnregisterHotKey(Handle, HotkeyId);
        }
    }
}
