using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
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
    public partial class MainWindow : Window, DraletroLogin
    {
        #region slider change action
        /// <summary>
        /// Handles every slider, with the slider's Tag choosing the command. Commands go to the
        /// port only while slidderDown is set, so value changes made by code move the sliders
        /// without sending anything. Each case sets Str to the command (null means send nothing)
        /// and updates the matching SyncData entry, so the stored copy of the state matches what
        /// the unit was told.
        /// </summary>
        private void OnSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            string Str = null;
            // The Line inside the slider template marks the zero position and is shown only when
            // the slider sits exactly at 0.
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

            // Index order follows the channel order used below: volumes 0–4, privacy 0, volume 5,
            // privacy 1, volumes 6–8.
            CheckBox[] checkBox = {mute0, mute1, mute2, mute3, mute4, mute5, mute6, 
                                      mute7, mute8, mute9, mute10};

            if (slidderDown == true)
            {
                switch (Convert.ToInt32(((Slider)sender).Tag))//固定Vol 传值
                {
                    // Two Tags share each channel, so either of the paired sliders writes the same
                    // command and the same SyncData slot.
                    case 1:
                    case 20:
                        // Volume byte: (40 + value) shifted left by one, and at the bottom
                        // position (-40) 0x80 is added as the mute flag and the mute box is
                        // ticked. Example: -10 gives 30 << 1 = 60 (0x3C), and -40 gives 0 | 0x80 =
                        // 0x80. The shifted part must stay below 0x80 so it does not reach the
                        // mute bit, which holds while the value is at most +23.
                        if ((int)((Slider)sender).Value == -40)
                        {
                            Str = getValueData("991000", (40 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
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

                        // Privacy levels use an offset of 12 instead of 40, and -12 counts as
                        // muted. Example: -12 gives 0x80, and 0 gives 12 << 1 = 24 (0x18).
                        if ((int)((Slider)sender).Value == -12)
                        {
                            Str = getValueData("991100", (12 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Prvacy[0] = (byte)((12 + (int)((Slider)sender).Value) << 1 | 0x80); 
                            checkBox[5].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991100", (12 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Prvacy[0] = (byte)((12 + (int)((Slider)sender).Value) << 1);
                            checkBox[5].IsChecked = false;
                        }
                        break;
                    case 7:
                    case 73:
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
                        if ((int)((Slider)sender).Value == -12)
                        {
                            Str = getValueData("991101", (12 + (int)((Slider)sender).Value) << 1 | 0x80, 0);
                            SyncData.Prvacy[1] = (byte)((12 + (int)((Slider)sender).Value) << 1 | 0x80);
                            checkBox[7].IsChecked = true;
                        }
                        else
                        {
                            Str = getValueData("991101", (12 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                            SyncData.Prvacy[1] = (byte)((12 + (int)((Slider)sender).Value) << 1);
                            checkBox[7].IsChecked = false;
                        }
                        break;
                    case 9:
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
                        // ticked. Both write Volume[8]. When neither is ticked, Str stays null and
                        // nothing is sent.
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
                                SyncData.Volume[8] = (byte)((40 + (int)((Slider)sender).Value) << 1 | 0X80);
                                checkBox[10].IsChecked = true;
                            }
                            else
                            {
                                Str = getValueData("991009", (40 + (int)((Slider)sender).Value) << 1 | 0x00, 0);
                                SyncData.Volume[8] = (byte)((40 + (int)((Slider)sender).Value) << 1);
                                checkBox[10].IsChecked = false;
                            }
                        }
                        break;
                    case 12:
                        // Mic and aux EQ gain is offset by 24, so -24 is stored as 0. The band's
                        // frequency text from the matching box is sent with the gain.
                        Str = getEQData("991200", 24 + (int)((Slider)sender).Value, fq0.Text.ToString());
                        SyncData.MicAuxEqDb [0] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 13:
                        Str = getEQData("991201", 24 + (int)((Slider)sender).Value, fq1.Text.ToString());
                        SyncData.MicAuxEqDb[1] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 14:
                        Str = getEQData("991202", 24 + (int)((Slider)sender).Value, fq2.Text.ToString());
                        SyncData.MicAuxEqDb[2] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 15:
                        Str = getEQData("991203", 24 + (int)((Slider)sender).Value, fq3.Text.ToString());
                        SyncData.MicAuxEqDb[3] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 16:
                        Str = getEQData("991204", 24 + (int)((Slider)sender).Value, fq4.Text.ToString());
                        SyncData.MicAuxEqDb[4] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 17:
                        int value = (int)((Slider)sender).Value;
                        Console.WriteLine("================" + value);
                        // Maps the slider to the notch value in two straight pieces. Below 145 the
                        // value is scaled by 85/145 and moved up by 36, so 0 gives 36 and 144
                        // gives 12240 / 145 = 84, plus 36 = 120. From 145 up, 24 is taken off, so
                        // 145 gives 121 and the two pieces meet.
                        if (value < 145)
                            value = value * 85 / 145 + 36;
                        else
                            value = value - 24;

                        // The notch command is sent only when the feedback filter box is ticked,
                        // but Notch[0] is stored in either case, so turning the filter on later
                        // can use the stored value.
                        if (feed_filter.IsChecked.Value)
                        {
                            // The value is written as four hex digits. Example: 120 becomes
                            // "0078", giving "99180000780155".
                            Str = "991800" + string.Format("{0:X04}", value) + "0155";
                        }
                        else
                        {
                            Str = null;
                        }
                        SyncData.Notch[0] = (UInt16)value;
                        break;
                    case 18:
                        // Limiter byte: (30 + value) shifted left by one, with no mute flag.
                        // Example: -10 gives 20 << 1 = 40 (0x28).
                        Str = getValueData("991600", (30 + (int)((Slider)sender).Value) << 1, 0);
                        SyncData.SensLimiter[0] = (byte)((30 + (int)((Slider)sender).Value) << 1);
                        break;
                    case 19:
                        Str = getValueData("991601", (30 + (int)((Slider)sender).Value) << 1, 0);
                        SyncData.SensLimiter[1] = (byte)((30 + (int)((Slider)sender).Value) << 1);
                        break;

                    case 22:
                        Str = getEQData("991205", 24 + (int)((Slider)sender).Value, fq5.Text.ToString());
                        SyncData.MicAuxEqDb[5] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 23:
                        Str = getEQData("991206", 24 + (int)((Slider)sender).Value, fq6.Text.ToString());
                        SyncData.MicAuxEqDb[6] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 24:
                        Str = getEQData("991207", 24 + (int)((Slider)sender).Value, fq7.Text.ToString());
                        SyncData.MicAuxEqDb[7] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 25:
                        Str = getEQData("991208", 24 + (int)((Slider)sender).Value, fq8.Text.ToString());
                        SyncData.MicAuxEqDb[8] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 26:
                        Str = getEQData("991209", 24 + (int)((Slider)sender).Value, fq9.Text.ToString());
                        SyncData.MicAuxEqDb[9] = (byte)(24 + (int)((Slider)sender).Value);
                        break;
                    case 27:
                        Str = getValueData("991603", (30 + (int)((Slider)sender).Value) << 1, 0);
                        SyncData.SensLimiter[3] = (byte)((30 + (int)((Slider)sender).Value) << 1);
                        break;
                    case 28:
                        Str = getValueData("991602", (30 + (int)((Slider)sender).Value) << 1, 0);
                        SyncData.SensLimiter[2] = (byte)((30 + (int)((Slider)sender).Value) << 1);
                        break;

                        #region masking output msk A
                    case 31:
                        // Masking EQ gain is offset by 30, so -30 is stored as 0. Each band's
                        // frequency is fixed here and does not come from a text box.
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
                    case 0:
                        break;
                }
                if (Str != null && comPortName != null)
                {
                    // lastStr is kept so that releasing the mouse can send the final value again.
                    lastStr = Str;
                    comPortName.sendData(Str, true);
                    Console.WriteLine("sd====================" + Str);

                }

                // Moving any EQ band clears that section's bypass, in the UI and in Control[].
                // Tags 12–16 are mic, 22–26 aux, 31–50 masking A and 53–72 masking B. Other Tags
                // leave the bypass settings alone.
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
        /// Setting this flag turns on sending in OnSliderChanged for the drag that follows.
        /// </summary>
        private void sliderMouseEventDown(object sender, MouseButtonEventArgs e)
        {
            slidderDown = true;
        }
        /// <summary>
        /// Clearing the flag first stops further sends. The last command is then sent once more, so
        /// the unit ends on the value where the slider stopped.
        /// </summary>
        private void sliderMouseEventUp(object sender, MouseButtonEventArgs e)
        {
            slidderDown = false;
            if (lastStr != null && comPortName != null)
            {
                comPortName.sendData(lastStr, true);       //多次发必须判断

            }
        }
        #endregion

        /// <summary>
        /// Button Tag 2 recalls a project file, 3 saves the current settings to a file, and 4
        /// uploads a file to the unit.
        /// </summary>
        private void progject_file_name(object sender, RoutedEventArgs e)
        {
            string args = ((Button)sender).Tag.ToString();
            switch (args)
            {
                case "2":
                    if (comPortName != null)
                    {
                        // This command is sent before the recall dialog opens. The fixed
                        // three-second wait gives the unit time before the dialog starts.
                        comPortName.sendData("9700050055", true);
                    }

                    WaitingBox.Show(new Action(() =>
                    {
                        Thread.Sleep(3 * 1000);
                    }), "There is a kind of happiness,called waiting...");
                    // setActiveText is passed in so that the dialog can name the active project
                    // when a file is picked.
                    RecallFile.Show(new RecallFile.FileTitle(setActiveText), ref mfileData);
                    break;
                case "3":
                    string openPath = null;
                    // While the label still shows its placeholder text, the file gets a name built
                    // from the current time. Otherwise the shown project name is used as the file
                    // name under the files folder.
                    if (active_mix.Content.Equals("Active Project File Name"))
                    {
                        openPath = Environment.CurrentDirectory + "\\files\\" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".ASPMG";
                    }
                    else
                    {
                        openPath = Environment.CurrentDirectory + "\\files\\" + active_mix.Content;
                    }

                    if (openPath != null)
                    {
                        saveSetToIniFile(openPath);
                    }




                    settingPopup.IsOpen = false;
                    break;
                case "4":
                    // The same command as in recall is sent before the upload dialog opens.
                    if (comPortName != null) { comPortName.sendData("9700050055", true); }
                    WindowDialog.Show(new WindowDialog.SaveFile(mSaveFileToDeviceStore.SaveToDevice), ref comPortName, ref mfileData);
                    break;
            }
        }


        /// <summary>
        /// Shows the project name on every section label, stores it as the device file name and
        /// then sends the name and the full settings to the unit. A null name changes nothing.
        /// </summary>
        private void setActiveText(string str)
        {

            if (str != null)
            {
                // Names longer than 32 characters are cut to 29 characters plus "...", so the
                // result is exactly 32 characters. Example: a 40-character name becomes 32.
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
                // syncAll runs before the settings frame is built, so the frame carries the
                // current state.
                syncAll();
                string name = string2HexStr(str);
                // Both frames are sent only when a port exists and the settings string is not
                // empty.
                if (comPortName != null && !getSyncDataStringBuilder().ToString().Equals(""))
                {
                    // Name frame: "91", then the byte count as two hex digits (half the hex
                    // length), then the name bytes, then "55". Example: a 10-character hex name
                    // gives a count of "05".
                    comPortName.sendData("91" + string.Format("{0:X02}",  name.Length/2) + name + "55", true);
                    // Settings frame: "97", then a four-hex-digit length equal to the settings
                    // bytes plus 5, then "0A00", then the settings. Example: 200 hex characters
                    // are 100 bytes, giving a length of "0069".
                    comPortName.sendData("97" + string.Format("{0:X04}", (getSyncDataStringBuilder().ToString().Length / 2) + 5) + "0A00" + getSyncDataStringBuilder().ToString(), true);
                    
                }
            }

        }
       
    }
}
