using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using IP_Utility.Function;
using IP_Utility.Parameter;
using IP_Utility.Properties;

namespace IP_Utility.Design
{
    /// <summary>
    /// Event handlers shared by the main window's controls, grids and picture-box buttons.
    /// </summary>
    internal static class DoEvent
    {
        // the language box lists Parameter.Language in this order
        private static readonly string[] Cultures =
        {
            "cs-CZ", "nl-NL", "en-US", "fr-FR", "hu-HU", "it-IT", "ja-JP", "pl-PL", "ro-RO", "ru-RU", "es-ES",
            "zh-CN", "zh-TW"
        };

        // picture-box buttons: CPictureBox field name -> caption
        private static readonly Dictionary<string, Func<string>> Captions = new Dictionary<string, Func<string>>
        {
            { "Add", () => CText.IDC_BT_ADD },
            { "Remove", () => CText.IDC_BT_REMOVE },
            { "MScanAdd", () => CText.IDC_BT_ADD },
            { "MScanGo", () => CText.NEW_XSCAN_GO },
            { "MScanStop", () => CText.NEW_XSCAN_STOP },
            { "SettingConfirm", () => CText.IDC_BT_APPLY },
            { "ChangeIpConfirm", () => CText.IDOK },
            { "ConfigGetConfirm", () => CText.IDOK },
            { "ConfigSetConfirm", () => CText.IDOK },
            { "ConfigResetConfirm", () => CText.IDOK },
            { "ConfigResetCancel", () => CText.IDCANCEL },
            { "UpdateConfirm", () => CText.IDOK },
            { "XUrlAdd", () => CText.IDC_BT_ADD },
            { "DeBugConfirm", () => CText.IDOK },
            { "ConfigGetSelect", () => CText.IDC_BT_UPG_BROWSE },
            { "ConfigSetSelect", () => CText.IDC_BT_UPG_BROWSE },
            { "UpdateSelect", () => CText.IDC_BT_UPG_BROWSE },
            { "DeBugSelect", () => CText.IDC_BT_UPG_BROWSE },
            { "SaveRebootConfirm", () => CText.IDOK },
            { "SaveRebootCancel", () => CText.IDCANCEL },
            { "MBox", () => CText.IDOK }
        };

        /// <summary>
        /// The picture box currently held down; it is painted pressed until the mouse is released.
        /// </summary>
        private static object _down;

        /// <summary>
        /// Everything one ReDrawPbString call needs.
        /// </summary>
        internal class Pbox
        {
            public PaintEventArgs E;
            public Control C;
            public Color Color;
            public Color Color2;
            public string Text;
            public bool Click;
            public bool MouseIn;
        }

        public static int CultureInfoToIndex(CultureInfo ci)
        {
            var index = Array.IndexOf(Cultures, ci.Name);
            // A culture not in the list falls back to en-US, index 2.
            return index < 0 ? Array.IndexOf(Cultures, "en-US") : index;
        }

        public static void LanguageChange(object sender, EventArgs e)
        {
            var index = CComboBox.Language.SelectedIndex;
            // -1 means nothing is selected.
            if (index < 0) return;
            // RefreshMainPage rewrites the search type items: no search for that
            CComboBox.SearchType.SelectedIndexChanged -= SearchTypeChange;
            CText.ChangeLanguage(new CultureInfo(Cultures[index]));
            foreach (Form form in Application.OpenForms) form.Refresh();
        }

        public static void EnableSearchTypeChange(object sender, EventArgs e)
        {
            // Removing before adding keeps exactly one subscription, however often this runs.
            CComboBox.SearchType.SelectedIndexChanged -= SearchTypeChange;
            CComboBox.SearchType.SelectedIndexChanged += SearchTypeChange;
        }

        public static void SearchTypeChange(object sender, EventArgs e)
        {
            var type = CComboBox.SearchType.SelectedIndex;
            // Picking the type already in use starts no new search.
            if (type < 0 || type == G.SearchType) return;
            G.SearchType = type;
            // Name and APic columns are shown only for type 1.
            CDataGridView.View.Columns[VCol.Name].Visible = type == 1;
            CDataGridView.View.Columns[VCol.APic].Visible = type == 1;
            App.MSearch();
        }

