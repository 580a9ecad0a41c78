/*
 * Gathers the values of the enabled settings pages and applies them to the selected devices in the
 * background, then reports each device's overall result on the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Function;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    public partial class Setting
    {
        // Apply: the enabled pages are read (and saved for the next opening) here, the selected devices are
        // marked "to be set" (3, the rows Setting1-4 act on), the pages run off the UI thread, then every
        // device still at 3 took them all; the others keep the status the pages gave them.
        internal void SettingConfirm_Click(object sender, EventArgs e)
        {
            if (!CStatus.SettingPage1Do && !CStatus.SettingPage2Do && !CStatus.SettingPage3Do && !CStatus.SettingPage4Do)
            {
                SimpleMBox.ShowCentered(CText.IDS_PP_NOGLOBAL);
                return;
            }
            // Null IPs are dropped; if none are left, the method returns without any message.
            var ips = Data.Select("DEVICE_WAN_IP", true).Where(ip => ip != null).ToList();
            if (ips.Count == 0) return;

            // Each page's values stay null unless its page is enabled, and the task treats a
            // non-null value as the signal to run that page.
            DateTimeSetting date = null;
            if (CStatus.SettingPage1Do)
            {
                date = Setting1.Load();
                LoadSave.SaveSetting1(date);
            }
            MontionFormat montion = null, redline = null;
            if (CStatus.SettingPage2Do)
            {
                montion = LoadMontion();
                redline = LoadRedline();
            }
            VideoFormat stream1 = null, stream2 = null, stream3 = null;
            AudioFormat audio = null;
            if (CStatus.SettingPage3Do)
            {
                stream1 = LoadPage3Stream1();
                stream2 = LoadPage3Stream2();
                stream3 = LoadPage3Stream3();
                audio = LoadPage3Audio();
                LoadSave.SaveSetting3(stream1, stream2, stream3);
                LoadSave.SaveSetting3_1(audio);
            }
            List<List<string>> urls = CStatus.SettingPage4Do ? LoadUrlCmd() : null;

            foreach (var ip in ips)
            {
                Data.QUpdate(ip, "DEVICE_STATUS_REPORT", CText.IDS_ST_PROCESS, 3);
            }
            // The button stays disabled until ApplyReport runs on the UI thread.
            CPictureBox.SettingConfirm.Enabled = false;
            Console.WriteLine("Setting Apply {0}", string.Join(" ", ips));

            Task.Factory.StartNew(() =>
            {
                var done = true;
                try
                {
                    if (date != null) Setting1.Run(date);
                    if (montion != null) Setting2.Run(montion, redline);
                    // stream1 alone gates page 3, because all four page-3 values are loaded
                    // together.
                    if (stream1 != null)
                    {
                        Setting3.Run(stream1, stream2, stream3);
                        Setting3.RunAudio(audio);
                    }
                    if (urls != null) Setting4.Run(urls);
                }
                catch (AggregateException ex)
                {
                    Console.WriteLine("Setting Apply => {0}", ex.InnerException);
                    done = false;
                }
                // after the statuses the pages queued on the grid
                CDataGridView.View.BeginInvoke((MethodInvoker)(() => ApplyReport(ips, done)));
            });
        }

        private void ApplyReport(IEnumerable<string> ips, bool done)
        {
            // Equals(3) compares the boxed value, so only an int 3 matches. A device whose code a
            // page changed keeps that page's status.
            foreach (var ip in ips.Where(ip => Data.QGet(ip, "CMD_RETURN", true).Equals(3)))
            {
                if (done) Data.QUpdate(ip, "DEVICE_STATUS_REPORT", CText.IDS_ST_OK_GLOBAL, Code.IDS_ST_OK_GLOBAL);
                else Data.QUpdate(ip, "DEVICE_STATUS_REPORT", CText.IDS_ST_FAIL, Code.IDS_ST_FAIL);
            }
            // The form may have been closed while the task ran; the button is re-enabled only if
            // the form still exists.
            if (!IsDisposed) CPictureBox.SettingConfirm.Enabled = true;
        }
    }
}
