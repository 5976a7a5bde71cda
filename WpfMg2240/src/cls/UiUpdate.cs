/*
 * Copies the parsed settings in SyncData onto WPF controls. The caller packs sliders, text boxes,
 * check boxes or radio buttons into a userWidget and names the settings group. updateValue then
 * turns each stored byte or index into a slider value, check state or frequency text. Each group
 * first checks that the control count matches its array and returns without changes if it does
 * not. Controls are cast by position, so each slot must hold the expected control type or the cast
 * throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfMg2240.cls
{
    /// <summary>
    /// m_sender holds the main controls in array order; mute holds matching check boxes, indexed by
    /// the same positions for Volume and Privacy and used as the enable box for Notch.
    /// </summary>
    public struct userWidget
    {
        public object[] m_sender;
        public object[] mute;
    }
    /// <summary>
    /// Selects which SyncData array updateValue reads and which conversion it applies.
    /// </summary>
    public enum ControlType
    {
        Volume,
        Prprvacy,
        MicAuxEq,
        EqFc,
        MaskingEqA,
        MaskingEqB,
        Hipass,
        LowPass,
        Control,
        SensLimit,
        Notch
    };
    public class UiUpdate
    {
        private Window win;
        public UiUpdate(Window win)
        {
            this.win = win;
        }

        /// <summary>
        /// The ref parameter only passes the struct in, and its arrays are read, not replaced.
        /// secondControl is optional for Volume, required for Hipass and LowPass, and ignored by
        /// the other groups.
        /// </summary>
        public void updateValue(ref userWidget userControl, object[] secondControl, ControlType type)
        {
            int size = userControl.m_sender.Length;
            switch (type)
            {
                case ControlType.Volume:
                    {
                        // Nine sliders are expected for ten bytes, because the last slider is
                        // shared by bytes 8 and 9.
                        if (size != SyncData.Volume.Length - 1)
                        {
                            return;
                        }
                        // Each byte keeps a mute flag in bit 7 and a level in bits 0 to 6, shown
                        // as (level >> 1) - 40. For example, 0x50 gives (80 >> 1) - 40 = 0, 0xD0
                        // gives 0 but muted, and 0 gives -40, which also counts as muted; the top
                        // level 0x7F gives 23.
                        for (int i = 0; i < size; i++)
                        {
                            ((Slider)(userControl.m_sender[i])).Value = ((SyncData.Volume[i] & (0x7f)) >> 1) - 40;
                            if (((Slider)(userControl.m_sender[i])).Value == -40
                                || ((SyncData.Volume[i] & 0x80) > 0))
                            {
                                ((CheckBox)(userControl.mute[i])).IsChecked = true;
                            }
                            else
                            {
                                ((CheckBox)(userControl.mute[i])).IsChecked = false;
                            }
                            // A null secondControl skips the radio pair, and the last slider then
                            // shows byte 8.
                            if (secondControl == null)
                            {
                                continue;
                            }
                            // By this point the last mute box was already set from byte 8, so the
                            // byte 9 branch has to recompute it.
                            if (i == size - 1)
                            {
                                // A nonzero level in byte 8 selects radio 0 and shows byte 8;
                                // otherwise radio 1 and byte 9, with byte 9's mute.
                                if ((SyncData.Volume[8] & (0x7f)) > 0)
                                {
                                    ((Slider)(userControl.m_sender[i])).Value = ((SyncData.Volume[8] & (0x7f)) >> 1) - 40;
                                    ((RadioButton)(secondControl[0])).IsChecked = true;
                                }
                                else
                                {
                                    ((Slider)(userControl.m_sender[i])).Value = ((SyncData.Volume[9] & (0x7f)) >> 1) - 40;
                                    ((RadioButton)(secondControl[1])).IsChecked = true;
                                    ((CheckBox)(userControl.mute[i])).IsChecked = ((Slider)(userControl.m_sender[i])).Value == -40
                                        || ((SyncData.Volume[9] & 0x80) > 0);
                                }
                            }
                        }
                    }
                    break;
                case ControlType.Prprvacy:
                    {
                        if (size != SyncData.Privacy.Length)
                        {
                            return;
                        }
                        // Same bit layout as Volume with an offset of 12: 0x18 = 24 gives 0, and
                        // the range runs from -12 to 51.
                        for (int i = 0; i < size; i++)
                        {
                            ((Slider)(userControl.m_sender[i])).Value = ((SyncData.Privacy[i] & (0x7f)) >> 1) - 12;
                            if (((Slider)(userControl.m_sender[i])).Value == -12
                                || ((SyncData.Privacy[i] & 0x80) > 0))
                            {
                                ((CheckBox)(userControl.mute[i])).IsChecked = true;
                            }
                            else
                            {
                                ((CheckBox)(userControl.mute[i])).IsChecked = false;
                            }
                        }
                    }
                    break;
                case ControlType.MicAuxEq:
                    {
                        if (size != SyncData.MicAuxEqDb.Length)
                        {
                            return;
                        }
                        // Stored bytes are offset by 24, so 24 shows as 0 and 0 shows as -24.
                        for (int i = 0; i < size; i++)
                        {
                            ((Slider)(userControl.m_sender[i])).Value = SyncData.MicAuxEqDb[i] - 24;

                        }
                    }
                    break;
                case ControlType.EqFc:
                    {
                        // Ten text boxes show the ten frequency indexes as text through
                        // fcIndexToFc.
                        if (size != 10)
                        {
                            return;
                        }
                        for (int i = 0; i < size; i++)
                        {
                            ((TextBox)(userControl.m_sender[i])).Text = fcIndexToFc(SyncData.MicAuxEqFq[i]);
                        }
                    }
                    break;
                case ControlType.MaskingEqA:
                    {
                        if (size != SyncData.MaskingEqA.Length)
                        {
                            return;
                        }
                        // Masking bytes are offset by 30, so 30 shows as 0.
                        for (int i = 0; i < userControl.m_sender.Length; i++)
                        {
                            ((Slider)(userControl.m_sender[i])).Value = SyncData.MaskingEqA[i] - 30;
                        }
                    }
                    break;
                case ControlType.MaskingEqB:
                    {
                        if (size != SyncData.MaskingEqB.Length)
                        {
                            return;
                        }
                        for (int i = 0; i < userControl.m_sender.Length; i++)
                        {
                            ((Slider)(userControl.m_sender[i])).Value = SyncData.MaskingEqB[i] - 30;
                        }
                    }
                    break;
                case ControlType.Hipass:
                    {
                        // Requires four check boxes in m_sender and four text boxes in
                        // secondControl; a box is checked when its flag is 0.
                        if (userControl.m_sender.Length != SyncData.Hipass.Length || secondControl == null)
                        {
                            return;
                        }
                        for (int i = 0; i < SyncData.Hipass.Length; i++)
                        {
                            ((CheckBox)userControl.m_sender[i]).IsChecked = SyncData.HiPassFlag[i] == 0;
                            ((TextBox)secondControl[i]).Text = fcIndexToFc(SyncData.Hipass[i]);
                        }
                    }
                    break;
                case ControlType.LowPass:
                    {
                        if (userControl.m_sender.Length != SyncData.Lowpass.Length || secondControl == null)
                        {
                            return;
                        }
                        for (int i = 0; i < SyncData.Hipass.Length; i++)
                        {
                            ((CheckBox)userControl.m_sender[i]).IsChecked = SyncData.LowPassFlag[i] == 0;
                            ((TextBox)secondControl[i]).Text = fcIndexToFc(SyncData.Lowpass[i]);
                        }
                    }
                    break;
                case ControlType.Control:
                    {
                        // At least twelve controls are needed: eight check boxes for bytes 0 to 7,
                        // then two radio pairs in slots 8-9 and 10-11 for bytes 8 and 9.
                        if (userControl.m_sender.Length < SyncData.Control.Length + 2)
                        {
                            return;
                        }
                        for (int i = 0; i < SyncData.Control.Length; i++)
                        {
                            if (i < 8)
                            {
                                ((CheckBox)userControl.m_sender[i]).IsChecked = SyncData.Control[i] != 0;
                            }
                            else if (i > 7)
                            {
                                // A value of 0 checks the first radio of the pair and 1 checks the
                                // second; any other value sets both to false.
                                if (i == 8)
                                {
                                    ((RadioButton)userControl.m_sender[8]).IsChecked = SyncData.Control[i] == 0;
                                    ((RadioButton)userControl.m_sender[9]).IsChecked = SyncData.Control[i] == 1;
                                }
                                else if (i == 9)
                                {
                                    ((RadioButton)userControl.m_sender[10]).IsChecked = SyncData.Control[i] == 0;
                                    ((RadioButton)userControl.m_sender[11]).IsChecked = SyncData.Control[i] == 1;
                                }
                            }
                        }
                    }
                    break;
                case ControlType.SensLimit:
                    {
                        if (userControl.m_sender.Length != SyncData.SensLimiter.Length)
                        {
                            return;
                        }
                        // Integer division drops the low bit: 60 gives 60 / 2 - 30 = 0, and 61
                        // also gives 0.
                        for (int i = 0; i < userControl.m_sender.Length; i++)
                        {
                            ((Slider)userControl.m_sender[i]).Value = SyncData.SensLimiter[i] / 2 - 30;
                        }
                    }
                    break;
                case ControlType.Notch:
                    {
                        // Expects one slider in m_sender and one check box in mute, checked when
                        // the flag is 0.
                        if (userControl.m_sender.Length != SyncData.Notch.Length)
                        {
                            return;
                        }
                        for (int i = 0; i < userControl.m_sender.Length; i++)
                        {
                            int notchValue = SyncData.Notch[i];
                            ((CheckBox)userControl.mute[i]).IsChecked = SyncData.NotchFlag[0] == 0;
                            // Two piecewise scales, the inverse of the notch encoder. For example,
                            // index 120 gives (120 - 36) * 145 / 85 = 143, and index 121 gives 145.
                            if (notchValue < 121)
                            {
                                notchValue = (notchValue - 36) * 145 / 85;
                            }
                            else
                            {
                                notchValue = notchValue + 24;
                            }
                            ((Slider)userControl.m_sender[i]).Value = notchValue;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps a frequency index onto four linear bands: 0-95 in steps of 5 from 20, 96-195 in
        /// steps of 20 from 500, 196-285 in steps of 50 from 2500, and 286-366 in steps of 100 from
        /// 7000, up to 15000. For example, 120 gives (120 - 96) * 20 + 500 = 980, shown as "980",
        /// and 200 gives 2700, shown as "2.70K" with the current culture's separators. An index of
        /// 367 or more matches no band and yields "0".
        /// </summary>
        private string fcIndexToFc(int index)
        {
            int value = 0;
            string fc = null;
            if (index < 96)
            {
                value = index * 5 + 20;
            }
            else if (index > 95 && index < 196)
            {
                value = (index - 96) * 20 + 500;
            }
            else if (index > 195 && index < 286)
            {
                value = (index - 196) * 50 + 2500;
            }
            else if (index > 285 && index < 367)
            {
                value = (index - 286) * 100 + 7000;
            }
            if (value > 999)
            {
                fc = String.Format("{0:N02}K", value / 1000f);
            }
            else
            {
                fc = value + "";
            }
            return fc;
        }
    }
}
