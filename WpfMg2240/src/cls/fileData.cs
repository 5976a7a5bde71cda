/*
 * Declares a value type grouping one full settings set with a file name and a byte index. Its
 * arrays match the SyncData arrays, but notch and both scheduler switches are single values.
 * Copying the struct shares its arrays by reference.
 */
namespace WpfMg2240.cls
{
    public struct fileData
    {
        public string fileName;
        public byte index;
        public byte[] volumes;
        public byte[] privacy;
        public byte[] mic_aux_eq;
        public ushort[] mic_aux_eqfq;
        public byte[] masterA_eq;
        public byte[] masterB_eq;
        public ushort[] hipass;
        public ushort[] lowpass;
        public byte[] control;
        public byte[] sens_limit;
        public ushort notch;
        public byte ampa_switch;
        public byte[,] ampa_hours;
        public byte[,] ampa_mins;
        public byte[,] ampa_dbs;
        public byte ampb_switch;
        public byte[,] ampb_hours;
        public byte[,] ampb_mins;
        public byte[,] ampb_dbs;
        public byte[] hiPassFlag;
        public byte[] lowPassFlag;
        public byte[] notchFlag;
    }
}
