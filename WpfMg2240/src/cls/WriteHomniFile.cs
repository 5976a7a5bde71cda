/*
 * Saves the current SyncData state to a settings file. WriteFile sends each one-dimensional array
 * through saveToIni and each scheduler grid through schedulerToIni, one section per setting,
 * always under the key "data".
 */
using System.Linq;
using System.Text;

namespace WpfMg2240.cls
{
    public partial class WriteHomniFile
    {
        public static void WriteFile(string fileName)
        {
            // Section names are written exactly as spelled here, including Prvacy, AmpaSwich and
            // AmpbSwich, and anything reading the file has to use the same spelling.
            saveToIni("Volume", "data", SyncData.Volume, fileName);
            saveToIni("Prvacy", "data", SyncData.Privacy, fileName);
            saveToIni("MicAuxEqDb", "data", SyncData.MicAuxEqDb, fileName);
            saveToIni("MicAuxEqFq", "data", SyncData.MicAuxEqFq, fileName);
            saveToIni("MaskingEqA", "data", SyncData.MaskingEqA, fileName);
            saveToIni("MaskingEqB", "data", SyncData.MaskingEqB, fileName);
            saveToIni("Hipass", "data", SyncData.Hipass, fileName);
            saveToIni("HipassFlag", "data", SyncData.HiPassFlag, fileName);
            saveToIni("Lowpass", "data", SyncData.Lowpass, fileName);
            saveToIni("LowPassFlag", "data", SyncData.LowPassFlag, fileName);
            saveToIni("Control", "data", SyncData.Control, fileName);
            saveToIni("SensLimiter", "data", SyncData.SensLimiter, fileName);
            saveToIni("Notch", "data", SyncData.Notch, fileName);
            saveToIni("NotchFlag", "data", SyncData.NotchFlag, fileName);
            saveToIni("AmpaSwich", "data", SyncData.AmpaSwitch, fileName);
            schedulerToIni("AmpaHours", "data", SyncData.AmpaHours, fileName);
            schedulerToIni("AmpaMins", "data", SyncData.AmpaMins, fileName);
            schedulerToIni("AmpaDb", "data", SyncData.AmpaDb, fileName);
            saveToIni("AmpbSwich", "data", SyncData.AmpbSwitch, fileName);
            schedulerToIni("AmpbHours", "data", SyncData.AmpbHours, fileName);
            schedulerToIni("AmpbMins", "data", SyncData.AmpbMins, fileName);
            schedulerToIni("AmpbDb", "data", SyncData.AmpbDb, fileName);
        }

        /// <summary>
        /// Joins the elements with commas and no spaces, so {1, 1, 1, 1} becomes "1,1,1,1". A null
        /// or empty array still passes an empty value to OperationIni.writeIni.
        /// </summary>
        private static void saveToIni<T>(string section, string key, T[] data, string filePath)
        {
            StringBuilder sb = new StringBuilder();
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    sb.Append(data[i]);
                    if (i < data.Length - 1)
                    {
                        sb.Append(',');
                    }
                }
            }
            OperationIni.writeIni(section, key, sb.ToString(), filePath);
        }
    }
}
