/*
 * Holds the device settings in static arrays and fills them by parsing hex text from replies. Each
 * get* method cuts the string into fixed-width records and converts hex digit pairs at fixed
 * offsets into bytes or 16-bit values. All storage is static, so the singleton instance only gives
 * access to the parsers, and every caller sees the same arrays. UiUpdate and WriteHomniFile read
 * the arrays through the static properties, so a parse has to finish before the UI refresh or file
 * write that relies on it.
 */
using System;

namespace WpfMg2240.cls
{
    /// <summary>
    /// Static store of the device settings, filled from hex replies by the get* parsers and read by
    /// UiUpdate and WriteHomniFile.
    /// </summary>
    public class SyncData
    {
        private static SyncData syncdata;
        private SyncData()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterward; the
        /// private constructor leaves this as the only way to obtain one.
        /// </summary>
        public static SyncData getSyncDataInstance()
        {
            if (syncdata == null)
            {
                syncdata = new SyncData();
            }
            return syncdata;
        }

        /// <summary>
        /// Ten level bytes. UiUpdate shows the first nine as sliders; entries 8 and 9 feed the last
        /// slider, chosen by a radio pair.
        /// </summary>
        private static byte[] volume = new byte[10];

        /// <summary>
        /// Getters return the stored array itself, so writes through it change the shared state. A
        /// setter replaces the array, and the parsers then write into the new one, which must be at
        /// least as long as their loop count or they throw.
        /// </summary>
        public static byte[] Volume
        {
            get { return SyncData.volume; }
            set { SyncData.volume = value; }
        }
        private static byte[] privacy = new byte[2];

        public static byte[] Privacy
        {
            get { return SyncData.privacy; }
            set { SyncData.privacy = value; }
        }

        private static byte[] micAuxEqDb = new byte[10];

        public static byte[] MicAuxEqDb
        {
            get { return SyncData.micAuxEqDb; }
            set { SyncData.micAuxEqDb = value; }
        }

        /// <summary>
        /// Sixteen-bit frequency indexes, one per MicAuxEqDb entry, filled by the same parser;
        /// UiUpdate turns them into text with fcIndexToFc.
        /// </summary>
        private static ushort[] micAuxEqFq = new ushort[10];

        public static byte[] Control
        {
            get { return SyncData.control; }
            set { SyncData.control = value; }
        }

        public static byte[] SensLimiter
        {
            get { return SyncData.sensLimiter; }
            set { SyncData.sensLimiter = value; }
        }

        public static ushort[] Notch
        {
            get { return notch; }
            set { notch = value; }
        }

        public static ushort[] MicAuxEqFq
        {
            get { return SyncData.micAuxEqFq; }
            set { SyncData.micAuxEqFq = value; }
        }

        private static byte[] maskingEqA = new byte[20];

        public static byte[] MaskingEqA
        {
            get { return SyncData.maskingEqA; }
            set { SyncData.maskingEqA = value; }
        }
        
        private static byte[] maskingEqB = new byte[20];

        public static byte[] MaskingEqB
        {
            get { return SyncData.maskingEqB; }
            set { SyncData.maskingEqB = value; }
        }

        private static ushort[] hipass = new ushort[4];

        public static ushort[] Hipass
        {
            get { return SyncData.hipass; }
            set { SyncData.hipass = value; }
        }
        private static ushort[] lowpass = new ushort[4];

        public static ushort[] Lowpass
        {
            get { return SyncData.lowpass; }
            set { SyncData.lowpass = value; }
        }

        private static byte[] control = new byte[10];

        /// <summary>
        /// Flags start at 1, which UiUpdate shows as an unchecked box; only a parsed 0 checks it.
        /// </summary>
        private static byte[] hiPassFlag = new byte[4] { 1, 1, 1, 1 };
        public static byte[] HiPassFlag
        {
            get { return hiPassFlag; }
            set { hiPassFlag = value; }
        }
        private static byte[] lowPassFlag = new byte[4] { 1, 1, 1, 1 };
        public static byte[] LowPassFlag
        {
            get { return lowPassFlag; }
            set { lowPassFlag = value; }
        }
        /// <summary>
        /// Starts at 0, so the notch box shows checked until a reply is parsed.
        /// </summary>
        private static byte[] notchFlag = new byte[1] { 0 };

        public static byte[] NotchFlag
        {
            get { return notchFlag; }
            set { notchFlag = value; }
        }
        private static byte[] deviceTime = new byte[4];

