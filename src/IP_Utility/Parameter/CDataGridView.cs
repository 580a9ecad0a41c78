/*
 * Holds three grid references and a height as public static fields, shared across the whole
 * program.
 */
using System.Windows.Forms;

namespace IP_Utility.Parameter
{
    class CDataGridView
    {
        public static DataGridView View;
        public static DataGridView XScan;
        public static DataGridView XUrl;
        public static int Height;
    }
}
