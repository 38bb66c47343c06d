/*
 * Declares P/Invoke signatures for four user32 functions: getting a window's system menu, showing
 * a popup menu, posting a window message, and enabling or disabling a menu item.
 */
using System;
using System.Runtime.InteropServices;

namespace Valtero.StyleableWindow
{
    internal static class NativeMethods
    {
        /// <summary>
        /// SetLastError is set only on this import, so Marshal.GetLastWin32Error is meaningful only
        /// after GetSystemMenu.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        /// <summary>
        /// The integer result is returned as it is.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int TrackPopupMenuEx(IntPtr hmenu, uint fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        /// <summary>
        /// The result is declared as IntPtr.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The Win32 BOOL result is marshalled as a 4-byte value and converted to a .NET bool.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
    }
}
