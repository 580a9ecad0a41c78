/*
 * Sends custom CGI commands to each device whose CMD_RETURN is 3, working in parallel, and
 * maintains the grid of saved commands. Run sends the single command typed in the form when given
 * an empty list, or each saved cgi/command pair when given a non-empty list. UrlAdd turns the
 * typed command into a grid row and a saved entry and then clears the text box. UrlDelete removes
 * a saved entry by row id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IP_Utility.Function
{
    internal static class Setting4
    {
        ///<summary>
        /// Run CustomURL
        /// </summary>
        public static void Run(List<List<string>> cmds)
        {
            // Stops early only when there is no list and the text box is empty as well.
            if (cmds == null && Parameter.CTextBox.XUrlCmd.Text == string.Empty) return;
            Parallel.ForEach(Data.Select("DEVICE_WAN_IP"), Parameter.Default.ParallelMax, sip =>
            {
                if (!Data.QGet(sip, "CMD_RETURN").Equals(3)) return;
                var plat = (string)Data.QGet(sip, "DEVICE_PLATFORM", false);
                if (Parameter.G.NoAdvInfo.Contains(plat))
                {
                    Data.QUpdate(sip, "DEVICE_STATUS_REPORT", Parameter.CText.NEW_NOT_SUPPORT, Parameter.Code.NEW_NOT_SUPPORT); //A0->26
                    return;
                }
                //---------------------------------------------------------------
                var ip = IPAddress.Parse(sip);
                var port = (int)Data.QGet(sip, "DEVICE_PORT");
                // An empty, non-null list means "send what is typed now".
                if (cmds != null && cmds.Count == 0)
                {
                    Console.WriteLine(@"NO ADD DO SINGLE");
                    // Run executes on Parallel.ForEach worker threads, so the UI controls are read
                    // through Invoke on the main form.
                    var cgi = (string)Parameter.CForm.Main.Invoke((Func<string>)(() => Parameter.CComboBox.XUrlCgi.Text.ToLower()));
                    var cmd = (string)Parameter.CForm.Main.Invoke((Func<string>)(() => Parameter.CTextBox.XUrlCmd.Text));
                    if (cmd == string.Empty) return;
                    using (var reader = CUrl.Urlcmd(ip, port, cgi, cmd))
                        if(CUrl.CheckError(ip, reader))
                            Console.WriteLine(reader.ReadToEnd());
                }
                else
                {
                    // A null list with text in the box ends up here and sends nothing.
                    if (cmds == null) return;
                    foreach (var cmd in cmds)
                    {
                        // Each inner list must hold the cgi name at index 0 and the command at
                        // index 1. The cgi name is lower-cased before sending.
                        var cgi = cmd[0].ToLower();
                        var str = cmd[1];
                        using (var reader = CUrl.Urlcmd(ip, port, cgi, str))
                            if (CUrl.CheckError(ip, reader))
                                Console.WriteLine(reader.ReadToEnd());
                    }
                }
            });
        }

        /// <summary>
        /// Has the event-handler signature. It ignores an empty command and clears the box only
        /// after adding the row and saving.
        /// </summary>
        public static void UrlAdd(object sender, EventArgs e)
        {
            var cmd = Parameter.CTextBox.XUrlCmd.Text;
            if (cmd.Length == 0) return;
            var addUrl = new XUrlFormat
            {
                Cgi = Parameter.CComboBox.XUrlCgi.Text,
                Cmd = cmd
            };
            AddUrlRow(addUrl);
            LoadSave.XUrlCmdSave(addUrl);
            Parameter.CTextBox.XUrlCmd.Text = string.Empty;
        }

        public static void UrlDelete(int rowid)
        {
            LoadSave.XUrlCmdDelete(rowid);
        }

        public static void AddUrlRow(XUrlFormat o)
        {
            // Rows.Add returns the new row's index, and the NO column shows it 1-based.
            var rowAdd = Parameter.CDataGridView.XUrl.Rows.Add();
            Parameter.CDataGridView.XUrl.ClearSelection();
            var r = Parameter.CDataGridView.XUrl.Rows[rowAdd];
            r.Cells["DEVICE_SELECT"].Value = true;
            r.Cells["DEVICE_SELECT_PIC"].Value = Properties.Resources.Check;
            r.Cells["DEVICE_SELECT_PIC"].ReadOnly = false;
            r.Cells["NO"].Value = rowAdd + 1;
            r.Cells["URL_CGI"].Value = o.Cgi;
            r.Cells["URL_CMD"].Value = o.Cmd;
            r.Cells["URL_REMOVE"].Value = Parameter.CText.IDC_BT_REMOVE;
            Parameter.CDataGridView.XUrl.EndEdit();
        }

    }
    /// <summary>
    /// One saved custom command, made of the cgi name and the command text.
    /// </summary>
    internal class XUrlFormat
    {
        public string Cgi { get; set; }
        public string Cmd { get; set; }
    }
}
