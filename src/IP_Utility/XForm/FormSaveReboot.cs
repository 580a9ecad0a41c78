/*
 * Asks for confirmation and then, on a background task, runs Reboot for the WAN IP of each
 * selected device in parallel, closing the form on the UI thread once all have finished. Reboot
 * looks up the port and MAC by IP and sends the save-and-reboot request. If CUrl.CheckError
 * reports an error, the device is marked as failed. Otherwise Reboot waits through Wait.Ping,
 * Wait.Loop and Wait.AutoScan, then reads CMD_RETURN to decide whether the device came back.
 * Status is written by MAC throughout.
 */
using System;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Design;
using IP_Utility.Function;
using IP_Utility.Parameter;

namespace IP_Utility.XForm
{
    // save & reboot of the selected devices after a confirm; each is waited for until it is found again
    internal class FormSaveReboot : Form
    {
        public FormSaveReboot()
        {
            DoDraw.Dialog(this, "FormSaveReboot", CText.IDS_TT_REBOOT, new Size(320, 130));
            CForm.SaveReboot = this;
            var label = new Label { Text = CText.IDS_PP_REBOOT, Location = new Point(10, 10), Size = new Size(300, 70), TextAlign = ContentAlignment.MiddleCenter };
            CPictureBox.SaveRebootConfirm = DoEvent.PictureButton(new Point(60, 88), new Size(90, 28), ConfirmClick);
            CPictureBox.SaveRebootCancel = DoEvent.PictureButton(new Point(170, 88), new Size(90, 28), (sender, e) => Close());
            Controls.AddRange(new Control[] { label, CPictureBox.SaveRebootConfirm, CPictureBox.SaveRebootCancel });
        }

        internal void ConfirmClick(object sender, EventArgs e)
        {
            G.StopStop = false;
            CPictureBox.SaveRebootConfirm.Enabled = false;
            CPictureBox.SaveRebootCancel.Enabled = false;
            Task.Factory.StartNew(() =>
            {
                // Unlike the black-box dialog, the rows are picked by WAN IP here, and Reboot
                // receives that IP string.
                Parallel.ForEach(Data.Select("DEVICE_WAN_IP", true), Default.ParallelMax, Reboot);
                if (InvokeRequired) BeginInvoke((MethodInvoker)Close);
                else Close();
            });
        }

        private static void Reboot(string sip)
        {
            var ip = IPAddress.Parse(sip);
            // The row is found by IP for the port and MAC; every status update after this uses the
            // MAC.
            var port = (int)Data.QGet(sip, "DEVICE_PORT", true);
            var mac = (string)Data.QGet(sip, "DEVICE_MAC_ADDRESS", false);
            Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_PROCESS, CText.IDS_ST_PROCESS_COLR);
            using (var sr = CUrl.SAVE_REBOOT(ip, port))
            {
                if (CUrl.CheckError(ip, sr))
                {
                    Data.QUpdate(mac, "DEVICE_STATUS_REPORT", CText.IDS_ST_FAIL_REBOOT, Code.IDS_ST_FAIL_REBOOT);
                    return;
                }
            }
            // The waits run in order: Ping, then Loop for Default.WaitBootSec, then AutoScan,
            // whose outcome is read from CMD_RETURN below.
            Wait.Ping(mac, sip, false, false);
            Wait.Loop(Default.WaitBootSec, mac);
            Wait.AutoScan(mac, CText.OK);
            // AutoScan leaves 11 (still waiting) or 13 (timed out) when the device was not found again
            var code = (int)Data.QGet(mac, "CMD_RETURN", true);
            // Any other code counts as back. For example, code 11 gives false and the device is
            // reported as failed to reboot, while any code other than 11 and Code.IDS_ST_UPLOAD_TM
            // reports success.
            var back = code != 11 && code != Code.IDS_ST_UPLOAD_TM;
            Console.WriteLine("SaveReboot {0} back = {1}", sip, back);
            Data.QUpdate(mac, "DEVICE_STATUS_REPORT", back ? CText.IDS_ST_OK_REBOOT : CText.IDS_ST_FAIL_REBOOT,
                back ? Code.IDS_ST_OK_REBOOT : Code.IDS_ST_FAIL_REBOOT);
        }
    }
}
