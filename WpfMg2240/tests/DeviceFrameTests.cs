/*
 * Builds device reply frames by hand and checks that the SyncData getters decode them, then checks
 * that a store frame from SaveFileToDeviceStore parses back through DownLoadFiles into a fileData
 * slot holding the same values. Both tests read and write the static SyncData, so they depend on
 * tests running one at a time. Every offset here counts hex characters, two per byte.
 */
using System;
using System.Text;
using WpfMg2240.cls;
using Xunit;

namespace WpfMg2240.Tests
{
    public class DeviceFrameTests
    {
        /// <summary>
        /// Overwrites hex.Length characters at offset, so the frame keeps its length; for example,
        /// put(frame, 18, "50") sets characters 18-19, the first volume value (12 + 0*12 + 6).
        /// </summary>
        private static void put(StringBuilder frame, int offset, string hex)
        {
            frame.Remove(offset, hex.Length).Insert(offset, hex);
        }

        [Fact]
        public void FullSyncReplyFillsSyncDataAtTheReceiversOffsets()
        {
            // "9696" plus 2096 zeros gives 2100 hex characters, or 1050 bytes. The last scheduler
            // block ends at 1610 + 8 + 7*64 = 2066, so it still fits.
            StringBuilder frame = new StringBuilder("9696" + new string('0', 2096));
            for (int i = 0; i < 10; i++)
            {
                // Volume and control entries are 12 characters wide and mic/aux EQ entries are 14,
                // with each value 6 characters into its entry. Mic/aux entry i holds the level
                // 24+i followed by a 4-digit frequency 100+i, so entry 9 carries 33 and 0x006D,
                // which is 109.
                put(frame, 12 + i * 12 + 6, (0x50 + i).ToString("X2"));
                put(frame, 156 + i * 14 + 6, (24 + i).ToString("X2") + (100 + i).ToString("X4"));
                put(frame, 968 + i * 12 + 6, (i % 2).ToString("X2"));
            }
            for (int i = 0; i < 2; i++)
                put(frame, 132 + i * 12 + 6, (20 + i).ToString("X2"));
            for (int i = 0; i < 20; i++)
            {
                put(frame, 296 + i * 14 + 6, (30 + i).ToString("X2"));
                put(frame, 576 + i * 14 + 6, (10 + i).ToString("X2"));
            }
            for (int i = 0; i < 4; i++)
            {
                // Each filter entry is a 4-digit frequency followed by a flag byte: 00 in every
                // high-pass entry and 01 in every low-pass one.
                put(frame, 856 + i * 14 + 6, (16 + i).ToString("X4") + "00");
                put(frame, 912 + i * 14 + 6, (316 + i).ToString("X4") + "01");
                put(frame, 1088 + i * 12 + 6, (60 + i).ToString("X2"));
            }
            // The notch value 0x0079 is 121, with flag 00. Each scheduler switch sits 4 characters
            // into its block.
            put(frame, 1136 + 6, "0079" + "00");
            put(frame, 1150 + 4, "01");
            put(frame, 1610 + 4, "00");
            // Day 6, entry 7 of each schedule: hour, minute, level.
            put(frame, 1150 + 8 + 6 * 64 + 7 * 8 + 2, "173B50");
            put(frame, 1610 + 8 + 6 * 64 + 7 * 8 + 2, "081E40");

            // The calls of ScanPort.receiveCommString and MainWindow.receiveData for "9696".
            string data = frame.ToString();
            // Each getter receives the frame starting at its own block, so the offsets written
            // above must match these Substring starts. A block placed anywhere else would be read
            // as zeros or as a neighbour's data.
            SyncData.getSyncDataInstance().getVolume(data.Substring(12));
            SyncData.getSyncDataInstance().getPrivacy(data.Substring(132));
            SyncData.getSyncDataInstance().getMicAuxEqDb(data.Substring(156));
            SyncData.getSyncDataInstance().getMaskingAEq(data.Substring(296));
            SyncData.getSyncDataInstance().getMaskingBEq(data.Substring(576));
            SyncData.getSyncDataInstance().getHiPass(data.Substring(856));
            SyncData.getSyncDataInstance().getLowPass(data.Substring(912));
            SyncData.getSyncDataInstance().getControl(data.Substring(968));
            SyncData.getSyncDataInstance().getSenslimiter(data.Substring(1088));
            SyncData.getSyncDataInstance().getNotch(data.Substring(1136));
            SyncData.getSyncDataInstance().getSchedulerA(data.Substring(1150));
            SyncData.getSyncDataInstance().getSchedulerB(data.Substring(1610));

            Assert.Equal(new byte[] { 0x50, 0x51, 0x52, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59 }, SyncData.Volume);
            Assert.Equal(new byte[] { 20, 21 }, SyncData.Privacy);
            // Only the last entry of the EQ tables is checked, which tests the entry width.
            // Mic/aux entry 9 starts at 156 + 9*14 = 282.
            Assert.Equal(33, SyncData.MicAuxEqDb[9]);
            Assert.Equal(109, SyncData.MicAuxEqFq[9]);
            Assert.Equal(49, SyncData.MaskingEqA[19]);
            Assert.Equal(29, SyncData.MaskingEqB[19]);
            Assert.Equal(new ushort[] { 16, 17, 18, 19 }, SyncData.Hipass);
            Assert.Equal(new byte[] { 0, 0, 0, 0 }, SyncData.HiPassFlag);
            Assert.Equal(new ushort[] { 316, 317, 318, 319 }, SyncData.Lowpass);
            Assert.Equal(new byte[] { 1, 1, 1, 1 }, SyncData.LowPassFlag);
            Assert.Equal(new byte[] { 0, 1, 0, 1, 0, 1, 0, 1, 0, 1 }, SyncData.Control);
            Assert.Equal(new byte[] { 60, 61, 62, 63 }, SyncData.SensLimiter);
            Assert.Equal(121, SyncData.Notch[0]);
            Assert.Equal(0, SyncData.NotchFlag[0]);
            Assert.Equal(1, SyncData.AmpaSwitch[0]);
            Assert.Equal(0, SyncData.AmpbSwitch[0]);
            // 0x17, 0x3B and 0x50 are 23, 59 and 80. Cell [6,7] is the last of the 7-by-8 table
            // and starts at 1150 + 8 + 384 + 56 + 2 = 1600.
            Assert.Equal(new byte[] { 23, 59, 80 }, new[] { SyncData.AmpaHours[6, 7], SyncData.AmpaMins[6, 7], SyncData.AmpaDb[6, 7] });
            Assert.Equal(new byte[] { 8, 30, 64 }, new[] { SyncData.AmpbHours[6, 7], SyncData.AmpbMins[6, 7], SyncData.AmpbDb[6, 7] });
        }

