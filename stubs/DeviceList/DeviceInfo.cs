// Stand-in for the DeviceList library (not served by any package registry): the one call that
// ScanPort makes, written as a thin wrapper over Windows' SetupAPI (setupapi.dll). Windows only.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DeviceList
{
    public static class DeviceInfo
    {
        private const uint DIGCF_PRESENT = 0x2;
        private const uint SPDRP_DEVICEDESC = 0x0;
        private const uint SPDRP_CLASS = 0x7;
        private const uint SPDRP_MFG = 0xB;
        private const uint SPDRP_LOCATION_INFORMATION = 0xD;

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVINFO_DATA
        {
            public uint cbSize;
            public Guid ClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiClassGuidsFromName(string className, [Out] Guid[] guids, uint size, out uint required);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, string enumerator, IntPtr parent, uint flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInfo(IntPtr devs, uint index, ref SP_DEVINFO_DATA data);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetDeviceRegistryProperty(IntPtr devs, ref SP_DEVINFO_DATA data, uint property,
            out uint regType, StringBuilder buffer, uint size, out uint required);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr devs);

        /// <summary>
        /// Fills the builders with the description, class, manufacturer and location of the
        /// index-th present device of the named setup class; leaves them empty and returns false
        /// past the last one.
        /// </summary>
        public static bool EnumerateDevices(uint index, string className, StringBuilder desc, StringBuilder devClass,
            StringBuilder mfg, StringBuilder locInfo)
        {
            Guid[] guids = new Guid[1];
            uint required;
            if (!SetupDiClassGuidsFromName(className, guids, 1, out required) || required == 0)
                return false;
            IntPtr devs = SetupDiGetClassDevs(ref guids[0], null, IntPtr.Zero, DIGCF_PRESENT);
            if (devs == new IntPtr(-1))
                return false;
            try
            {
                SP_DEVINFO_DATA data = new SP_DEVINFO_DATA();
                data.cbSize = (uint)Marshal.SizeOf(typeof(SP_DEVINFO_DATA));
                if (!SetupDiEnumDeviceInfo(devs, index, ref data))
                    return false;
                readProperty(devs, ref data, SPDRP_DEVICEDESC, desc);
                readProperty(devs, ref data, SPDRP_CLASS, devClass);
                readProperty(devs, ref data, SPDRP_MFG, mfg);
                readProperty(devs, ref data, SPDRP_LOCATION_INFORMATION, locInfo);
                return true;
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(devs);
            }
        }

        private static void readProperty(IntPtr devs, ref SP_DEVINFO_DATA data, uint property, StringBuilder target)
        {
            StringBuilder buffer = new StringBuilder(1024);
            uint regType, required;
            target.Clear();
            if (SetupDiGetDeviceRegistryProperty(devs, ref data, property, out regType, buffer, (uint)buffer.Capacity * 2, out required))
                target.Append(buffer.ToString());
        }
    }
}
