using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IP_Utility.Function;
using IP_Utility.Parameter;
using Xunit;

namespace IP_Utility.Tests
{
    [CollectionDefinition("Lab")]
    public class LabCollection : ICollectionFixture<Lab>
    {
    }

    /// <summary>
    /// The main window as Program.Main starts it, on its own UI thread, inside the lab namespace
    /// (run the tests through stubs/lab); stand-in devices start in-process (Camera.Lab).
    /// Every test class that uses it is in the "Lab" collection, so they run one after another.
    /// </summary>
    public class Lab : IDisposable
    {
        /// <summary>
        /// The settings file sits beside the executable under G.SettingName. Tests load it back to
        /// check what the program saved.
        /// </summary>
        public static readonly string SettingFile = Path.Combine(Application.StartupPath, G.SettingName);

        public Lab()
        {
            // Every run starts from a bare SETTING root, so values saved by an earlier run cannot
            // carry into this one.
            File.WriteAllText(SettingFile, "<SETTING />");
            var shown = new ManualResetEvent(false);
            // The window is created and run on a thread with its own message loop. Tests reach it
            // only through Invoke.
            var thread = new Thread(() =>
            {
                var form = new FormMain { ShowInTaskbar = false };
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            // WinForms controls require a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread cannot keep the test process alive if the window is never
            // closed.
            thread.IsBackground = true;
            thread.Start();
            // Shown fires once the window's handle exists, and Invoke needs that handle. Waits at
            // most 60 seconds.
            Assert.True(shown.WaitOne(60000), "the main window did not show");
        }

        public void Dispose()
        {
            Camera.Lab.Stop();
            // Devices are stopped first. Closing the main window then ends Application.Run, and
            // with it the UI thread.
            Ui(() => CForm.Main.Close());
        }

        /// <summary>
        /// Call from each test class's constructor: stops the devices earlier tests left, puts the
        /// account and search type back and empties the list.
        /// </summary>
        public static void Reset()
        {
            Camera.Lab.Stop();
            Ui(() =>
            {
                // The account is set both in the box and in Default, so the value shown and the
                // value kept agree.
                CTextBox.User.Text = Default.CUser = "admin";
                CTextBox.Pwd.Text = Default.CPwd = "123456";
                CComboBox.SearchType.SelectedIndex = 0;
                G.Mip.Clear();
                G.Lip.Clear();
                G.Lmac.Clear();
                CDataGridView.View.Rows.Clear();
            });
        }

        public static void Ui(Action action)
        {
            // Invoke blocks until the action has run on the UI thread and rethrows its exception
            // here, so an Assert inside Ui fails the test.
            CForm.Main.Invoke(action);
        }

        public static T Ui<T>(Func<T> func)
        {
            return (T)CForm.Main.Invoke(func);
        }

        /// <summary>Waits until the condition (checked on the UI thread) holds.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            // The condition runs on the UI thread, but the 200 ms sleep runs on the test thread,
            // so the window keeps working. On timeout this returns false instead of throwing, and
            // callers assert on it.
            while (DateTime.Now < end)
            {
                if (Ui(condition)) return true;
                Thread.Sleep(200);
            }
            return false;
        }

        /// <summary>Starts stand-in devices (stopped again by Stop or at the end).</summary>
        public static Camera.Device[] Devices(params Camera.Device[] devices)
        {
            Camera.Lab.Start(devices);
            return devices;
        }

        public static void Stop(params Camera.Device[] devices)
        {
            Camera.Lab.Stop(devices);
        }

        /// <summary>Refresh, as the button does, until every given device is listed.</summary>
        public static void Search(params Camera.Device[] devices)
        {
            Ui(() => Design.DoEvent.ButtonClick(CButon.Reset, EventArgs.Empty));
            // Devices are matched by MAC, within WaitFor's default 30 seconds.
            Assert.True(WaitFor(() => devices.All(d => Row(d.Mac) != null)), "not every device was listed");
        }

        public static DataGridViewRow Row(string macOrIp)
        {
            // A row matches on either its MAC or its IP column, and the first match wins. Returns
            // null when none matches. Calling this from inside Ui is fine, because Invoke on the
            // UI thread runs at once.
            return Ui(() => CDataGridView.View.Rows.Cast<DataGridViewRow>().FirstOrDefault(r =>
                Equals(r.Cells[VCol.Mac].Value, macOrIp) || Equals(r.Cells[VCol.Ip].Value, macOrIp)));
        }

        public static string Cell(string macOrIp, string column)
        {
            return Ui(() =>
            {
                var row = Row(macOrIp);
                // Null covers both a missing row and an empty cell.
                return row == null || row.Cells[column].Value == null ? null : row.Cells[column].Value.ToString();
            });
        }

        /// <summary>Checks the rows of these devices (and only these), as a click on their pictures does.</summary>
        public static void Select(params Camera.Device[] devices)
        {
            var macs = new HashSet<string>(devices.Select(d => d.Mac));
            Ui(() =>
            {
                // Every row is visited, so rows of devices not given are unchecked.
                foreach (DataGridViewRow row in CDataGridView.View.Rows)
                {
                    var mac = (string)row.Cells[VCol.Mac].Value;
                    Data.QCheckSelect(mac, macs.Contains(mac));
                }
            });
        }
    }
}
