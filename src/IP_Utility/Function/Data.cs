using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Parameter;
using IP_Utility.Properties;

namespace IP_Utility.Function
{
    internal static class Data
    {
        /// <summary>
        /// This commits any pending cell edit, so the reads and writes around it see committed
        /// values.
        /// </summary>
        private static void EndView()
        {
            CDataGridView.View.EndEdit();
        }

        public static void RowUpdate(object data)
        {
            if (CDataGridView.View.InvokeRequired)
            {
                // BeginInvoke queues the change on the UI thread and returns at once, so the row
                // may not be written yet when this method returns.
                CDataGridView.View.BeginInvoke(
                    new MethodInvoker(
                        () =>
                        {
                            RowUpdateMain(data);
                        }));
            }
            else
            {
                RowUpdateMain(data);
            }
        }

        private static void RowUpdateMain(object data)
        {
            var d = (RowViewFormat) data;
            EndView();
            // Only rows whose CMD_RETURN holds the boxed int 11 match. The loop sets that cell to
            // 12, so a repeated update for the same MAC changes nothing until the code is set back
            // to 11.
            foreach (DataGridViewRow row in CDataGridView.View.Rows.Cast<DataGridViewRow>()
                .Where(r => (string) r.Cells["DEVICE_MAC_ADDRESS"].Value == d.Mac)
                .Where(r => r.Cells["CMD_RETURN"].Value.Equals(11)))
            {
                row.DefaultCellStyle.ForeColor = Color.Black;
                row.Cells["DEVICE_WAN_IP"].Value = d.Ip;
                row.Cells["DEVICE_PRODUCTION_ID"].Value = d.Sn;
                row.Cells["DEVICE_NAME"].Value = d.Name;
                row.Cells["DEVICE_MAC_ADDRESS"].Value = d.Mac;
                row.Cells["DEVICE_FIRMWARE_VERSION"].Value = d.Fw;
                row.Cells["DEVICE_MODEL"].Value = d.Model;
                row.Cells["DEVICE_MULTICAST_IP"].Value = d.MulticastIp;
                row.Cells["DEVICE_STATUS_REPORT"].Value = d.Status;
                row.Cells["DEVICE_STATUS_REPORT"].Style.ForeColor = GetColor(d.Code);
                row.Cells["DEVICE_PORT"].Value = d.Port;
                row.Cells["CMD_RETURN"].Value = 12;
                row.Cells["DEVICE_PLATFORM"].Value = d.Platform;
            }
            EndView();
        }

        public static void RowAdd(object data)
        {
            if (CDataGridView.View.InvokeRequired)
            {
                CDataGridView.View.BeginInvoke(
                    new MethodInvoker(
                        () =>
                        {
                            RowAddMain(data);
                        }));
            }
            else
            {
                RowAddMain(data);
            }
        }

        private static void RowAddMain(object data)
        {
            var d = (RowViewFormat) data;
            IPAddress new_ip;
            if (!IPAddress.TryParse(d.Ip, out new_ip))
            {
                return;
            }
            var index = CDataGridView.View.Rows.Add();
            var row = CDataGridView.View.Rows[index];

            row.Cells["DEVICE_SELECT"].Value = false;
            row.Cells["DEVICE_SELECT_PIC"].Value = Resources.UnCheck;
            row.Cells["DEVICE_ADVANCE_INFO_PIC"].Value = Resources.Info;

            // The text stored here is the normalized form from IPAddress, so a lookup by IP must
            // pass that same form to match in the string comparison.
            row.Cells["DEVICE_WAN_IP"].Value = new_ip.ToString();
            row.Cells["DEVICE_PRODUCTION_ID"].Value = d.Sn;
            row.Cells["DEVICE_NAME"].Value = d.Name;
            row.Cells["DEVICE_MAC_ADDRESS"].Value = d.Mac;
            row.Cells["DEVICE_FIRMWARE_VERSION"].Value = d.Fw;
            row.Cells["DEVICE_MODEL"].Value = d.Model;
            row.Cells["DEVICE_MULTICAST_IP"].Value = d.MulticastIp;
            row.Cells["DEVICE_PORT"].Value = d.Port;
            row.Cells["DEVICE_PLATFORM"].Value = d.Platform;
            // An address already listed in G.Lip and absent from G.Mip marks the row as a
            // conflict. Such a row gets no advanced info and is not added to G.Lip again.
            if (G.Lip.Contains(new_ip.ToString()) && !G.Mip.Contains(new_ip.ToString()))
            {
                row.DefaultCellStyle.ForeColor = Color.Gray;
                row.Cells["DEVICE_STATUS_REPORT"].Value = CText.IDS_ST_IPCONFLICT;
                row.Cells["CMD_RETURN"].Value = Code.IDS_ST_IPCONFLICT;
            }
            else
            {
                row.Cells["DEVICE_STATUS_REPORT"].Value = d.Status;
                row.Cells["DEVICE_STATUS_REPORT"].Style.ForeColor = GetColor(d.Code);
                row.Cells["CMD_RETURN"].Value = d.Code;
                AdvInfo.FillAdvInfo(d.Ip, d.Port, d.Platform, row);
                lock (G.Lip)
                {
                    G.Lip.Add(new_ip.ToString());
                }
            }
            // Rows are re-sorted by production ID after every add, so row positions are not stable
            // across adds.
            CDataGridView.View.Sort(CDataGridView.View.Columns["DEVICE_PRODUCTION_ID"],
                ListSortDirection.Ascending);
            CDataGridView.View.ClearSelection();
            DoDraw.RePageLoction();
            EndView();
            // Add appends at the end, so index + 1 is the row count. The sort above changes the
            // order of rows but not their count.
            DCount(index + 1);
        }

