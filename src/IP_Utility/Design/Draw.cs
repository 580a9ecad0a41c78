using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IP_Utility.Function;
using IP_Utility.Parameter;
namespace IP_Utility.Design
{
    class Draw
    {
        public static void AddHeaderCheckBox(PictureBox o)
        {
            if (o == null) { return; }
            // Every call adds another Click handler, so a box passed twice toggles twice per
            // click.
            o.Click +=Event.CheckedChanged;
            // The box becomes a child of the grid, so its Location is relative to the grid.
            if (o.Name.Equals(CPictureBox.View.Name) 
                && CDataGridView.View != null)
                CDataGridView.View.Controls.Add(o);
            if(o.Name.Equals(CPictureBox.XUrl.Name) 
                && CDataGridView.XUrl != null)
                CDataGridView.XUrl.Controls.Add(o);
            if(o.Name.Equals(CPictureBox.XScan.Name) 
                && CDataGridView.XScan != null)
                CDataGridView.XScan.Controls.Add(o);
        }

        public static void ResetLocation(DataGridView o, DataGridViewCellPaintingEventArgs e)
        {
            // Only the header cell (row -1) of column 2 holds the check box picture.
            if (e.ColumnIndex != 2 || e.RowIndex != -1) return;
            var ex = e.ColumnIndex;
            var hh = e.RowIndex;
            var r = o.GetCellDisplayRectangle(ex, hh, true);
            // Centres the image in the cell, shifted 1 px left and 1 px down. Example: cell at
            // 100, width 60, image 14 gives X = 100 + 23 - 1 = 122. All three picture boxes use
            // the View image size.
            var p = new Point
            {
                X = r.Location.X + (r.Width - CPictureBox.View.Image.Width) / 2 - 1,
                Y = r.Location.Y + (r.Height - CPictureBox.View.Image.Height) / 2 + 1
            };
            if (CDataGridView.View != null && o.Name.Equals(CDataGridView.View.Name))
                CPictureBox.View.Location = p;
            if (CDataGridView.XScan != null && o.Name.Equals(CDataGridView.XScan.Name))
                CPictureBox.XScan.Location = p;
            if (CDataGridView.XUrl != null && o.Name.Equals(CDataGridView.XUrl.Name))
                CPictureBox.XUrl.Location = p;
        }

