/*
 * Handles the equalizer and filter controls of the main window: the frequency boxes fq0..fq17 and
 * their +/- buttons, the high-pass and low-pass checkboxes, the bypass and input switches and the
 * pink/white noise selector. Boxes 0..9 are EQ bands, each paired with a gain slider; even boxes
 * 10..16 are high-pass and odd boxes 11..17 are low-pass filters, in slots 0..3 for mic, aux,
 * masking A and masking B. A change is normalised in its text box and turned into a frequency
 * index or on/off value. That value is usually recorded in the shared SyncData arrays and sent as
 * a hex command string through serialComm when one exists. The +/- handlers rewrite the text first
 * and build the command from the rewritten text, so that order must be kept.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Management;
using Microsoft.Win32;
using System.Windows.Resources;
using System.Windows.Markup;
using DeviceList;
using WpfMg2240.cls;
using Microsoft.Practices.Prism.Commands;
using MisaNix;

namespace WpfMg2240
{
    public partial class MainWindow : System.Windows.Window , cls.IMasterLogin
    {
        #region - v1.0.5.9 新增 -
        #region - 文本框事件 -
        /**
         * 文本框值改变事件[2016/08/16 v1.0.5.9] 
         */

        private void InputFc(TextBox txt, Slider slider)
        {
            // Turns the text of one of the fq boxes into a device frequency index, rewrites the
            // text into its normalised form, and sends the result. EQ bands are sent with their
            // slider gain. Filters are sent only when their checkbox is checked. The name lists
            // below are joined strings used for membership tests.
            string eqBandNames = "fq0fq1fq2fq3fq4fq5fq6fq7fq8fq9";
            string highPassNames = "fq10fq12fq14fq16";
            string lowPassNames = "fq11fq13fq15fq17";
            string maskingHighPassNames = "fq14fq16";
            string maskingLowPassNames = "fq15fq17";
            string strInputVal = txt.Text;
            string strResult = "";
            float InputVal = 0;
            int Fcval = 0;
            // A trailing K or k multiplies by 1000, so "2.5K" becomes 2500 Hz. The letter must
            // follow at least one character, because IndexOf has to be above zero; text such as
            // "K5" goes to the plain parse instead.
            if (strInputVal.IndexOf("K") > 0)
            {
                // If the part before K is not a number, such as "1.2.3K", the box is reset to 50
                // for every control type and the method returns without sending.
                if (!float.TryParse(strInputVal.Substring(0, strInputVal.IndexOf("K")),out InputVal))
                {
                    txt.Text = "50";//写入默认值
                    return;
                }
                InputVal *= 1000;
            }
            else if (strInputVal.IndexOf("k") > 0)
            {
                if (!float.TryParse(strInputVal.Substring(0, strInputVal.IndexOf("k")), out InputVal))
                {
                    txt.Text = "50";//写入默认值
                    return;
                }
                InputVal *= 1000;
            }
            else if (!float.TryParse(strInputVal, out InputVal))
            {
                // Plain text that is not a number picks a fallback from the control's own name.
                // The characters after "fq" are parsed, so "fq12" gives 12. If that parse fails,
                // nothing changes.
                float digit = 0;
                if (!float.TryParse(txt.Name.Substring(2), out digit))
                {
                    return;
                }
                // Odd numbers fall back to the top of the range: 15 kHz for low-pass controls
                // (fq11 and up; "fq1" is an EQ band) and 7 kHz otherwise. Even numbers fall back
                // to the bottom: 50 Hz for high-pass controls and 100 Hz otherwise. Nothing is
                // sent on this path.
                if (digit % 2 == 1)
                {
                    if (digit > 9)
                    {
                        txt.Text = "15.00K";
                        return;
                    }
                    else
                    {
                        txt.Text = "7.00K";
                        return;
                    }
                }
                else
                {
                    if (highPassNames.Contains(txt.Name))
                    {
                        txt.Text = "50";
                        return;
                    }
                    else
                    {
                        txt.Text = "100";
                        return;
                    }                   
                }           
            }
            // Membership uses string.Contains, so a name counts if it appears anywhere in the
            // joined list. "fq1" also occurs inside "fq10" and "fq11", which is why the EQ list
            // must be tested before the filter lists.
            if (eqBandNames.Contains(txt.Name))
            {
                // EQ bands map Hz onto one index scale in three linear pieces. 100..499 Hz uses 5
                // Hz steps (100 → 16, 495 → 95). 500..2499 Hz uses 20 Hz steps from 96 (1500 →
                // 146). 2500..7000 Hz uses 50 Hz steps from 196 (7000 → 286). Convert.ToInt32
                // rounds, so 102 Hz gives 16.4 → 16.
                if (InputVal >= 100 && InputVal < 500)
                {
                    Fcval = Convert.ToInt32((InputVal - 20) / 5);
                }
                else if (InputVal > 499 && InputVal < 2500)
                {
                    Fcval = Convert.ToInt32((InputVal - 500) / 20+96);
                    // Values of 1000 Hz and above are rewritten in kHz with two decimals, so 1500
                    // shows as "1.50K". Below 1000 the typed text is left as it is.
                    if (InputVal >= 1000)
                    {
                        txt.Text = string.Format("{0:N02}", InputVal / 1000) + "K";
                    }
                }
                else if (InputVal > 2499 && InputVal <= 7000)
                {
                    Fcval = Convert.ToInt32((InputVal - 2500) / 50+196);
                    txt.Text = string.Format("{0:N02}", InputVal / 1000) + "K";
                }
                else if (InputVal > 7000)
                {
                    // Anything above 7 kHz is clamped to the top EQ index 286, and the text to
                    // 7.00K.
                    Fcval = 286;
                    txt.Text = "7.00K";

                }
                else
                {
                    // Below 100 Hz, including zero and negative input, the band clamps to 100 Hz,
                    // which is index 16.
                    Fcval = 16;
                    txt.Text = "100";

                }
            }
            else if (highPassNames.Contains(txt.Name))
            {
                // High-pass uses the same scale but starts at 50 Hz, which is index 6 ((50 − 20) /
                // 5). Anything lower clamps to 50 Hz / 6, and the top stays at 7 kHz / 286.
                if (InputVal >= 50 && InputVal < 500)
                {
                    Fcval = Convert.ToInt32((InputVal - 20) / 5);
                }
                else if (InputVal > 499 && InputVal < 2500)
                {
                    Fcval = Convert.ToInt32((InputVal - 500) / 20 + 96);
                    if (InputVal >= 1000)
                    {
                        txt.Text = string.Format("{0:N02}", InputVal / 1000) + "K";
                    }
                }
                else if (InputVal > 2499 && InputVal <= 7000)
                {
                    Fcval = Convert.ToInt32((InputVal - 2500) / 50 + 196);
                    txt.Text = string.Format("{0:N02}", InputVal / 1000) + "K";
                }
                else if (InputVal > 7000)
                {
                    Fcval = 286;
                    txt.Text = "7.00K";

                }
                else
                {
                    Fcval = 6;
                    txt.Text = "50";
                }
                // The masking high-pass boxes fq14 and fq16 override the result above with a 100
                // Hz floor (index 16). For example, 70 Hz there becomes 100.
                if (maskingHighPassNames.Contains(txt.Name) && InputVal<100)
                {
                    Fcval = 16;
                    txt.Text = "100";
                }
            }
            else if (lowPassNames.Contains(txt.Name))
            {
                // Low-pass shares the lower three pieces of the scale. Below 100 Hz it clamps to
                // 100 Hz / 16, as EQ bands do.
                if (InputVal >= 100 && InputVal < 500)
                {
                    Fcval = Convert.ToInt32((InputVal - 20) / 5);
                }
                else if (InputVal > 499 && InputVal < 2500)
                {
                    Fcval = Convert.ToInt32((InputVal - 500) / 20 + 96);
                    if (InputVal >= 1000)
                    {
                        txt.Text = string.Format("{0:N02}", InputVal / 1000) + "K";
                    }
                }
                else if (InputVal > 2499 && InputVal <= 7000)
                {
                    Fcval = Convert.ToInt32((InputVal - 2500) / 50 + 196);
                    txt.Text = string.Format("{0:N02}", InputVal / 1000) + "K";
                }
                else if (InputVal > 6999 && InputVal <= 15000)
                {
                    // A fourth piece covers 7000..15000 Hz in 100 Hz steps from 286: 7100 → 287
                    // and 15000 → 366. 7000 itself is caught by the preceding branch and also
                    // gives 286.
                    Fcval = Convert.ToInt32((InputVal - 7000) / 100 + 286);
                    txt.Text = string.Format("{0:N02}", InputVal / 1000) + "K";
                }
                else if (InputVal > 15000)
                {
                    // Above 15 kHz the value clamps to index 366 and the text to 15.00K.
                    Fcval = 366;
                    txt.Text = "15.00K";
                }
                else
                {
                    Fcval = 16;
                    txt.Text = "100";
                }
                if (maskingLowPassNames.Contains(txt.Name) && InputVal > 15000)
                {
                    Fcval = 366;
                    txt.Text = "15.00K";
                }
            }
            // Only EQ bands are given a slider; filter boxes pass null and take the branch further
            // down. A name that matched none of the lists reaches here with Fcval still 0.
            if (slider != null)
            {
                int _index = 0;
                // The slider's Tag picks the band: 12..16 map to 0..4 and 22..26 map to 5..9. Any
                // other Tag falls back to band 0. For example, Tag 24 gives band 7.
                if (Convert.ToInt32(slider.Tag) > 11 && Convert.ToInt32(slider.Tag) < 17)
                {
                    _index = Convert.ToInt32(slider.Tag) - 12;
                }
                else if (Convert.ToInt32(slider.Tag) > 21 && Convert.ToInt32(slider.Tag) < 27)
                {
                    _index = Convert.ToInt32(slider.Tag) - 17;
                }
                // The index is recorded in SyncData before the send, whether or not serialComm
                // exists.
                SyncData.MicAuxEqFq[_index] = (ushort)Fcval;
                // EQ command layout is "9912", then the band byte, then the gain byte (24 +
                // slider), then the 4-digit hex index, then "55". Example: band 2 with the
                // slider at 0 and an index of 96 gives "9912021800" + "6055", because 24 + 0 = 24
                // = 0x18 and 96 = 0x60.
                strResult = "9912" + string.Format("{0:X02}", _index) + string.Format("{0:X02}", 24 + (int)slider.Value) + string.Format("{0:X04}", Fcval) + "55";
                if (serialComm != null)
                {
                    serialComm.sendData(strResult, true);
                }
            }
            
            else if (slider == null)
            {
                // head becomes the fixed start of the filter frame: 9913 for high-pass or 9914 for
                // low-pass, followed by the two-digit filter slot 00..03.
                string head = "";
                bool isSend = false;
                // Each filter box maps to its SyncData slot and to the checkbox that switches it.
                // The slot is updated even when that checkbox is unchecked. IsChecked.Value
                // expects the checkbox to hold true or false.
                switch (txt.Name)
                {
                    case "fq10":
                        head = "991300";
                        SyncData.Hipass[0] = (ushort)Fcval;
                        isSend = mic_HPF.IsChecked.Value;
                        break;
                    case "fq12":
                        head = "991301";
                        SyncData.Hipass[1] = (ushort)Fcval;
                        isSend = aux_HPF.IsChecked.Value;
                        break;
                    case "fq14":
                        head = "991302";
                        SyncData.Hipass[2] = (ushort)Fcval;
                        isSend = mskA_HPF.IsChecked.Value;
                        break;
                    case "fq16":
                        head = "991303";
                        SyncData.Hipass[3] = (ushort)Fcval;
                        isSend = mskB_HPF.IsChecked.Value;
                        break;
                    case "fq11":
                        head = "991400";
                        SyncData.Lowpass[0] = (ushort)Fcval;
                        isSend = mic_LPF.IsChecked.Value;
                        break;
                    case "fq13":
                        head = "991401";
                        SyncData.Lowpass[1] = (ushort)Fcval;
                        isSend = aux_LPF.IsChecked.Value;
                        break;
                    case "fq15":
                        head = "991402";
                        SyncData.Lowpass[2] = (ushort)Fcval;
                        isSend = mskA_LPF.IsChecked.Value;
                        break;
                    case "fq17":
                        head = "991403";
                        SyncData.Lowpass[3] = (ushort)Fcval;
                        isSend = mskB_LPF.IsChecked.Value;
                        break;

                }
                // Frame example: fq12 at 1 kHz gives index (1000 − 500) / 20 + 96 = 121 = 0x79, so
                // the frame is "991301" + "0079" + "0055". An unmatched name leaves head empty and
                // isSend false.
                strResult = head + string.Format("{0:X04}", Fcval) + "0055";
                // Only a checked filter is sent. An unchecked one keeps the new value in the text
                // box and in SyncData.
                if (serialComm != null && isSend)
                {
                    serialComm.sendData(strResult, true);
                    isSend = true;
                }
            }
        }
        #endregion
        #region - EQ按钮 -
        /**
         * EQ 增加按钮从 v1.0.5.9 新增 
         */
        private void addBt(int index, Slider slider)
        {
            // Steps box index one notch up and clamps it to the control's ceiling. old ends as the
            // new frequency in whole Hz and is written back as text. When a slider is given, the
            // new value is also recorded and sent.
            int old = -1;
            // Array position equals the number in the box name: 0..9 are EQ bands, even 10..16 are
            // high-pass filters and odd 11..17 are low-pass filters.
            TextBox[] fqs = new TextBox[] { fq0, fq1, fq2, fq3, fq4, fq5, fq6, fq7, fq8, fq9, fq10, fq11, fq12, fq13, fq14, fq15, fq16, fq17 };
            // InputFc also accepts a lower-case "k", so both forms take the kHz path.
            string Txt = fqs[index].Text.ToUpper();
            if (Txt.IndexOf("K") > 0)
            {
                // The cast truncates, so "1.2345K" becomes 1234 Hz.
                old = (int)(Convert.ToDouble(Txt.Substring(0, Txt.IndexOf("K"))) * 1000);
                // Step size depends on the current value: 100 Hz from 7 kHz up to below 15 kHz, 20
                // Hz below 2.5 kHz, and 50 Hz otherwise. For example, "2.48K" → 2480 + 20 = 2500 →
                // "2.50K", and "6.95K" → 6950 + 50 = 7000.
                if (old < 15000 && old >= 7000)
                {
                    old += 100;
                }
                else if (old < 2500)
                {
                    old += 20;
                }
                else
                {
                    old += 50;
                }
                // Ceilings are 7 kHz for mic and aux high-pass (10, 12) and for EQ bands, and 15
                // kHz for mic and aux low-pass (11, 13) and for all masking filters (14..17). For
                // example, an EQ band at "7.00K" steps to 7100 and is pulled back to 7000.
                if (index > 9 && index < 14)
                {
                    if (index % 2 == 0 && old > 7000)
                    {
                        old = 7000;
                    }
                    else if (index % 2 == 1 && old > 15000)
                    {
                        old = 15000;
                    }
                }
                else if (index > 13)
                {
                    if (old > 15000)
                    {
                        old = 15000;
                    }
                }
                else if (old > 7000)
                {
                    old = 7000;
                }
                // Text on this path is always written in kHz with two decimals.
                fqs[index].Text = string.Format("{0:N2}", (double)old / 1000) + "K";
            }
            else
            {
                // Text without "K" is whole or fractional Hz, cut to whole Hz. Steps are 5 Hz up to
                // 500 Hz and 20 Hz above that.
                old = (int)Convert.ToDouble(Txt);
                if (old < 500)
                {
                    old += 5;
                }
                else
                {
                    old += 20;
                }
                // Passing 999 Hz switches the text to kHz form: 990 → 1010 → "1.01K".
                if (old > 999)
                {
                    fqs[index].Text = string.Format("{0:N2}", (double)old / 1000) + "K";
                }
                else
                {
                    fqs[index].Text = Convert.ToString(old);
                }
            }
            // With a null slider only the text changes; the add handler then builds any filter
            // frame itself.
            if (slider != null)
            {
                int _index = 0;
                // For filters, _index is 0, 2, 4 or 6, and _index / 2 is the filter slot 0..3. For
                // EQ bands, _index is the band itself. For example, index 15 → 4 → slot 2 → head
                // "991402".
                switch (index)
                {
                    case 10://mic HPF/LPF
                    case 12:
                    case 14:
                    case 16:
                        _index = index - 10;
                        break;
                    case 11:
                    case 13:
                    case 15:
                    case 17:
                        _index = index - 11;
                        break;
                    default:
                        _index = index;
                        break;
                }
                string result = "";
                // Even indexes above 9 are high-pass (head 9913) and odd ones low-pass (9914). The
                // "00" flag is the same one hiLowPass sends when the filter checkbox is checked.
                if (index > 9 && index % 2 == 0)
                {
                    result = getHLpass("9913" + string.Format("{0:X02}", (_index / 2)), FqConvert(fqs[index].Text), "00");
                    // SyncData keeps the FqConvert result of the same text as a ushort, next to
                    // the frame that was sent.
                    SyncData.Hipass[_index / 2] = (ushort)FqConvert(fqs[index].Text);
                }
                else if (index > 9 && index % 2 == 1)
                {
                    result = getHLpass("9914" + string.Format("{0:X02}", (_index / 2)), FqConvert(fqs[index].Text), "00");
                    SyncData.Lowpass[_index / 2] = (ushort)FqConvert(fqs[index].Text);
                }
                else
                {
                    // The EQ frame carries the band, the gain as 24 plus the slider value, and the
                    // new text. SyncData keeps the converted index for the band.
                    result = getEQData("9912" + string.Format("{0:X02}", _index), 24 + (int)slider.Value, fqs[index].Text);
                    SyncData.MicAuxEqFq[_index] = (ushort)FqConvert(fqs[index].Text);
                }
                if (serialComm != null)
                {
                    serialComm.sendData(result, true);
                }
            }
        }
        private void subBt(int index, Slider slider)
        {
            // Mirror of addBt that steps one notch down, with floors instead of ceilings. The slot
            // mapping and frames at the end are the same.
            TextBox[] fqs = new TextBox[] { fq0, fq1, fq2, fq3, fq4, fq5, fq6, fq7, fq8, fq9, fq10, fq11, fq12, fq13, fq14, fq15, fq16, fq17 };
            string Txt = fqs[index].Text.ToUpper();
            if (Txt.IndexOf("K") > 0)
            {
                int old = (int)(Convert.ToDouble(Txt.Substring(0, Txt.IndexOf("K"))) * 1000);
                // In kHz text the step is 100 Hz above 7 kHz up to 15 kHz, 20 Hz at or below 2.5
                // kHz, and 50 Hz otherwise. For example, "7.10K" → 7000 → "7.00K" and "2.50K" →
                // 2480 → "2.48K".
                if (old <= 15000 && old > 7000)
                {
                    old -= 100;
                    fqs[index].Text = string.Format("{0:N2}", (double)old / 1000) + "K";
                }
                else if (old <= 2500)
                {
                    old -= 20;
                    // Dropping below 1 kHz switches the text back to plain Hz: "1.00K" → 980 →
                    // "980". No floor is applied in this kHz branch.
                    if (old < 1000)
                    {
                        fqs[index].Text = Convert.ToString(old);//写入处理
                    }
                    else
                    {
                        fqs[index].Text = string.Format("{0:N2}", (double)old / 1000) + "K";
                    }
                }
                else
                {
                    old -= 50;
                    fqs[index].Text = string.Format("{0:N2}", (double)old / 1000) + "K";
                }
            }
            else
            {
                // In plain Hz the step is 5 Hz below 500, 20 Hz from 500 to below 7000, and 100 Hz
                // from 7000 to below 15000. A value of 15000 or more is left unchanged.
                int old = (int)Convert.ToDouble(Txt);
                if (old < 500)
                {
                    old -= 5;
                }
                else if (old >= 500 && old < 7000)
                {
                    old -= 20;
                }
                else if (old >= 7000 && old < 15000)
                {
                    old -= 100;
                }
                // Floors are 50 Hz for mic and aux high-pass (10, 12), and 100 Hz for mic and aux
                // low-pass (11, 13), for all masking filters (14..17) and for EQ bands. For
                // example, a high-pass at "50" steps to 45 and is put back to 50.
                if (index > 9 && index < 14)
                {
                    if (index % 2 == 0 && old < 50)
                    {
                        old = 50;
                    }
                    else if (index % 2 == 1 && old < 100)
                    {
                        old = 100;
                    }
                }
                else if (index > 13)//highbass | lowbass
                {
                    if (old < 100)
                    {
                        old = 100;
                    }
                }
                else if (old < 100)
                {
                    old = 100;
                }
                // Text on this path is always written as plain Hz.
                fqs[index].Text = Convert.ToString(old);
            }
            if (slider != null)
            {
                int _index = 0;
                switch (index)
                {
                    case 10:
                    case 12:
                    case 14:
                    case 16:
                        _index = index - 10;
                        break;
                    case 11:
                    case 13:
                    case 15:
                    case 17:
                        _index = index - 11;
                        break;
                    default:
                        _index = index;
                        break;
                }
                string result = "";
                if (index > 9 && index % 2 == 0)//Hipass
                {
                    result = getHLpass("9913" + string.Format("{0:X02}", (_index / 2)), FqConvert(fqs[index].Text), "00");
                    SyncData.Hipass[_index / 2] = (ushort)FqConvert(fqs[index].Text);
                }
                else if (index > 9 && index % 2 == 1)//Lowpass
                {
                    result = getHLpass("9914" + string.Format("{0:X02}", (_index / 2)), FqConvert(fqs[index].Text), "00");
                    SyncData.Lowpass[_index / 2] = (ushort)FqConvert(fqs[index].Text);
                }
                else
                {
                    result = getEQData("9912" + string.Format("{0:X02}", _index), 24 + (int)slider.Value, fqs[index].Text);
                    SyncData.MicAuxEqFq[_index] = (ushort)FqConvert(fqs[index].Text);
                }
                if (serialComm != null)
                {
                    serialComm.sendData(result, true);
                }
            }
        }
        #endregion
        #region - LED初始化  -
        /**
         * LED初始化
         */
        private void dataLedsOn()
        {
            // Turns on the five data indicators, one each for mix, mic, aux and the two masking
            // channels. dataLedsOff turns the same five off.
            this.mix_data_led.IsChecked = true;
            this.mic_data_led.IsChecked = true;
            this.Aux_data_led.IsChecked = true;
            this.maskingA_data_led.IsChecked = true;
            this.maskingB_data_led.IsChecked = true;
        }
        private void dataLedsOff()
        {
            this.mix_data_led.IsChecked = false;
            this.mic_data_led.IsChecked = false;
            this.Aux_data_led.IsChecked = false;
            this.maskingA_data_led.IsChecked = false;
            this.maskingB_data_led.IsChecked = false;
        }
        private void micLedsOn()
        {
            this.mix_mic_line_led.IsChecked = true;
        }
        private void auxLedsOn()
        {
            this.mix_aux_led.IsChecked = true;
        }
        private void maskingAGreenLedsOn()
        {
            this.mix_maskingA_green_led.IsChecked = true;
        }
        private void maskingBGreenLedsOn()
        {
            this.mix_maskingB_green_led.IsChecked = true;
        }
        private void closeLeds()
        {
            // Turns off the data LEDs, the mix input, masking, master and output indicators, the
            // limiter and input-signal lamps, the masking action and orange lamps, and the
            // scheduler toggles.
            this.mix_data_led.IsChecked = false;
            this.mix_data_led.IsChecked = false;
            this.mic_data_led.IsChecked = false;
            this.Aux_data_led.IsChecked = false;
            this.maskingA_data_led.IsChecked = false;
            this.maskingB_data_led.IsChecked = false;
            this.mix_mic_line_led.IsChecked = false;
            this.mix_aux_led.IsChecked = false;
            this.mix_maskingA_green_led.IsChecked = false;
            this.mix_maskingA_Orange_led.IsChecked = false;
            this.mix_maskingB_green_led.IsChecked = false;
            this.mix_maskingB_Orange_led.IsChecked = false;
            this.mix_masterA_led.IsChecked = false;
            this.mix_masterB_led.IsChecked = false;
            this.mix_output_green_led.IsChecked = false;
            this.mic_limiter_led.IsChecked = false;
            this.mic_input_signal_led.IsChecked = false;
            this.aux_limiter_led.IsChecked = false;
            this.aux_input_signal_led.IsChecked = false;
            this.maskingA_masking_action_led.IsChecked = false;
            this.maskingA_maskingA_Orange_led.IsChecked = false;
            this.maskingB_masking_action_led.IsChecked = false;
            this.maskingB_maskingB_Orange_led.IsChecked = false;
            this.schedulerA.IsChecked = false;
            this.schedulerB.IsChecked = false;
            this.maskingA_scheduler_led.IsChecked = false;
            this.maskingB_scheduler_led.IsChecked = false;
        }
        #endregion
        #region - ADD/SUB事件 -
        /**
         * EQ文本增加事件 
         */
        private void add(object sender, RoutedEventArgs e)
        {
            // The button's Tag is the fq box number 0..17. Tags 0..4 pair with the mic gain
            // sliders and 5..9 with the aux ones, so those steps are sent by addBt itself.
            int tag = Convert.ToInt32(((Button)sender).Tag);
            string filterData = null;
            switch (tag)
            {
                case 0:
                    addBt(0, mic_db_slider1);
                    break;
                case 1:
                    addBt(1, mic_db_slider2);
                    break;
                case 2:
                    addBt(2, mic_db_slider3);
                    break;
                case 3:
                    addBt(3, mic_db_slider4);
                    break;
                case 4:
                    addBt(4, mic_db_slider5);
                    break;
                case 5:
                    addBt(5, aux_db_slider1);
                    break;
                case 6:
                    addBt(6, aux_db_slider2);
                    break;
                case 7:
                    addBt(7, aux_db_slider3);
                    break;
                case 8:
                    addBt(8, aux_db_slider4);
                    break;
                case 9:
                    addBt(9, aux_db_slider5);
                    break;
                //以下为MIC输入Hipass/Lowpass增减按钮事件 v1.0.5.9新增 
                case 10:
                    // Filter steps pass no slider, so addBt only changes the text. The frame is
                    // built here from the new text, and only when the filter's checkbox is
                    // checked. SyncData.Hipass and Lowpass are not updated on this path.
                    addBt(10, null);
                    if (mic_HPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991300", FqConvert(fq10.Text), "00");
                    }
                    break;
                case 11:
                    addBt(11, null);
                    if (mic_LPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991400", FqConvert(fq11.Text), "00");
                    }
                    break;
                //以下为Aux输入Hipass/Lowpass增减按钮事件 v1.0.5.9新增 
                case 12:
                    addBt(12, null);
                    if (aux_HPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991301", FqConvert(fq12.Text), "00");
                    }
                    break;
                case 13:
                    addBt(13, null);
                    if (aux_LPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991401", FqConvert(fq13.Text), "00");
                    }
                    break;
                //以下为MaskingA输入Hipass/Lowpass增减按钮事件 v1.0.5.9新增 
                case 14:
                    addBt(14, null);
                    if (mskA_HPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991302", FqConvert(fq14.Text), "00");
                    }
                    break;
                case 15:
                    addBt(15, null);
                    if (mskA_LPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991402", FqConvert(fq15.Text), "00");
                    }
                    break;
                //以下为MaskingB输入Hipass/Lowpass增减按钮事件 v1.0.5.9新增 
                case 16:
                    addBt(16, null);
                    if (mskB_HPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991303", FqConvert(fq16.Text), "00");
                    }
                    break;
                case 17:
                    addBt(17, null);
                    if (mskB_LPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991403", FqConvert(fq17.Text), "00");
                    }
                    break;
                default:
                    break;
            }
            // An unchecked filter or an unknown Tag leaves filterData null, so nothing is sent.
            if (serialComm != null && filterData != null)
            {
                serialComm.sendData(filterData, true);
            }
        }
        /**
         * EQ文本减小事件 
         */
        private void sub(object sender, RoutedEventArgs e)
        {
            // Same routing as add, stepping down through subBt. Filter frames are again built from
            // the already-rewritten text.
            int tag = Convert.ToInt32(((Button)sender).Tag);
            string filterData = null;
            switch (tag)
            {
                case 0:
                    subBt(0, mic_db_slider1);
                    break;
                case 1:
                    subBt(1, mic_db_slider2);
                    break;
                case 2:
                    subBt(2, mic_db_slider3);
                    break;
                case 3:
                    subBt(3, mic_db_slider4);
                    break;
                case 4:
                    subBt(4, mic_db_slider5);
                    break;
                case 5:
                    subBt(5, aux_db_slider1);
                    break;
                case 6:
                    subBt(6, aux_db_slider2);
                    break;
                case 7:
                    subBt(7, aux_db_slider3);
                    break;
                case 8:
                    subBt(8, aux_db_slider4);
                    break;
                case 9:
                    subBt(9, aux_db_slider5);
                    break;
                //以下为MIC输入Hipass/Lowpass增减按钮事件 v1.0.5.9新增 
                case 10:
                    subBt(10, null);
                    if (mic_HPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991300", FqConvert(fq10.Text), "00");
                    }
                    break;
                case 11:
                    subBt(11, null);
                    if (mic_LPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991400", FqConvert(fq11.Text), "00");
                    }
                    break;
                //以下为Aux输入Hipass/Lowpass增减按钮事件 v1.0.5.9新增 
                case 12:
                    subBt(12, null);
                    if (aux_HPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991301", FqConvert(fq12.Text), "00");
                    }
                    break;
                case 13:
                    subBt(13, null);
                    if (aux_LPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991401", FqConvert(fq13.Text), "00");
                    }
                    break;
                //以下为MaskingA输入Hipass/Lowpass增减按钮事件 v1.0.5.9新增 
                case 14:
                    subBt(14, null);
                    if (mskA_HPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991302", FqConvert(fq14.Text), "00");
                    }
                    break;
                case 15:
                    subBt(15, null);
                    if (mskA_LPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991402", FqConvert(fq15.Text), "00");
                    }
                    break;
                //以下为MaskingB输入Hipass/Lowpass增减按钮事件 v1.0.5.9新增 
                case 16:
                    subBt(16, null);
                    if (mskB_HPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991303", FqConvert(fq16.Text), "00");
                    }
                    break;
                case 17:
                    subBt(17, null);
                    if (mskB_LPF.IsChecked.Value)
                    {
                        filterData = getHLpass("991403", FqConvert(fq17.Text), "00");
                    }
                    break;
                default:
                    break;
            }
            if (serialComm != null && filterData != null)
            {
                serialComm.sendData(filterData, true);
            }
        }
        #endregion
        #region - HPF/LPF复选框的事件 -
        /**
         * HPF Checkbox click event 
         */
        private void hpf_checked(object sender, RoutedEventArgs e)
        {
            // An indeterminate checkbox is ignored. Each HPF box passes its filter slot 0..3 and
            // the text box that holds its frequency.
            if (((CheckBox)sender).IsChecked == null) return;
            switch (((CheckBox)sender).Name)
            {
                case "mic_HPF":
                    hiLowPass("99130", 0, fq10, ((CheckBox)sender).IsChecked.Value);
                    break;
                case "aux_HPF":
                    hiLowPass("99130", 1, fq12, ((CheckBox)sender).IsChecked.Value);
                    break;
                case "mskA_HPF":
                    hiLowPass("99130", 2, fq14, ((CheckBox)sender).IsChecked.Value);
                    break;
                case "mskB_HPF":
                    hiLowPass("99130", 3, fq16, ((CheckBox)sender).IsChecked.Value);
                    break;
            }
        }
        /**
         * HPF/LPF 发送总方法
         */
        private void hiLowPass(string head,byte index,TextBox fc,bool isChecked)
        {
            // head plus the index, written as decimal, forms the six-character frame start, e.g.
            // "99130" + 2 → "991302". Only indexes 0..9 keep that length.
            string data = null;
            // Unchecked sends flag "01" and records both the frequency and flag 1 in SyncData.
            // Checked sends flag "00" and records flag 0, leaving the stored frequency as it was.
            if (!isChecked)
            {
                switch (head)
                {
                    case "99130":
                        data = getHLpass("99130" + index, FqConvert(fc.Text), "01");
                        SyncData.Hipass[index] = (ushort)FqConvert(fc.Text);
                        SyncData.HiPassFlag[index] = 1;
                        break;
                    case "99140":
                        data = getHLpass("99140" + index, FqConvert(fc.Text), "01");
                        SyncData.Lowpass[index] = (ushort)FqConvert(fc.Text);
                        SyncData.LowPassFlag[index] = 1;
                        break;
                }
            }
            else {
                switch (head)
                {
                    case "99130":
                        data = getHLpass("99130" + index, FqConvert(fc.Text), "00");
                        SyncData.HiPassFlag[index] = 0;
                        break;
                    case "99140":
                        data = getHLpass("99140" + index, FqConvert(fc.Text), "00");
                        SyncData.LowPassFlag[index] = 0;
                        break;
                }
            }
            // A head other than 99130 or 99140 builds nothing, so nothing is sent.
            if (serialComm != null && data != null)
            {
                serialComm.sendData(data, true);
            }
        }
        /**
         * LPF Checkbox click event 
         */
        private void lpf_checked(object sender, RoutedEventArgs e)
        {
            // Mirror of hpf_checked for the low-pass boxes fq11, fq13, fq15 and fq17 under head
            // 99140.
            if (((CheckBox)sender).IsChecked == null) return;
            switch (((CheckBox)sender).Name)
            {
                case "mic_LPF":
                    hiLowPass("99140", 0, fq11, ((CheckBox)sender).IsChecked.Value);
                    break;
                case "aux_LPF":
                    hiLowPass("99140", 1, fq13, ((CheckBox)sender).IsChecked.Value);
                    break;
                case "mskA_LPF":
                    hiLowPass("99140", 2, fq15, ((CheckBox)sender).IsChecked.Value);
                    break;
                case "mskB_LPF":
                    hiLowPass("99140", 3, fq17, ((CheckBox)sender).IsChecked.Value);
                    break;
            }
        }
        #endregion
        #region - BYPASS/COPY事件 -
        /**
         * BypassEQ click event 
         */
        private void byPassEQ(object sender, RoutedEventArgs e)
        {
            // Each checkbox maps to a getValueData frame and one SyncData.Control slot, with 1
            // sent when checked and 0 when not. The five bypass boxes use head 991503 with
            // channels 0..4 and slots 3..7. line_mic, aux_mute_receive and phantom use
            // 991500..991502 with channel 0 and slots 0..2.
            string result = null;
            string name = ((CheckBox)sender).Name;
            switch (name)
            {
                case "mix_ByPassEQ":
                    if (((CheckBox)sender).IsChecked.Value)
                    {
                        result = getValueData("991503", 1, 0);
                        SyncData.Control[3] = 1;
                    }
                    else
                    {
                        result = getValueData("991503", 0, 0);
                        SyncData.Control[3] = 0;
                    }
                    break;
                case "mic_ByPassEQ":
                    if (((CheckBox)sender).IsChecked.Value)
                    {
                        result = getValueData("991503", 1, 1);
                        SyncData.Control[4] = 1;
                    }
                    else
                    {
                        result = getValueData("991503", 0, 1);
                        SyncData.Control[4] = 0;
                    }
                    break;
                case "aux_ByPassEQ":
                    if (((CheckBox)sender).IsChecked.Value)
                    {
                        result = getValueData("991503", 1, 2);
                        SyncData.Control[5] = 1;
                    }
                    else
                    {
                        result = getValueData("991503", 0, 2);
                        SyncData.Control[5] = 0;
                    }
                    break;
                case "mskA_ByPassEQ":
                    if (((CheckBox)sender).IsChecked.Value)
                    {
                        result = getValueData("991503", 1, 3);
                        SyncData.Control[6] = 1;
                    }
                    else
                    {
                        result = getValueData("991503", 0, 3);
                        SyncData.Control[6] = 0;
                    }
                    break;
                case "mskB_ByPassEQ":
                    if (((CheckBox)sender).IsChecked.Value)
                    {
                        result = getValueData("991503", 1, 4);
                        SyncData.Control[7] = 1;
                    }
                    else
                    {
                        result = getValueData("991503", 0, 4);
                        SyncData.Control[7] = 0;
                    }
                    break;
                case "line_mic":
                    if (((CheckBox)sender).IsChecked.Value)
                    {
                        result = getValueData("991500", 1, 0);
                        SyncData.Control[0] = 1;
                    }
                    else
                    {
                        result = getValueData("991500", 0, 0);
                        SyncData.Control[0] = 0;
                    }
                    break;
                case "aux_mute_receive":
                    if (((CheckBox)sender).IsChecked.Value)
                    {
                        result = getValueData("991501", 1, 0);
                        SyncData.Control[1] = 1;
                    }
                    else
                    {
                        result = getValueData("991501", 0, 0);
                        SyncData.Control[1] = 0;
                    }
                    break;
                case "phantom":
                    if (((CheckBox)sender).IsChecked.Value)
                    {
                        result = getValueData("991502", 1, 0);
                        SyncData.Control[2] = 1;
                    }
                    else
                    {
                        result = getValueData("991502", 0, 0);
                        SyncData.Control[2] = 0;
                    }
                    break;
                case "feed_filter":
                    // The mic_fc_slider2 position maps onto the notch value in two linear pieces.
                    // Below 145, integer math scales 0..144 onto 36..120: 100 → 8500 / 145 = 58 →
                    // 94. From 145 on, the value is the position minus 24, so 145 → 121 continues
                    // the first piece without a gap.
                    int _feedvalue = Convert.ToInt32(mic_fc_slider2.Value);
                    if (_feedvalue < 145)
                    {
                        _feedvalue = (_feedvalue * 85 / 145) + 36;
                    }
                    else
                    {
                        _feedvalue = _feedvalue - 24;
                    }
                    // Checked sends flag 00 and stores NotchFlag 0; unchecked sends 01 and stores
                    // 1. The frame is 991800, then the value as four hex digits, the flag and 55.
                    // For example, position 145 checked gives "9918000079" + "0055".
                    if (((CheckBox)sender).IsChecked.Value)
                    {
                        result = "991800" + string.Format("{0:X04}", _feedvalue) + "0055";
                        SyncData.NotchFlag[0] = 0;//5.8.8x
                    }
                    else
                    {
                        result = "991800" + string.Format("{0:X04}", _feedvalue) + "0155";
                        SyncData.NotchFlag[0] = 1;//5.8.8x
                    }
                    // The notch value is stored whichever way the box is set.
                    SyncData.Notch[0] = (ushort)_feedvalue;
                    break;
            }
            if (serialComm != null)
            {
                serialComm.sendData(result, true);
            }
        }
        /**
         * PinkAndWhite Noise click event 
         */
        private void pinkAndWhite(object sender, RoutedEventArgs e)
        {

            // Pink selects 0 and white selects 1. Channel A uses head 991504 and Control[8];
            // channel B uses 991505 and Control[9]. Any other radio name leaves result null, so
            // nothing is sent.
            string result = null;
            switch (((RadioButton)sender).Name)
            {
                case "pink_a":
                    result = getValueData("991504", 0, 0);
                    SyncData.Control[8] = 0;
                    break;
                case "white_a":
                    result = getValueData("991504", 1, 0);
                    SyncData.Control[8] = 1;
                    break;
                case "pink_b":
                    result = getValueData("991505", 0, 0);
                    SyncData.Control[9] = 0;
                    break;
                case "white_b":
                    result = getValueData("991505", 1, 0);
                    SyncData.Control[9] = 1;
                    break;
            }
            if (serialComm != null && result != null)
            {
                serialComm.sendData(result, true);
            }
        }
        #endregion
        #endregion
    }
}
