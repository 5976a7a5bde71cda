/*
 * Decodes a hexadecimal settings record into a fileData value, and offers helpers that render
 * decoded arrays as comma-separated decimal text. saveSystemFiles reads a header, then a
 * length-prefixed name, then fixed-width fields whose offsets all shift by twice the name length.
 * Each call there passes a string, so it binds to the private String parser and stores raw bytes,
 * ushorts or 7×8 grids. The public overloads of the same names take such results and build text.
 * One shared instance is created lazily through getInstance.
 */
using System;
using System.Text;

namespace WpfMg2240.cls
{
    class DownLoadFiles
    {
        /// <summary>
        /// Created on the first getInstance call and reused afterwards; the private constructor
        /// leaves getInstance as the only way to obtain an instance.
        /// </summary>
        private static DownLoadFiles downloadFiles;

        private DownLoadFiles()
        {
        }

        public static DownLoadFiles getInstance()
        {
            if (downloadFiles == null)
            {
                downloadFiles = new DownLoadFiles();
            }
            return downloadFiles;
        }

        /*
         * saveSystemFiles
         * データ取得
         */
        public void saveSystemFiles(String data, ref fileData mfileData)
        {
            // Offsets count hex characters, two per byte. Characters 0-5 are skipped, 6-7 hold the
            // index and 8-9 the name's byte count, and every later offset adds fileLen*2. The
            // record needs at least 1176 + fileLen*2 characters or Substring throws
            // ArgumentOutOfRangeException, and non-hex text throws FormatException. Neither is
            // caught, so fields assigned before a failure keep their new values.
            mfileData.index = Convert.ToByte(data.Substring(6, 2), 16);

            Byte fileLen = Convert.ToByte(data.Substring(8, 2), 16);
            String tempStr = data.Substring(10, fileLen * 2);
            StringBuilder sb = new StringBuilder(fileLen);
            for (int i = 0; i < tempStr.Length; i += 2)
            {
                // Each byte becomes the char with that code, so 00-FF map to U+0000-U+00FF; for
                // example, "41" gives 'A'. A fileLen of 0 yields an empty name.
                sb.Append(Convert.ToChar(Convert.ToInt32(tempStr.Substring(i, 2), 16)));
            }
            // The fields after the name are contiguous. Volumes (10 bytes, 20 chars) end at 30;
            // privacy (2 bytes) ends at 34. Ten 6-character MIC/AUX EQ entries end at 94, master A
            // and B (20 bytes each) at 134 and 174. Hipass and lowpass (four 4-character words
            // each) end at 190 and 206, controls at 226, sense at 234 and notch at 238. Every
            // offset also adds fileLen*2.
            mfileData.fileName = sb.ToString();

            //  ボリューム
            mfileData.volumes = getVolume(data.Substring(10 + fileLen * 2));
            // プライバシー
            mfileData.privacy = getPrivacy(data.Substring(30 + fileLen * 2));
            // MIC/AUXのdB
            mfileData.mic_aux_eq = getMicAuxEqDb(data.Substring(34 + fileLen * 2));
            // MIC_AUXのfq
            mfileData.mic_aux_eqfq = getMicAuxEqFq(data.Substring(34 + fileLen * 2));
            // master A EQ
            mfileData.masterA_eq = getMasterEq(data.Substring(94 + fileLen * 2));
            // master B EQ
            mfileData.masterB_eq = getMasterEq(data.Substring(134 + fileLen * 2));
            // Hipass
            mfileData.hipass = getHipass(data.Substring(174 + fileLen * 2));
            // Lowpass
            mfileData.lowpass = getLowPass(data.Substring(190 + fileLen * 2));
            // 個別コントロール
            mfileData.control = getControls(data.Substring(206 + fileLen * 2));
            // センス
            mfileData.sens_limit = getSensLimit(data.Substring(226 + fileLen * 2));
            // Notch
            mfileData.notch = getNotch(data.Substring(234 + fileLen * 2));
            // ampsetting
            mfileData.ampa_switch = getAmpSwitch(data.Substring(238 + fileLen * 2));
            // The amp A block starts at 238, with a 6-character switch segment, and its schedule
            // begins at 244. Hours, minutes and dB are interleaved in the same 8-character
            // entries, so all three parsers read the same slice at different inner offsets.
            mfileData.ampa_hours = getAmpHours(data.Substring(244 + fileLen * 2));
            mfileData.ampa_mins = getAmpMins(data.Substring(244 + fileLen * 2));
            mfileData.ampa_dbs = getAmpDbs(data.Substring(244 + fileLen * 2));
            // The amp A schedule holds 7×8 entries of 8 characters, or 448 in all, so amp B's
            // switch segment starts at 244 + 448 = 692 and its schedule at 698.
            mfileData.ampb_switch = getAmpSwitch(data.Substring(692 + fileLen * 2));
            mfileData.ampb_hours = getAmpHours(data.Substring(698+ fileLen * 2));
            mfileData.ampb_mins = getAmpMins(data.Substring(698 + fileLen * 2));
            mfileData.ampb_dbs = getAmpDbs(data.Substring(698 + fileLen * 2));

            //filter_flag
            mfileData.hiPassFlag = getHiPassFlag(data.Substring(1158 + fileLen * 2));
            // Amp B's schedule ends at 1146, and hipass flags are read from 1158 onward. They take
            // 8 characters, so lowpass flags start at 1166 and the notch flag at 1174.
            mfileData.lowPassFlag = getLowPassFlag(data.Substring(1166 + fileLen * 2));
            mfileData.notchFlag = getNotchFlag(data.Substring(1174 + fileLen * 2));

        }

