/*
 * Saves the black-box log of each selected device into a chosen folder. Confirm validates the
 * folder, stores it under the DEBUG key and disables the buttons. It then starts a background task
 * that runs Save for every selected MAC in parallel, up to Default.ParallelMax at once, and closes
 * the form on the UI thread when all are done. Save reads the device's address, port and platform
 * from Data and skips platforms listed in G.NoBlackBox. It fetches the log through CUrl and writes
 * it to a timestamped file, reporting progress and the result in the device's
 * DEVICE_STATUS_REPORT.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    // troubleshooting: the black-box log of every selected device saved to one folder, a file per device
    internal class FormDeBug : Form
    {
        private const string PathKey = "DEBUG";
        internal readonly TextBox PathBox;

        public FormDeBug()
        {
            DoDraw.Dialog(this, "FormDeBug", CText.IDC_BT_DEBUG, new Size(420, 110));
            CForm.DeBug = this;
            var label = new Label { Text = CText.NEW_SAVE_FILE_PATH, Location = new Point(12, 14), Size = new Size(300, 18) };
            PathBox = new TextBox { Name = "PathBox", Location = new Point(12, 35), Size = new Size(300, 21) };
            CPictureBox.DeBugSelect = DoEvent.PictureButton(new Point(320, 32), new Size(90, 26), SelectClick);
            CPictureBox.DeBugConfirm = DoEvent.PictureButton(new Point(165, 70), new Size(90, 28), ConfirmClick);
            Controls.AddRange(new Control[] { label, PathBox, CPictureBox.DeBugSelect, CPictureBox.DeBugConfirm });
            var last = LoadSave.PathFileLoad(PathKey);
            PathBox.Text = last != null ? last[0] : Application.StartupPath;
        }

        internal void SelectClick(object sender, EventArgs e)
        {
            DoDraw.Browse(this, PathBox, false);
        }

        internal void ConfirmClick(object sender, EventArgs e)
        {
            var path = PathBox.Text.Trim();
            if (!Directory.Exists(path))
            {
                SelectClick(sender, e);
                return;
            }
            LoadSave.PathFileSave(path, string.Empty, PathKey);
            CPictureBox.DeBugSelect.Enabled = false;
            CPictureBox.DeBugConfirm.Enabled = false;
            // The work runs off the UI thread so the dialog stays responsive; Parallel.ForEach
            // blocks this task until every device has finished.
            Task.Factory.StartNew(() =>
            {
                Parallel.ForEach(Data.Select("DEVICE_MAC_ADDRESS", true), Default.ParallelMax, mac => Save(mac, path));
                // Close must run on the UI thread, so from the task it is marshalled with
                // BeginInvoke.
                if (InvokeRequired) BeginInvoke((MethodInvoker)Close);
                else Close();
            });
        }

        private static void Save(string mac, string path)
        {
            // Data returns object values that are cast here; the IP is held as a string and parsed
            // into an IPAddress.
            var ip = IPAddress.Parse((string)Data.QGet(mac, "DEVICE_WAN_IP", false));
            var port = (int)Data.QGet(mac, "DEVICE_PORT", true);
            var platform = (string)Data.QGet(mac, "DEVICE_PLATFORM", false);
            // Platforms in G.NoBlackBox are marked as not supported and get no request at all.
            if (G.NoBlackBox.Contains(platform))
            {
                Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.NEW_NOT_SUPPORT, CText.NEW_NOT_SUPPORT_COLR);
                return;
            }
            Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_PROCESS, CText.IDS_ST_PROCESS_COLR);
            Console.WriteLine("BlackBox {0}:{1}", ip, port);
            string log;
            using (var sr = CUrl.GET_BLACKBOX_MSG(ip, port))
            {
                // not reached: CUrl has reported it
                if (sr.Equals(StreamReader.Null)) return;
                log = sr.ReadToEnd();
            }
            // Only the log's first line is passed to CUrl.BadAccout together with the IP; when it
            // returns true, no file is written and no further status is set here.
            if (CUrl.BadAccout(log.Split('\n')[0], ip.ToString())) return;
            // The colons are stripped from the MAC and the local time is appended as
            // yyyyMMddHHmmss. For example, MAC 00:11:22:33:44:55 gives BlackBox_001122334455_ plus
            // fourteen digits, so files of separate runs don't collide unless they fall in the
            // same second.
            var file = Path.Combine(path, string.Format("BlackBox_{0}_{1}.txt", mac.Replace(":", ""),
                DateTime.Now.ToString("yyyyMMddHHmmss")));
            try
            {
                CUrl.SaveFile(new StringReader(log), file);
                Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_OK, CText.IDS_ST_OK_COLR);
            }
            catch (Exception ex)
            {
                // A write failure marks only this device as failed; the other devices in the
                // parallel loop carry on.
                Console.WriteLine("BlackBox {0} => {1}", file, ex.Message);
                Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_FAIL, CText.IDS_ST_FAIL_COLR);
            }
        }
    }
}
