using System.Text;

namespace WpfMg2240.cls
{
    public partial class WriteHomniFile
    {
        /// <summary>
        /// Stores a schedule table as one line: the entries of a row joined by ',' and the rows
        /// joined by '|', such as "1,2|3,4", which is what ReadIniData.getIniSData reads back.
        /// </summary>
        private static void schedulerToIni(string section, string key, byte[,] data, string filePath)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.GetLength(0); i++)
            {
                if (i > 0)
                {
                    sb.Append('|');
                }
                for (int j = 0; j < data.GetLength(1); j++)
                {
                    if (j > 0)
                    {
                        sb.Append(',');
                    }
                    sb.Append(data[i, j]);
                }
            }
            OperationIni.writeIni(section, key, sb.ToString(), filePath);
        }
    }
}
