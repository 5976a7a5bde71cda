/*
 * Finds the WPF Window that has foreground focus, and falls back to the application's main window
 * when Windows reports no foreground window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace WpfMg2240.cls
{
    public class ControlHandler
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Maps a native handle to its WPF Window. If the handle belongs to no HwndSource in this
        /// process, or its root visual is not a Window, the exception is written to the console and
        /// null is returned, so getTopWindow can return null.
        /// </summary>
        private static Window getWindowFromHwnd(IntPtr hwnd)
        {
            try
            {
                return (Window)HwndSource.FromHwnd(hwnd).RootVisual;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }

        //最前面のWindowsを取得
        public static Window getTopWindow()
        {
            IntPtr hwnd;

            if ((hwnd = GetForegroundWindow()) == IntPtr.Zero)
            {
                return Application.Current.MainWindow;
            }
            else
            {
                return getWindowFromHwnd(hwnd);
            }
        }
    }
}