        public static void Update(object data)
        {
            if (CDataGridView.View.InvokeRequired)
            {
                CDataGridView.View.BeginInvoke(
                    new MethodInvoker(
                        () =>
                        {
                            UpdateMain(data);
                        }));
            }
            else
            {
                UpdateMain(data);
            }
        }

        private static void UpdateMain(object data)
        {
            var d = (Report) data;
            EndView();
            foreach (DataGridViewRow row in CDataGridView.View.Rows.Cast<DataGridViewRow>()
                .Where(r => (string) r.Cells[d.FilterField].Value == d.FilterText))
            {
                // SelectField and FilterField are column names. CMD_RETURN is overwritten with the
                // report code for every matching row.
                row.Cells[d.SelectField].Value = d.Text;
                row.Cells[d.SelectField].Style.ForeColor = GetColor(d.Code);
                row.Cells["CMD_RETURN"].Value = d.Code;
            }
            EndView();
        }

        private static void Delete(object data)
        {
            if (CDataGridView.View.InvokeRequired)
            {
                CDataGridView.View.BeginInvoke(
                    new MethodInvoker(
                        () =>
                        {
                            DeleteMain(data);
                        }));
            }
            else
            {
                DeleteMain(data);
            }
        }

        private static void DeleteMain(object data)
        {
            var d = (Report) data;
            // Layout is suspended so that many removals cause only one relayout on resume.
            CDataGridView.View.SuspendLayout();
            EndView();
            // The matching rows are copied with ToList first, because removing rows from the
            // collection being enumerated would break the enumeration.
            foreach (DataGridViewRow row in CDataGridView.View.Rows.Cast<DataGridViewRow>()
                .Where(r => (string) r.Cells[d.FilterField].Value == d.FilterText).ToList())
            {
                var mac = row.Cells["DEVICE_MAC_ADDRESS"].Value;
                if (mac != null)
                {
                    {
                        var str = mac.ToString();
                        lock (G.Lmac)
                            if (G.Lmac.Contains(str))
                            {
                                G.Lmac.Remove(str);
                            }
                    }
                }
                CDataGridView.View.Rows.Remove(row);
            }
            EndView();
            DoDraw.RePageLoction();
            CDataGridView.View.ResumeLayout();
        }

        private static string Get(object data)
        {
            var d = (Report) data;
            EndView();
            // This read runs on the calling thread without marshaling. When the UI thread changes
            // the rows meanwhile, the enumeration throws InvalidOperationException and the whole
            // scan starts over.
            for (var read = true; read; )
            {
                try
                {
                    // Rows whose selected cell is null are skipped, so the first matching row that
                    // has a value wins. A null FilterText matches no row.
                    foreach (DataGridViewRow row in CDataGridView.View.Rows.Cast<DataGridViewRow>()
                        .Where(r => d.FilterText != null && (string) r.Cells[d.FilterField].Value == d.FilterText))
                    {
                        var v = row.Cells[d.SelectField].Value;
                        if (v != null)
                        {
                            return v.ToString();
                        }
                    }
                    read = false;
                }
                catch (InvalidOperationException)
                {
                    // read off the UI thread while it added or sorted rows: read them again
                }
            }
            Console.WriteLine(@" Get View Data Not Found");
            return null;
        }