        [Fact]
        public void StoreFrameReadsBackAsTheSameFileSlot()
        {
            string reported = null;
            // The callback records the name that SaveToDevice reports; the assertion below expects
            // it without the .ASPMG extension.
            SaveFileToDeviceStore.setUpdateFileName(name => reported = name);
            SettingsFileTests.fillSyncData();

            // The slot index 4 passed here must come back as slot.index after parsing.
            string frame = new SaveFileToDeviceStore().SaveToDevice("Lobby.ASPMG", 4);
            fileData slot = new fileData();
            DownLoadFiles.getInstance().saveSystemFiles(frame, ref slot);

            Assert.Equal("Lobby", reported);
            // Characters 2-5 hold the frame length in bytes as four hex digits, so a frame of 2n
            // characters must carry n there.
            Assert.Equal(frame.Length / 2, Convert.ToInt32(frame.Substring(2, 4), 16));
            Assert.EndsWith("55", frame);
            Assert.Equal("Lobby", slot.fileName);
            Assert.Equal(4, slot.index);
            // The slot is compared with SyncData as fillSyncData left it, so every field, the
            // flags included, must survive the trip through the frame and saveSystemFiles.
            Assert.Equal(SyncData.Volume, slot.volumes);
            Assert.Equal(SyncData.Privacy, slot.privacy);
            Assert.Equal(SyncData.MicAuxEqDb, slot.mic_aux_eq);
            Assert.Equal(SyncData.MicAuxEqFq, slot.mic_aux_eqfq);
            Assert.Equal(SyncData.MaskingEqA, slot.masterA_eq);
            Assert.Equal(SyncData.MaskingEqB, slot.masterB_eq);
            Assert.Equal(SyncData.Hipass, slot.hipass);
            Assert.Equal(SyncData.Lowpass, slot.lowpass);
            Assert.Equal(SyncData.Control, slot.control);
            Assert.Equal(SyncData.SensLimiter, slot.sens_limit);
            Assert.Equal(SyncData.Notch[0], slot.notch);
            Assert.Equal(SyncData.AmpaSwitch[0], slot.ampa_switch);
            Assert.Equal(SyncData.AmpbSwitch[0], slot.ampb_switch);
            Assert.Equal(SyncData.AmpaHours, slot.ampa_hours);
            Assert.Equal(SyncData.AmpaMins, slot.ampa_mins);
            Assert.Equal(SyncData.AmpaDb, slot.ampa_dbs);
            Assert.Equal(SyncData.AmpbHours, slot.ampb_hours);
            Assert.Equal(SyncData.AmpbMins, slot.ampb_mins);
            Assert.Equal(SyncData.AmpbDb, slot.ampb_dbs);
            Assert.Equal(SyncData.HiPassFlag, slot.hiPassFlag);
            Assert.Equal(SyncData.LowPassFlag, slot.lowPassFlag);
            Assert.Equal(SyncData.NotchFlag, slot.notchFlag);

            // A reply cut short before its flag blocks is refused, as MainWindow.receiveData sees it.
            fileData cut = new fileData();
            // Dropping the last 20 characters (10 bytes) must make saveSystemFiles throw out to
            // the caller. A parser that caught the error, or stopped without throwing, would fail
            // here.
            Assert.Throws<ArgumentOutOfRangeException>(() => DownLoadFiles.getInstance().saveSystemFiles(frame.Substring(0, frame.Length - 20), ref cut));
        }
    }
}
