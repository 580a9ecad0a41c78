/*
 * Sets up the main window's shared static controls and keeps their layout in step as the form
 * changes. Customization runs once: it attaches handlers from DoEvent and MDevice, fills the
 * interface and search-type lists, and turns on double buffering. The paint handlers call
 * ResetLocation to keep a header checkbox centred over column 2 of its grid, and DisableCellBorder
 * to hide some vertical cell borders. RePageLoction fits the view panel to the grid's rows and
 * moves the sub panel under it, using ChangSize so the change also works from a worker thread.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IP_Utility.Function;
using IP_Utility.Parameter;

namespace IP_Utility.Design
{
    internal static class DoDraw
    {
        /// <summary>
        /// Attaches the checkbox image to the grid whose static slot has the same name. The click
        /// handler is added even when no grid matches or the name is null.
        /// </summary>
        public static void AddHeaderCheckBox(PictureBox o)
        {
            if (o == null) return;
            o.Click += DoEvent.CheckedChanged;
            if (o.Name != null && o.Name.Equals(CPictureBox.View.Name) && CDataGridView.View != null)
                CDataGridView.View.Controls.Add(o);
            if (o.Name != null && o.Name.Equals(CPictureBox.XUrl.Name) && CDataGridView.XUrl != null)
                CDataGridView.XUrl.Controls.Add(o);
            if (o.Name != null && o.Name.Equals(CPictureBox.XScan.Name) && CDataGridView.XScan != null)
                CDataGridView.XScan.Controls.Add(o);
        }

        public static void ResetLocation(DataGridView o, DataGridViewCellPaintingEventArgs e)
        {
            // RowIndex -1 is the header row, so only the header cell of column 2 positions the
            // checkbox.
            if (e.ColumnIndex != 2 || e.RowIndex != -1) return;
            int col = e.ColumnIndex, row = e.RowIndex;
            var crect = o.GetCellDisplayRectangle(col, row, true);
            // Centres the image in the cell, with a 1px nudge left and down. For a cell at (100,0)
            // sized 40x24 and a 16x16 image: X = 100 + 12 - 1 = 111, Y = 0 + 4 + 1 = 5. The size
            // of View's image is used for all three boxes.
            var location = new Point
                               {
                                   X = crect.Location.X + (crect.Width - CPictureBox.View.Image.Width)/2 - 1,
                                   Y = crect.Location.Y + (crect.Height - CPictureBox.View.Image.Height)/2 + 1
                               };
            // The grid being painted is matched by name to its own checkbox, so each grid moves
            // only its paired picture box.
            if (CDataGridView.View != null && o.Name.Equals(CDataGridView.View.Name))
                CPictureBox.View.Location = location;
            if (CDataGridView.XScan != null && o.Name.Equals(CDataGridView.XScan.Name))
                CPictureBox.XScan.Location = location;
            if (CDataGridView.XUrl != null && o.Name.Equals(CDataGridView.XUrl.Name))
                CPictureBox.XUrl.Location = location;
        }

        public static void DisableCellBorder(DataGridViewCellPaintingEventArgs e)
        {
            // SearchType 0 hides only column 1's right border. Any other value also hides column
            // 2's, so those cells draw with no dividing line to their right.
            var type = G.SearchType;
            switch (type)
            {
                case 0:
                    if (e.ColumnIndex == 1)
                        e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
                    break;
                default:
                    if (e.ColumnIndex == 1 || e.ColumnIndex == 2)
                        e.AdvancedBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.None;
                    break;
            }
        }

        public static void Customization()
        {
            AddHeaderCheckBox(CPictureBox.View);
            // DoubleBuffered is protected on Control, so SetDoubleBuffered sets it by reflection.
            SetDoubleBuffered(CDataGridView.View); // reduce DataGridView flicker
            SetDoubleBuffered(CPanel.Main); // reduce Panel flicker
            // Add Event
            CDataGridView.View.CellPainting += DoEvent.DViewCellPainting;
            CDataGridView.View.MouseLeave += DoEvent.DViewMouseLeave;
            CDataGridView.View.MouseMove += DoEvent.DViewMouseMove;
            CDataGridView.View.CellClick += DoEvent.DViewCellClick;
            CDataGridView.View.CellMouseEnter += DoEvent.DViewCellEnter;
            CDataGridView.View.CellMouseLeave += DoEvent.DViewCellLeave;
            CDataGridView.View.SortCompare += DoEvent.SortCompare;
            CComboBox.Language.SelectedIndexChanged += DoEvent.LanguageChange;
            CComboBox.Language.Leave += DoEvent.EnableSearchTypeChange;
            // The handler is attached before the saved index is assigned, so LanguageChange runs
            // for the loaded language whenever the index actually changes.
            CComboBox.Language.SelectedIndex = LoadSave.LoadLanguage();
            G.MenuSelect.Text = CText.NEW_SELECT;
            G.MenuUnselect.Text = CText.NEW_UNSELECT;
            G.MenuRemove.Text = CText.IDC_BT_REMOVE;
            // The selected item and G.LockIp are overwritten on every pass, so the last local
            // address ends up selected and locked. With no addresses, nothing is selected and
            // LockIp keeps its prior value.
            foreach (var ip in Net.LocationIp())
            {
                var select = string.Format("{0} / {1}", ip, Net.GetSubnetMask(ip));
                CComboBox.IpInterface.Items.Add(select);
                CComboBox.IpInterface.SelectedItem = select;
                G.LockIp = ip;
            }
            CComboBox.SearchType.Items.Add(CText.IDS_UI_BASIC);
            CComboBox.SearchType.Items.Add(CText.IDS_UI_ADVANCE);
            // IpInterfaceChanged is attached only after the list is filled, so the loop's
            // selections don't trigger it. SearchTypeChange is attached before index 0 is set, so
            // it runs once for the starting mode.
            CComboBox.IpInterface.SelectedIndexChanged += DoEvent.IpInterfaceChanged;
            CComboBox.SearchType.SelectedIndexChanged += DoEvent.SearchTypeChange;
            CComboBox.SearchType.SelectedIndex = 0;
            // AutoTab watches only the four octet boxes, while DigitFilter also covers Port.
            CTextBox.Ip1.TextChanged += DoEvent.AutoTab;
            CTextBox.Ip2.TextChanged += DoEvent.AutoTab;
            CTextBox.Ip3.TextChanged += DoEvent.AutoTab;
            CTextBox.Ip4.TextChanged += DoEvent.AutoTab;
            CTextBox.Ip1.KeyPress += DoEvent.DigitFilter;
            CTextBox.Ip2.KeyPress += DoEvent.DigitFilter;
            CTextBox.Ip3.KeyPress += DoEvent.DigitFilter;
            CTextBox.Ip4.KeyPress += DoEvent.DigitFilter;
            CTextBox.Port.KeyPress += DoEvent.DigitFilter;
            CTextBox.User.Leave += DoEvent.ChangeAccount;
            CTextBox.Pwd.Leave += DoEvent.ChangeAccount;
            // All ten buttons share one click handler and one pair of hover handlers, which must
            // tell the buttons apart from the sender.
            CButon.Reset.Click += DoEvent.ButtonClick;
            CButon.OpenChangeIp.Click += DoEvent.ButtonClick;
            CButon.OpenConfigGet.Click += DoEvent.ButtonClick;
            CButon.OpenConfigSet.Click += DoEvent.ButtonClick;
            CButon.OpenConfigReset.Click += DoEvent.ButtonClick;
            CButon.OpenUpdate.Click += DoEvent.ButtonClick;
            CButon.OpenSetting.Click += DoEvent.ButtonClick;
            CButon.OpenXScan.Click += DoEvent.ButtonClick;
            CButon.OpenTroubleShooting.Click += DoEvent.ButtonClick;
            CButon.OpenSaveReboot.Click += DoEvent.ButtonClick; 
            CButon.Reset.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.OpenChangeIp.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.OpenConfigGet.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.OpenConfigSet.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.OpenConfigReset.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.OpenUpdate.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.OpenSetting.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.OpenXScan.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.OpenTroubleShooting.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.OpenSaveReboot.MouseEnter += DoEvent.ButtonMouseEnter;
            CButon.Reset.MouseLeave += DoEvent.ButtonMouseLeave;
            CButon.OpenChangeIp.MouseLeave += DoEvent.ButtonMouseLeave;
            CButon.OpenConfigGet.MouseLeave += DoEvent.ButtonMouseLeave;
            CButon.OpenConfigSet.MouseLeave += DoEvent.ButtonMouseLeave;
            CButon.OpenConfigReset.MouseLeave += DoEvent.ButtonMouseLeave;
            CButon.OpenUpdate.MouseLeave += DoEvent.ButtonMouseLeave;
            CButon.OpenSetting.MouseLeave += DoEvent.ButtonMouseLeave;
            CButon.OpenXScan.MouseLeave += DoEvent.ButtonMouseLeave;
            CButon.OpenTroubleShooting.MouseLeave += DoEvent.ButtonMouseLeave; 
            CButon.OpenSaveReboot.MouseLeave += DoEvent.ButtonMouseLeave;
            // Add and Remove share their paint, hover and press handlers; their clicks go to
            // MDevice.
            CPictureBox.Add.Paint += DoEvent.PictureBoxPaint;
            CPictureBox.Add.MouseEnter += DoEvent.PictureBoxMouseEnter;
            CPictureBox.Add.MouseLeave += DoEvent.PictureBoxMouseLeave;
            CPictureBox.Add.Click += MDevice.Add;
            CPictureBox.Add.MouseDown += DoEvent.PictureBoxMouseDown;
            CPictureBox.Add.MouseUp += DoEvent.PictureBoxMouseUp;
            CPictureBox.Remove.Paint += DoEvent.PictureBoxPaint;
            CPictureBox.Remove.MouseEnter += DoEvent.PictureBoxMouseEnter;
            CPictureBox.Remove.MouseLeave += DoEvent.PictureBoxMouseLeave;
            CPictureBox.Remove.Click += MDevice.Remove;
            CPictureBox.Remove.MouseDown += DoEvent.PictureBoxMouseDown;
            CPictureBox.Remove.MouseUp += DoEvent.PictureBoxMouseUp;
            CForm.Main.Resize += DoEvent.FormResize;
        }

        // a dialog: fixed size, no maximise / minimise, placed by App.OpenForm
        public static void Dialog(Form form, string name, string title, Size size)
        {
            // With Manual start position, Windows does not centre the form, so the Location
            // assigned before showing decides where it opens.
            form.Name = name;
            form.Text = title;
            form.ClientSize = size;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.Manual;
        }

        // a folder, or a file, chosen into a path box
        public static void Browse(Form owner, TextBox box, bool file, string filter = "")
        {
            if (file)
            {
                // The box's current text seeds the dialog, and the using block disposes the
                // dialog. On Cancel the box is left as it was.
                using (var dialog = new OpenFileDialog { Filter = filter, FileName = box.Text })
                {
                    if (dialog.ShowDialog(owner) == DialogResult.OK) box.Text = dialog.FileName;
                }
                // Returns so that a file choice never also opens the folder browser.
                return;
            }
            using (var dialog = new FolderBrowserDialog { SelectedPath = box.Text })
            {
                if (dialog.ShowDialog(owner) == DialogResult.OK) box.Text = dialog.SelectedPath;
            }
        }

        public static void RePageLoction()
        {
            // Read before ChangSize runs, so the sub panel's new top is based on the view panel's
            // current top.
            var subTop = CPanel.View.Top;
            // The vertical space left for the grid. For example, a form of 600 with a main panel
            // of 100, sub of 50 and header of 23 gives 600 - 100 - 50 - 23 - 10 = 417.
            var bottom = CForm.Main.Height - CPanel.Main.Height - CPanel.Sub.Height - CDataGridView.View.ColumnHeadersHeight - 10; // 10 is the magic number
            // The grid's full height, capped at the space left. A 23px header plus 10 rows of 22
            // gives 243, under 417, so 243 is kept; 30 rows give 683, which is capped to 417.
            var h = DgvHeight(CDataGridView.View) > bottom ? bottom : DgvHeight(CDataGridView.View);
            // Stops early when the height is unchanged, which saves a relayout on every call.
            if (CDataGridView.Height.Equals(h)) return;
            ChangSize(CPanel.View, h, true);
            // Puts the sub panel directly under the resized view panel.
            ChangSize(CPanel.Sub, subTop + h);
            CDataGridView.Height = h;
        }

        public static int DgvHeight(DataGridView x)
        {
            // Sums the height of every row in the collection, whether visible or not, plus the
            // column header.
            return x.ColumnHeadersHeight + x.Rows.Cast<DataGridViewRow>().Sum(row => row.Height);
        }

        public static void ChangSize(Control o, int s, bool heigh = false)
        {
            // BeginInvoke queues the call on the UI thread and returns at once. A caller such as
            // RePageLoction therefore records the new height before it has been applied.
            if (o.InvokeRequired)
            {
                var d = new ChangSizeHandler(ChangSize);
                o.BeginInvoke(d, o, s, heigh);
            }
            else
            {
                if (heigh) o.Height = s;
                else o.Top = s;
            }
        }

        /// <summary>
        /// Has the same signature as ChangSize so that ChangSize can be posted through BeginInvoke.
        /// </summary>
        private delegate void ChangSizeHandler(Control oControl, int value, bool type);

        private static void SetDoubleBuffered(IDisposable control)
        {
            // The argument must be a Control at runtime; otherwise InvokeMember throws, even
            // though the parameter only asks for IDisposable.
            typeof(Control).InvokeMember("DoubleBuffered", BindingFlags.SetProperty | BindingFlags.Instance |
            BindingFlags.NonPublic, null, control, new object[]{ true });
        }
    }
}
