/*
 * Builds the device control window in code and turns slider moves into command strings sent
 * through serialComm. InitializeComponent uses the add helpers to create the mixer, microphone,
 * aux and two masking tabs, giving each slider a numeric Tag and a range that OnSliderChanged uses
 * to pick a command prefix and an encoding. OnSliderChanged sends commands only while sliderDown
 * is set, keeps the last command sent in lastStr, and writes the same encoded value into SyncData;
 * sliderMouseEventUp clears the flag and sends lastStr once more. project_file_name handles the
 * recall, quick save and save-to-device buttons. setActiveText is passed to the recall dialog as
 * its callback; it copies the chosen name onto the tab buttons and sends the name and the SyncData
 * string over serialComm.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Xml.Serialization;
using System.IO.Ports;
using System.Windows.Threading;
using System.Threading;
using System.IO;
using System.Timers;
using WpfMg2240.Controls;
using System.Windows.Interop;
using WpfMg2240.cls;


namespace WpfMg2240
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IMasterLogin
    {
        #region slider change action
        /// <summary>
        /// Handles every slider, with the slider's Tag choosing the command. Commands go to the
        /// port only while sliderDown is set, so value changes made by code move the sliders
        /// without sending anything. Each case sets Str to the command (null means send nothing)
        /// and updates the matching SyncData entry, so the stored copy of the state matches what
        /// the unit was told.
        /// </summary>
        private void OnSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // If no case below builds a command, Str stays null, and lastStr then keeps the
            // command from an earlier change.
            string Str = null;
            // The first Line found in the slider's visual tree is shown only while the value is
            // exactly 0. This runs on every change, including changes made by code while
            // sliderDown is false, so the line always follows the current value.
            List<Line> mHorizontalVisuals = FindVisualChild<Line>((Slider)sender);
            if (mHorizontalVisuals.Count > 0)
            {
                if (((Slider)sender).Value == 0)
                {
                    mHorizontalVisuals[0].Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    mHorizontalVisuals[0].Visibility = System.Windows.Visibility.Hidden;
                }
            }

            // These are the mute boxes of the eleven mixer channels. For mixer tags 1 to 11 the
            // index is the tag minus one. Setting IsChecked from code raises no Click, so
            // Mute_Click does not run for these updates.
            CheckBox[] checkBox = {mute0, mute1, mute2, mute3, mute4, mute5, mute6, 
                                      mute7, mute8, mute9, mute10};

            if (sliderDown)
            {
                // Tags are boxed ints set by addSlider. Some cases take two tags: 1/20, 2/21,
                // 3/29, 4/30, 5/51, 6/52, 7/73 and 8/74. In each pair, shareChannel binds the
                // second slider to the first, and both tags build the same command and write the
                // same SyncData slot.
                switch (Convert.ToInt32(((Slider)sender).Tag))//固定Vol 传值
                {
                    case 1:
                    case 20:
                        // Level encoding for the -40..0 range: (40 + value) << 1 gives even
                        // numbers from 0 to 80. At the bottom stop, 0x80 is ORed in and the
                        // channel's mute box is ticked. Example: -10 gives 30 << 1 = 60 (0x3C),
                        // and -40 gives 0 | 0x80 = 128. Shift binds tighter than |, so the OR
                        // applies to the shifted value.
                        if ((int)((Slider)sender).Value == -40)
                        {
                            Str = getValueData("991000", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            // The largest encoded value is 128, so the byte cast stores exactly
                            // the int that was handed to getValueData.
                            SyncData.Volume[0] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0x80);
                            checkBox[0].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991000", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Volume[0] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                            checkBox[0].IsChecked = false;
                        }
                        break;
                    case 2:
                    case 21:
                        // The mixer's amp B mic level follows the same scheme, using slot
                        // Volume[1] and mute box index 1.
                        if ((int)((Slider)sender).Value == -40)
                        {
                            Str = getValueData("991001", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Volume[1] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0x80);
                            checkBox[1].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991001", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Volume[1] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                            checkBox[1].IsChecked = false;
                        }
                        break;
                    case 3:
                    case 29:
                        // Aux tags 3 and 29 write Volume[2]. Aux amp B (tags 4 and 30) writes
                        // Volume[3].
                        if ((int)((Slider)sender).Value == -40)
                        {
                            Str = getValueData("991002", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Volume[2] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0x80);
                            checkBox[2].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991002", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Volume[2] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                            checkBox[2].IsChecked = false;
                        }
                        break;
                    case 4:
                    case 30:
                        if ((int)((Slider)sender).Value == -40)
                        {
                            Str = getValueData("991003", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Volume[3] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0x80);
                            checkBox[3].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991003", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Volume[3] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                            checkBox[3].IsChecked = false;
                        }
                        break;
                    case 5:
                    // Tag 51 is the masking A level slider, bound to the mixer's tag 5 slider. Its
                    // changes land in Volume[4] with mute box index 4.
                    case 51:
                        if ((int)((Slider)sender).Value == -40)
                        {
                            Str = getValueData("991004", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Volume[4] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0x80);
                            checkBox[4].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991004", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Volume[4] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                            checkBox[4].IsChecked = false;
                        }
                        break;
                    case 6:
                    case 52:

                        // Privacy sliders range over -12..0 and use an offset of 12 in place of
                        // 40. Example: -3 gives 9 << 1 = 18. At -12 the value is 0x80 and mute box
                        // index 5 is ticked. These results go to SyncData.Privacy, not Volume.
                        if ((int)((Slider)sender).Value == -12)
                        {
                            Str = getValueData("991100", (12 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Privacy[0] = (byte)((12 + (int)((Slider)sender).Value) << 1 | 0x80); 
                            checkBox[5].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991100", (12 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Privacy[0] = (byte)((12 + (int)((Slider)sender).Value) << 1);
                            checkBox[5].IsChecked = false;
                        }
                        break;
                    case 7:
                    case 73:
                        // Masking B level (tags 7 and 73) writes Volume[5] and mute box 6. The
                        // index of the mute box is one higher than the slot index here because
                        // index 5 belongs to a privacy channel.
                        if ((int)((Slider)sender).Value == -40)
                        {
                            Str = getValueData("991005", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Volume[5] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0x80);
                            checkBox[6].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991005", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Volume[5] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                            checkBox[6].IsChecked = false;
                        }
                        break;
                    case 8:
                    case 74:
                        // The masking B privacy channel uses the privacy encoding, with slot
                        // Privacy[1] and mute box index 7.
                        if ((int)((Slider)sender).Value == -12)
                        {
                            Str = getValueData("991101", (12 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Privacy[1] = (byte)((12 + (int)((Slider)sender).Value) << 1 | 0x80);
                            checkBox[7].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991101", (12 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Privacy[1] = (byte)((12 + (int)((Slider)sender).Value) << 1);
                            checkBox[7].IsChecked = false;
                        }
                        break;
                    case 9:
                        // Tags 9 and 10 have no bound partner. They write Volume[6] and Volume[7]
                        // and mute boxes 8 and 9.
                        if ((int)((Slider)sender).Value == -40)
                        {
                            Str = getValueData("991006", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Volume[6] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0x80);
                            checkBox[8].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991006", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Volume[6] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                            checkBox[8].IsChecked = false;
                        }
                        break;
                    case 10:
                        if ((int)((Slider)sender).Value == -40)
                        {
                            Str = getValueData("991007", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Volume[7] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0X80);
                            checkBox[9].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991007", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Volume[7] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                            checkBox[9].IsChecked = false;
                        }
                        break;
                    case 11:
                        // The line-out slider goes to amp A or amp B, depending on which option is
                        // ticked: amp A writes Volume[8], amp B Volume[9]. When neither is ticked,
                        // Str stays null and nothing is sent.
                        if (line_out_ampA.IsChecked.Value)
                        {
                            if ((int)((Slider)sender).Value == -40)
                            {
                                Str = getValueData("991008", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                                SyncData.Volume[8] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0X80);
                                checkBox[10].IsChecked = true;
                            }
                            else
                            {
                                Str = getValueData("991008", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                                SyncData.Volume[8] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                                checkBox[10].IsChecked = false;
                            }
                        }
                        else if (line_out_ampB.IsChecked.Value)
                        {
                            if ((int)((Slider)sender).Value == -40)
                            {
                                Str = getValueData("991009", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                                SyncData.Volume[9] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0X80);
                                checkBox[10].IsChecked = true;
                            }
                            else
                            {
                                Str = getValueData("991009", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                                SyncData.Volume[9] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                                checkBox[10].IsChecked = false;
                            }
                        }
                        break;
                    // Mic and aux EQ band gains range over -24..24. Adding 24 moves them to 0..48,
                    // so -6 gives 18 and 0 gives 24. The band frequency is the text of the
                    // matching fq box as typed, so every gain command carries the current
                    // frequency text.
                    case 12:
                        Str = getEQData("991200", 24 + (int)((Slider)sender).Value, fq0.Text);
                        SyncData.MicAuxEqDb [0] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 13:
                        Str = getEQData("991201", 24 + (int)((Slider)sender).Value, fq1.Text);
                        SyncData.MicAuxEqDb[1] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 14:
                        Str = getEQData("991202", 24 + (int)((Slider)sender).Value, fq2.Text);
                        SyncData.MicAuxEqDb[2] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 15:
                        Str = getEQData("991203", 24 + (int)((Slider)sender).Value, fq3.Text);
                        SyncData.MicAuxEqDb[3] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 16:
                        Str = getEQData("991204", 24 + (int)((Slider)sender).Value, fq4.Text);
                        SyncData.MicAuxEqDb[4] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 17:
                        // The feedback filter slider (0..390) maps onto two pieces. Below 145 the
                        // value is squeezed into 36..120: 0 gives 36, and 144 gives 144*85/145 =
                        // 84 by integer division, plus 36 = 120. From 145 up it is lowered by 24,
                        // so 145 gives 121 and 390 gives 366. The two pieces meet with no gap or
                        // overlap.
                        int value = (int)((Slider)sender).Value;
                        Console.WriteLine("================" + value);
                        if (value < 145)
                            value = value * 85 / 145 + 36;
                        else
                            value = value - 24;

                        if (feed_filter.IsChecked.Value)
                        {
                            // The value is written as four hex digits, then flag "00" (filter on).
                            // Example: 120 becomes "0078", giving "99180000780055".
                            Str = "991800" + string.Format("{0:X04}", value) + "0055";
                        }
                        else
                        {
                            Str = null;
                        }
                        // Notch[0] is updated whether or not the filter is ticked, so the stored
                        // value follows the slider even when nothing is sent.
                        SyncData.Notch[0] = (UInt16)value;
                        break;
                    case 18:
                        // Vox and limiter thresholds range over -30..0. The value (30 + value) <<
                        // 1 gives 0..60 in steps of 2; for example -12 gives 36. This scale has no
                        // 0x80 case and no mute box.
                        Str = getValueData("991600", (30 + (int)((Slider)sender).Value) << 1, 0);
                        SyncData.SensLimiter[0] = (byte)((30 + (int)((Slider)sender).Value) << 1);
                        break;
                    case 19:
                        Str = getValueData("991601", (30 + (int)((Slider)sender).Value) << 1, 0);
                        SyncData.SensLimiter[1] = (byte)((30 + (int)((Slider)sender).Value) << 1);
                        break;

                    case 22:
                        Str = getEQData("991205", 24 + (int)((Slider)sender).Value, fq5.Text);
                        SyncData.MicAuxEqDb[5] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 23:
                        Str = getEQData("991206", 24 + (int)((Slider)sender).Value, fq6.Text);
                        SyncData.MicAuxEqDb[6] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 24:
                        Str = getEQData("991207", 24 + (int)((Slider)sender).Value, fq7.Text);
                        SyncData.MicAuxEqDb[7] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 25:
                        Str = getEQData("991208", 24 + (int)((Slider)sender).Value, fq8.Text);
                        SyncData.MicAuxEqDb[8] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 26:
                        Str = getEQData("991209", 24 + (int)((Slider)sender).Value, fq9.Text);
                        SyncData.MicAuxEqDb[9] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 27:
                        // Tag 27 (aux limiter) fills slot 3 and tag 28 (aux sensitivity) fills
                        // slot 2. The SyncData slot follows the prefix's last digit, not the tag
                        // order.
                        Str = getValueData("991603", (30 + (int)((Slider)sender).Value) << 1, 0);
                        SyncData.SensLimiter[3] = (byte)((30 + (int)((Slider)sender).Value) << 1);
                        break;
                    case 28:
                        Str = getValueData("991602", (30 + (int)((Slider)sender).Value) << 1, 0);
                        SyncData.SensLimiter[2] = (byte)((30 + (int)((Slider)sender).Value) << 1);
                        break;

                        #region masking output msk A
                    case 31:
                        // Masking EQ bands range over -30..30 and are offset by 30 to give 0..60;
                        // for example -5 gives 25. Each band passes a fixed frequency text because
                        // the masking bands have no frequency box. Tags 31..50 fill
                        // MaskingEqA[0..19] in order.
                        Str = getEQData("99120A", 30 + (int)((Slider)sender).Value, "100");
                        Console.WriteLine("Eq==============="+(30 + (int)((Slider)sender).Value));
                        SyncData.MaskingEqA[0] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 32:
                        Str = getEQData("99120B", 30 + (int)((Slider)sender).Value, "125");
                        SyncData.MaskingEqA[1] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 33:
                        Str = getEQData("99120C", 30 + (int)((Slider)sender).Value, "160");
                        SyncData.MaskingEqA[2] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 34:
                        Str = getEQData("99120D", 30 + (int)((Slider)sender).Value, "200");
                        SyncData.MaskingEqA[3] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 35:
                        Str = getEQData("99120E", 30 + (int)((Slider)sender).Value, "250");
                        SyncData.MaskingEqA[4] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 36:
                        Str = getEQData("99120F", 30 + (int)((Slider)sender).Value, "315");
                        SyncData.MaskingEqA[5] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 37:
                        Str = getEQData("991210", 30 + (int)((Slider)sender).Value, "400");
                        SyncData.MaskingEqA[6] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 38:
                        Str = getEQData("991211", 30 + (int)((Slider)sender).Value, "500");
                        SyncData.MaskingEqA[7] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 39:
                        Str = getEQData("991212", 30 + (int)((Slider)sender).Value, "630");
                        SyncData.MaskingEqA[8] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 40:
                        Str = getEQData("991213", 30 + (int)((Slider)sender).Value, "800");
                        SyncData.MaskingEqA[9] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 41:
                        Str = getEQData("991214", 30 + (int)((Slider)sender).Value, "1K");
                        SyncData.MaskingEqA[10] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 42:
                        Str = getEQData("991215", 30 + (int)((Slider)sender).Value, "1.25K");
                        SyncData.MaskingEqA[11] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 43:
                        Str = getEQData("991216", 30 + (int)((Slider)sender).Value, "1.6K");
                        SyncData.MaskingEqA[12] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 44:
                        Str = getEQData("991217", 30 + (int)((Slider)sender).Value, "2K");
                        SyncData.MaskingEqA[13] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 45:
                        Str = getEQData("991218", 30 + (int)((Slider)sender).Value, "2.5K");
                        SyncData.MaskingEqA[14] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 46:
                        Str = getEQData("991219", 30 + (int)((Slider)sender).Value, "3.15K");
                        SyncData.MaskingEqA[15] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 47:
                        Str = getEQData("99121A", 30 + (int)((Slider)sender).Value, "4K");
                        SyncData.MaskingEqA[16] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 48:
                        Str = getEQData("99121B", 30 + (int)((Slider)sender).Value, "5K");
                        SyncData.MaskingEqA[17] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 49:
                        Str = getEQData("99121C", 30 + (int)((Slider)sender).Value, "6.3K");
                        SyncData.MaskingEqA[18] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 50:
                        Str = getEQData("99121D", 30 + (int)((Slider)sender).Value, "8K");
                        SyncData.MaskingEqA[19] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                        #endregion

                        //**********************************msk b
                    case 53:
                        // Masking B repeats the masking A scheme. Tags 53..72 fill
                        // MaskingEqB[0..19] in order, and the prefixes run on from where masking
                        // A's stop.
                        Str = getEQData("99121E", 30 + (int)((Slider)sender).Value, "100");
                        SyncData.MaskingEqB[0] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 54:
                        Str = getEQData("99121F", 30 + (int)((Slider)sender).Value, "125");
                        SyncData.MaskingEqB[1] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 55:
                        Str = getEQData("991220", 30 + (int)((Slider)sender).Value, "160");
                        SyncData.MaskingEqB[2] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 56:
                        Str = getEQData("991221", 30 + (int)((Slider)sender).Value, "200");
                        SyncData.MaskingEqB[3] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 57:
                        Str = getEQData("991222", 30 + (int)((Slider)sender).Value, "250");
                        SyncData.MaskingEqB[4] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 58:
                        Str = getEQData("991223", 30 + (int)((Slider)sender).Value, "315");
                        SyncData.MaskingEqB[5] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 59:
                        Str = getEQData("991224", 30 + (int)((Slider)sender).Value, "400");
                        SyncData.MaskingEqB[6] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 60:
                        Str = getEQData("991225", 30 + (int)((Slider)sender).Value, "500");
                        SyncData.MaskingEqB[7] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 61:
                        Str = getEQData("991226", 30 + (int)((Slider)sender).Value, "630");
                        SyncData.MaskingEqB[8] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 62:
                        Str = getEQData("991227", 30 + (int)((Slider)sender).Value, "800");
                        SyncData.MaskingEqB[9] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 63:
                        Str = getEQData("991228", 30 + (int)((Slider)sender).Value, "1K");
                        SyncData.MaskingEqB[10] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 64:
                        Str = getEQData("991229", 30 + (int)((Slider)sender).Value, "1.25K");
                        SyncData.MaskingEqB[11] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 65:
                        Str = getEQData("99122A", 30 + (int)((Slider)sender).Value, "1.6K");
                        SyncData.MaskingEqB[12] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 66:
                        Str = getEQData("99122B", 30 + (int)((Slider)sender).Value, "2K");
                        SyncData.MaskingEqB[13] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 67:
                        Str = getEQData("99122C", 30 + (int)((Slider)sender).Value, "2.5K");
                        SyncData.MaskingEqB[14] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 68:
                        Str = getEQData("99122D", 30 + (int)((Slider)sender).Value, "3.15K");
                        SyncData.MaskingEqB[15] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 69:
                        Str = getEQData("99122E", 30 + (int)((Slider)sender).Value, "4K");
                        SyncData.MaskingEqB[16] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 70:
                        Str = getEQData("99122F", 30 + (int)((Slider)sender).Value, "5K");
                        SyncData.MaskingEqB[17] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 71:
                        Str = getEQData("991230", 30 + (int)((Slider)sender).Value, "6.3K");
                        SyncData.MaskingEqB[18] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    case 72:
                        Str = getEQData("991231", 30 + (int)((Slider)sender).Value, "8K");
                        SyncData.MaskingEqB[19] = (byte)(30 + (int)((Slider)sender).Value);
                        break;
                    // Tag 0, and any tag not listed, leaves Str null, so nothing is sent.
                    case 0:
                        break;
                }
                // A command is sent only when one was built and a port object exists. lastStr is
                // set only on this path, so it always holds the latest command actually sent.
                if (Str != null && serialComm != null)
                {
                    lastStr = Str;
                    serialComm.sendData(Str, true);
                    Console.WriteLine("sd====================" + Str);

                }

                // Moving any EQ band slider takes its section out of bypass. Tags 12..16 (mic),
                // 22..26 (aux), 31..50 (masking A) and 53..72 (masking B) untick the matching
                // bypass box and clear its Control slot. This happens even when no command was
                // sent. Setting IsChecked from code raises no Click, so byPassEQ does not run, and
                // the cleared flag goes only into SyncData.
                if (Convert.ToInt32(((Slider)sender).Tag) > 11 && Convert.ToInt32(((Slider)sender).Tag) < 17)
                {
                    mic_ByPassEQ.IsChecked = false;
                    SyncData.Control[4] = 0;
                }
                else if (Convert.ToInt32(((Slider)sender).Tag) > 21 && Convert.ToInt32(((Slider)sender).Tag) < 27)
                {
                    aux_ByPassEQ.IsChecked = false;
                    SyncData.Control[5] = 0;
                }else if (Convert.ToInt32(((Slider)sender).Tag) > 30 && Convert.ToInt32(((Slider)sender).Tag) < 51)
                {
                    mskA_ByPassEQ.IsChecked = false;
                    SyncData.Control[6] = 0;
                }
                else if (Convert.ToInt32(((Slider)sender).Tag) > 52 && Convert.ToInt32(((Slider)sender).Tag) < 73)
                {
                   mskB_ByPassEQ.IsChecked = false;
                    SyncData.Control[7] = 0;
                }
                



            }
        }
        /// <summary>
        /// Sets the flag that lets OnSliderChanged send commands; it stays set until the matching
        /// button-up.
        /// </summary>
        private void sliderMouseEventDown(object sender, MouseButtonEventArgs e)
        {
            sliderDown = true;
        }
        private void sliderMouseEventUp(object sender, MouseButtonEventArgs e)
        {
            sliderDown = false;
            // After the drag the last command sent is sent once more. This is skipped when no
            // command was sent since the last release or when no port exists.
            if (lastStr != null && serialComm != null)
            {
                serialComm.sendData(lastStr, true);       //多次发必须判断
                // Sent once only, so that a later click that sends nothing cannot repeat it.
                lastStr = null;

            }
        }
        #endregion

        /// <summary>
        /// The button's Tag string picks the action: "2" recalls a project, "3" quick-saves, and
        /// "4" saves to the device. Any other string does nothing, and the Tag must not be null
        /// because ToString is called on it.
        /// </summary>
        private void project_file_name(object sender, RoutedEventArgs e)
        {
            string args = ((Button)sender).Tag.ToString();
            switch (args)
            {
                case "2":
                    // The same fixed command goes out before the recall dialog and before the
                    // save-to-device dialog. Without a port, both dialogs still open.
                    if (serialComm != null)
                    {
                        serialComm.sendData("9700050055", true);
                    }

                    // The action handed to the waiting box does nothing but sleep for three
                    // seconds.
                    WaitingBox.Show(new Action(() =>
                    {
                        Thread.Sleep(3 * 1000);
                    }), "There is a kind of happiness,called waiting...");
                    // RecallFile receives setActiveText as its callback and mfileData by
                    // reference, so a chosen name comes back through setActiveText and the dialog
                    // may replace mfileData.
                    RecallFile.Show(new RecallFile.FileTitle(setActiveText), ref mfileData);
                    break;
                case "3":
                    string openPath = null;
                    // While the mixer button still shows its placeholder text, quick save names
                    // the file with the current local time as fourteen digits, from year to
                    // second. Otherwise it uses the active name, which setActiveText may have
                    // shortened to 29 characters plus "...". The file goes in the files folder
                    // under the current working directory, with the extension .ASPMG.
                    if (active_mix.Content.Equals("Active Project File Name"))
                    {
                        openPath = Environment.CurrentDirectory + "\\files\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".ASPMG";
                    }
                    else
                    {
                        openPath = Environment.CurrentDirectory + "\\files\\" + active_mix.Content + ".ASPMG";
                    }

                    if (openPath != null)
                    {
                        saveSetToIniFile(openPath);
                    }




                    // The settings popup is closed after the save.
                    settingPopup.IsOpen = false;
                    break;
                case "4":
                    if (serialComm != null) { serialComm.sendData("9700050055", true); }
                    // serialComm and mfileData are passed by reference, so the dialog may replace
                    // either field. The save step is the device store's SaveToDevice delegate.
                    WindowDialog.Show(new WindowDialog.SaveFile(mSaveFileToDeviceStore.SaveToDevice), ref serialComm, ref mfileData);
                    break;
            }
        }


        /// <summary>
        /// A null name is ignored. Any other name updates the labels, runs syncAll and then sends
        /// two frames.
        /// </summary>
        private void setActiveText(string str)
        {

            if (str != null)
            {
                // Names longer than 32 characters are cut to 29 characters plus "...", which is 32
                // again; a 40-character name keeps its first 29 characters. The five buttons and
                // deviceFileName all get the shortened text.
                if (str.Length > 32)
                {
                    str = str.Substring(0, 29) + "...";
                }
                active_mix.Content = str;
                active_mic.Content = str;
                active_aux.Content = str;
                active_ampA.Content = str;
                active_ampB.Content = str;
                deviceFileName = str;
                // syncAll runs before the SyncData string is read below, so the frames are built
                // from the state left after it.
                syncAll();
                string name = string2HexStr(str);
                // Both frames are skipped when no port exists or the SyncData string is empty.
                if (serialComm != null && !getSyncDataStringBuilder().ToString().Equals(""))
                {
                    // Name frame: "91", then half the hex string's length as two hex digits, then
                    // the hex name, then "55". A 12-character hex string gives the count "06".
                    serialComm.sendData("91" + string.Format("{0:X02}",  name.Length/2) + name + "55", true);
                    // Data frame: "97", then four hex digits holding half the SyncData string
                    // length plus 5, then "0A00", then the string itself. A 200-character string
                    // gives 100 + 5 = 105, written "0069". The string is built three times here,
                    // once for the check and twice for this frame.
                    serialComm.sendData("97" + string.Format("{0:X04}", (getSyncDataStringBuilder().ToString().Length / 2) + 5) + "0A00" + getSyncDataStringBuilder().ToString(), true);
                    
                }
            }

        }
       

        #region layout

        /// <summary>
        /// All controls are created in InitializeComponent and kept as fields so that the handlers
        /// can reach them directly.
        /// </summary>
        internal TabControl tabSteps;
        internal TabItem menu_Mixer, bs, setting, help_min_close;
        internal Popup settingPopup, save_Device;

        // mixer
        internal CheckBox mix_data_led, schedulerA, schedulerB, mix_mic_line_led, mix_aux_led, mix_maskingA_green_led, mix_maskingA_Orange_led,
            mix_maskingB_green_led, mix_maskingB_Orange_led, mix_masterA_led, mix_masterB_led, mix_output_green_led, mix_ByPassEQ;
        /// <summary>
        /// mute0..mute10 are the mixer mutes that OnSliderChanged ticks. Six of mute11..mute16 are
        /// bound two-way by shareChannel: they go to mute0..mute4 and mute6.
        /// </summary>
        internal CheckBox mute0, mute1, mute2, mute3, mute4, mute5, mute6, mute7, mute8, mute9, mute10,
            mute11, mute12, mute13, mute14, mute15, mute16;
        internal Button active_mix, mix_save;
        internal Label software, firmware, mix_mic_ampa_textbox, mix_mic_ampb_textbox, mix_aux_ampa_textbox, mix_aux_ampb_textbox,
            mix_masking_ampa_level_textbox, mix_masking_ampa_privacy_textbox, mix_masking_ampb_level_box, mix_masking_ampb_privacy_Text,
            mix_master_ampa_textbox, mix_master_ampb_textbox, mix_line_level_output_textbox;
        /// <summary>
        /// Mixer sliders with tags 1..11, each paired with the label of the same position that
        /// shows its value through DbConverter.
        /// </summary>
        internal Slider mix_ampa_level_slider, mix_ampb_level_slider, mix_aux_ampa_slider, mix_aux_ampb_slider,
            mix_masking_ampa_level_slider, mix_masking_ampa_privacy_slider, mix_masking_ampb_level_slider, mix_masking_ampb_privacy_slider,
            mix_master_ampa_slider, mix_master_ampb_slider, mix_line_level_output_slider;
        /// <summary>
        /// Case 11 of OnSliderChanged reads these to decide whether the line-out level goes to
        /// Volume[8] or Volume[9]. Both buttons share one Click handler.
        /// </summary>
        internal RadioButton line_out_ampA, line_out_ampB;

        // microphone
        internal CheckBox mic_data_led, mic_input_signal_led, mic_HPF, mic_LPF, feed_filter, line_mic, aux_mute_receive, phantom,
            mic_limiter_led, mic_ByPassEQ;
        internal Button active_mic, mic_save, ad0, sb0, ad1, sb1, ad2, sb2, ad3, sb3, ad4, sb4, ad10, sb10, ad11, sb11;
        internal Label software1, firmware1, mic_fc_textbox1, mic_fc_textbox2, mic_fc_textbox3, mic_fc_textbox4;
        /// <summary>
        /// fq0..fq4 hold the frequencies of mic EQ bands sent with each gain change. fq10 and fq11
        /// are filter frequency boxes that use different key and focus handlers.
        /// </summary>
        internal TextBox fq0, fq1, fq2, fq3, fq4, fq10, fq11;
        internal Slider mic_db_slider1, mic_db_slider2, mic_db_slider3, mic_db_slider4, mic_db_slider5, mic_fc_slider2,
            mic_vox_slider, mic_limiter_slider, mic_ampA_slider, mic_ampB_slider;

        // aux
        internal CheckBox Aux_data_led, aux_input_signal_led, aux_HPF, aux_LPF, aux_limiter_led, aux_ByPassEQ;
        internal Button active_aux, aux_save, ad5, sb5, ad6, sb6, ad7, sb7, ad8, sb8, ad9, sb9, ad12, sb12, ad13, sb13;
        internal Label software2, firmware2;
        /// <summary>
        /// fq5..fq9 serve the aux EQ bands in the same way as fq0..fq4. fq12 and fq13 are the aux
        /// filter frequency boxes.
        /// </summary>
        internal TextBox fq5, fq6, fq7, fq8, fq9, fq12, fq13;
        internal Slider aux_db_slider1, aux_db_slider2, aux_db_slider3, aux_db_slider4, aux_db_slider5,
            aux_limiter_slider, aux_auxSensitivity_slider, aux_ampA_slider, aux_ampB_slider;

        // masking A
        internal CheckBox maskingA_data_led, maskingA_scheduler_led, maskingA_masking_action_led, mskA_HPF, mskA_LPF,
            maskingA_maskingA_Orange_led, mskA_ByPassEQ;
        internal Button active_ampA, ampA_save, ad14, sb14, ad15, sb15;
        internal RadioButton pink_a, white_a;
        internal Label software3, firmware3;
        internal TextBox fq14, fq15;
        internal Slider masking_AmpA_slider1, masking_AmpA_slider2, masking_AmpA_slider3, masking_AmpA_slider4, masking_AmpA_slider5,
            masking_AmpA_slider6, masking_AmpA_slider7, masking_AmpA_slider8, masking_AmpA_slider9, masking_AmpA_slider10,
            masking_AmpA_slider11, masking_AmpA_slider12, masking_AmpA_slider13, masking_AmpA_slider14, masking_AmpA_slider15,
            masking_AmpA_slider16, masking_AmpA_slider17, masking_AmpA_slider18, masking_AmpA_slider19, masking_AmpA_slider20,
            masking_level_slider, masking_privacy_slider;

        // masking B
        internal CheckBox maskingB_data_led, maskingB_scheduler_led, maskingB_masking_action_led, mskB_HPF, mskB_LPF,
            maskingB_maskingB_Orange_led, mskB_ByPassEQ;
        internal Button active_ampB, ampB_save, ad16, sb16, ad17, sb17;
        internal RadioButton pink_b, white_b;
        internal Label software4, firmware4;
        internal TextBox fq16, fq17;
        internal Slider masking_AmpB_slider1, masking_AmpB_slider2, masking_AmpB_slider3, masking_AmpB_slider4, masking_AmpB_slider5,
            masking_AmpB_slider6, masking_AmpB_slider7, masking_AmpB_slider8, masking_AmpB_slider9, masking_AmpB_slider10,
            masking_AmpB_slider11, masking_AmpB_slider12, masking_AmpB_slider13, masking_AmpB_slider14, masking_AmpB_slider15,
            masking_AmpB_slider16, masking_AmpB_slider17, masking_AmpB_slider18, masking_AmpB_slider19, masking_AmpB_slider20,
            masking_ampab_level_slider, masking_ampab_Privacy_slider;

        /// <summary>
        /// Builds the window in code, with no system title bar. It adds tabs in this order: mixer,
        /// microphone, aux, masking A, masking B, then the settings toggle and the title buttons,
        /// whose styles come from application resources. Slider tags match the cases of
        /// OnSliderChanged, and mute tags 0..16 go to Mute_Click. Each masking tab adds its slider
        /// 20 right after slider 1. Feedback filter, line/mic, aux mute and phantom share the
        /// byPassEQ handler. The settings popup buttons pass tags "2".."7" to setting_menu. The
        /// save popup passes "0" and "1" to setting_menu and "3" to the quick save path.
        /// SelectionChanged is wired only once every tab exists.
        /// </summary>
        private void InitializeComponent()
        {
            MouseLeftButtonDown += window_move;
            Loaded += Window_Loaded;
            WindowStyle = WindowStyle.None;

            Grid root = new Grid();
            tabSteps = new TabControl { Name = "tabSteps" };
            root.Children.Add(tabSteps);

            // mixer tab
            menu_Mixer = new TabItem { Name = "menu_Mixer", Header = "Mixer" };
            StackPanel mixerPanel = addTab(menu_Mixer);
            mix_data_led = addCheckBox(mixerPanel, "mix_data_led", null, "Data");
            schedulerA = addCheckBox(mixerPanel, "schedulerA", null, "Scheduler A");
            schedulerB = addCheckBox(mixerPanel, "schedulerB", null, "Scheduler B");
            active_mix = addButton(mixerPanel, "active_mix", project_file_name, null, "2");
            mix_save = addButton(mixerPanel, "mix_save", SavePopup_Click, "Save");
            software = addLabel(mixerPanel, "software");
            firmware = addLabel(mixerPanel, "firmware");
            mix_mic_line_led = addCheckBox(mixerPanel, "mix_mic_line_led", null, "Mic/Line");
            mix_ampa_level_slider = addSlider(mixerPanel, "mix_ampa_level_slider", true, true, 1, -40, 0);
            mix_ampb_level_slider = addSlider(mixerPanel, "mix_ampb_level_slider", true, true, 2, -40, 0);
            mute0 = addCheckBox(mixerPanel, "mute0", Mute_Click, "Mute", 0);
            mute1 = addCheckBox(mixerPanel, "mute1", Mute_Click, "Mute", 1);
            mix_mic_ampa_textbox = addLabel(mixerPanel, "mix_mic_ampa_textbox", mix_ampa_level_slider, new DbConverter());
            mix_mic_ampb_textbox = addLabel(mixerPanel, "mix_mic_ampb_textbox", mix_ampb_level_slider, new DbConverter());
            mix_aux_led = addCheckBox(mixerPanel, "mix_aux_led", null, "Aux");
            mix_aux_ampa_slider = addSlider(mixerPanel, "mix_aux_ampa_slider", true, true, 3, -40, 0);
            mix_aux_ampb_slider = addSlider(mixerPanel, "mix_aux_ampb_slider", true, true, 4, -40, 0);
            mute2 = addCheckBox(mixerPanel, "mute2", Mute_Click, "Mute", 2);
            mute3 = addCheckBox(mixerPanel, "mute3", Mute_Click, "Mute", 3);
            mix_aux_ampa_textbox = addLabel(mixerPanel, "mix_aux_ampa_textbox", mix_aux_ampa_slider, new DbConverter());
            mix_aux_ampb_textbox = addLabel(mixerPanel, "mix_aux_ampb_textbox", mix_aux_ampb_slider, new DbConverter());
            mix_maskingA_green_led = addCheckBox(mixerPanel, "mix_maskingA_green_led", null, "Masking A");
            mix_maskingA_Orange_led = addCheckBox(mixerPanel, "mix_maskingA_Orange_led", null, "Masking A (orange)");
            mix_masking_ampa_level_slider = addSlider(mixerPanel, "mix_masking_ampa_level_slider", true, true, 5, -40, 0);
            mix_masking_ampa_privacy_slider = addSlider(mixerPanel, "mix_masking_ampa_privacy_slider", true, true, 6, -12, 0);
            mute4 = addCheckBox(mixerPanel, "mute4", Mute_Click, "Mute", 4);
            mute5 = addCheckBox(mixerPanel, "mute5", Mute_Click, "Mute", 5);
            mix_masking_ampa_level_textbox = addLabel(mixerPanel, "mix_masking_ampa_level_textbox", mix_masking_ampa_level_slider, new DbConverter());
            mix_masking_ampa_privacy_textbox = addLabel(mixerPanel, "mix_masking_ampa_privacy_textbox", mix_masking_ampa_privacy_slider, new DbConverter());
            mix_maskingB_green_led = addCheckBox(mixerPanel, "mix_maskingB_green_led", null, "Masking B");
            mix_maskingB_Orange_led = addCheckBox(mixerPanel, "mix_maskingB_Orange_led", null, "Masking B (orange)");
            mix_masking_ampb_level_slider = addSlider(mixerPanel, "mix_masking_ampb_level_slider", true, true, 7, -40, 0);
            mix_masking_ampb_privacy_slider = addSlider(mixerPanel, "mix_masking_ampb_privacy_slider", true, true, 8, -12, 0);
            mute6 = addCheckBox(mixerPanel, "mute6", Mute_Click, "Mute", 6);
            mute7 = addCheckBox(mixerPanel, "mute7", Mute_Click, "Mute", 7);
            mix_masking_ampb_level_box = addLabel(mixerPanel, "mix_masking_ampb_level_box", mix_masking_ampb_level_slider, new DbConverter());
            mix_masking_ampb_privacy_Text = addLabel(mixerPanel, "mix_masking_ampb_privacy_Text", mix_masking_ampb_privacy_slider, new DbConverter());
            mix_masterA_led = addCheckBox(mixerPanel, "mix_masterA_led", null, "Master A");
            mix_masterB_led = addCheckBox(mixerPanel, "mix_masterB_led", null, "Master B");
            mix_master_ampa_slider = addSlider(mixerPanel, "mix_master_ampa_slider", true, true, 9, -40, 0);
            mix_master_ampb_slider = addSlider(mixerPanel, "mix_master_ampb_slider", true, true, 10, -40, 0);
            mute8 = addCheckBox(mixerPanel, "mute8", Mute_Click, "Mute", 8);
            mute9 = addCheckBox(mixerPanel, "mute9", Mute_Click, "Mute", 9);
            mix_master_ampa_textbox = addLabel(mixerPanel, "mix_master_ampa_textbox", mix_master_ampa_slider, new DbConverter());
            mix_master_ampb_textbox = addLabel(mixerPanel, "mix_master_ampb_textbox", mix_master_ampb_slider, new DbConverter());
            mix_output_green_led = addCheckBox(mixerPanel, "mix_output_green_led", null, "Line out");
            mix_line_level_output_slider = addSlider(mixerPanel, "mix_line_level_output_slider", true, true, 11, -40, 0);
            mute10 = addCheckBox(mixerPanel, "mute10", Mute_Click, "Mute", 10);
            mix_line_level_output_textbox = addLabel(mixerPanel, "mix_line_level_output_textbox", mix_line_level_output_slider, new DbConverter());
            line_out_ampA = addRadioButton(mixerPanel, "line_out_ampA", "Line out to amp A");
            line_out_ampA.Click += lineout_AmpA;
            line_out_ampB = addRadioButton(mixerPanel, "line_out_ampB", "Line out to amp B");
            line_out_ampB.Click += lineout_AmpA;
            mix_ByPassEQ = addCheckBox(mixerPanel, "mix_ByPassEQ", byPassEQ, "Bypass EQ");

            // microphone tab
            StackPanel micPanel = addTab(new TabItem { Header = "Microphone" });
            mic_data_led = addCheckBox(micPanel, "mic_data_led", null, "Data");
            active_mic = addButton(micPanel, "active_mic", project_file_name, null, "2");
            mic_save = addButton(micPanel, "mic_save", SavePopup_Click, "Save");
            mic_input_signal_led = addCheckBox(micPanel, "mic_input_signal_led", null, "Input signal");
            software1 = addLabel(micPanel, "software1");
            firmware1 = addLabel(micPanel, "firmware1");
            ad0 = addButton(micPanel, "ad0", null, "+", 0);
            fq0 = addFcTextBox(micPanel, "fq0", false);
            sb0 = addButton(micPanel, "sb0", null, "-", 0);
            mic_db_slider1 = addSlider(micPanel, "mic_db_slider1", true, true, 12, -24, 24);
            mic_fc_textbox1 = addLabel(micPanel, "mic_fc_textbox1", mic_db_slider1, new EQConverter());
            ad1 = addButton(micPanel, "ad1", null, "+", 1);
            fq1 = addFcTextBox(micPanel, "fq1", false);
            sb1 = addButton(micPanel, "sb1", null, "-", 1);
            mic_db_slider2 = addSlider(micPanel, "mic_db_slider2", true, true, 13, -24, 24);
            mic_fc_textbox2 = addLabel(micPanel, "mic_fc_textbox2", mic_db_slider2, new EQConverter());
            ad2 = addButton(micPanel, "ad2", null, "+", 2);
            fq2 = addFcTextBox(micPanel, "fq2", false);
            sb2 = addButton(micPanel, "sb2", null, "-", 2);
            mic_db_slider3 = addSlider(micPanel, "mic_db_slider3", true, true, 14, -24, 24);
            mic_fc_textbox3 = addLabel(micPanel, "mic_fc_textbox3", mic_db_slider3, new EQConverter());
            ad3 = addButton(micPanel, "ad3", null, "+", 3);
            fq3 = addFcTextBox(micPanel, "fq3", false);
            sb3 = addButton(micPanel, "sb3", null, "-", 3);
            mic_db_slider4 = addSlider(micPanel, "mic_db_slider4", true, true, 15, -24, 24);
            mic_fc_textbox4 = addLabel(micPanel, "mic_fc_textbox4", mic_db_slider4, new EQConverter());
            ad4 = addButton(micPanel, "ad4", null, "+", 4);
            fq4 = addFcTextBox(micPanel, "fq4", false);
            sb4 = addButton(micPanel, "sb4", null, "-", 4);
            mic_db_slider5 = addSlider(micPanel, "mic_db_slider5", true, true, 16, -24, 24);
            ad10 = addButton(micPanel, "ad10", null, "+", 10);
            fq10 = addFcTextBox(micPanel, "fq10", true);
            sb10 = addButton(micPanel, "sb10", null, "-", 10);
            ad11 = addButton(micPanel, "ad11", null, "+", 11);
            fq11 = addFcTextBox(micPanel, "fq11", true);
            sb11 = addButton(micPanel, "sb11", null, "-", 11);
            mic_HPF = addCheckBox(micPanel, "mic_HPF", hpf_checked, "HPF");
            mic_LPF = addCheckBox(micPanel, "mic_LPF", lpf_checked, "LPF");
            feed_filter = addCheckBox(micPanel, "feed_filter", byPassEQ, "Feedback filter");
            mic_fc_slider2 = addSlider(micPanel, "mic_fc_slider2", true, false, 17, 0, 390);
            line_mic = addCheckBox(micPanel, "line_mic", byPassEQ, "Line/Mic");
            aux_mute_receive = addCheckBox(micPanel, "aux_mute_receive", byPassEQ, "Mute aux on receive");
            phantom = addCheckBox(micPanel, "phantom", byPassEQ, "Phantom power");
            mic_vox_slider = addSlider(micPanel, "mic_vox_slider", true, true, 18, -30, 0);
            mic_limiter_led = addCheckBox(micPanel, "mic_limiter_led", null, "Limiter");
            mic_limiter_slider = addSlider(micPanel, "mic_limiter_slider", true, true, 19, -30, 0);
            mic_ampA_slider = addSlider(micPanel, "mic_ampA_slider", true, true, 20, -40, 0);
            mic_ampB_slider = addSlider(micPanel, "mic_ampB_slider", true, true, 21, -40, 0);
            mute11 = addCheckBox(micPanel, "mute11", Mute_Click, "Mute", 11);
            mute12 = addCheckBox(micPanel, "mute12", Mute_Click, "Mute", 12);
            mic_ByPassEQ = addCheckBox(micPanel, "mic_ByPassEQ", byPassEQ, "Bypass EQ");
            addButton(micPanel, null, ResetEqMicLine, "Reset EQ");

            // aux tab
            StackPanel auxPanel = addTab(new TabItem { Header = "Aux" });
            Aux_data_led = addCheckBox(auxPanel, "Aux_data_led", null, "Data");
            active_aux = addButton(auxPanel, "active_aux", project_file_name, null, "2");
            aux_save = addButton(auxPanel, "aux_save", SavePopup_Click, "Save");
            aux_input_signal_led = addCheckBox(auxPanel, "aux_input_signal_led", null, "Input signal");
            software2 = addLabel(auxPanel, "software2");
            firmware2 = addLabel(auxPanel, "firmware2");
            ad5 = addButton(auxPanel, "ad5", null, "+", 5);
            fq5 = addFcTextBox(auxPanel, "fq5", false);
            sb5 = addButton(auxPanel, "sb5", null, "-", 5);
            aux_db_slider1 = addSlider(auxPanel, "aux_db_slider1", true, true, 22, -24, 24);
            ad6 = addButton(auxPanel, "ad6", null, "+", 6);
            fq6 = addFcTextBox(auxPanel, "fq6", false);
            sb6 = addButton(auxPanel, "sb6", null, "-", 6);
            aux_db_slider2 = addSlider(auxPanel, "aux_db_slider2", true, true, 23, -24, 24);
            ad7 = addButton(auxPanel, "ad7", null, "+", 7);
            fq7 = addFcTextBox(auxPanel, "fq7", false);
            sb7 = addButton(auxPanel, "sb7", null, "-", 7);
            aux_db_slider3 = addSlider(auxPanel, "aux_db_slider3", true, true, 24, -24, 24);
            ad8 = addButton(auxPanel, "ad8", null, "+", 8);
            fq8 = addFcTextBox(auxPanel, "fq8", false);
            sb8 = addButton(auxPanel, "sb8", null, "-", 8);
            aux_db_slider4 = addSlider(auxPanel, "aux_db_slider4", true, true, 25, -24, 24);
            ad9 = addButton(auxPanel, "ad9", null, "+", 9);
            fq9 = addFcTextBox(auxPanel, "fq9", false);
            sb9 = addButton(auxPanel, "sb9", null, "-", 9);
            aux_db_slider5 = addSlider(auxPanel, "aux_db_slider5", true, true, 26, -24, 24);
            ad12 = addButton(auxPanel, "ad12", null, "+", 12);
            fq12 = addFcTextBox(auxPanel, "fq12", true);
            sb12 = addButton(auxPanel, "sb12", null, "-", 12);
            ad13 = addButton(auxPanel, "ad13", null, "+", 13);
            fq13 = addFcTextBox(auxPanel, "fq13", true);
            sb13 = addButton(auxPanel, "sb13", null, "-", 13);
            aux_HPF = addCheckBox(auxPanel, "aux_HPF", hpf_checked, "HPF");
            aux_LPF = addCheckBox(auxPanel, "aux_LPF", lpf_checked, "LPF");
            aux_limiter_led = addCheckBox(auxPanel, "aux_limiter_led", null, "Limiter");
            aux_limiter_slider = addSlider(auxPanel, "aux_limiter_slider", true, true, 27, -30, 0);
            aux_auxSensitivity_slider = addSlider(auxPanel, "aux_auxSensitivity_slider", true, true, 28, -30, 0);
            aux_ampA_slider = addSlider(auxPanel, "aux_ampA_slider", true, true, 29, -40, 0);
            aux_ampB_slider = addSlider(auxPanel, "aux_ampB_slider", true, true, 30, -40, 0);
            mute13 = addCheckBox(auxPanel, "mute13", Mute_Click, "Mute", 13);
            mute14 = addCheckBox(auxPanel, "mute14", Mute_Click, "Mute", 14);
            aux_ByPassEQ = addCheckBox(auxPanel, "aux_ByPassEQ", byPassEQ, "Bypass EQ");
            addButton(auxPanel, null, ResetAuxEq, "Reset EQ");

            // masking A tab
            StackPanel maskingAPanel = addTab(new TabItem { Header = "Masking A" });
            maskingA_data_led = addCheckBox(maskingAPanel, "maskingA_data_led", null, "Data");
            maskingA_scheduler_led = addCheckBox(maskingAPanel, "maskingA_scheduler_led", null, "Scheduler");
            active_ampA = addButton(maskingAPanel, "active_ampA", project_file_name, null, "2");
            ampA_save = addButton(maskingAPanel, "ampA_save", SavePopup_Click, "Save");
            maskingA_masking_action_led = addCheckBox(maskingAPanel, "maskingA_masking_action_led", null, "Masking");
            pink_a = addRadioButton(maskingAPanel, "pink_a", "Pink noise");
            pink_a.Click += pinkAndWhite;
            white_a = addRadioButton(maskingAPanel, "white_a", "White noise");
            white_a.Click += pinkAndWhite;
            software3 = addLabel(maskingAPanel, "software3");
            firmware3 = addLabel(maskingAPanel, "firmware3");
            masking_AmpA_slider1 = addSlider(maskingAPanel, "masking_AmpA_slider1", true, true, 31, -30, 30);
            masking_AmpA_slider20 = addSlider(maskingAPanel, "masking_AmpA_slider20", true, true, 50, -30, 30);
            masking_AmpA_slider2 = addSlider(maskingAPanel, "masking_AmpA_slider2", true, true, 32, -30, 30);
            masking_AmpA_slider3 = addSlider(maskingAPanel, "masking_AmpA_slider3", true, true, 33, -30, 30);
            masking_AmpA_slider4 = addSlider(maskingAPanel, "masking_AmpA_slider4", true, true, 34, -30, 30);
            masking_AmpA_slider5 = addSlider(maskingAPanel, "masking_AmpA_slider5", true, true, 35, -30, 30);
            masking_AmpA_slider6 = addSlider(maskingAPanel, "masking_AmpA_slider6", true, true, 36, -30, 30);
            masking_AmpA_slider7 = addSlider(maskingAPanel, "masking_AmpA_slider7", true, true, 37, -30, 30);
            masking_AmpA_slider8 = addSlider(maskingAPanel, "masking_AmpA_slider8", true, true, 38, -30, 30);
            masking_AmpA_slider9 = addSlider(maskingAPanel, "masking_AmpA_slider9", true, true, 39, -30, 30);
            masking_AmpA_slider10 = addSlider(maskingAPanel, "masking_AmpA_slider10", true, true, 40, -30, 30);
            masking_AmpA_slider11 = addSlider(maskingAPanel, "masking_AmpA_slider11", true, true, 41, -30, 30);
            masking_AmpA_slider12 = addSlider(maskingAPanel, "masking_AmpA_slider12", true, true, 42, -30, 30);
            masking_AmpA_slider13 = addSlider(maskingAPanel, "masking_AmpA_slider13", true, true, 43, -30, 30);
            masking_AmpA_slider14 = addSlider(maskingAPanel, "masking_AmpA_slider14", true, true, 44, -30, 30);
            masking_AmpA_slider15 = addSlider(maskingAPanel, "masking_AmpA_slider15", true, true, 45, -30, 30);
            masking_AmpA_slider16 = addSlider(maskingAPanel, "masking_AmpA_slider16", true, true, 46, -30, 30);
            masking_AmpA_slider17 = addSlider(maskingAPanel, "masking_AmpA_slider17", true, true, 47, -30, 30);
            masking_AmpA_slider18 = addSlider(maskingAPanel, "masking_AmpA_slider18", true, true, 48, -30, 30);
            masking_AmpA_slider19 = addSlider(maskingAPanel, "masking_AmpA_slider19", true, true, 49, -30, 30);
            ad14 = addButton(maskingAPanel, "ad14", null, "+", 14);
            fq14 = addFcTextBox(maskingAPanel, "fq14", true);
            sb14 = addButton(maskingAPanel, "sb14", null, "-", 14);
            ad15 = addButton(maskingAPanel, "ad15", null, "+", 15);
            fq15 = addFcTextBox(maskingAPanel, "fq15", true);
            sb15 = addButton(maskingAPanel, "sb15", null, "-", 15);
            mskA_HPF = addCheckBox(maskingAPanel, "mskA_HPF", hpf_checked, "HPF");
            mskA_LPF = addCheckBox(maskingAPanel, "mskA_LPF", lpf_checked, "LPF");
            masking_level_slider = addSlider(maskingAPanel, "masking_level_slider", true, true, 51, -40, 0);
            masking_privacy_slider = addSlider(maskingAPanel, "masking_privacy_slider", true, true, 52, -12, 0);
            maskingA_maskingA_Orange_led = addCheckBox(maskingAPanel, "maskingA_maskingA_Orange_led", null, "Masking A (orange)");
            mute15 = addCheckBox(maskingAPanel, "mute15", Mute_Click, "Mute", 15);
            mskA_ByPassEQ = addCheckBox(maskingAPanel, "mskA_ByPassEQ", byPassEQ, "Bypass EQ");
            addButton(maskingAPanel, null, show_Scheduler, "Scheduler");
            addButton(maskingAPanel, null, ResetMaskingAEQ, "Reset EQ");

            // masking B tab
            bs = new TabItem { Name = "bs", Header = "Masking B" };
            StackPanel maskingBPanel = addTab(bs);
            maskingB_data_led = addCheckBox(maskingBPanel, "maskingB_data_led", null, "Data");
            maskingB_scheduler_led = addCheckBox(maskingBPanel, "maskingB_scheduler_led", null, "Scheduler");
            active_ampB = addButton(maskingBPanel, "active_ampB", project_file_name, null, "2");
            ampB_save = addButton(maskingBPanel, "ampB_save", SavePopup_Click, "Save");
            maskingB_masking_action_led = addCheckBox(maskingBPanel, "maskingB_masking_action_led", null, "Masking");
            pink_b = addRadioButton(maskingBPanel, "pink_b", "Pink noise");
            pink_b.Click += pinkAndWhite;
            white_b = addRadioButton(maskingBPanel, "white_b", "White noise");
            white_b.Click += pinkAndWhite;
            software4 = addLabel(maskingBPanel, "software4");
            firmware4 = addLabel(maskingBPanel, "firmware4");
            masking_AmpB_slider1 = addSlider(maskingBPanel, "masking_AmpB_slider1", true, true, 53, -30, 30);
            masking_AmpB_slider20 = addSlider(maskingBPanel, "masking_AmpB_slider20", true, true, 72, -30, 30);
            masking_AmpB_slider2 = addSlider(maskingBPanel, "masking_AmpB_slider2", true, true, 54, -30, 30);
            masking_AmpB_slider3 = addSlider(maskingBPanel, "masking_AmpB_slider3", true, true, 55, -30, 30);
            masking_AmpB_slider4 = addSlider(maskingBPanel, "masking_AmpB_slider4", true, true, 56, -30, 30);
            masking_AmpB_slider5 = addSlider(maskingBPanel, "masking_AmpB_slider5", true, true, 57, -30, 30);
            masking_AmpB_slider6 = addSlider(maskingBPanel, "masking_AmpB_slider6", true, true, 58, -30, 30);
            masking_AmpB_slider7 = addSlider(maskingBPanel, "masking_AmpB_slider7", true, true, 59, -30, 30);
            masking_AmpB_slider8 = addSlider(maskingBPanel, "masking_AmpB_slider8", true, true, 60, -30, 30);
            masking_AmpB_slider9 = addSlider(maskingBPanel, "masking_AmpB_slider9", true, true, 61, -30, 30);
            masking_AmpB_slider10 = addSlider(maskingBPanel, "masking_AmpB_slider10", true, true, 62, -30, 30);
            masking_AmpB_slider11 = addSlider(maskingBPanel, "masking_AmpB_slider11", true, true, 63, -30, 30);
            masking_AmpB_slider12 = addSlider(maskingBPanel, "masking_AmpB_slider12", true, true, 64, -30, 30);
            masking_AmpB_slider13 = addSlider(maskingBPanel, "masking_AmpB_slider13", true, true, 65, -30, 30);
            masking_AmpB_slider14 = addSlider(maskingBPanel, "masking_AmpB_slider14", true, true, 66, -30, 30);
            masking_AmpB_slider15 = addSlider(maskingBPanel, "masking_AmpB_slider15", true, true, 67, -30, 30);
            masking_AmpB_slider16 = addSlider(maskingBPanel, "masking_AmpB_slider16", true, true, 68, -30, 30);
            masking_AmpB_slider17 = addSlider(maskingBPanel, "masking_AmpB_slider17", true, true, 69, -30, 30);
            masking_AmpB_slider18 = addSlider(maskingBPanel, "masking_AmpB_slider18", true, true, 70, -30, 30);
            masking_AmpB_slider19 = addSlider(maskingBPanel, "masking_AmpB_slider19", true, true, 71, -30, 30);
            ad16 = addButton(maskingBPanel, "ad16", null, "+", 16);
            fq16 = addFcTextBox(maskingBPanel, "fq16", true);
            sb16 = addButton(maskingBPanel, "sb16", null, "-", 16);
            ad17 = addButton(maskingBPanel, "ad17", null, "+", 17);
            fq17 = addFcTextBox(maskingBPanel, "fq17", true);
            sb17 = addButton(maskingBPanel, "sb17", null, "-", 17);
            mskB_HPF = addCheckBox(maskingBPanel, "mskB_HPF", hpf_checked, "HPF");
            mskB_LPF = addCheckBox(maskingBPanel, "mskB_LPF", lpf_checked, "LPF");
            masking_ampab_level_slider = addSlider(maskingBPanel, "masking_ampab_level_slider", true, true, 73, -40, 0);
            masking_ampab_Privacy_slider = addSlider(maskingBPanel, "masking_ampab_Privacy_slider", true, true, 74, -12, 0);
            maskingB_maskingB_Orange_led = addCheckBox(maskingBPanel, "maskingB_maskingB_Orange_led", null, "Masking B (orange)");
            mute16 = addCheckBox(maskingBPanel, "mute16", Mute_Click, "Mute", 16);
            mskB_ByPassEQ = addCheckBox(maskingBPanel, "mskB_ByPassEQ", byPassEQ, "Bypass EQ");
            addButton(maskingBPanel, null, show_Scheduler_ampB, "Scheduler");
            addButton(maskingBPanel, null, ResetMaskingBEQ, "Reset EQ");

            // The settings toggle (settingCheckStyle raises setting_fun) and the title-bar buttons
            // (TitleButtons raises min_fun and close_fun) come from the application resources.
            ContentControl settingToggle = new ContentControl { Content = "Settings" };
            settingToggle.SetResourceReference(StyleProperty, "settingCheckStyle");
            setting = new TabItem { Name = "setting", Header = settingToggle };
            tabSteps.Items.Add(setting);
            ContentControl titleButtons = new ContentControl();
            titleButtons.SetResourceReference(TemplateProperty, "TitleButtons");
            help_min_close = new TabItem { Name = "help_min_close", Header = titleButtons };
            tabSteps.Items.Add(help_min_close);

            // Controls of the other tabs that share a mixer channel show and set the mixer
            // control's value, which the mute and sync code reads.
            shareChannel(mic_ampA_slider, Slider.ValueProperty, mix_ampa_level_slider);
            shareChannel(mic_ampB_slider, Slider.ValueProperty, mix_ampb_level_slider);
            shareChannel(aux_ampA_slider, Slider.ValueProperty, mix_aux_ampa_slider);
            shareChannel(aux_ampB_slider, Slider.ValueProperty, mix_aux_ampb_slider);
            shareChannel(masking_level_slider, Slider.ValueProperty, mix_masking_ampa_level_slider);
            shareChannel(masking_privacy_slider, Slider.ValueProperty, mix_masking_ampa_privacy_slider);
            shareChannel(masking_ampab_level_slider, Slider.ValueProperty, mix_masking_ampb_level_slider);
            shareChannel(masking_ampab_Privacy_slider, Slider.ValueProperty, mix_masking_ampb_privacy_slider);
            shareChannel(mute11, CheckBox.IsCheckedProperty, mute0);
            shareChannel(mute12, CheckBox.IsCheckedProperty, mute1);
            shareChannel(mute13, CheckBox.IsCheckedProperty, mute2);
            shareChannel(mute14, CheckBox.IsCheckedProperty, mute3);
            shareChannel(mute15, CheckBox.IsCheckedProperty, mute4);
            shareChannel(mute16, CheckBox.IsCheckedProperty, mute6);

            // settings popup
            settingPopup = new Popup { Name = "settingPopup" };
            settingPopup.Closed += settingPopup_Closed;
            StackPanel settingPanel = new StackPanel();
            settingPopup.Child = settingPanel;
            addButton(settingPanel, null, setting_menu, "User name", "2");
            addButton(settingPanel, null, setting_menu, "Export", "3");
            addButton(settingPanel, null, setting_menu, "Import", "4");
            addButton(settingPanel, null, setting_menu, "Reset default", "5");
            addButton(settingPanel, null, setting_menu, "Password", "6");
            addButton(settingPanel, null, setting_menu, "Switch user", "7");
            addButton(settingPanel, null, OnAbout, "About");
            root.Children.Add(settingPopup);

            // save to device popup
            save_Device = new Popup { Name = "save_Device", StaysOpen = false };
            StackPanel savePanel = new StackPanel();
            save_Device.Child = savePanel;
            addButton(savePanel, null, setting_menu, "Open file", "0");
            addButton(savePanel, null, setting_menu, "Save to file", "1");
            addButton(savePanel, null, project_file_name, "Quick save", "3");
            addButton(savePanel, null, SaveToDevice_Click, "Save to device");
            root.Children.Add(save_Device);

            tabSteps.SelectionChanged += tabSteps_SelectionChanged;
            Content = root;
        }

        /// <summary>
        /// Appends the tab to tabSteps, so tabs appear in the order of the calls, and returns the
        /// panel that the following controls go into.
        /// </summary>
        private StackPanel addTab(TabItem tab)
        {
            StackPanel panel = new StackPanel();
            tab.Content = panel;
            tabSteps.Items.Add(tab);
            return panel;
        }

        /// <summary>
        /// With a null click the box has no Click handler and serves as an indicator. The Tag, when
        /// given, is the index that Mute_Click receives.
        /// </summary>
        private CheckBox addCheckBox(StackPanel panel, string name, RoutedEventHandler click, string content, object tag = null)
        {
            CheckBox checkBox = new CheckBox { Name = name, Content = content, Tag = tag };
            if (click != null)
                checkBox.Click += click;
            panel.Children.Add(checkBox);
            return checkBox;
        }

        /// <summary>
        /// The name is optional because several buttons are never kept in a field. The Tag string
        /// is what project_file_name and setting_menu switch on.
        /// </summary>
        private Button addButton(StackPanel panel, string name, RoutedEventHandler click, string content, object tag = null)
        {
            Button button = new Button { Content = content, Tag = tag };
            if (name != null)
                button.Name = name;
            if (click != null)
                button.Click += click;
            panel.Children.Add(button);
            return button;
        }

        /// <summary>
        /// A level label shows its slider's value through the converter.
        /// </summary>
        private Label addLabel(StackPanel panel, string name, Slider source = null, IValueConverter converter = null)
        {
            // With a source, Content follows the slider's Value through the converter, such as
            // DbConverter for levels or EQConverter for bands. Without a source the label starts
            // empty.
            Label label = new Label { Name = name };
            if (source != null)
                label.SetBinding(ContentProperty, new Binding("Value") { Source = source, Converter = converter });
            panel.Children.Add(label);
            return label;
        }

        private RadioButton addRadioButton(StackPanel panel, string name, string content)
        {
            RadioButton radioButton = new RadioButton { Name = name, Content = content };
            panel.Children.Add(radioButton);
            return radioButton;
        }

        private TextBox addFcTextBox(StackPanel panel, string name, bool hiLowPass)
        {
            TextBox textBox = new TextBox { Name = name };
            // Filter frequency boxes (true) and EQ band frequency boxes (false) get different
            // KeyDown and LostFocus handlers. Each box gets exactly one pair.
            if (hiLowPass)
            {
                textBox.KeyDown += Fc_KeyDown;
                textBox.LostFocus += HiLowPassLostFocus;
            }
            else
            {
                textBox.KeyDown += Fc_slider_KeyDown;
                textBox.LostFocus += Fc_slider_LostFocus;
            }
            panel.Children.Add(textBox);
            return textBox;
        }

        /// <summary>
        /// Every slider reports value changes. keyDown adds keyboard stepping, and redLine draws
        /// the red line once the slider has loaded. The Tag picks the command in OnSliderChanged,
        /// and the range is the one its encoder takes, in whole steps.
        /// </summary>
        private Slider addSlider(StackPanel panel, string name, bool keyDown, bool redLine, int tag, double minimum, double maximum)
        {
            // Snapping with the default tick frequency of 1 keeps Value on whole numbers, so the
            // int casts in OnSliderChanged lose nothing. The range is set before ValueChanged is
            // attached, so any coercion during construction never reaches OnSliderChanged.
            Slider slider = new Slider { Name = name, Tag = tag, Minimum = minimum, Maximum = maximum, IsSnapToTickEnabled = true };
            slider.ValueChanged += OnSliderChanged;
            if (keyDown)
                slider.PreviewKeyDown += SliderKeyDown;
            // PreviewKeyUp is always attached, while PreviewKeyDown is attached only when keyDown
            // is true.
            slider.PreviewKeyUp += SliderKeyUp;
            if (redLine)
                slider.Loaded += loadRedLine;
            panel.Children.Add(slider);
            return slider;
        }

        private void shareChannel(FrameworkElement target, DependencyProperty property, FrameworkElement source)
        {
            // A two-way binding to the property of the same name on source. The target takes the
            // source's current value, and a change on either side updates the other. For sliders,
            // both then raise ValueChanged, and their paired tags build the same command.
            target.SetBinding(property, new Binding(property.Name) { Source = source, Mode = BindingMode.TwoWay });
        }

        #endregion
    }
}
