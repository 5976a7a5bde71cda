/*
 * Round-trips settings through .ASPMG files in three ways: SyncData written by WriteHomniFile and
 * loaded back into SyncData by ReadIniData; a fileData slot written section by section with the
 * DownLoadFiles formatters and read into a fresh slot; and a file written from SyncData read into
 * a slot. A fourth test loads the default file shipped with the test build and checks that it
 * decodes to neutral settings. Each test uses its own temporary folder, which Dispose deletes.
 */
using System;
using System.IO;
using WpfMg2240.cls;
using Xunit;

// SyncData is one static store shared by every test class, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WpfMg2240.Tests
{
    public class SettingsFileTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Every cell gets start + i*8 + j, so all 56 cells differ and a swapped row or column
        /// fails. The largest value used, table(121)[6,7] = 176, still fits in a byte.
        /// </summary>
        internal static byte[,] table(int start)
        {
            byte[,] t = new byte[7, 8];
            for (int i = 0; i < 7; i++)
                for (int j = 0; j < 8; j++)
                    t[i, j] = (byte)(start + i * 8 + j);
            return t;
        }

        /// <summary>Fills SyncData with values that differ from entry to entry.</summary>
        internal static void fillSyncData()
        {
            // Neighbouring entries differ throughout, so a shift by one entry shows up. The values
            // also include 0 and 0x80, the byte with only its top bit set.
            SyncData.Volume = new byte[] { 80, 60, 0x80, 2, 4, 6, 8, 10, 12, 0 };
            SyncData.Privacy = new byte[] { 24, 0x80 };
            SyncData.MicAuxEqDb = new byte[] { 0, 6, 12, 18, 24, 30, 36, 42, 48, 24 };
            // Frequencies up to 366 do not fit in a byte, so the file has to keep them as wider
            // numbers.
            SyncData.MicAuxEqFq = new ushort[] { 16, 46, 121, 226, 316, 0, 95, 195, 285, 366 };
            SyncData.MaskingEqA = new byte[20];
            SyncData.MaskingEqB = new byte[20];
            // Masking EQ A rises 0, 3, … 57 and B falls 60, 57, … 3, so entry 19 is 57 in A and 3
            // in B, which is what the tests check.
            for (int i = 0; i < 20; i++)
            {
                SyncData.MaskingEqA[i] = (byte)(i * 3);
                SyncData.MaskingEqB[i] = (byte)(60 - i * 3);
            }
            SyncData.Hipass = new ushort[] { 10, 20, 30, 40 };
            SyncData.HiPassFlag = new byte[] { 0, 1, 0, 1 };
            SyncData.Lowpass = new ushort[] { 300, 310, 320, 330 };
            SyncData.LowPassFlag = new byte[] { 1, 0, 1, 0 };
            SyncData.Control = new byte[] { 1, 0, 1, 0, 1, 0, 1, 0, 1, 0 };
            SyncData.SensLimiter = new byte[] { 0, 20, 60, 120 };
            SyncData.Notch = new ushort[] { 150 };
            SyncData.NotchFlag = new byte[] { 0 };
            SyncData.AmpaSwitch = new byte[] { 1 };
            SyncData.AmpbSwitch = new byte[] { 0 };
            // The two schedules start their tables one apart, table(0) against table(1), so
            // loading A's data into B, or the reverse, changes every cell.
            SyncData.AmpaHours = table(0);
            SyncData.AmpaMins = table(60);
            SyncData.AmpaDb = table(120);
            SyncData.AmpbHours = table(1);
            SyncData.AmpbMins = table(61);
            SyncData.AmpbDb = table(121);
        }

        /// <summary>Clears SyncData in place, so that the loaders, which fill the arrays they find, must refill it.</summary>
        private static void clearSyncData()
        {
            // Array.Clear keeps each array object and its length. Entries already filled with 0,
            // such as Volume[9] or AmpbSwitch[0], read the same whether or not a loader writes
            // them.
            foreach (Array a in new Array[] { SyncData.Volume, SyncData.Privacy, SyncData.MicAuxEqDb, SyncData.MicAuxEqFq,
                SyncData.MaskingEqA, SyncData.MaskingEqB, SyncData.Hipass, SyncData.HiPassFlag, SyncData.Lowpass,
                SyncData.LowPassFlag, SyncData.Control, SyncData.SensLimiter, SyncData.Notch, SyncData.NotchFlag,
                SyncData.AmpaSwitch, SyncData.AmpbSwitch, SyncData.AmpaHours, SyncData.AmpaMins, SyncData.AmpaDb,
                SyncData.AmpbHours, SyncData.AmpbMins, SyncData.AmpbDb })
                Array.Clear(a);
        }

        [Fact]
        public void SavedSettingsFileLoadsBackIntoSyncData()
        {
            string file = Path.Combine(folder, "saved.ASPMG");
            fillSyncData();
            WriteHomniFile.WriteFile(file);
            clearSyncData();

            // Each loader fills part of SyncData from the same file. The default-file test calls
            // getShortIniData and getSwitch in the opposite order.
            ReadIniData.getReadIniDataInstance().getIniData(file);
            ReadIniData.getReadIniDataInstance().getIniSData(file);
            ReadIniData.getReadIniDataInstance().getSwitch(file);
            ReadIniData.getReadIniDataInstance().getShortIniData(file);

            Assert.Equal(new byte[] { 80, 60, 0x80, 2, 4, 6, 8, 10, 12, 0 }, SyncData.Volume);
            Assert.Equal(new byte[] { 24, 0x80 }, SyncData.Privacy);
            Assert.Equal(new byte[] { 0, 6, 12, 18, 24, 30, 36, 42, 48, 24 }, SyncData.MicAuxEqDb);
            Assert.Equal(new ushort[] { 16, 46, 121, 226, 316, 0, 95, 195, 285, 366 }, SyncData.MicAuxEqFq);
            // Only the last masking entries are checked, which shows that each table is read to
            // its end.
            Assert.Equal(57, SyncData.MaskingEqA[19]);
            Assert.Equal(3, SyncData.MaskingEqB[19]);
            Assert.Equal(new ushort[] { 10, 20, 30, 40 }, SyncData.Hipass);
            Assert.Equal(new byte[] { 0, 1, 0, 1 }, SyncData.HiPassFlag);
            Assert.Equal(new ushort[] { 300, 310, 320, 330 }, SyncData.Lowpass);
            Assert.Equal(new byte[] { 1, 0, 1, 0 }, SyncData.LowPassFlag);
            Assert.Equal(new byte[] { 1, 0, 1, 0, 1, 0, 1, 0, 1, 0 }, SyncData.Control);
            Assert.Equal(new byte[] { 0, 20, 60, 120 }, SyncData.SensLimiter);
            Assert.Equal(new ushort[] { 150 }, SyncData.Notch);
            Assert.Equal(1, SyncData.AmpaSwitch[0]);
            Assert.Equal(table(0), SyncData.AmpaHours);
            Assert.Equal(table(60), SyncData.AmpaMins);
            Assert.Equal(table(120), SyncData.AmpaDb);
            Assert.Equal(table(1), SyncData.AmpbHours);
            Assert.Equal(table(61), SyncData.AmpbMins);
            Assert.Equal(table(121), SyncData.AmpbDb);
        }

        [Fact]
        public void ExportedSlotImportsBackAsTheSameFileData()
        {
            string file = Path.Combine(folder, "slot.ASPMG");
            // The slot is set field by field to the values fillSyncData puts in SyncData. The
            // three filter flag fields stay unset; they are neither exported nor compared.
            fileData slot = new fileData
            {
                volumes = new byte[] { 80, 60, 0x80, 2, 4, 6, 8, 10, 12, 0 },
                privacy = new byte[] { 24, 0x80 },
                mic_aux_eq = new byte[] { 0, 6, 12, 18, 24, 30, 36, 42, 48, 24 },
                mic_aux_eqfq = new ushort[] { 16, 46, 121, 226, 316, 0, 95, 195, 285, 366 },
                masterA_eq = new byte[20],
                masterB_eq = new byte[20],
                hipass = new ushort[] { 10, 20, 30, 40 },
                lowpass = new ushort[] { 300, 310, 320, 330 },
                control = new byte[] { 1, 0, 1, 0, 1, 0, 1, 0, 1, 0 },
                sens_limit = new byte[] { 0, 20, 60, 120 },
                notch = 150,
                ampa_switch = 1,
                ampa_hours = table(0),
                ampa_mins = table(60),
                ampa_dbs = table(120),
                ampb_switch = 0,
                ampb_hours = table(1),
                ampb_mins = table(61),
                ampb_dbs = table(121),
            };
            for (int i = 0; i < 20; i++)
            {
                slot.masterA_eq[i] = (byte)(i * 3);
                slot.masterB_eq[i] = (byte)(60 - i * 3);
            }

            // The sections and formatters of Export.saveToFile.
            DownLoadFiles d = DownLoadFiles.getInstance();
            // Each formatter's result is written as key "data" of its own section. The section
            // names must match the names the readers look up, character for character.
            foreach ((string section, string value) in new[] {
                ("Volume", d.getVolume(slot.volumes).ToString()), ("Prvacy", d.getPrivacy(slot.privacy).ToString()),
                ("MicAuxEqDb", d.getMicAuxEqDb(slot.mic_aux_eq).ToString()), ("MicAuxEqFq", d.getMicAuxEqFq(slot.mic_aux_eqfq).ToString()),
                ("MaskingEqA", d.getMasterEq(slot.masterA_eq).ToString()), ("MaskingEqB", d.getMasterEq(slot.masterB_eq).ToString()),
                ("Hipass", d.getHipass(slot.hipass).ToString()), ("Lowpass", d.getLowPass(slot.lowpass).ToString()),
                ("Control", d.getControls(slot.control).ToString()), ("SensLimiter", d.getSensLimit(slot.sens_limit).ToString()),
                ("Notch", d.getNotch(slot.notch).ToString()), ("AmpaSwich", d.getAmpSwitch(slot.ampa_switch).ToString()),
                ("AmpaHours", d.getAmpHours(slot.ampa_hours).ToString()), ("AmpaMins", d.getAmpMins(slot.ampa_mins).ToString()),
                ("AmpaDb", d.getAmpDbs(slot.ampa_dbs).ToString()), ("AmpbSwich", d.getAmpSwitch(slot.ampb_switch).ToString()),
                ("AmpbHours", d.getAmpHours(slot.ampb_hours).ToString()), ("AmpbMins", d.getAmpMins(slot.ampb_mins).ToString()),
                ("AmpbDb", d.getAmpDbs(slot.ampb_dbs).ToString()) })
                OperationIni.writeIni(section, "data", value, file);

            // What Import_Click reads into the chosen slot.
            fileData read = new fileData
            {
                volumes = new byte[10], privacy = new byte[2], mic_aux_eq = new byte[10], mic_aux_eqfq = new ushort[10],
                masterA_eq = new byte[20], masterB_eq = new byte[20], hipass = new ushort[4], lowpass = new ushort[4],
                control = new byte[10], sens_limit = new byte[4], ampa_hours = new byte[7, 8], ampa_mins = new byte[7, 8],
                ampa_dbs = new byte[7, 8], ampb_hours = new byte[7, 8], ampb_mins = new byte[7, 8], ampb_dbs = new byte[7, 8],
            };
            // These four calls mirror the four SyncData loaders. The later test calls getFileData
            // alone, with only the byte tables allocated.
            ReadIniData.getReadIniDataInstance().getFileData(ref read, file);
            ReadIniData.getReadIniDataInstance().getFileSData(ref read, file);
            ReadIniData.getReadIniDataInstance().getFileSwitch(ref read, file);
            ReadIniData.getReadIniDataInstance().getShortFileData(ref read, file);

            Assert.Equal(slot.volumes, read.volumes);
            Assert.Equal(slot.privacy, read.privacy);
            Assert.Equal(slot.mic_aux_eq, read.mic_aux_eq);
            Assert.Equal(slot.mic_aux_eqfq, read.mic_aux_eqfq);
            Assert.Equal(slot.masterA_eq, read.masterA_eq);
            Assert.Equal(slot.masterB_eq, read.masterB_eq);
            Assert.Equal(slot.hipass, read.hipass);
            Assert.Equal(slot.lowpass, read.lowpass);
            Assert.Equal(slot.control, read.control);
            Assert.Equal(slot.sens_limit, read.sens_limit);
            Assert.Equal(slot.notch, read.notch);
            Assert.Equal(slot.ampa_switch, read.ampa_switch);
            Assert.Equal(slot.ampb_switch, read.ampb_switch);
            Assert.Equal(slot.ampa_hours, read.ampa_hours);
            Assert.Equal(slot.ampa_mins, read.ampa_mins);
            Assert.Equal(slot.ampa_dbs, read.ampa_dbs);
            Assert.Equal(slot.ampb_hours, read.ampb_hours);
            Assert.Equal(slot.ampb_mins, read.ampb_mins);
            Assert.Equal(slot.ampb_dbs, read.ampb_dbs);
        }

        [Fact]
        public void SavedSettingsFileImportsItsSwitchesAndSensLimiter()
        {
            string file = Path.Combine(folder, "saved.ASPMG");
            // The file is written from SyncData but read here by the slot reader, so both paths
            // must agree on the control and sensitivity-limiter sections.
            fillSyncData();
            WriteHomniFile.WriteFile(file);

            // Only the byte tables are allocated; the ushort and schedule fields stay null.
            fileData read = new fileData
            {
                volumes = new byte[10], privacy = new byte[2], mic_aux_eq = new byte[10], masterA_eq = new byte[20],
                masterB_eq = new byte[20], control = new byte[10], sens_limit = new byte[4],
            };
            ReadIniData.getReadIniDataInstance().getFileData(ref read, file);

            Assert.Equal(new byte[] { 1, 0, 1, 0, 1, 0, 1, 0, 1, 0 }, read.control);
            Assert.Equal(new byte[] { 0, 20, 60, 120 }, read.sens_limit);
        }

        [Fact]
        public void OfflineStartLoadsTheShippedDefaultFileAsNeutralSettings()
        {
            // The file is looked up in a files folder next to the test assembly, so it has to be
            // copied to the build output.
            string file = Path.Combine(AppContext.BaseDirectory, "files", "default_file_admin.ASPMG");
            // Filling SyncData first with non-neutral values, such as Control 1 at even entries
            // and AmpaSwitch 1, makes most assertions below depend on the default file actually
            // replacing them.
            fillSyncData();

            // What ScanPort.offlineLogin and "reset default" read.
            ReadIniData.getReadIniDataInstance().getIniData(file);
            ReadIniData.getReadIniDataInstance().getIniSData(file);
            ReadIniData.getReadIniDataInstance().getShortIniData(file);
            ReadIniData.getReadIniDataInstance().getSwitch(file);

            // The decoders of UiUpdate: 0 dB for volume, privacy and every EQ, limiters at 0.
            Assert.All(SyncData.Volume, v => Assert.Equal(0, ((v & 0x7f) >> 1) - 40));
            // Privacy uses the same steps but subtracts 12, so a stored 24 or 25 gives 0.
            Assert.All(SyncData.Privacy, v => Assert.Equal(0, ((v & 0x7f) >> 1) - 12));
            Assert.All(SyncData.MicAuxEqDb, v => Assert.Equal(24, v));
            Assert.All(SyncData.MaskingEqA, v => Assert.Equal(30, v));
            Assert.All(SyncData.MaskingEqB, v => Assert.Equal(30, v));
            // The sensitivity limiter decodes as v/2 - 30, so a stored 60 or 61 gives 0.
            Assert.All(SyncData.SensLimiter, v => Assert.Equal(0, v / 2 - 30));
            Assert.All(SyncData.HiPassFlag, v => Assert.Equal(1, v));
            Assert.All(SyncData.Control, v => Assert.Equal(0, v));
            Assert.Equal(0, SyncData.AmpaSwitch[0]);
            // Single cells show that the schedule tables were loaded: fillSyncData left 176 in
            // AmpbDb[6,7] and 27 in AmpaHours[3,3].
            Assert.Equal(80, SyncData.AmpbDb[6, 7]);
            Assert.Equal(0, SyncData.AmpaHours[3, 3]);
            // Frequencies are only range-checked, from 0 to 366, the same span fillSyncData uses.
            Assert.All(SyncData.MicAuxEqFq, v => Assert.InRange(v, 0, 366));
        }
    }
}
