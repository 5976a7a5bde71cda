/*
 * Handles part of the main window's work for the device: it resets EQ bands, routes frequency text
 * entry, fills version labels, sets masking level sliders, converts between hex and ASCII, and
 * sends login commands. An EQ reset runs in a fixed order. A ResetWindow dialog raises its confirm
 * event into resetEqWindow, which writes default values into the shared SyncData arrays and fills
 * the resetEq field. ResetEq then sends the command and returns the controls to their defaults.
 * Commands go out through serialComm only when it is not null. The resetEq field is shared by all
 * four reset paths and is overwritten on each use.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MisaNix;
using WpfMg2240.cls;
using WpfMg2240.mode;
using WpfMg2240.Controls;

namespace WpfMg2240
{
    public partial class MainWindow : Window, IMasterLogin
    {
        private void Fc_slider_KeyDown(object sender, KeyEventArgs e)
        {

            // The array is rebuilt on every key press and pairs by position with the names fq0 to
            // fq9: fq0–fq4 go to the mic sliders and fq5–fq9 go to the aux sliders.
            Slider[] slider = { mic_db_slider1, mic_db_slider2, mic_db_slider3, mic_db_slider4, mic_db_slider5, aux_db_slider1, aux_db_slider2, aux_db_slider3, aux_db_slider4, aux_db_slider5 };

            // Only Return commits the text. Any other key just edits the box, and the LostFocus
            // handler below commits it later.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                String name = ((TextBox)sender).Name;
                // Any TextBox name other than fq0–fq9 matches no case and is ignored.
                switch (name)
                {
                    case "fq0":
                        {
                            InputFc((TextBox)sender, slider[0]);
                            break;
                        }
                    case "fq1":
                        {
                            InputFc((TextBox)sender, slider[1]);
                            break;
                        }
                    case "fq2":
                        {
                            InputFc((TextBox)sender, slider[2]);
                            break;
                        }
                    case "fq3":
                        {
                            InputFc((TextBox)sender, slider[3]);
                            break;
                        }
                    case "fq4":
                        {
                            InputFc((TextBox)sender, slider[4]);
                            break;
                        }
                    case "fq5":
                        {
                            InputFc((TextBox)sender, slider[5]);
                            break;
                        }
                    case "fq6":
                        {
                            InputFc((TextBox)sender, slider[6]);
                            break;
                        }
                    case "fq7":
                        {
                            InputFc((TextBox)sender, slider[7]);
                            break;
                        }
                    case "fq8":
                        {
                            InputFc((TextBox)sender, slider[8]);
                            break;
                        }
                    case "fq9":
                        {
                            InputFc((TextBox)sender, slider[9]);
                            break;
                        }
                }
            }
        }

        private void UpdateVer()
        {
            string devYYYY = "0";
            string devMM = "00";
            // A null or empty deviceVer keeps the defaults and gives "V0.00". Otherwise deviceVer
            // must hold at least four characters, and each pair is read as a hex byte.
            if (Login.deviceVer != null && !Login.deviceVer.Equals(""))
            {
                // The first two hex digits become an unpadded decimal. For example "0A05" gives 10
                // here, and the next line gives "05", so the label reads "V10.05".
                devYYYY = string.Format("{0:D}", Convert.ToInt32(Login.deviceVer.Substring(0, 2), 16));
                devMM = string.Format("{0:D2}", Convert.ToInt32(Login.deviceVer.Substring(2, 2), 16));
            }
            devVer = "ASP-MG2240 Firmware V" + devYYYY + "." + devMM;
            // The same software and firmware text is copied into all five pairs of labels, so they
            // never differ.
            software.Content = softwarever;
            software1.Content = softwarever;
            software2.Content = softwarever;
            software3.Content = softwarever;
            software4.Content = softwarever;
            firmware.Content = devVer;
            firmware1.Content = devVer;
            firmware2.Content = devVer;
            firmware3.Content = devVer;
            firmware4.Content = devVer;
        }

        private void updateMaskingA()
        {
            // Only the low seven bits are used, then halved and offset by 40, so the slider range
            // is -40 to 23. For example, 0x50 (80) becomes 40, then 0.
            mix_masking_ampa_level_slider.Value = ((SyncData.Volume[4] & 0x7f) >> 1) - 40;
            // Both masking A sliders always get the same value from Volume[4].
            masking_level_slider.Value = ((SyncData.Volume[4] & 0x7f) >> 1) - 40;
        }

        private void updateMaskingB()
        {
            // Uses the same decoding as updateMaskingA, but reads Volume[5] for amp B.
            mix_masking_ampb_level_slider.Value = ((SyncData.Volume[5] & 0x7f) >> 1) - 40;
            masking_ampab_level_slider.Value = ((SyncData.Volume[5] & 0x7f) >> 1) - 40;
        }

        private void OnAbout(object sender, RoutedEventArgs e)
        {
            Controls.Version.Show();
        }

        private void ResetEqMicLine(object sender, RoutedEventArgs e)
        {
            // The first argument is the window type, and resetEqWindow receives it back to choose
            // which EQ group to reset: here 0, the mic group.
            ResetWindow rw1 = ResetWindow.Show(0, "Resets EQ to 0dB.\nAre you sure reset?");
            rw1.confirm += new ResetWindow.YesNO(resetEqWindow);
            rw1.ShowDialog();
        }

        /// <summary>
        /// windowType selects the group: 0 mic, 1 aux, 2 masking A, 3 masking B. Only buttonType 1
        /// performs a reset; any other value leaves everything unchanged.
        /// </summary>
        private void resetEqWindow(byte buttonType, byte windowType)
        {
            switch (windowType)
            {
                case 0:
                    {
                        if (buttonType == 1)
                        {
                            // Each group has its own command, which differs from the others only
                            // in the second byte (00 to 03). ResetEq sends it before it resets the
                            // controls.
                            resetEq.command = "92000055";
                            TextBox[] hlpf = { fq10, fq11 };
                            TextBox[] fqtxt = { fq0, fq1, fq2, fq3, fq4 };
                            String[] fqTexts = { "100", "315", "1.00K", "3.15K", "5.00K" };
                            // The indexes are listed in the same order as fqTexts, so the stored
                            // index and the label text for each band are set together.
                            byte[] fqIndexes = { 16, 59, 121, 209, 246 };
                            for (int i = 0; i < fqtxt.Length; i++)
                            {
                                // 24 is the gain value this code stores for every mic band, while
                                // ResetEq puts the matching slider at 0.
                                SyncData.MicAuxEqDb[i] = 24;
                                // Indexes 0 to 4 of MicAuxEqFq belong to the mic bands. The aux
                                // case writes indexes 5 to 9. Each byte here pairs by position
                                // with the label text in fqTexts.
                                SyncData.MicAuxEqFq[i] = fqIndexes[i];
                                // The delegate captures the shared loop variable i. This is
                                // correct only because Invoke runs synchronously before i
                                // advances. An asynchronous dispatch would read i after the loop
                                // had moved on, and could even read it past the end of the array.
                                fqtxt[i].Dispatcher.Invoke(new Action(delegate
                                {
                                    fqtxt[i].Text = fqTexts[i];
                                }), null);
                            }
                            // Sets only the high-pass and low-pass boxes here. ResetEq writes
                            // their default text.
                            resetEq.hlpf = hlpf;
                            Slider[] s = { mic_db_slider1, mic_db_slider2, mic_db_slider3, mic_db_slider4, mic_db_slider5 };
                            resetEq.controlsSlider = s;
                            CheckBox[] checkBox = { mic_HPF, mic_LPF };
                            resetEq.hlSwitch = checkBox;
                            ResetEq(resetEq);
                        }
                        break;
                    }
                case 1:
                    {
                        if (buttonType == 1)
                        {
                            // The aux group uses the same steps as the mic group, but shifted by 5
                            // in MicAuxEqDb and MicAuxEqFq, and with its own defaults for the five
                            // frequencies.
                            resetEq.command = "92010055";
                            TextBox[] hlpf = { fq12, fq13 };
                            TextBox[] fqtxt = { fq5, fq6, fq7, fq8, fq9 };
                            String[] fqTexts = { "250", "500", "1.00K", "2.50K", "5.00K" };
                            byte[] fqIndexes = { 46, 96, 121, 196, 246 };
                            for (int i = 0; i < fqtxt.Length; i++)
                            {
                                SyncData.MicAuxEqDb[i + 5] = 24;
                                SyncData.MicAuxEqFq[i + 5] = fqIndexes[i];
                                fqtxt[i].Dispatcher.Invoke(new Action(delegate
                                {
                                    fqtxt[i].Text = fqTexts[i];
                                }), null);
                            }
                            resetEq.hlpf = hlpf;
                            Slider[] s = { aux_db_slider1, aux_db_slider2, aux_db_slider3, aux_db_slider4, aux_db_slider5 };
                            resetEq.controlsSlider = s;
                            CheckBox[] checkBox = { aux_HPF, aux_LPF };
                            resetEq.hlSwitch = checkBox;
                            ResetEq(resetEq);
                        }
                        break;
                    }
                case 2:
                    {
                        if (buttonType == 1)
                        {
                            // The masking groups have no per-band frequency labels, so only gains
                            // and the high-pass and low-pass boxes are reset.
                            resetEq.command = "92020055";
                            TextBox[] hlpf = { fq14, fq15 };
                            resetEq.hlpf = hlpf;
                            Slider[] s = {  masking_AmpA_slider1, masking_AmpA_slider2, masking_AmpA_slider3, masking_AmpA_slider4, masking_AmpA_slider5, masking_AmpA_slider6, masking_AmpA_slider7, masking_AmpA_slider8, masking_AmpA_slider9,
                                                masking_AmpA_slider10, masking_AmpA_slider11, masking_AmpA_slider12, masking_AmpA_slider13, masking_AmpA_slider14, masking_AmpA_slider15, masking_AmpA_slider16, masking_AmpA_slider17, masking_AmpA_slider18, masking_AmpA_slider19, masking_AmpA_slider20};
                            // The loop bound is the 20 sliders, so MaskingEqA needs at least 20
                            // entries. Each entry is set to 30, while its slider goes to 0.
                            for (int i = 0; i < s.Length; i++)
                            {
                                SyncData.MaskingEqA[i] = 30;
                            }

                            resetEq.controlsSlider = s;
                            CheckBox[] checkBox = { mskA_HPF, mskA_LPF };
                            resetEq.hlSwitch = checkBox;
                            ResetEq(resetEq);
                        }
                        break;
                    }
                case 3:
                    {
                        if (buttonType == 1)
                        {
                            resetEq.command = "92030055";
                            TextBox[] hlpf = { fq16, fq17 };
                            resetEq.hlpf = hlpf;
                            Slider[] s = { masking_AmpB_slider1, masking_AmpB_slider2, masking_AmpB_slider3, masking_AmpB_slider4, masking_AmpB_slider5, masking_AmpB_slider6, masking_AmpB_slider7, masking_AmpB_slider8, masking_AmpB_slider9,
                                                masking_AmpB_slider10, masking_AmpB_slider11, masking_AmpB_slider12, masking_AmpB_slider13, masking_AmpB_slider14, masking_AmpB_slider15, masking_AmpB_slider16, masking_AmpB_slider17, masking_AmpB_slider18, masking_AmpB_slider19, masking_AmpB_slider20};
                            // Sets 20 entries of MaskingEqB to 30, the same way as for amp A.
                            for (int i = 0; i < s.Length; i++)
                            {
                                SyncData.MaskingEqB[i] = 30;
                            }

                            resetEq.controlsSlider = s;
                            CheckBox[] checkBox = { mskB_HPF, mskB_LPF };
                            resetEq.hlSwitch = checkBox;
                            ResetEq(resetEq);
                        }
                        break;
                    }
            }
        }

        private void ResetAuxEq(object sender, RoutedEventArgs e)
        {
            // Opens the dialog with window type 1, so confirming it resets the aux group.
            ResetWindow rw2 = ResetWindow.Show(1, "Resets EQ to 0dB.\nAre you sure reset?");
            rw2.confirm += new ResetWindow.YesNO(resetEqWindow);
            rw2.ShowDialog();
        }

        private void ResetMaskingAEQ(object sender, RoutedEventArgs e)
        {
            // Window type 2 selects the masking amp A group in resetEqWindow.
            ResetWindow rw3 = ResetWindow.Show(2, "Resets EQ to 0dB.\nAre you sure reset?");
            rw3.confirm += new ResetWindow.YesNO(resetEqWindow);
            rw3.ShowDialog();
        }

        private void ResetMaskingBEQ(object sender, RoutedEventArgs e)
        {
            // Window type 3 selects the masking amp B group in resetEqWindow.
            ResetWindow rw4 = ResetWindow.Show(3, "Resets EQ to 0dB.\nAre you sure reset?");
            rw4.confirm += new ResetWindow.YesNO(resetEqWindow);
            rw4.ShowDialog();
        }

        /// <summary>
        /// The command is sent before the controls are reset. With no open port nothing is sent,
        /// but the UI and SyncData are still reset, so the device and the screen can disagree. hlpf
        /// and hlSwitch each need at least two entries.
        /// </summary>
        private void ResetEq(ResetEQ resetEq)
        {
            if (serialComm != null)
            {
                // The reset command goes out first. The UI update below runs whether or not the
                // send succeeds.
                serialComm.sendData(resetEq.command, true);
            }

            for (int i = 0; i < resetEq.controlsSlider.Length; i++)
            {
                // As in resetEqWindow, the captured i stays correct only because Invoke blocks
                // until the delegate has run.
                resetEq.controlsSlider[i].Dispatcher.Invoke(new Action(delegate
                {
                    resetEq.controlsSlider[i].Value = 0.0;
                }), null);
            }
            resetEq.hlpf[0].Dispatcher.Invoke(new Action(delegate
            {
                // Every group gets the same defaults here: 100 for the first box and 15.00K for
                // the second.
                resetEq.hlpf[0].Text = "100";
            }), null);
            resetEq.hlpf[1].Dispatcher.Invoke(new Action(delegate
            {
                resetEq.hlpf[1].Text = "15.00K";
            }), null);
           
            // Unlike the controls above, the check boxes are set directly without Invoke, so this
            // call has to be made on the thread that owns them.
            resetEq.hlSwitch[0].IsChecked = false;
            resetEq.hlSwitch[1].IsChecked = false;
        }
        private void s(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        private void Fc_slider_LostFocus(object sender, RoutedEventArgs e)
        {

            // Uses the same name-to-slider mapping as Fc_slider_KeyDown. It runs on every focus
            // loss, so text committed with Return is applied again when the box loses focus.
            Slider[] slider = { mic_db_slider1, mic_db_slider2, mic_db_slider3, mic_db_slider4, mic_db_slider5, aux_db_slider1, aux_db_slider2, aux_db_slider3, aux_db_slider4, aux_db_slider5 };
            String name = ((TextBox)sender).Name;
            switch (name)
            {
                case "fq0":
                    {
                        InputFc((TextBox)sender, slider[0]);
                        break;
                    }
                case "fq1":
                    {
                        InputFc((TextBox)sender, slider[1]);
                        break;
                    }
                case "fq2":
                    {
                        InputFc((TextBox)sender, slider[2]);
                        break;
                    }
                case "fq3":
                    {
                        InputFc((TextBox)sender, slider[3]);
                        break;
                    }
                case "fq4":
                    {
                        InputFc((TextBox)sender, slider[4]);
                        break;
                    }
                case "fq5":
                    {
                        InputFc((TextBox)sender, slider[5]);
                        break;
                    }
                case "fq6":
                    {
                        InputFc((TextBox)sender, slider[6]);
                        break;
                    }
                case "fq7":
                    {
                        InputFc((TextBox)sender, slider[7]);
                        break;
                    }
                case "fq8":
                    {
                        InputFc((TextBox)sender, slider[8]);
                        break;
                    }
                case "fq9":
                    {
                        InputFc((TextBox)sender, slider[9]);
                        break;
                    }
            }
        }

        private void HiLowPassLostFocus(object sender, RoutedEventArgs e)
        {
            // No slider is paired with the high-pass and low-pass boxes, so null is passed in
            // place of a slider.
            InputFc((TextBox)sender, null);
           
        }

        public static string hexStr2Ascii(String hexStr)
        {
            // Each pair of hex digits makes one byte. With an odd length, the last character is
            // dropped by the integer division.
            Byte[] bytes = new Byte[hexStr.Length / 2];
            for (int i = 0; i < hexStr.Length / 2; i++)
            {
                // i << 1 is 2*i, the start of the i-th digit pair. For example, "4142" gives the
                // bytes 0x41 and 0x42, which decode to "AB".
                bytes[i] = Convert.ToByte(hexStr.Substring(i << 1, 2), 16);
            }
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            // ASCIIEncoding decodes each byte above 0x7F as '?', so such bytes cannot be recovered
            // from the result.
            return asciiEncoding.GetString(bytes);
        }

        public static string string2HexStr(String str)
        {
            StringBuilder sb = new StringBuilder();
            // Characters outside ASCII are encoded as '?' (0x3F) before they are converted.
            byte[] bs = new ASCIIEncoding().GetBytes(str);
            foreach (int i in bs)
            {
                // The digits are lowercase and not zero-padded. For example "AB" gives "4142", but
                // a byte below 0x10 such as '\n' gives just "a". Such output does not round-trip
                // through hexStr2Ascii.
                sb.Append(Convert.ToString(i, 16));
            }

            return sb.ToString();
        }

        public bool getUserInfo(String cmd)
        {
            // A true result means only that the command was sent. Any reply from the device
            // arrives elsewhere.
            if (serialComm != null)
            {
                serialComm.sendData(cmd, true);
                return true;
            }
            else
            {
                // The user sees this message only when there is no port. The false result tells
                // the caller that nothing was sent.
                CMessageBox.Show(CMessageBox.DialogStyle.OK, "Dont not connect device,Please connect device.");
                return false;
            }
        }

        /// <summary>
        /// The frame is "89", then the master user name and the password converted by
        /// Login.char2Ascii, then "55". With no open port this returns silently, unlike
        /// getUserInfo, which shows a message.
        /// </summary>
        public void loginMaster(String pws)
        {
            // The master user name is read from Login each time, so only the password comes from
            // the caller.
            String cmd = "89" + Login.char2Ascii(Login.masterUser) + Login.char2Ascii(pws) + "55";

            if (serialComm != null)
            {
                serialComm.sendData(cmd, true);
            }
        }
    }
}