        public static object QGet(string filtertext, string selectfield, bool isint = true)
        {
            IPAddress ip;
            // Text that parses as an IP address is looked up in the IP column; anything else is
            // looked up in the MAC column.
            var filterfield = IPAddress.TryParse(filtertext, out ip) ? "DEVICE_WAN_IP" : "DEVICE_MAC_ADDRESS";
            var d = new Report {SelectField = selectfield, FilterField = filterfield, FilterText = filtertext};
            var re = Get(d);
            if (re == null)
            {
                // A missing row gives 0 or an empty string. A found value that is not an integer
                // also gives 0.
                return isint ? 0 : string.Empty;
            }
            if (!isint)
            {
                return Get(d);
            }
            int value;
            int.TryParse(Get(d), out value);
            return value;
        }

        public static void QUpdate(string filtertext, string selectfield, string text,
            int code = 0)
        {
            IPAddress ip;
            var filterfield = IPAddress.TryParse(filtertext, out ip) ? "DEVICE_WAN_IP" : "DEVICE_MAC_ADDRESS";
            var d = new Report
            {
                SelectField = selectfield,
                FilterField = filterfield,
                FilterText = filtertext,
                Text = text,
                Code = code
            };
            Update(d);
        }

        public static void QCheckSelect(string filtertext, bool check)
        {
            if (CDataGridView.View.InvokeRequired)
            {
                CDataGridView.View.BeginInvoke(
                    new MethodInvoker(
                        () =>
                        {
                            QCheckSelectMain(filtertext, check);
                        }));
            }
            else
            {
                QCheckSelectMain(filtertext, check);
            }
        }

        private static void QCheckSelectMain(string filtertext, bool check)
        {
            IPAddress ip;
            var filterfield = IPAddress.TryParse(filtertext, out ip) ? "DEVICE_WAN_IP" : "DEVICE_MAC_ADDRESS";

            foreach (DataGridViewRow row in CDataGridView.View.Rows.Cast<DataGridViewRow>()
                .Where(r => (string) r.Cells[filterfield].Value == filtertext))
            {
                // The flag and its picture are set together, so the shown box matches the value
                // that Select reads.
                row.Cells["DEVICE_SELECT"].Value = check;
                row.Cells["DEVICE_SELECT_PIC"].Value = check ? Resources.Check : Resources.UnCheck;
            }
        }

        public static void QDelete(string filtertext)
        {
            IPAddress ip;
            var filterfield = IPAddress.TryParse(filtertext, out ip) ? "DEVICE_WAN_IP" : "DEVICE_MAC_ADDRESS";
            var d = new Report {FilterField = filterfield, FilterText = filtertext};
            Delete(d);
        }

        public static void DCount(int s)
        {
            if (CLabel.DeviceTotal.InvokeRequired)
            {
                CLabel.DeviceTotal.BeginInvoke(
                    new MethodInvoker(
                        () =>
                        {
                            CLabel.DeviceTotal.Text = String.Format("{0} {1}", CText.IDS_UI_TOTAL, s);
                        }));
            }
            else
            {
                CLabel.DeviceTotal.Text = String.Format("{0} {1}", CText.IDS_UI_TOTAL, s);
            }
        }

        public static ICollection<string> Select(string filed, bool check = true)
        {
            EndView();
            var list =
                CDataGridView.View.Rows.Cast<DataGridViewRow>()
                    .Where(row => ((bool) (row.Cells["DEVICE_SELECT"].Value ?? false)).Equals(check))
                    .Select(row => row.Cells[filed].Value == null ? null : row.Cells[filed].Value.ToString())
                    .ToList();
            return list;
        }

        private static Color GetColor(int code)
        {
            // Code 0 is black. Codes not listed, such as the 12 set by RowUpdateMain, fall through
            // to green.
            switch (code)
            {
                case 2:
                case 5:
                case 6:
                case 9:
                case 10:
                case 13:
                case 19:
                case 23:
                case 21:
                case 30:
                case 32:
                case 34:
                case 44:
                    return Color.Red;
                case 25:
                case 36:
                case 26:
                case 39:
                case 37:
                case 3:
                case 1:
                case 4:
                case 16:
                case 15:
                case 11:
                    return Color.Gray;
                case 0:
                    return Color.Black;
                default:
                    return Color.Green;
            }
        }
    }
}
