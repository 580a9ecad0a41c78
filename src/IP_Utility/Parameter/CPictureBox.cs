/*
 * Keeps picture-box controls in public static fields so every part of the program reaches the same
 * instances. View, XScan and XUrl are built here as 14 by 14 transparent boxes with a hand cursor,
 * so they exist as soon as the class is initialized. Every other field stays null until it is
 * assigned.
 */
using System.Drawing;
using System.Windows.Forms;
using IP_Utility.Properties;

namespace IP_Utility.Parameter
{
    class CPictureBox
    {
        public static PictureBox Add;
        public static PictureBox Remove;
        /// <summary>
        /// Starts with the UnCheck image, while XScan and XUrl start with Check. This matches
        /// HeaderCheck, where View defaults to false and XScan and XUrl to true, so the image and
        /// the flag for each header agree at startup.
        /// </summary>
        public static PictureBox View = new PictureBox
        {
            Name = "View",
            Image = Resources.UnCheck,
            BackColor = Color.Transparent,
            Cursor = Cursors.Hand,
            Size = new Size(14, 14)
        };
        public static PictureBox XScan = new PictureBox
        {
            Name = "XScan",
            Image = Resources.Check,
            BackColor = Color.Transparent,
            Cursor = Cursors.Hand,
            Size = new Size(14, 14),
        };
        public static PictureBox XUrl = new PictureBox
        {
            Name = "XUrl",
            Image = Resources.Check,
            BackColor = Color.Transparent,
            Cursor = Cursors.Hand,
            Size = new Size(14, 14),
        };
        /// <summary>
        /// Fields from here on have no initializer, so any use before assignment throws
        /// NullReferenceException.
        /// </summary>
        public static PictureBox MScanAdd;
        public static PictureBox MScanGo;
        public static PictureBox MScanStop;
        public static PictureBox SettingPage1;
        public static PictureBox SettingPage2;
        public static PictureBox SettingPage3;
        public static PictureBox SettingPage4;
        public static PictureBox SettingPage1TimeSaving;
        public static PictureBox SettingConfirm;
        public static PictureBox ChangeIpConfirm;
        public static PictureBox ConfigGetConfirm;
        public static PictureBox ConfigSetConfirm;
        public static PictureBox ConfigResetConfirm;
        public static PictureBox ConfigResetCancel;
        public static PictureBox UpdateConfirm;
        public static PictureBox XUrlAdd;
        public static PictureBox DeBugConfirm;
        public static PictureBox ConfigGetSelect;
        public static PictureBox ConfigSetSelect;
        public static PictureBox UpdateSelect;
        public static PictureBox DeBugSelect;
        public static PictureBox SaveRebootConfirm;
        public static PictureBox SaveRebootCancel;
        public static PictureBox MBox;
    }
}
