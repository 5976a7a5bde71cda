using System.Text;
using System.Runtime.InteropServices;

namespace WpfMg2240.cls
{
   class OperationIni
   {
        //writePrivateProfileString
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        //readIni
        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size , string filePath);

        /// <summary>
        /// Write INI file
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="filePath"></param>
        public static void writeIni(string section, string key, string value, string filePath) {
            WritePrivateProfileString(section, key, value, filePath);
        }
        /// <summary>
        /// Read INI file
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="filePath"></param>
        public static string readIni(string section, string key, string filePath) { 
            StringBuilder sb = new StringBuilder(255);
            // "Unable to read" is the default returned when the section or key is missing, and
            // callers test for that exact text. Values longer than the 255-character buffer come
            // back truncated.
            GetPrivateProfileString(section, key, "Unable to read", sb, 255, filePath);
            return sb.ToString();
        }

   }
}