        public static void IpInterfaceChanged(object sender, EventArgs e)
        {
            var item = CComboBox.IpInterface.SelectedItem as string;
            IPAddress ip;
            // Only the text before the first '/' is parsed. Items that are not addresses are
            // ignored.
            if (item == null || !IPAddress.TryParse(item.Split('/')[0].Trim(), out ip)) return;
            G.LockIp = ip;
            // Listening moves to the chosen interface before the new search starts.
            UdpListen.Listen(G.LockIp);
            App.MSearch();
        }

        public static void ButtonClick(object sender, EventArgs e)
        {
            if (sender == CButon.Reset) App.MSearch();
            else if (sender == CButon.OpenConfigGet) App.OpenForm(new XForm.FormConfigGet());
            else if (sender == CButon.OpenConfigSet) App.OpenForm(new XForm.FormConfigSet());
            else if (sender == CButon.OpenConfigReset) App.OpenForm(new XForm.FormConfigReset());
            else if (sender == CButon.OpenUpdate) { Upgrade.CanUpgType(); App.OpenForm(new XForm.FormUpdate()); }
            else if (sender == CButon.OpenXScan) App.OpenForm(new XForm.XScan());
            else if (sender == CButon.OpenChangeIp) App.OpenForm(new XForm.FormChangeIp());
            else if (sender == CButon.OpenTroubleShooting) App.OpenForm(new XForm.FormDeBug());
            else if (sender == CButon.OpenSaveReboot) App.OpenForm(new XForm.FormSaveReboot());
            else if (sender == CButon.OpenSetting) App.OpenForm(new XForm.Setting());
        }

        public static void ButtonMouseEnter(object sender, EventArgs e)
        {
            var button = (Button)sender;
            button.BackColor = CColor.GyBule;
            button.ForeColor = CColor.HeaderTextColor;
        }

        public static void ButtonMouseLeave(object sender, EventArgs e)
        {
            var button = (Button)sender;
            button.BackColor = Color.WhiteSmoke;
            button.ForeColor = Color.Black;
        }

        public static void ChangeAccount(object sender, EventArgs e)
        {
            Default.CUser = CTextBox.User.Text;
            Default.CPwd = CTextBox.Pwd.Text;
        }

