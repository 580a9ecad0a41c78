using IP_Utility.Parameter;
using System;
using System.Windows.Forms;

namespace IP_Utility.Function
{
    internal class IeView
    {
        public static void Load()
        {
            // Open calls click_link and ENR_click_link by name, so renaming them here breaks it.
            G.Web.DocumentText = @"<HTML><HEAD></HEAD><BODY><form name='frmConfig2' method='POST' enctype='multipart/form-data' target='_blank' style='display: none;'><input type='hidden' name='LOGIN_ACCOUNT'><input type='hidden' name='LOGIN_PASSWORD'><input type='submit' value='Login' name='btnSubmit'><input type='reset'  value='Reset' name='btnReset'></form><form name='ENRConfig2' method='POST' enctype='multipart/form-data' target='_blank' style='display: none;'><input type='hidden' class='input' id='accountInput'><input type='hidden' class='input' id='password'><input type='submit' value='Login' id='submitBtn'></form></BODY></HTML><script language=""javascript"" type=""text/javascript"">function click_link(oAddress, oPort, oAccount, oPassword){frmConfig2.action = 'http://' + oAddress + ':' + oPort + '/cgi-bin/videoconfiguration.cgi';frmConfig2.LOGIN_ACCOUNT.value  = oAccount;frmConfig2.LOGIN_PASSWORD.value = oPassword;frmConfig2.submit();}function ENR_click_link(oAddress, oPort, oAccount, oPassword){ENRConfig2.action = 'http://' + oAddress + ':' + oPort + '/index.html#name=""'+oAccount + '""&authenticate=""' + oPassword+'""';ENRConfig2.submit();}</script>";
        }

        public static void Open(bool enr, string address, string port, string account, string pwd)
        {
            if (G.Web.InvokeRequired)
            {
                // Re-runs on the UI thread and returns at once, so the call completes later.
                G.Web.BeginInvoke(new MethodInvoker(() => Open(enr, address, port, account, pwd)));
                return;
            }
            // Silently does nothing until Load has set a page, because a script can't be invoked
            // before then.
            if (G.Web.Document == null) return;
            CDataGridView.View.Cursor = Cursors.WaitCursor;
            // ENR devices receive the encoded "account:pwd" pair instead of the password, which
            // the script puts in the URL fragment as authenticate; the other path posts the plain
            // password as a form field.
            var args = new object[] { address, port, account, enr ? XData.EncodeTo64(string.Format("{0}:{1}", account, pwd)) : pwd };
            G.Web.Document.InvokeScript(enr ? "ENR_click_link" : "click_link", args);
            Console.WriteLine("Open IE => {0}:{1}", address, port);
            CDataGridView.View.Cursor = Cursors.Default;
        }
    }
}
