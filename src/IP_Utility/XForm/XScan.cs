using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;
using IP_Utility.Properties;

namespace IP_Utility.XForm
{
    // IP-range scan: zones (start / end address, port) saved under SCAN_ZONE; Go probes every
    // address of the checked zones and adds the devices found as a manual add does
    internal class XScan : Form
    {
        /// <summary>
        /// One zone. Qty counts the addresses from start to end inclusive.
        /// </summary>
        internal class XScanRow
        {
            public string IpStart { get; set; }
            public string IpEnd { get; set; }
            public int Port { get; set; }
            public int Qty { get; set; }
        }

        private const int GridMaxHeight = 250;
        /// <summary>
        /// The UI thread writes this flag (Stop, closing the form) and the probe threads read it,
        /// hence volatile. One flag serves all scans and is reset at each Go.
        /// </summary>
        private static volatile bool _stop;
        /// <summary>
        /// Devices are added one at a time, while the connection probes themselves run in parallel.
        /// </summary>
        private static readonly object FillLock = new object();

        public XScan()
        {
            DoDraw.Dialog(this, "XScan", CText.NEW_XSCAN, new Size(620, 200));
            CForm.XScan = this;

            var labelRange = new Label { Location = new Point(10, 8), Size = new Size(300, 18), Text = CText.NEW_RANGE, Font = new Font(Font, FontStyle.Bold) };
            var labelStart = NewLabel(32, CText.IDS_UI_IP_STARTIP);
            var labelEnd = NewLabel(60, CText.NEW_END_RANGE);
            var labelPort = NewLabel(88, CText.IDS_UI_HTTPPORT);
            CTextBox.SIp1 = NewIpBox(0, 30);
            CTextBox.SIp2 = NewIpBox(1, 30);
            CTextBox.SIp3 = NewIpBox(2, 30);
            CTextBox.SIp4 = NewIpBox(3, 30);
            CTextBox.EIp1 = NewIpBox(0, 58);
            CTextBox.EIp2 = NewIpBox(1, 58);
            CTextBox.EIp3 = NewIpBox(2, 58);
            CTextBox.EIp4 = NewIpBox(3, 58);
            // Digits only, at most 5 of them. ZoneAdd checks the 1 to 65535 range.
            CTextBox.SPort = new TextBox { Location = new Point(120, 86), Size = new Size(50, 21), MaxLength = 5, Text = "80" };
            CTextBox.SPort.KeyPress += DoEvent.DigitFilter;
            CPictureBox.MScanAdd = DoEvent.PictureButton(new Point(300, 82), new Size(100, 28), ZoneAdd);
            CPictureBox.MScanGo = DoEvent.PictureButton(new Point(420, 28), new Size(100, 28), ScanGo);
            CPictureBox.MScanStop = DoEvent.PictureButton(new Point(420, 62), new Size(100, 28), ScanStop);

            CDataGridView.XScan = new DataGridView
            {
                Name = "XScan",
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                BackgroundColor = Color.White,
                ScrollBars = ScrollBars.Vertical,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = 24
            };
            // Column 2 holds the row check picture, as in the main list (DoDraw.ResetLocation puts the header check there)
            CDataGridView.XScan.Columns.AddRange(new DataGridViewColumn[]
            {
                new DataGridViewTextBoxColumn { Name = "NO", HeaderText = "No.", Width = 40, ReadOnly = true },
                new DataGridViewCheckBoxColumn { Name = "DEVICE_SELECT", Visible = false },
                new DataGridViewImageColumn { Name = "DEVICE_SELECT_PIC", HeaderText = string.Empty, Width = 30 },
                new DataGridViewTextBoxColumn { Name = "IP_START", HeaderText = CText.IDS_UI_IP_STARTIP, Width = 130, ReadOnly = true },
                new DataGridViewTextBoxColumn { Name = "IP_END", HeaderText = CText.NEW_END_RANGE, Width = 130, ReadOnly = true },
                new DataGridViewTextBoxColumn { Name = "PORT", HeaderText = CText.IDS_UI_HTTPPORT, Width = 80, ReadOnly = true },
                new DataGridViewTextBoxColumn { Name = "QTY", HeaderText = CText.NEW_QTY, Width = 60, ReadOnly = true },
                new DataGridViewTextBoxColumn { Name = "ZONE_REMOVE", HeaderText = string.Empty, Width = 80, ReadOnly = true }
            });
            // Rows stay in the order they were added, matching the NO values AddRow gives them.
            foreach (DataGridViewColumn column in CDataGridView.XScan.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            CPanel.XScan = new Panel { Location = new Point(10, 120), Size = new Size(600, 24) };
            CPanel.XScan.Controls.Add(CDataGridView.XScan);

            // the header check box is one static control: attach it to this grid once
            CPictureBox.XScan.Click -= DoEvent.CheckedChanged;
            // Rows are added checked, so the header check starts checked too.
            HeaderCheck.XScan = true;
            CPictureBox.XScan.Image = Resources.Check;
            DoDraw.AddHeaderCheckBox(CPictureBox.XScan);
            CDataGridView.XScan.CellPainting += DoEvent.DViewCellPainting;
            CDataGridView.XScan.CellClick += DoEvent.DViewCellClick;
            CDataGridView.XScan.MouseLeave += DoEvent.DViewMouseLeave;
            CDataGridView.XScan.MouseMove += DoEvent.DViewMouseMove;

            Controls.AddRange(new Control[]
            {
                labelRange, labelStart, labelEnd, labelPort, CTextBox.SIp1, CTextBox.SIp2, CTextBox.SIp3, CTextBox.SIp4,
                CTextBox.EIp1, CTextBox.EIp2, CTextBox.EIp3, CTextBox.EIp4, CTextBox.SPort, CPictureBox.MScanAdd,
                CPictureBox.MScanGo, CPictureBox.MScanStop, CPanel.XScan
            });
            FormClosed += XScan_FormClosed;
            LoadSave.XScanZoneLoad();
            // Runs after the saved zones are loaded, so the height covers them.
            NewSize();
        }

        public static void AddRow(XScanRow o)
        {
            var index = CDataGridView.XScan.Rows.Add();
            CDataGridView.XScan.ClearSelection();
            var r = CDataGridView.XScan.Rows[index];
            // NO is 1-based, so the first row is 1. New zones start checked.
            r.Cells["NO"].Value = index + 1;
            r.Cells["DEVICE_SELECT"].Value = true;
            r.Cells["DEVICE_SELECT_PIC"].Value = Resources.Check;
            r.Cells["IP_START"].Value = o.IpStart;
            r.Cells["IP_END"].Value = o.IpEnd;
            r.Cells["PORT"].Value = o.Port;
            r.Cells["QTY"].Value = o.Qty;
            r.Cells["ZONE_REMOVE"].Value = CText.IDC_BT_REMOVE;
            CDataGridView.XScan.EndEdit();
        }

        // the zone list grows with its rows (up to GridMaxHeight), the window with it
        public static void NewSize()
        {
            var grid = CDataGridView.XScan;
            if (grid == null || CPanel.XScan == null) return;
            // The panel is two pixels taller than the rows, capped at GridMaxHeight. Rows 120 px
            // high give a 122 px panel; rows 300 px high give 250 and the grid scrolls. The panel
            // starts at y 120, so a 122 px panel gives a client height of 252.
            CPanel.XScan.Height = Math.Min(DoDraw.DgvHeight(grid) + 2, GridMaxHeight);
            var form = CPanel.XScan.FindForm();
            if (form != null) form.ClientSize = new Size(form.ClientSize.Width, CPanel.XScan.Bottom + 10);
        }

        internal static void ZoneAdd(object sender, EventArgs e)
        {
            var start = ReadIp(CTextBox.SIp1, CTextBox.SIp2, CTextBox.SIp3, CTextBox.SIp4);
            if (start == null) return;
            var end = ReadIp(CTextBox.EIp1, CTextBox.EIp2, CTextBox.EIp3, CTextBox.EIp4);
            if (end == null) return;
            // An end before the start is refused. Equal addresses make a one-address zone.
            if (DoEvent.IpNumber(end) < DoEvent.IpNumber(start))
            {
                CTextBox.EIp1.Focus();
                return;
            }
            int port;
            if (!int.TryParse(CTextBox.SPort.Text, out port) || port < 1 || port > 65535)
            {
                CTextBox.SPort.Focus();
                return;
            }
            var zone = new XScanRow
            {
                IpStart = start.ToString(),
                IpEnd = end.ToString(),
                Port = port,
                Qty = (int)(DoEvent.IpNumber(end) - DoEvent.IpNumber(start) + 1)
            };
            // Port compares by value, since AddRow stores it as an int. A zone already listed is
            // still passed to XScanZoneSave but gets no second row.
            var known = CDataGridView.XScan.Rows.Cast<DataGridViewRow>().Any(r =>
                zone.IpStart.Equals(r.Cells["IP_START"].Value) && zone.IpEnd.Equals(r.Cells["IP_END"].Value) &&
                zone.Port.Equals(r.Cells["PORT"].Value));
            LoadSave.XScanZoneSave(zone);
            if (known) return;
            AddRow(zone);
            NewSize();
        }

        internal static void ScanGo(object sender, EventArgs e)
        {
            // One scan at a time. The flag is set here on the UI thread and cleared only in Scan's
            // finally block.
            if (G.OnXScan) return;
            // Commits a pending check change before the selection is read.
            CDataGridView.XScan.EndEdit();
            var zones = CDataGridView.XScan.Rows.Cast<DataGridViewRow>()
                .Where(r => (bool)(r.Cells["DEVICE_SELECT"].Value ?? false))
                .Select(r => new XScanRow
                {
                    IpStart = (string)r.Cells["IP_START"].Value,
                    IpEnd = (string)r.Cells["IP_END"].Value,
                    Port = (int)r.Cells["PORT"].Value
                }).ToList();
            // With nothing checked, no scan starts and no flag changes.
            if (zones.Count == 0) return;
            // Reset before starting, so a Stop pressed during an earlier scan does not cancel this
            // one.
            _stop = false;
            G.OnXScan = true;
            // The zones were copied off the grid above, so the worker never reads the grid.
            Task.Factory.StartNew(() => Scan(zones));
        }

        internal static void ScanStop(object sender, EventArgs e)
        {
            _stop = true;
        }

        // every address of every zone, on its port; a device that answers is added as MDevice.Add does
        private static void Scan(IEnumerable<XScanRow> zones)
        {
            Console.WriteLine(@"XSCAN START");
            try
            {
                G.NoShowMDeviceError = true; // list only the devices found
                foreach (var zone in zones)
                {
                    // Stop is also checked between zones, so later zones never start.
                    if (_stop) break;
                    var first = DoEvent.IpNumber(IPAddress.Parse(zone.IpStart));
                    var last = DoEvent.IpNumber(IPAddress.Parse(zone.IpEnd));
                    var port = zone.Port;
                    Parallel.For((long)first, (long)last + 1, Default.ParallelMax, (n, state) =>
                    {
                        if (_stop)
                        {
                            // No new addresses start, but probes already running still finish.
                            state.Stop();
                            return;
                        }
                        var ip = IpAddress((uint)n);
                        if (!MDevice.ConnectCheck(ip, port)) return;
                        var row = new RowViewFormat
                        {
                            Ip = ip.ToString(),
                            Port = port,
                            Status = CText.IDS_ST_MANUALADD_OK,
                            Code = Code.IDS_ST_MANUALADD_OK
                        };
                        // A failure on one device is logged and the scan goes on. Uncaught, it
                        // would end Parallel.For and skip the remaining zones.
                        lock (FillLock)
                        {
                            try
                            {
                                MDevice.GetDevice(row);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(@"XSCAN {0} {1}", ip, ex.Message);
                            }
                        }
                    });
                }
            }
            finally
            {
                // Also runs when a zone fails to parse, so Go works again and device errors are
                // shown again.
                G.NoShowMDeviceError = false;
                G.OnXScan = false;
                Console.WriteLine(_stop ? @"XSCAN STOPPED" : @"XSCAN DONE");
            }
        }

        private void XScan_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the window stops a running scan and takes the shared header check picture
            // off this grid.
            _stop = true;
            CDataGridView.XScan.Controls.Remove(CPictureBox.XScan);
        }

        /// <summary>
        /// Each box must hold a number from 0 to 255. The first box that does not, an empty one
        /// included, gets the focus and null is returned.
        /// </summary>
        private static IPAddress ReadIp(params TextBox[] boxes)
        {
            foreach (var box in boxes)
            {
                byte b;
                if (byte.TryParse(box.Text, out b)) continue;
                box.Focus();
                return null;
            }
            return IPAddress.Parse(string.Join(".", boxes.Select(box => box.Text)));
        }

        private static IPAddress IpAddress(uint n)
        {
            // Most significant byte first: 3232235786 gives 192.168.1.10.
            return new IPAddress(new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n });
        }

        private static Label NewLabel(int y, string text)
        {
            return new Label { Location = new Point(10, y + 2), Size = new Size(105, 18), Text = text };
        }

        private static TextBox NewIpBox(int n, int y)
        {
            // The boxes are 42 px apart: box 0 is at x 120 and box 3 at x 246.
            var box = new TextBox { Location = new Point(120 + n * 42, y), Size = new Size(38, 21), MaxLength = 3 };
            box.KeyPress += DoEvent.DigitFilter;
            box.TextChanged += DoEvent.AutoTab;
            return box;
        }
    }
}
