using System;
using System.Runtime.InteropServices;

namespace IP_Utility
{
    internal static class HOTKEY
    {
        #region enum

        /// <summary>
        /// The SHIFT, CTRL, or ALT key can be combined with any key to use them as a hotkey.
        /// </summary>
        public enum KeyModifier
        {
            /// <summary>
            /// Flags passed as fsModifiers and combined with bitwise OR; for example, Control |
            /// Shift is 6.
            /// </summary>
            None = 0,
            Alt = 1,
            Control = 2,
            Shift = 4,
            WinKey = 8
        }

        #endregion
    }

    internal static class NativeMethods
    {
        /// <summary>
        /// Returns false when registration fails, for example when the key combination is already
        /// taken.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool RegisterHotKey(
           IntPtr hWnd,
           int id,
           int fsModifiers,
           int vk);

        [DllImport("user32.dll")]
        internal static extern bool UnregisterHotKey(
            IntPtr hWnd,
            int id);
    }
}
