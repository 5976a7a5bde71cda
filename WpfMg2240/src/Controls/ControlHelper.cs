/*
 * Finds the WPF window that is currently in the foreground so that dialogs can be given an owner.
 * GetTopWindow asks user32 for the foreground handle and falls back to the application's main
 * window when there is none. Otherwise it maps the handle to a Window through its HwndSource.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
namespace WpfMg2240.Controls
{
    /// <summary>
    /// HomniSettingコントロールクラス
    /// </summary>
    public static class ControlHelper
    {
        #region import
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        #endregion
        /// <summary>
        /// 指定のウィンドウハンドルから Window のインスタンスを取得する
        /// </summary>
        /// <remarks>Window以外が渡されたら null を返す</remarks>
        private static Window GetWindowFromHwnd(System.IntPtr hwnd)
        {
            System.Windows.Interop.HwndSource source = System.Windows.Interop.HwndSource.FromHwnd(hwnd);
            // FromHwnd gives null for a handle with no HwndSource, and the as-cast gives null when
            // the root visual is not a Window, so either case returns null.
            return source == null ? null : source.RootVisual as Window;
        }
        /// <summary>
        /// 前面に表示されているWindowのインスタンスを取得する
        /// </summary>
        public static Window GetTopWindow()
        {
            //フォアグラウンド（前面）にあるウィンドウのハンドルを取得する
            IntPtr hwnd = GetForegroundWindow();

            if (hwnd == IntPtr.Zero)
            {
                return System.Windows.Application.Current.MainWindow;
            }
            else
            {
                return GetWindowFromHwnd(hwnd);
            }

        }
    }
}