        public static byte[] DeviceTime
        {
          get { return SyncData.deviceTime; }
            set { SyncData.deviceTime = value; }
        }
        private static byte[] sensLimiter = new byte[4];
        private static ushort[] notch = new ushort[1];


        //------------A组参数 --------------
        private static byte[] ampaSwitch = new byte[1];
        public static byte[] AmpaSwitch
        {
            get { return SyncData.ampaSwitch; }
            set { SyncData.ampaSwitch = value; }
        }
        /// <summary>
        /// Scheduler grids are indexed [day, entry], seven rows of eight entries, in the order the
        /// scheduler parser reads them.
        /// </summary>
        private static byte[,] ampaHours = new byte[7, 8];

        public static byte[,] AmpaHours
        {
            get { return SyncData.ampaHours; }
            set { SyncData.ampaHours = value; }
        }

        private static byte[,] ampaMins = new byte[7, 8];

        public static byte[,] AmpaMins
        {
            get { return SyncData.ampaMins; }
            set { SyncData.ampaMins = value; }
        }

        /// <summary>
        /// Every level starts at 80 until getSchedulerA overwrites it, while hours and minutes
        /// start at 0.
        /// </summary>
        private static byte[,] ampaDb = new byte[7, 8] { { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 } };

        public static byte[,] AmpaDb
        {
            get { return SyncData.ampaDb; }
            set { SyncData.ampaDb = value; }
        }
        //------------A组参数 --------------
        //------------B组参数 --------------

        private static byte[] ampbSwitch = new byte[1];
        public static byte[] AmpbSwitch
        {
            get { return SyncData.ampbSwitch; }
            set { SyncData.ampbSwitch = value; }
        }
        private static byte[,] ampbHours = new byte[7, 8];

        public static byte[,] AmpbHours
        {
            get { return SyncData.ampbHours; }
            set { SyncData.ampbHours = value; }
        }

        private static byte[,] ampbMins = new byte[7, 8];

        public static byte[,] AmpbMins
        {
            get { return SyncData.ampbMins; }
            set { SyncData.ampbMins = value; }
        }

        private static byte[,] ampbDb = new byte[7, 8] { { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 }, { 80, 80, 80, 80, 80, 80, 80, 80 } };

        public static byte[,] AmpbDb
        {
            get { return SyncData.ampbDb; }
            set { SyncData.ampbDb = value; }
        }

        /// <summary>
        /// Reads ten 12-character records and keeps the hex pair at offset 6. For example, record 3
        /// spans characters 36 to 47, so its value is characters 42 and 43, and "50" there stores
        /// 0x50 = 80. Fewer than 120 characters makes Substring throw, and a bad hex pair throws
        /// FormatException; entries parsed before the failure stay written.
        /// </summary>
        public void getVolume(string str)
        {
            for (int i = 0; i < 10; i++)
            {
                string temp = str.Substring(i * 12, 12);
                Volume[i] = Convert.ToByte(temp.Substring(6, 2), 16);
            }
        }

        /// <summary>
        /// Same 12-character layout as getVolume but only two records, so 24 characters are enough.
        /// </summary>
        public void getPrivacy(string str)
        {
            for (int i = 0; i < 2; i++)
            {
                string temp = str.Substring(i * 12, 12);
                Privacy[i] = Convert.ToByte(temp.Substring(6, 2), 16);
            }
        }

        /// <summary>
        /// Records here are 14 characters long: a level byte at offset 6 and a four-digit hex
        /// frequency index at offset 8. Ten records need 140 characters and fill both arrays in
        /// step.
        /// </summary>
        public void getMicAuxEqDb(string str)
        {
            for (int i = 0; i < 10; i++)
            {
                string temp = str.Substring(i * 14, 14);
                MicAuxEqDb[i] = Convert.ToByte(temp.Substring(6, 2), 16);
                MicAuxEqFq[i] = Convert.ToUInt16(temp.Substring(8, 4), 16);
            }
        }

        /// <summary>
        /// Twenty 14-character records, keeping only the byte at offset 6; the input needs 280
        /// characters.
        /// </summary>
        public void getMaskingAEq(string str)
        {
            for (int i = 0; i < 20; i++)
            {
                string temp = str.Substring(i * 14, 14);
                MaskingEqA[i] = Convert.ToByte(temp.Substring(6, 2), 16);
            }
        }