        /// <summary>
        /// Writes the values as decimal numbers joined by commas with no trailing comma; for
        /// example, {10,0,255} gives "10,0,255", and an empty array gives an empty builder. The
        /// array overloads through getSensLimit follow the same pattern.
        /// </summary>
        public StringBuilder getVolume(byte[] value)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < value.Length;++i) {
                sb.Append(value[i]);
                if (i < value.Length - 1)
                {
                    sb.Append(',');
                }
            }
            return sb;
        }

        public StringBuilder getPrivacy(byte[] privacy)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < privacy.Length; ++i)
            {
                sb.Append(privacy[i]);
                if (i < privacy.Length - 1)
                {
                    sb.Append(',');
                }
            }
            return sb;
        }

        public StringBuilder getMicAuxEqDb(byte[] micAuxEqDb)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < micAuxEqDb.Length; ++i)
            {
                sb.Append(micAuxEqDb[i]);
                if (i < micAuxEqDb.Length - 1)
                {
                    sb.Append(',');
                }
            }
            return sb;
        }

        public StringBuilder getMicAuxEqFq(ushort[] micAuxEqFq)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < micAuxEqFq.Length; ++i)
            {
                sb.Append(micAuxEqFq[i]);
                if (i < micAuxEqFq.Length - 1)
                {
                    sb.Append(',');
                }
            }
            return sb;
        }

        public StringBuilder getMasterEq(byte[] masterEq)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < masterEq.Length; ++i)
            {
                sb.Append(masterEq[i]);
                if (i < masterEq.Length - 1)
                {
                    sb.Append(',');
                }
            }
            return sb;
        }

        public StringBuilder getHipass(ushort[] hipass)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < hipass.Length; ++i)
            {
                sb.Append(hipass[i]);
                if (i < hipass.Length - 1)
                {
                    sb.Append(',');
                }
            }
            return sb;
        }

        public StringBuilder getLowPass(ushort[] lowpass)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < lowpass.Length; ++i)
            {
                sb.Append(lowpass[i]);
                if (i < lowpass.Length - 1)
                {
                    sb.Append(',');
                }
            }

            return sb;
        }

        public StringBuilder getControls(byte[] controls)
        {

            var sb = new StringBuilder();
            for (int i = 0; i < controls.Length; ++i)
            {
                sb.Append(controls[i]);
                if (i < controls.Length - 1)
                {
                    sb.Append(',');
                }
            }
            return sb;
        }

        public StringBuilder getSensLimit(byte[] senslimit)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < senslimit.Length; ++i)
            {
                sb.Append(senslimit[i]);
                if (i < senslimit.Length - 1)
                {
                    sb.Append(',');
                }
            }
            return sb;
        }

        /// <summary>
        /// A single value needs no separator, so the builder holds just that number.
        /// </summary>
        public StringBuilder getNotch(ushort notch)
        {
            var sb = new StringBuilder();
            sb.Append(notch);
            return sb;
        }

        public StringBuilder getAmpSwitch(byte sw)
        {
            var sb = new StringBuilder();
            sb.Append(sw);
            return sb;
        }

        /// <summary>
        /// Writes commas between the 8 columns and '|' between the 7 rows, e.g. "a,...,h|i,...".
        /// The bounds are fixed at 7×8, so a smaller array throws IndexOutOfRangeException and
        /// extra cells are ignored.
        /// </summary>
        public StringBuilder getAmpHours(byte[,] hours)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < 7; ++i)
            {
                for (int j = 0; j < 8; ++j)
                {
                    sb.Append(hours[i,j]);
                    if (j < 7)
                    {
                        sb.Append(',');
                    }
                }
                if (i < 6){
                    sb.Append('|');
                }
            }
            return sb;
        }

        /// <summary>
        /// Same 7×8 text layout as getAmpHours.
        /// </summary>
        public StringBuilder getAmpMins(byte[,] mins)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < 7; ++i)
            {
                for (int j = 0; j < 8; ++j)
                {
                    sb.Append(mins[i, j]);
                    if (j < 7)
                    {
                        sb.Append(',');
                    }
                }
                if (i < 6)
                {
                    sb.Append('|');
                }
            }
            return sb;
        }

        public StringBuilder getAmpDbs(byte[,] dbs)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < 7; ++i)
            {
                for (int j = 0; j < 8; ++j)
                {
                    sb.Append(dbs[i, j]);
                    if (j < 7)
                    {
                        sb.Append(',');
                    }
                }
                if (i < 6)
                {
                    sb.Append('|');
                }
            }
            return sb;
        }

        /// <summary>
        /// Reads 10 consecutive bytes of two hex characters each from the start of str; any text
        /// after them is ignored.
        /// </summary>
        private byte[] getVolume(String str) {
            var volumeArray = new byte[10];
            for (int i = 0; i < 10; ++i) {
                volumeArray[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }
            return volumeArray;
        }

        private byte[] getPrivacy(String str)
        {
            var privacyArray = new byte[2];
            for (int i = 0; i < 2; ++i)
            {
                privacyArray[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }
            return privacyArray;
        }

        /// <summary>
        /// EQ entries are 6 characters: a dB byte, then a 4-character frequency. For example, entry
        /// "0C03E8" gives dB 12 here and frequency 1000 in getMicAuxEqFq.
        /// </summary>
        private byte[] getMicAuxEqDb(String str)
        {
            var eqDbArray = new byte[10];
            for (int i = 0; i < 10; ++i)
            {
                eqDbArray[i] = Convert.ToByte(str.Substring(i * 6, 2), 16);
            }

            return eqDbArray;
        }

        /// <summary>
        /// Reads characters 2-5 of each 6-character entry as a 16-bit value, with the first hex
        /// digit most significant.
        /// </summary>
        private UInt16[] getMicAuxEqFq(String str)
        {
            var eqFqArray = new UInt16[10];
            for (int i = 0; i < 10; ++i)
            {
                eqFqArray[i] = Convert.ToUInt16(str.Substring(i * 6 + 2, 4), 16);
            }

            return eqFqArray;
        } 

        /// <summary>
        /// Reads 20 consecutive bytes, one band table of 40 characters.
        /// </summary>
        private byte[] getMasterEq(String str)
        {
            var EqArray = new byte[20];
            for (int i = 0; i < 20; ++i)
            {
                EqArray[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }
            return EqArray;
        }

        /// <summary>
        /// Reads four 16-bit values of 4 hex characters each, first digit most significant; "03E8"
        /// is 1000.
        /// </summary>
        private UInt16[] getHipass(String str)
        {
            var hiPassArray = new UInt16[4];
            for (int i = 0; i < 4; ++i)
            {
                hiPassArray[i] = Convert.ToUInt16(str.Substring(i * 4, 4), 16);
            }
            return hiPassArray;
        }

        /// <summary>
        /// Same 16-character layout as getHipass.
        /// </summary>
        private UInt16[] getLowPass(String str)
        {
            var lowPassArray = new UInt16[4];
            for (int i = 0; i < 4; ++i)
            {
                lowPassArray[i] = Convert.ToUInt16(str.Substring(i * 4, 4), 16);
            }
            return lowPassArray;
        }

        private byte[] getControls(String str)
        {
            var controlArray = new Byte[10];
            for (int i = 0; i < 10; ++i)
            {
                controlArray[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }
            return controlArray;
        }

        private byte[] getSensLimit(String str)
        {
            var senseArray = new Byte[4];

            for (int i = 0; i < 4; ++i)
            {
                senseArray[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }

            return senseArray;
        }

        /// <summary>
        /// Only the first 4 characters are parsed.
        /// </summary>
        private UInt16 getNotch(String str)
        {
            return Convert.ToUInt16(str.Substring(0, 4), 16);
        }

        /// <summary>
        /// The switch segment is 3 bytes; the first pair is skipped, the second is returned and the
        /// third is unread.
        /// </summary>
        private Byte getAmpSwitch(String str)
        {
            return Convert.ToByte(str.Substring(2, 2), 16);
        }

        /// <summary>
        /// Entry (i,j) starts at i*64 + j*8, and the hour is its second byte at +2; for example,
        /// row 1 column 0 is read from characters 66-67. The entry's first pair is not read.
        /// </summary>
        private Byte[,] getAmpHours(String str)
        {
            var hours = new Byte[7, 8];

            for (int i = 0; i < 7; ++i)
            {
                for (int j = 0; j < 8; ++j)
                {
                    hours[i, j] = Convert.ToByte(str.Substring(i * (8 * 8) + j * 8 + 2, 2), 16);
                }
            }

            return hours;
        }

        /// <summary>
        /// Reads the third byte (+4) of each 8-character schedule entry.
        /// </summary>
        private Byte[,] getAmpMins(String str)
        {
            var mins = new Byte[7, 8];

            for (int i = 0; i < 7; ++i)
            {
                for (int j = 0; j < 8; ++j)
                {
                    mins[i, j] = Convert.ToByte(str.Substring(i * (8 * 8) + j * 8 + 4, 2), 16);
                }
            }

            return mins;
        }

        /// <summary>
        /// Reads the fourth byte (+6) of each 8-character schedule entry.
        /// </summary>
        private Byte[,] getAmpDbs(String str)
        {
            var dbs = new Byte[7, 8];

            for (int i = 0; i < 7; ++i)
            {
                for (int j = 0; j < 8; ++j)
                {
                    dbs[i, j] = Convert.ToByte(str.Substring(i * (8 * 8) + j * 8 + 6, 2), 16);
                }
            }

            return dbs;
        }

        /// <summary>
        /// Reads four consecutive flag bytes; getLowPassFlag uses the same layout.
        /// </summary>
        private Byte[] getHiPassFlag(String str) {
            var flags = new Byte[4];
            for (int i = 0; i < 4; ++i)
            {
                flags[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }
            return flags;
        }

        private Byte[] getLowPassFlag(String str)
        {
            var flags = new Byte[4];
            for (int i = 0; i < 4; ++i)
            {
                flags[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }
            return flags;
        }

        /// <summary>
        /// Returns a one-element array holding only the first byte of str.
        /// </summary>
        private Byte[] getNotchFlag(String str)
        {
            var flags = new Byte[1];
            flags[0] = Convert.ToByte(str.Substring(0, 2), 16);
            return flags;
        }
    }
}
