/*
 * Shares static date and time picker references, both null until set.
 */
using System.Windows.Forms;

namespace IP_Utility.Parameter
{
    class CDateTimePicker
    {
        public static DateTimePicker Date = null;
        public static DateTimePicker Time = null;
    } // END CDateTimePicker
}