        public static void DigitFilter(object sender, KeyPressEventArgs e)
        {
            // Digits and control keys such as backspace pass; everything else is dropped.
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        public static void AutoTab(object sender, EventArgs e)
        {
            var box = (TextBox)sender;
            // The Focused check keeps text set by code from moving focus. Only typing that fills
            // the box jumps to the next control.
            if (box.Focused && box.Text.Length >= box.MaxLength)
                box.Parent.SelectNextControl(box, true, true, false, false);
        }

        public static void FormResize(object sender, EventArgs e)
        {
            DoDraw.RePageLoction();
        }

        public static void MenuClick(object sender, EventArgs e)
        {
            var rows = CDataGridView.View.SelectedRows.Cast<DataGridViewRow>().ToList();
            foreach (var row in rows)
            {
                var ip = (string)row.Cells[VCol.Ip].Value;
                if (sender == G.MenuRemove)
                {
                    Data.QDelete(ip);
                    // G.Lip is locked because other code uses it too.
                    lock (G.Lip) G.Lip.Remove(ip);
                }
                else Data.QCheckSelect(ip, sender == G.MenuSelect);
            }
            // The count is updated once, from the rows left after the loop.
            if (sender == G.MenuRemove) Data.DCount(CDataGridView.View.Rows.Count);
        }

        // header check box of the device, scan-zone and url grids: select / unselect every row
        public static void CheckedChanged(object sender, EventArgs e)
        {
            var box = (PictureBox)sender;
            // The header box must sit on its grid, or the cast throws.
            var grid = (DataGridView)box.Parent;
            bool check;
            // Any box other than View or XScan toggles the XUrl state.
            if (box == CPictureBox.View) check = HeaderCheck.View = !HeaderCheck.View;
            else if (box == CPictureBox.XScan) check = HeaderCheck.XScan = !HeaderCheck.XScan;
            else check = HeaderCheck.XUrl = !HeaderCheck.XUrl;
            box.Image = check ? Resources.Check : Resources.UnCheck;
            // Ends a pending cell edit first, so it cannot keep the old value after the rows are
            // set.
            grid.EndEdit();
            foreach (DataGridViewRow row in grid.Rows) SetSelect(row, check);
        }

        private static void SetSelect(DataGridViewRow row, bool check)
        {
            // Select holds the bool and SPic its image; both are always set together.
            row.Cells[VCol.Select].Value = check;
            row.Cells[VCol.SPic].Value = check ? Resources.Check : Resources.UnCheck;
        }

        public static void DViewCellClick(object sender, DataGridViewCellEventArgs e)
        {
            var grid = (DataGridView)sender;
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            var row = grid.Rows[e.RowIndex];
            var column = grid.Columns[e.ColumnIndex].Name;
            // A null Select counts as false, so the first click checks the row.
            if (column == VCol.SPic) SetSelect(row, !(bool)(row.Cells[VCol.Select].Value ?? false));
            else if (column == "URL_REMOVE") Setting4.UrlDelete(e.RowIndex);
            else if (column == "ZONE_REMOVE") LoadSave.XScanZoneDelete(e.RowIndex);
            else if (column == VCol.Ip && grid == CDataGridView.View)
            {
                var platform = (string)row.Cells[VCol.Platform].Value ?? string.Empty;
                // Platform is compared as text, so "33" and "300" count as ENR but "4" does not.
                var enr = string.CompareOrdinal(platform, "30") >= 0 && string.CompareOrdinal(platform, "36") <= 0;
                IeView.Open(enr, (string)row.Cells[VCol.Ip].Value, row.Cells[VCol.Port].Value.ToString(),
                    Default.CUser, Default.CPwd);
            }
        }

        public static void DViewCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || CDataGridView.View.Columns[e.ColumnIndex].Name != VCol.Ip) return;
            // Each enter makes a new Font, and the matching leave disposes it.
            CDataGridView.View.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.Font =
                new Font(CDataGridView.View.Font, FontStyle.Underline);
        }

