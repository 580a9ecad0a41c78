/*
 * Defines the shared UI colors: white header text and two blues given as RGB values.
 */
using System.Drawing;

namespace IP_Utility.Parameter
{
    class CColor
    {
        public static Color HeaderTextColor = Color.White;
        public static Color GyBule = Color.FromArgb(20, 96, 178);
        public static Color GyLightBule = Color.FromArgb(198, 218, 237);
    } // END CColor
}
