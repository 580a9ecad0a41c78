/*
 * Drives the main window. MSearch resets the device grid and starts a new discovery, and OpenForm
 * decides whether a requested dialog may open or a message box is shown instead. Reload runs on
 * the calling thread before the background search starts, so the grid and the G lists are already
 * empty when new results arrive.
 */
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using IP_Utility.Parameter;
using IP_Utility.XForm;

namespace IP_Utility.Function
{
    internal static class App
    {
        /// <summary>
        /// Saves settings and clears the view on the calling thread. Then, on a pool task, it
        /// resets the device count, reloads manually added devices and sends the UDP probe to
        /// G.LockIp.
        /// </summary>
        public static void MSearch()
        {
            LoadSave.SaveXml();
            Reload();
            Task.Factory.StartNew(() =>
                {
                    Data.DCount(0);
                    LoadSave.ManualDeviceLoad();
                    UdpSend.Send(G.LockIp, Encoding.ASCII.GetBytes("80503736"));
                });
        }

        public static void OpenForm(Form windows)
        {
            // The IP conflict check is skipped only when the requested form is the change-IP form
            // itself.
            if(CForm.ChangeIp == null || !windows.Name.Equals(CForm.ChangeIp.Name))
            {
                var data = Data.Select("CMD_RETURN", true);
                // If any selected device reported an IP conflict, a check-device message is shown
                // in place of the requested form.
                var contain = data.Any(code => code.Equals(Code.IDS_ST_IPCONFLICT.ToString()));
                if(contain)
                {
                    windows = new SimpleMBox();
                    CLabel.MBox.Text = CText.IDS_PP_CHECKDEVICE;
                    windows.Location = new Point(
                        CForm.Main.Location.X + CForm.Main.Size.Width / 2 - windows.Width / 2,
                        CForm.Main.Location.Y + CForm.Main.Size.Height / 2 - windows.Height / 2);
                    windows.ShowDialog();
                    windows.Dispose();
                    return;
                }
            }

            // With no device selected, only the scan and wait forms may still open; any other form
            // shows a select-device message.
            if(Data.Select("DEVICE_WAN_IP", true).Count.Equals(0))
            {
                if(CForm.XScan == null || !windows.Name.Equals(CForm.XScan.Name))
                {
                    if(CForm.SimpleWait == null || !windows.Name.Equals(CForm.SimpleWait.Name))
                    {
                        windows = new SimpleMBox();
                        CLabel.MBox.Text = CText.IDS_PP_SELECTDEVICE;
                        windows.Location = new Point(
                            CForm.Main.Location.X + CForm.Main.Size.Width / 2 - windows.Width / 2,
                            CForm.Main.Location.Y + CForm.Main.Size.Height / 2 - windows.Height / 2);
                        windows.ShowDialog();
                        windows.Dispose();
                        return;
                    }
                }
            }

            System.Console.WriteLine(@"OpenForm {0}", windows.Name);

            // Centres the dialog on the main form. Example: the main form at X 100 with width 800
            // and a dialog of width 300 gives X 100 + 400 - 150 = 350.
            windows.Location = new Point(
                CForm.Main.Location.X + CForm.Main.Size.Width / 2 - windows.Width / 2,
                CForm.Main.Location.Y + CForm.Main.Size.Height / 2 - windows.Height / 2);
            windows.ShowDialog();
        }

        private static void Reload()
        {
            // StopStop is true only while the grid and the G lists are being cleared.
            G.StopStop = true;

            CPictureBox.View.Image = Properties.Resources.UnCheck;
            CDataGridView.View.Height = CDataGridView.View.ColumnHeadersHeight;
            CDataGridView.View.Rows.Clear();

            G.Lmac.Clear();
            G.Mip.Clear();
            G.Lip.Clear();
            Design.DoDraw.RePageLoction();

            G.StopStop = false;

            HeaderCheck.View = false;
            HeaderCheck.XScan = true;
            HeaderCheck.XUrl = true;
        }
    }
}
