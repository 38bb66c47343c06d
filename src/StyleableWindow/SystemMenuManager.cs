/*
 * Shows a window's system menu as a popup at a screen point and forwards the chosen item to that
 * window as WM_SYSCOMMAND. TPM_RETURNCMD makes TrackPopupMenuEx return the selected id instead of
 * sending it, so the method posts the id itself. The window must already have a native handle.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace Valtero.StyleableWindow
{
    /// <summary>
    /// ウィンドウのシステムメニュー制御クラス。
    /// </summary>
    public static class SystemMenuManager
    {
        /// <summary>
        /// システムメニューを表示します。
        /// </summary>
        /// <param name="targetWindow">対象ウィンドウ。</param>
        /// <param name="menuLocation">メニュー基準表示位置。</param>
        public static void ShowMenu(Window targetWindow, Point menuLocation)
        {
            if (targetWindow == null)
                throw new ArgumentNullException("TargetWindow is null.");

            //メニュー基準表示位置を整数の座標値へ変換。
            var menuLocationX = 0;
            var menuLocationY = 0;
            // Convert.ToInt32 rounds to the nearest integer, and halves go to the even value: 10.5
            // gives 10 and 11.5 gives 12.
            try
            {
                //メニュー基準表示位置座標値の型はdoubleのため、Int32型へ変換する。
                //Int32型の範囲を超える場合は0とする。
                menuLocationX = Convert.ToInt32(menuLocation.X);
                menuLocationY = Convert.ToInt32(menuLocation.Y);
            }
            catch (OverflowException)
            {
                // If either coordinate overflows, both are reset. For example, X = 3e9 with Y =
                // 200 shows the menu at (0, 0), not at (0, 200).
                menuLocationX = 0;
                menuLocationY = 0;
            }

            //選択されたメニュー項目を親ウィンドウへ送信するためのメッセージ。
            const uint WM_SYSCOMMAND = 0x0112;
            //TrackPopupMenuEx関数のフラグ初期値。
            const uint wParam = 0x0000;
            //TrackPopupMenuEx関数のフラグ。選択されたメニュー項目のIdを戻り値で返す。
            const uint TPM_RETURNCMD = 0x0100;

            //ウィンドウハンドル取得。
            var windowHandle = new WindowInteropHelper(targetWindow).Handle;

            //システムメニューハンドル取得。
            var systemMenuHandle = NativeMethods.GetSystemMenu(windowHandle, false);

             //メニュー表示。
             var menuId = NativeMethods.TrackPopupMenuEx(
                 systemMenuHandle, wParam | TPM_RETURNCMD
                 , menuLocationX, menuLocationY, windowHandle, IntPtr.Zero);

            //メニューが選択されなかった、または表示に失敗した場合は、終了。
            if (menuId == 0) return;

            //Idが割り当てられているメニュー項目の場合、項目Idをポストメッセージで親ウィンドウへ送信。
            NativeMethods.PostMessage(windowHandle, WM_SYSCOMMAND, new IntPtr(menuId), IntPtr.Zero);
        }

 

    }
}
