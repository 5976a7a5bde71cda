/*
 * Builds the hex-text frame that stores the current SyncData settings on the device under a file
 * name and slot index. SaveToDevice strips the ".ASPMG" extension, reports the name through the
 * static UpdateFileName delegate, ASCII-encodes it, and puts a header in front of the payload from
 * getSyncDataStringBuilder. The payload dumps SyncData in a fixed order as two or four hex digits
 * per value, then a timestamp, and ends with 55, the last byte SerialComm waits for.
 * setUpdateFileName must be called before SaveToDevice, because the delegate is invoked without a
 * null check.
 */
using System;
using System.Linq;
using System.Text;

namespace WpfMg2240.cls{
    class SaveFileToDeviceStore {
        public string getName {
            get { return this.name; }
        }
        private string str;
        private string name = "";
        /// <summary>
        /// The delegate is static, so it is shared by every instance.
        /// </summary>
        private static UpdateFileName mUpdateFileName;
        /// <summary>
        /// 将全局变量中的数据保存到文件中
        /// </summary>
        /// <param name="fileName">保存的文件名</param>
        public String SaveToDevice(string fileName,int index) {
            StringBuilder sbTail = new StringBuilder();
            if (fileName != null) {
                if (fileName.EndsWith(".ASPMG")) {
                   // Only the exact upper-case suffix is stripped, e.g. "Song.ASPMG" becomes
                   // "Song", while "Song.aspmg" is kept whole.
                   name  = fileName.Substring(0,fileName.LastIndexOf("."));
                } else {
                    name = fileName;
                }
                mUpdateFileName(name);//调用委托方法。
                for (int i = 0; i < name.Length; i++) {//编码
                    // Each character becomes one ASCII byte written as two hex digits, and
                    // non-ASCII characters become '?' (3F), so name.Length equals the encoded byte
                    // count; "AB" gives "4142".
                    Byte[] bytes = new ASCIIEncoding().GetBytes(name.Substring(i, 1));
                    sbTail.Append(string.Format("{0:X02}", bytes[0]));
                }
                // The length field counts payload bytes (hex chars / 2) plus 5 header bytes (97,
                // two length bytes, index, name length) plus the name bytes. For a 50-byte
                // payload, name "AB" and index 1 this gives 57, so the frame starts
                // "97003901024142".
                if (!getSyncDataStringBuilder().ToString().Equals(""))
                    str = "97" + string.Format("{0:X04}{1:X02}", getSyncDataStringBuilder().ToString().Length / 2 + 5 + name.Length,index) + string.Format("{0:X02}",name.Length) + sbTail.ToString() + getSyncDataStringBuilder().ToString();
            }
            

            // When fileName is null or the payload is empty, the value left from an earlier call
            // is returned, or null if none was built.
            return str;
        }
        /// <summary>
        /// 设置委托对象。
        /// </summary>
        /// <param name="upFileName"></param>
        public static void setUpdateFileName(UpdateFileName upFileName) {
            mUpdateFileName = upFileName;
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        private StringBuilder getSyncDataStringBuilder() {

            // Each call rebuilds the text from the current SyncData values and reads the clock
            // again.
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < SyncData.Volume.Length; i++) {
                if (i < SyncData.Volume.Length) {
                    sb.Append(string.Format("{0:X02}", SyncData.Volume[i]));
                }
            }
            for (int i = 0; i < SyncData.Privacy.Length; i++) {
                sb.Append(string.Format("{0:X02}", SyncData.Privacy[i]));
            }
            // The fixed counts of 10 and 20 require these arrays to have at least that many
            // entries; each EQ band is a db byte followed by a 16-bit frequency, e.g. 3 and 1000
            // give "0303E8".
            for (int i = 0; i < 10; i++) {
                sb.Append(string.Format("{0:X02}{1:X04}", SyncData.MicAuxEqDb[i], SyncData.MicAuxEqFq[i]));
            }
            for (int i = 0; i < 20; i++) {
                sb.Append(string.Format("{0:X02}", SyncData.MaskingEqA[i]));
            }
            for (int i = 0; i < 20; i++) {
                sb.Append(string.Format("{0:X02}", SyncData.MaskingEqB[i]));
            }
            for (int i = 0; i < SyncData.Hipass.Length; i++) {
                sb.Append(string.Format("{0:X04}", SyncData.Hipass[i]));
            }
            for (int i = 0; i < SyncData.Lowpass.Length; i++) {
                sb.Append(string.Format("{0:X04}", SyncData.Lowpass[i]));
            }
            for (int i = 0; i < SyncData.Control.Length; i++) {
                sb.Append(string.Format("{0:X02}", SyncData.Control[i]));
            }
            for (int i = 0; i < SyncData.SensLimiter.Length; i++) {
                sb.Append(string.Format("{0:X02}", SyncData.SensLimiter[i]));
            }
            for (int i = 0; i < SyncData.Notch.Length; i++) {
                sb.Append(string.Format("{0:X04}", SyncData.Notch[i]));
            }
            
            // Each amp block starts with its channel number (00 or 01), the switch byte and the
            // constant byte E6.
            sb.Append("00" + string.Format("{0:X02}{1:X02}", SyncData.AmpaSwitch[0], 0xE6));
            for (int i = 0; i < SyncData.AmpaHours.GetLength(0); i++) {
                for (int j = 0; j < SyncData.AmpaMins.GetLength(1); j++) {
                    // The cell position is written as two decimal digits and later read as one hex
                    // byte, so i=1, j=2 gives "12".
                    sb.Append(string.Format("{0:D1}{1:D1}", i,j));
                    sb.Append(string.Format("{0:X02}{1:X02}{2:X02}", SyncData.AmpaHours[i, j], SyncData.AmpaMins[i, j], SyncData.AmpaDb[i, j]));
                }
            }
            sb.Append("01" + string.Format("{0:X02}{1:X02}", SyncData.AmpbSwitch[0], 0xE6));
            for (int i = 0; i < SyncData.AmpbHours.GetLength(0); i++) {
                for (int j = 0; j < SyncData.AmpbMins.GetLength(1); j++) {
                    sb.Append(string.Format("{0:D1}{1:D1}", i, j));
                    sb.Append(string.Format("{0:X02}{1:X02}{2:X02}", SyncData.AmpbHours[i, j], SyncData.AmpbMins[i, j], SyncData.AmpbDb[i, j]));
                }
            }

            // Six timestamp bytes follow, with the year counted from 2000; 13:05:09 encodes as
            // "0D0509".
            DateTime dt = DateTime.Now;
            string year = string.Format("{0:X02}", dt.Year - 2000);
            string month = string.Format("{0:X02}", dt.Month);
            string day = string.Format("{0:X02}", dt.Day);
            string hh = string.Format("{0:X02}", dt.Hour);
            string mm = string.Format("{0:X02}", dt.Minute);
            string ss = string.Format("{0:X02}", dt.Second);
            sb.Append(year + month + day + hh + mm + ss);

            for (int i = 0; i < SyncData.HiPassFlag.Length; i++) {
                sb.Append(string.Format("{0:X02}", SyncData.HiPassFlag[i]));
            }
            for (int i = 0; i < SyncData.LowPassFlag.Length; i++) {
                sb.Append(string.Format("{0:X02}", SyncData.LowPassFlag[i]));
            }
            sb.Append(string.Format("{0:X02}", SyncData.NotchFlag[0]));
            // 55 closes the payload, and comm_DataReceived in SerialComm treats it as the frame
            // end.
            sb.Append("55");
            return sb;

        }
    }
}
