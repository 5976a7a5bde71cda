/*
 * Loads device settings from an INI file into either the shared SyncData arrays or a
 * caller-supplied fileData. Every value is read through OperationIni.readIni from key "data" of a
 * section named after the setting. List values are comma-separated decimal numbers, and amp tables
 * also separate rows with '|'. The local jagged arrays hold references to the target arrays, so
 * writing their elements updates SyncData or fileData in place. Each loop stops at the first
 * section that returns the "Unable to read" default: sections read before it keep their new values
 * and later ones keep their old ones.
 */
using System;

namespace WpfMg2240.cls
{
    class ReadIniData
    {
        private static ReadIniData readIniData;
        private ReadIniData() { }

        /// <summary>
        /// The single shared instance is created on the first call and returned on every later
        /// call; the private constructor leaves this method as the only way to obtain one.
        /// </summary>
        public static ReadIniData getReadIniDataInstance() {
            if (readIniData == null) {
                readIniData = new ReadIniData();
            }
            return readIniData;
        }
        /// <summary>
        /// 从ini文件中读取出数据并保存到全局变量中
        /// </summary>
        /// <param name="fileName">ini文件的路径</param>
        public void getIniData(string fileName) {
            //从固件中读出的数据
            byte[][] bytes ={
                                SyncData.Volume, SyncData.Privacy, SyncData.MicAuxEqDb,
                                SyncData.MaskingEqA, SyncData.MaskingEqB,
                                SyncData.Control, SyncData.SensLimiter,
                                SyncData.HiPassFlag,SyncData.LowPassFlag,SyncData.NotchFlag
                           };
            // Section names are paired by index with the bytes array above, so both arrays must
            // stay in the same order; "Prvacy" and "HipassFlag" are looked up exactly as spelled
            // here.
            String[] mapData = { 
                                "Volume", "Prvacy", "MicAuxEqDb", 
                                "MaskingEqA", "MaskingEqB",
                                "Control", "SensLimiter",
                                "HipassFlag","LowPassFlag","NotchFlag"
                               };
            // GetLength(0) of the jagged array is its ten entries, matching the ten names in
            // mapData.
            for (int i = 0; i < bytes.GetLength(0); i++) {
                string result = OperationIni.readIni(mapData[i], "data", fileName);
                // "Unable to read" is the default string readIni passes to
                // GetPrivateProfileString, so getting it back means the section or key was not
                // found.
                if (result.Equals("Unable to read")) {
                    return;
                }
                string[] re = result.Split(',');
                // A section whose count differs from the target length is skipped silently, e.g.
                // three values for a four-element array leave it unchanged. "10,20,30" into a
                // three-element array stores 10, 20, 30, while an entry that is not a whole number
                // in 0..255 makes Convert.ToByte throw.
                if (bytes[i].Length == re.Length) {
                    for (int j = 0; j < bytes[i].Length; j++) {
                        bytes[i][j] = Convert.ToByte(re[j]);
                    }
                }
                
            }
        }
        /// <summary>
        /// 从ini文件中读取AMP数据到全局变量中
        /// </summary>
        /// <param name="fileName"></param>
        public void getIniSData(string fileName) {
            //Amp的数据
            byte[][,]  AmpDatas ={
                                    SyncData.AmpaHours, SyncData.AmpaMins, SyncData.AmpaDb, 
                                    SyncData.AmpbHours, SyncData.AmpbMins, SyncData.AmpbDb
                               };
            String[] mapAmpData ={
                                "AmpaHours","AmpaMins","AmpaDb",
                                "AmpbHours","AmpbMins","AmpbDb"
                               };
            // Each amp section holds a whole two-dimensional table, so a 2x3 target reads a value
            // such as "1,2,3|4,5,6".
            for (int i = 0; i < AmpDatas.GetLength(0); i++) {
                string result = OperationIni.readIni(mapAmpData[i], "data", fileName);
                if (result.Equals("Unable to read")) {
                    return;
                }
                byte[,] b = AmpDatas[i];
                for (int j = 0; j < b.GetLength(0); j++) {
                    // In the 2x3 example, row j=1 is "4,5,6", giving b[1,0]=4 and b[1,2]=6; the
                    // row and column counts come from the target array, not from the text.
                    string[] arr = result.Split('|');
                    for (int k = 0; k < b.GetLength(1); k++) {
                        string[] strArr = arr[j].Split(',');
                        // The text is parsed as a 16-bit number first and then narrowed, so a
                        // value like "300" passes ToInt16 but makes ToByte throw
                        // OverflowException.
                        b[j, k] = Convert.ToByte(Convert.ToInt16(strArr[k]));
                    }
                }
            }
        }
        /// <summary>
        /// Each switch is a single byte with no sentinel check, so a missing "AmpaSwich" or
        /// "AmpbSwich" section makes Convert.ToByte throw FormatException on "Unable to read".
        /// </summary>
        public void getSwitch(string fileName) { 
            SyncData.AmpaSwitch[0] = Convert.ToByte(OperationIni.readIni("AmpaSwich","data",fileName));
            SyncData.AmpbSwitch[0] = Convert.ToByte(OperationIni.readIni("AmpbSwich", "data", fileName));
        }
        /// <summary>
        /// 从ini文件中读取16位数据到全局变量中
        /// </summary>
        /// <param name="fileName"></param>
        public void getShortIniData(string fileName) { 
                // The 16-bit settings use the same comma format as getIniData, with each entry
                // parsed into 0..65535.
                ushort[][]  shorts =  {
                                        SyncData.MicAuxEqFq, SyncData.Hipass, SyncData.Lowpass,SyncData.Notch
                                      };
            String[] mapShortData = {"MicAuxEqFq", "Hipass", "Lowpass","Notch"};
            // The loop runs over the four names, matching the four arrays in shorts.
            for (int i = 0; i < mapShortData.Length; i++) {
                string result = OperationIni.readIni(mapShortData[i], "data", fileName);
                if (result.Equals("Unable to read")) {
                    return;
                }
                string[] re = result.Split(',');
                if (shorts[i].Length == re.Length) {
                    for (int j = 0; j < shorts[i].Length; j++) {
                        shorts[i][j] = Convert.ToUInt16(re[j]);
                    }
                }
                
            }       
        
        }
        /// <summary>
        /// Reads the same sections as getIniData into a fileData, except for the three flag
        /// sections, which are left out.
        /// </summary>
        public void getFileData(ref fileData mfileData, string fileName) {
            //从固件中读出的数据
            byte[][] bytes ={
                                mfileData.volumes, mfileData.privacy, mfileData.mic_aux_eq, 
                                mfileData.masterA_eq, mfileData.masterB_eq,
                                mfileData.control, mfileData.sens_limit
                           };
            String[] mapData = { 
                                "Volume", "Prvacy","MicAuxEqDb", "MaskingEqA", "MaskingEqB",
                                "Control", "SensLimiter"
                               };
            for (int i = 0; i < bytes.GetLength(0); i++) {
                string result = OperationIni.readIni(mapData[i], "data", fileName);
                if (result.Equals("Unable to read")) {
                    return;
                }
                string[] re = result.Split(',');
                if (bytes[i].Length == re.Length) {
                    for (int j = 0; j < bytes[i].Length; j++) {
                        bytes[i][j] = Convert.ToByte(re[j]);
                    }
                }

            }
        }
        /// <summary>
        /// 从ini文件中读取AMP数据到全局变量中
        /// </summary>
        /// <param name="fileName"></param>
        public void getFileSData(ref fileData mfileData, string fileName) {
            //Amp的数据
            byte[][,] AmpDatas = {
                                    mfileData.ampa_hours, mfileData.ampa_mins, mfileData.ampa_dbs,
                                    mfileData.ampb_hours, mfileData.ampb_mins, mfileData.ampb_dbs
                               };
            String[] mapAmpData ={
                                "AmpaHours","AmpaMins","AmpaDb",
                                "AmpbHours","AmpbMins","AmpbDb"
                               };
            // Same table format as getIniSData, but entries are converted straight to byte.
            for (int i = 0; i < AmpDatas.GetLength(0); i++) {
                string result = OperationIni.readIni(mapAmpData[i], "data", fileName);
                if (result.Equals("Unable to read")) {
                    return;
                }
                byte[,] b = AmpDatas[i];
                for (int j = 0; j < b.GetLength(0); j++) {
                    string[] arr = result.Split('|');
                    for (int k = 0; k < b.GetLength(1); k++) {
                        string[] strArr = arr[j].Split(',');
                        b[j, k] = Convert.ToByte(strArr[k]);
                    }
                }
            }
        }
        /// <summary>
        /// These reads also have no sentinel check, so a missing section throws instead of
        /// returning early.
        /// </summary>
        public void getFileSwitch(ref fileData mfileData, string fileName) {
            mfileData.ampa_switch = Convert.ToByte(OperationIni.readIni("AmpaSwich", "data", fileName));
            mfileData.ampb_switch = Convert.ToByte(OperationIni.readIni("AmpbSwich", "data", fileName));
            // Here Notch is read as one 16-bit value, whereas getShortIniData fills SyncData.Notch
            // from a comma list.
            mfileData.notch = Convert.ToUInt16(OperationIni.readIni("Notch", "data", fileName));
        }

        /// <summary>
        /// Covers MicAuxEqFq, Hipass and Lowpass; Notch is handled separately by getFileSwitch.
        /// </summary>
        public void getShortFileData(ref fileData mfileData, string fileName) {
            UInt16[][] shorts = {
                                        mfileData.mic_aux_eqfq, mfileData.hipass, mfileData.lowpass
                                      };
            String[] mapShortData = { "MicAuxEqFq", "Hipass", "Lowpass" };
            for (int i = 0; i < mapShortData.Length; i++) {
                string result = OperationIni.readIni(mapShortData[i], "data", fileName);
                if (result.Equals("Unable to read")) {
                    return;
                }
                string[] re = result.Split(',');
                if (shorts[i].Length == re.Length) {
                    for (int j = 0; j < shorts[i].Length; j++) {
                        shorts[i][j] = Convert.ToUInt16(re[j]);
                    }
                }

            }

        }
    }

}