        /// <summary>
        /// Same layout as getMaskingAEq, writing into MaskingEqB.
        /// </summary>
        public void getMaskingBEq(string str)
        {
            for (int i = 0; i < 20; i++)
            {
                string temp = str.Substring(i * 14, 14);
                MaskingEqB[i] = Convert.ToByte(temp.Substring(6, 2), 16);
            }
        }

        /// <summary>
        /// Four 14-character records, each with a 16-bit frequency index at offset 6 and an enable
        /// flag at offset 10; a flag of 0 later shows as a checked box.
        /// </summary>
        public void getHiPass(string str)
        {
            for (int i = 0; i < 4; i++)
            {
                string temp = str.Substring(i * 14, 14);
                Hipass[i] = Convert.ToUInt16(temp.Substring(6, 4), 16);
                Console.WriteLine("Flag================" + temp);
                hiPassFlag[i] = Convert.ToByte(temp.Substring(10, 2), 16);
            }
        }

        /// <summary>
        /// Same record layout as getHiPass, filling Lowpass and its flags.
        /// </summary>
        public void getLowPass(string str)
        {
            for (int i = 0; i < 4; i++)
            {
                string temp = str.Substring(i * 14, 14);
                Lowpass[i] = Convert.ToUInt16(temp.Substring(6, 4), 16);
                lowPassFlag[i] = Convert.ToByte(temp.Substring(10, 2), 16);
            }
        }

        /// <summary>
        /// Ten 12-character records as in getVolume; UiUpdate treats entries 0 to 7 as on/off and
        /// entries 8 and 9 as 0/1 choices.
        /// </summary>
        public void getControl(string str)
        {
            for (int i = 0; i < 10; i++)
            {
                string temp = str.Substring(i * 12, 12);
                Control[i] = Convert.ToByte(temp.Substring(6, 2), 16);
            }
        }
        /// <summary>
        /// Four 12-character records as in getVolume, written to the field behind SensLimiter.
        /// </summary>
        public void getSenslimiter(string str)
        {
            for (int i = 0; i < 4; i++)
            {
                string temp = str.Substring(i * 12, 12);
                sensLimiter[i] = Convert.ToByte(temp.Substring(6, 2), 16);
            }
        }

        /// <summary>
        /// Reads the switch byte from characters 4 and 5, skips the first 8 characters, then reads
        /// seven 64-character day blocks of eight 8-character entries with hour, minute and level
        /// at offsets 2, 4 and 6. For example, day 2 entry 3 starts at 8 + 2*64 + 3*8 = 160, so its
        /// hour is characters 162 and 163. The input needs at least 456 characters.
        /// </summary>
        public void getSchedulerA(string str)
        {
            ampaSwitch[0] = Convert.ToByte(str.Substring(4, 2), 16);
            string temp = str.Substring(8);
            for (int i = 0; i < 7; i++)
            {
                string dayData = temp.Substring(i * (8 * 8), 8 * 8);
                for (int j = 0; j < 8; j++)
                {
                    string chData = dayData.Substring(j * 8, 8);
                    AmpaHours[i, j] = Convert.ToByte(chData.Substring(2, 2), 16);
                    AmpaMins[i, j] = Convert.ToByte(chData.Substring(4, 2), 16);
                    AmpaDb[i, j] = Convert.ToByte(chData.Substring(6, 2), 16);
                }
            }
        }

        /// <summary>
        /// Same layout as getSchedulerA, filling the B switch and grids.
        /// </summary>
        public void getSchedulerB(string str)
        {
            AmpbSwitch[0] = Convert.ToByte(str.Substring(4, 2), 16);
            string temp = str.Substring(8);
            for (int i = 0; i < 7; i++)
            {
                string dayData = temp.Substring(i * (8 * 8), 8 * 8);
                for (int j = 0; j < 8; j++)
                {
                    string chData = dayData.Substring(j * 8, 8);
                    AmpbHours[i, j] = Convert.ToByte(chData.Substring(2, 2), 16);
                    AmpbMins[i, j] = Convert.ToByte(chData.Substring(4, 2), 16);
                    AmpbDb[i, j] = Convert.ToByte(chData.Substring(6, 2), 16);
                }
            }
        }

        /// <summary>
        /// Reads only the first 14-character record: a 16-bit notch index at offset 6 and its flag
        /// at offset 10.
        /// </summary>
        public void getNotch(string str)
        {
            string temp = str.Substring(0, 14);
            notch[0] = Convert.ToUInt16(temp.Substring(6, 4), 16);
            NotchFlag[0] = Convert.ToByte(temp.Substring(10, 2), 16);
        }

    }
}