        public static void DViewCellLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || CDataGridView.View.Columns[e.ColumnIndex].Name != VCol.Ip) return;
            var style = CDataGridView.View.Rows[e.RowIndex].Cells[e.ColumnIndex].Style;
            var font = style.Font;
            style.Font = null;
            if (font != null) font.Dispose();
        }

        public static void DViewMouseMove(object sender, MouseEventArgs e)
        {
            var grid = (DataGridView)sender;
            var hit = grid.HitTest(e.X, e.Y);
            // -1 means the pointer is outside any column.
            var column = hit.ColumnIndex < 0 ? null : grid.Columns[hit.ColumnIndex].Name;
            // The hand cursor appears exactly on the cells DViewCellClick acts on.
            var link = hit.RowIndex >= 0 && (column == VCol.SPic || column == "URL_REMOVE" || column == "ZONE_REMOVE" ||
                                             (column == VCol.Ip && grid == CDataGridView.View));
            grid.Cursor = link ? Cursors.Hand : Cursors.Default;
        }

        public static void DViewMouseLeave(object sender, EventArgs e)
        {
            ((DataGridView)sender).Cursor = Cursors.Default;
        }

        public static void DViewCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            var grid = (DataGridView)sender;
            DoDraw.ResetLocation(grid, e);
            if (grid == CDataGridView.View) DoDraw.DisableCellBorder(e);
        }

        // addresses sort by their numbers, the rest as text
        public static void SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // Null cells compare as empty text.
            var a = (e.CellValue1 ?? string.Empty).ToString();
            var b = (e.CellValue2 ?? string.Empty).ToString();
            IPAddress ip1, ip2;
            // Numeric order applies only when both cells parse, so ".9" sorts before ".10".
            if (e.Column.Name == VCol.Ip && IPAddress.TryParse(a, out ip1) && IPAddress.TryParse(b, out ip2))
                e.SortResult = IpNumber(ip1).CompareTo(IpNumber(ip2));
            else
                e.SortResult = string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
            // Without Handled, the grid ignores SortResult and uses its own comparison.
            e.Handled = true;
        }

        internal static uint IpNumber(IPAddress ip)
        {
            return ip.GetAddressBytes().Aggregate(0u, (n, b) => n << 8 | b);
        }

        // a picture box drawn as a button: its CPictureBox name gives the caption (Captions)
        public static PictureBox PictureButton(Point location, Size size, EventHandler click)
        {
            // The box gets its caption only once it is stored in a CPictureBox field named in
            // Captions.
            var box = new PictureBox { Location = location, Size = size, Cursor = Cursors.Hand };
            box.Paint += PictureBoxPaint;
            box.MouseEnter += PictureBoxMouseEnter;
            box.MouseLeave += PictureBoxMouseLeave;
            box.MouseDown += PictureBoxMouseDown;
            box.MouseUp += PictureBoxMouseUp;
            box.Click += click;
            return box;
        }

        public static void PictureBoxPaint(object sender, PaintEventArgs e)
        {
            // Boxes not found in Captions are left unpainted by this handler.
            var name = PictureBoxName(sender);
            if (name == null) return;
            // CStatus must have a public static bool field for each Captions key, or the
            // reflection call throws.
            ReDrawPbString(new Pbox
            {
                E = e,
                C = (Control)sender,
                Color = Color.Black,
                Color2 = Color.White,
                Text = Captions[name](),
                Click = _down == sender,
                MouseIn = (bool)typeof(CStatus).GetField(name).GetValue(null)
            });
        }

        public static void PictureBoxMouseEnter(object sender, EventArgs e)
        {
            SetStatus(sender, true);
        }

        public static void PictureBoxMouseLeave(object sender, EventArgs e)
        {
            SetStatus(sender, false);
        }

        public static void PictureBoxMouseDown(object sender, MouseEventArgs e)
        {
            _down = sender;
            ((Control)sender).Refresh();
        }

        public static void PictureBoxMouseUp(object sender, MouseEventArgs e)
        {
            _down = null;
            ((Control)sender).Refresh();
        }

        private static void SetStatus(object sender, bool mouseIn)
        {
            var name = PictureBoxName(sender);
            if (name == null) return;
            // Same rule: the field named like the box must exist in CStatus.
            typeof(CStatus).GetField(name).SetValue(null, mouseIn);
            ((Control)sender).Refresh();
        }

        private static string PictureBoxName(object sender)
        {
            // Boxes are matched by identity against the public static CPictureBox fields; only
            // names in Captions count.
            var field = typeof(CPictureBox).GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.GetValue(null) == sender && Captions.ContainsKey(f.Name));
            return field == null ? null : field.Name;
        }

        // a picture box drawn as a button: pressed, hovered or plain, with its caption centred
        public static void ReDrawPbString(Pbox p)
        {
            var g = p.E.Graphics;
            // One pixel smaller, so the right and bottom border lines fall inside the box.
            var rect = new Rectangle(0, 0, p.C.Width - 1, p.C.Height - 1);
            using (var brush = new SolidBrush(p.Click ? CColor.GyBule : CColor.GyLightBule))
            using (var pen = new Pen(CColor.GyBule))
            {
                // The plain state draws only the border. Hover fills light, and pressed fills
                // darker with Color2 text.
                if (p.Click || p.MouseIn) g.FillRectangle(brush, rect);
                g.DrawRectangle(pen, rect);
            }
            TextRenderer.DrawText(g, p.Text, p.C.Font, rect, p.Click ? p.Color2 : p.Color,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