        public static void DisableCellBorder(DataGridViewCellPaintingEventArgs e)
        {
            // Removing right borders makes columns 1 and 2 read as one block. Search type 0 merges
            // only after column 1.
            switch(G.SearchType)
            {
                case 0:
                    if(e.ColumnIndex == 1)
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
            //Custom dataGridView
            AddHeaderCheckBox(CPictureBox.View);
            SetDoubleBuffered(CDataGridView.View);
            SetDoubleBuffered(CPanel.Main);
            CDataGridView.View.CellPainting += Event.DViewCellPainting;
            CDataGridView.View.MouseLeave += Event.DViewMouseLeave;
            CDataGridView.View.MouseMove += Event.DViewMouseMove;
            CDataGridView.View.CellClick += Event.DViewCellClick;
            CDataGridView.View.CellMouseEnter += Event.DViewCellEnter;
            CDataGridView.View.CellMouseLeave += Event.DViewCellLeave;
            CDataGridView.View.SortCompare += Event.SortCompare;

            //Language
            CComboBox.Language.SelectedIndexChanged += Event.LanguageChange;
            CComboBox.Language.Leave += Event.EnableSearchTypeChange;
            CComboBox.Language.SelectedIndex = LoadSave.LoadLanguage();            
            // Menu captions take the CText values current after the language is applied.
            G.MenuSelect.Text = CText.Check;
            G.MenuUnselect.Text = CText.UnCheck;
            G.MenuRemove.Text = CText.RemoveDevice;

            //Init ComboBox
            foreach (var i in Net.LocationIp())
            {
                var rt = $"{i} / {Net.GetSubnetMask(i)}";
                CComboBox.IpInterface.Items.Add(rt);
                CComboBox.IpInterface.SelectedItem = rt;
                G.LockIp = i;
            }
            CComboBox.SearchType.Items.Add(CText.BSearch);
            CComboBox.SearchType.Items.Add(CText.ASearch);
            CComboBox.IpInterface.SelectedIndexChanged += Event.IpInterfaceChanged;
            CComboBox.SearchType.SelectedIndexChanged += Event.SearchTypeChange;
            // Set after SearchTypeChange is attached, so the handler runs for the initial
            // selection.
            CComboBox.SearchType.SelectedIndex = 0;

            //Control textbox input ip address
            CTextBox.Ip1.TextChanged += Event.AutoTab;
            CTextBox.Ip2.TextChanged += Event.AutoTab;
            CTextBox.Ip3.TextChanged += Event.AutoTab;
            CTextBox.Ip4.TextChanged += Event.AutoTab;
            CTextBox.Ip1.KeyPress += Event.DigitFilter;
            CTextBox.Ip2.KeyPress += Event.DigitFilter;
            CTextBox.Ip3.KeyPress += Event.DigitFilter;
            CTextBox.Ip4.KeyPress += Event.DigitFilter;
            CTextBox.Port.KeyPress += Event.DigitFilter;

            //User & Password
            CTextBox.User.Leave += Event.ChangeAccount;
            CTextBox.Pwd.Leave += Event.ChangeAccount;

            //Button option
            CButon.Reset.Click += Event.ButtonClick;
            CButon.OpenChangeIp.Click += Event.ButtonClick;
            CButon.OpenConfigGet.Click += Event.ButtonClick;
            CButon.OpenConfigSet.Click += Event.ButtonClick;
            CButon.OpenConfigReset.Click += Event.ButtonClick;
            CButon.OpenUpdate.Click += Event.ButtonClick;
            CButon.OpenSetting.Click += Event.ButtonClick;
            CButon.OpenXScan.Click += Event.ButtonClick;
            CButon.OpenTroubleShooting.Click += Event.ButtonClick;
            CButon.OpenSaveReboot.Click += Event.ButtonClick;

            CButon.Reset.MouseEnter += Event.ButtonMouseEnter;
            CButon.OpenChangeIp.MouseEnter += Event.ButtonMouseEnter;
            CButon.OpenConfigGet.MouseEnter += Event.ButtonMouseEnter;
            CButon.OpenConfigSet.MouseEnter += Event.ButtonMouseEnter;
            CButon.OpenConfigReset.MouseEnter += Event.ButtonMouseEnter;
            CButon.OpenUpdate.MouseEnter += Event.ButtonMouseEnter;
            CButon.OpenSetting.MouseEnter += Event.ButtonMouseEnter;
            CButon.OpenXScan.MouseEnter += Event.ButtonMouseEnter;
            CButon.OpenTroubleShooting.MouseEnter += Event.ButtonMouseEnter;
            CButon.OpenSaveReboot.MouseEnter += Event.ButtonMouseEnter;

            CButon.Reset.MouseLeave += Event.ButtonMouseLeave;
            CButon.OpenChangeIp.MouseLeave += Event.ButtonMouseLeave;
            CButon.OpenConfigGet.MouseLeave += Event.ButtonMouseLeave;
            CButon.OpenConfigSet.MouseLeave += Event.ButtonMouseLeave;
            CButon.OpenConfigReset.MouseLeave += Event.ButtonMouseLeave;
            CButon.OpenUpdate.MouseLeave += Event.ButtonMouseLeave;
            CButon.OpenSetting.MouseLeave += Event.ButtonMouseLeave;
            CButon.OpenXScan.MouseLeave += Event.ButtonMouseLeave;
            CButon.OpenTroubleShooting.MouseLeave += Event.ButtonMouseLeave;
            CButon.OpenSaveReboot.MouseLeave += Event.ButtonMouseLeave;

            //Triggers Events
            CPictureBox.Add.Paint += Event.PictureBoxPaint;
            CPictureBox.Add.MouseEnter += Event.PictureBoxMouseEnter;
            CPictureBox.Add.MouseLeave += Event.PictureBoxMouseLeave;
            CPictureBox.Add.Click += MDevice.Add;
            CPictureBox.Add.MouseDown += Event.PictureBoxMouseDown;
            CPictureBox.Add.MouseUp += Event.PictureBoxMouseUp;
            CPictureBox.Remove.Paint += Event.PictureBoxPaint;
            CPictureBox.Remove.MouseEnter += Event.PictureBoxMouseEnter;
            CPictureBox.Remove.MouseLeave += Event.PictureBoxMouseLeave;
            CPictureBox.Remove.Click += MDevice.Remove;
            CPictureBox.Remove.MouseDown += Event.PictureBoxMouseDown;
            CPictureBox.Remove.MouseUp += Event.PictureBoxMouseUp;

            //Winform customize
            CForm.Main.Resize += Event.FormResize;            
        }

        public static void RePageLoction()
        {
            // Read before the view panel is resized; the sub panel is placed directly below it at
            // this top plus the new height.
            var dgTop = CPanel.View.Top;
            var h1 = CForm.Main.Height - CPanel.Main.Height - CPanel.Sub.Height;
            var h2 = CDataGridView.View.ColumnHeadersHeight + 10;
            var h3 = h1 - h2;
            // The grid panel fits its rows but never exceeds the free space. Example: form 600,
            // panels 100 and 50 leave 450; header 25 + 10 gives a cap of 415, so 20 rows of 22
            // (465) are cut to 415.
            var m = DgvHeight(CDataGridView.View) > h3 ? h3:DgvHeight(CDataGridView.View);
            // Skips the relayout when the height has not changed since the last call.
            if(CDataGridView.Height.Equals(m))
                return;
            ChangSize(CPanel.View, m, true);
            ChangSize(CPanel.Sub, dgTop + m);
            CDataGridView.Height = m;
            
        }

        public static int DgvHeight(DataGridView x)
        {
            // An empty grid yields just the header height.
            var rs = x.ColumnHeadersHeight + x.Rows.Cast<DataGridViewRow>().Sum(row => row.Height);
            return rs;
        }

        private delegate void Delegate(Control oControl, int value, bool type);
        public static void ChangSize(Control o, int s, bool heigh = false)
        {
            // Off the UI thread the call is posted back to the control's thread with BeginInvoke,
            // so the new size or position is applied later, not before this method returns.
            if (!o.InvokeRequired)
                if (heigh)
                    o.Height = s;
                else
                    o.Top = s;
            else
            {
                Delegate addr = ChangSize;
                o.BeginInvoke(addr, o, s, heigh);
            }
                
        }

        private static void SetDoubleBuffered(IDisposable control)
        {
            // DoubleBuffered is protected on Control, so it is set through reflection with
            // NonPublic. The argument must be a Control despite the IDisposable type, or
            // InvokeMember throws.
            typeof(Control).InvokeMember(
                "DoubleBuffered",
                System.Reflection.BindingFlags.SetProperty |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic, null,
                control, new object[] { true }
            );
        }
    }
}
