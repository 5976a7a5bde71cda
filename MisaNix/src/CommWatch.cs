/*
 * Watches a WPF window's Win32 messages for device-change broadcasts and raises addNotify or
 * removeNotify with the port name when a serial port arrives or is removed. It also lists the
 * current port names, sorted. The constructor hooks WndProc into the window's HwndSource, and each
 * matching message is decoded there. Subscribe to both events before any port change, because
 * WndProc invokes them directly.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.IO.Ports;

namespace MisaNix
{
    /// <summary>
    /// Observes Windows port change events and notifies listeners.
    /// </summary>
    public class CommWatch
    {
        /// <summary>Device change event.</summary>
        public const int WM_DEVICECHANGE = 0x219;
        /// <summary>Device arrived.</summary>
        public const int DBT_DEVICEARRIVAL = 0x8000;
        /// <summary>Device removed.</summary>
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        /// <summary>Comm port.</summary>
        public const uint DBT_DEVTYP_PORT = 0x00000003;

        public delegate void commNotify(string name);

        /// <summary>
        /// Triggered after a device has been added.
        /// </summary>
        public event commNotify addNotify;

        /// <summary>
        /// Triggered once a device has been removed.
        /// </summary>
        public event commNotify removeNotify;

        public CommWatch(Window win)
        {
            // The cast yields null when the window has no HwndSource yet, such as before it is
            // shown; then no hook is added and no events ever fire.
            HwndSource source = PresentationSource.FromVisual(win) as HwndSource;

            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }

        /// <summary>
        /// Get a sorted list for all available COM ports
        /// </summary>
        /// <returns>String array with entries being the available COM ports.</returns>
        public string[] GetSerialLstTbl()
        {
            string[] coms = System.IO.Ports.SerialPort.GetPortNames();//获取所有可用的串口号
            if (coms.Length > 0)//如果找到则进行处理
            {
                // Sorting is by string, not number, so COM10 comes before COM2.
                Array.Sort(coms);//进行排序处理
            }

            return coms;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Windows Message.
            if (msg == WM_DEVICECHANGE)
            {
                int wParam_int = wParam.ToInt32();
                // For WM_DEVICECHANGE, wParam carries the event code and lParam points to a
                // broadcast structure whose layout depends on the device type.
                if (wParam_int == DBT_DEVICEARRIVAL)
                {
                    // The common header is read first so the device type is known before the
                    // port-specific layout is assumed.
                    DEV_BROADCAST_HDR dbhdr = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_HDR));
                    if (dbhdr.dbch_devicetype == DBT_DEVTYP_PORT)
                    {
                        // The Unicode port name starts right after the three fixed 32-bit fields,
                        // which is 12 bytes past lParam, and is read up to its null terminator.
                        string portName = Marshal.PtrToStringUni((IntPtr)(lParam.ToInt64() + Marshal.SizeOf(typeof(DEV_BROADCAST_PORT_Fixed))));
                        addNotify(portName);
                    }
                }
                else if (wParam_int == DBT_DEVICEREMOVECOMPLETE)
                {
                    DEV_BROADCAST_HDR dbhdr = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_HDR));
                    if (dbhdr.dbch_devicetype == DBT_DEVTYP_PORT)
                    {
                        string portName = Marshal.PtrToStringUni((IntPtr)(lParam.ToInt64() + Marshal.SizeOf(typeof(DEV_BROADCAST_PORT_Fixed))));
                        removeNotify(portName);
                    }
                }
            }
            // Returning zero without setting handled lets other hooks and default processing still
            // see the message.
            return IntPtr.Zero;
        }

        private struct DEV_BROADCAST_HDR
        {
            public UInt32 dbch_size;
            public UInt32 dbch_devicetype;
            public UInt32 dbch_reserved;
        }

        /// <summary>
        /// Mirrors only the fixed head of the port broadcast so that SizeOf gives the 12-byte
        /// offset of the name.
        /// </summary>
        protected struct DEV_BROADCAST_PORT_Fixed
        {
            public UInt32 dbcp_size;
            public UInt32 dbcp_devicetype;
            public UInt32 dbcp_reserved;
        };
    }
}
