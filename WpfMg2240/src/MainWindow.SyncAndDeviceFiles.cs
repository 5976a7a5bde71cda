/*
 * Partial MainWindow code that turns mixer control state into hex command strings for the
 * connected device and copies those values back into the UI. Slider and mute handlers pack a level
 * byte with bit 7 as the mute flag, store it in SyncData and send it through serialComm when a
 * port exists. syncAll walks the SyncData groups in state-index order and hands each control group
 * to a shared UiUpdate through the shared widget field. getSyncDataStringBuilder and
 * uploadFileToDevice serialize a whole setting set into one hex payload, which SaveToDevice and
 * uploadFileToDevice wrap in a "97" frame carrying length, slot index and file name. A timer tick
 * checks syncFlag and closes the device when it stays zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using WpfMg2240.cls;
using WpfMg2240.Controls;
using static WpfMg2240.Controls.FileDialog;
using Point = System.Windows.Point;

namespace WpfMg2240
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class MainWindow : Window,IMasterLogin
    {
        /// <summary>
        /// Amp A功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lineout_AmpA(object sender, RoutedEventArgs e)
        {
            String data = null;
            // Slider value maps to a level byte as (40 + value) * 2; a slider at -10 gives 30 * 2
            // = 60 (0x3C).
            int lineLevel = (40 + (int)mix_line_level_output_slider.Value) * 2;
            // The sender's name decides whether line out feeds amp A (channel 08) or amp B
            // (channel 09).
            if(((RadioButton)sender).Name.Equals("line_out_ampA"))
            {
                // Bit 7 carries the mute flag: the 0x3C example becomes 0xBC when mute10 is
                // checked.
                if (mute10.IsChecked == true)
                {
                    lineLevel = 0x80 | lineLevel;
                }
                else
                {
                    // Unmuted, the level is masked to its low eight bits, so the flag bit comes
                    // from the value alone.
                    lineLevel = 0xFF & lineLevel;
                }
                data = getValueData("991008", lineLevel, 0);
                // Only the selected line-out slot keeps the level and the other is zeroed, so
                // SyncData records which amp line out is routed to.
                SyncData.Volume[8] = (byte)lineLevel;
                SyncData.Volume[9] = 0;
            }
            else 
            {
                 if (mute10.IsChecked == true)
                {
                    lineLevel = 0x80 | lineLevel;
                }
                else 
                {
                    lineLevel = 0xFF & lineLevel;
                }
                SyncData.Volume[9] = (byte)lineLevel;
                SyncData.Volume[8] = 0;
                data = getValueData("991009", lineLevel, 0);
            }
            // SyncData is updated even with no port open; only the send is skipped.
            if (serialComm != null)
                serialComm.sendData(data, true);
        }

        /// <summary>
        /// Amp B功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lineout_AmpB(object sender, RoutedEventArgs e)
        {
            // This handler sends the channel 09 level without the mute bit and leaves SyncData
            // untouched.
            String data = getValueData("991009", (40 + (int)mix_line_level_output_slider.Value) * 2, 0);
            if (serialComm != null)
                serialComm.sendData(data, true);
        }

        /// <summary>
        /// 初始化UI界面复选框、进度条、FQ控件状态和ToolTip文字
        /// </summary>
        /// <param name="sener"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (serialComm != null)
            {
                // The "960055" command goes out before the UI is filled from SyncData.
                serialComm.sendData("960055", true);
            }
            // Every section header shows the same device file name.
            active_mix.Content = deviceFileName;
            active_mic.Content = deviceFileName;
            active_aux.Content = deviceFileName;
            active_ampA.Content = deviceFileName;
            active_ampB.Content = deviceFileName;

            // Fills all controls from the current SyncData before the user interacts.
            syncAll();
        }

        /// <summary>
        /// Pushes every SyncData group into its controls through UiUpdate. The group order follows
        /// the state index ranges in the region comments, and each step reuses widget after
        /// overwriting m_sender, and mute where it is used.
        /// </summary>
        private void syncAll()
        {
            #region 获取UI控件 MIX ,MIC,AUX,MASK,MASTER 调节条及复选框[0-9]

            //同步0-9的复选框和进度条
            widget.m_sender = null;
            // Created lazily, so repeated syncs reuse one UiUpdate.
            if (uiUpdate == null)
                uiUpdate = new UiUpdate(this);
            // The volume group starts with m_sender cleared; each later group overwrites m_sender
            // with its own control array before calling updateValue.
            syncVolume(ref widget, uiUpdate);
            

            #endregion

            #region 获取UI中的控件  AMP A、B、PRVACY复选框[0-1]和进度条及[10]Line out 控件

            //同步10-15的复选框和进度条
            syncPrivacy(ref widget, uiUpdate);
            
            #endregion

            #region 同步Mic Aux的FQ状态
            //同步16-25频率系数调节滚动条
            syncMicAuxEq(ref widget, uiUpdate);
           
            #endregion

            #region 同步MaskingEQ 频率系数调节滚动条
            // The ten EQ centre-frequency text boxes are pushed as one group with no extra
            // argument.
            TextBox[] texts =
            {
                                            fq0,fq1,fq2,fq3,fq4,fq5,fq6,fq7,fq8,fq9,
                                        };
            widget.m_sender = texts;
            uiUpdate.updateValue(ref widget, null, ControlType.EqFc);
            #endregion

            #region 获取UI中的控件  MASKING AMP A 的Eq调节条，进度条
            //同步26-45
            syncMaskingEqA(ref widget, uiUpdate);

            #endregion

            #region  获取UI中的控件  MASKING AMP B 的Eq调节条，进度条 及进度数值文本
            //同步46-65
            syncMaskingEqB(ref widget, uiUpdate);
            #endregion

            #region 获取UI中的控件  HI PASS复选框与fq文本框[66-69][14-17]
            //同步66-69
            syncHiPass(ref widget, uiUpdate);
            #endregion

            #region 获取UI中的控件  LOW PASS复选框与fq文本框[70-73][11-13]
            //  同步70-73
            syncLowPass(ref widget, uiUpdate);

            #endregion

            #region  获取UI中的控件  复选框[74-83]

            //从UI中获取复选按钮及其他需要保存的，并初始化STRING的内存控件
            //同步74-83
            syncControl(ref widget, uiUpdate);

            
            #endregion

            #region 同步84-85
            //同步84-85
            syncBySensLimit(ref widget, uiUpdate);
            #endregion

            #region 同步86-87
            //同步86-87
            syncByNotch(ref widget, uiUpdate);
            #endregion

            // The file-name labels are refreshed after the sync, so syncAll alone also leaves them
            // current.
            active_mix.Content = deviceFileName;
            active_mic.Content = deviceFileName;
            active_aux.Content = deviceFileName;
            active_ampA.Content = deviceFileName;
            active_ampB.Content = deviceFileName;
        }

        #region 各ui控件的数据同步
        /// <summary>
        /// Volume group covering state indices 0-9: nine level sliders, their mute boxes and the
        /// line-out radio pair.
        /// </summary>
        private void syncVolume(ref userWidget widget, UiUpdate uiUpdate)
        {
            #region 同步01-09
            // Slider order must match mutes element by element, because UiUpdate receives both
            // arrays together in widget.
            Slider[] invokeData ={
                                          mix_ampa_level_slider,mix_ampb_level_slider,mix_aux_ampa_slider,
                                          mix_aux_ampb_slider,mix_masking_ampa_level_slider,
                                          mix_masking_ampb_level_slider,mix_master_ampa_slider,
                                          mix_master_ampb_slider,mix_line_level_output_slider,
                                      };
            // mute5 and mute7 are left out here; they belong to the privacy sliders handled by
            // syncPrivacy.
            CheckBox[] mutes = {
                                        mute0,mute1,mute2,mute3,mute4,
                                        mute6,mute8,mute9,mute10,
                                    };
            widget.m_sender = invokeData;
            widget.mute = mutes;
            #endregion
            RadioButton[] radios =
                            {
                                line_out_ampA,line_out_ampB
                            };
            // The line-out radio buttons travel as the extra argument so both line-out slots can
            // be reflected in the UI.
            uiUpdate.updateValue(ref widget, radios, ControlType.Volume);
        }

        /// <summary>
        /// Privacy group: the two masking privacy sliders paired with mute5 and mute7.
        /// </summary>
        private void syncPrivacy(ref userWidget widget, UiUpdate uiUpdate)
        {
            Slider[] invokeData = {
                                          mix_masking_ampa_privacy_slider,
                                          mix_masking_ampb_privacy_slider,
                                      };
            CheckBox[] mutes ={
                                          mute5,mute7
                                      };
            widget.m_sender = invokeData;
            widget.mute = mutes;
            uiUpdate.updateValue(ref widget, null, ControlType.Prprvacy);
        }

        /// <summary>
        /// Mic EQ bands come first and aux bands second, five each, giving the ten-entry order also
        /// used for MicAuxEqDb and MicAuxEqFq.
        /// </summary>
        private void syncMicAuxEq(ref userWidget widget, UiUpdate uiUpdate)
        {
            //同步16-25频率系数调节滚动条
            Slider[] invokeData =
                                        {
                                            mic_db_slider1,mic_db_slider2,mic_db_slider3,mic_db_slider4,mic_db_slider5,
                                            aux_db_slider1,aux_db_slider2,aux_db_slider3,aux_db_slider4,aux_db_slider5
                                        };
            // widget.mute is not reassigned here, so it still holds the privacy mutes from the
            // previous step.
            widget.m_sender = invokeData;
            uiUpdate.updateValue(ref widget, null, ControlType.MicAuxEq);
        }

        /// <summary>
        /// Twenty masking EQ sliders for amp A, in band order 1 to 20.
        /// </summary>
        private void syncMaskingEqA(ref userWidget widget, UiUpdate uiUpdate)
        {
            Slider[] invokeData = {
                                          masking_AmpA_slider1,	
                                          masking_AmpA_slider2,
                                          masking_AmpA_slider3,
                                          masking_AmpA_slider4,
                                          masking_AmpA_slider5,
                                          masking_AmpA_slider6,
                                          masking_AmpA_slider7,	
                                          masking_AmpA_slider8,	
                                          masking_AmpA_slider9,	
                                          masking_AmpA_slider10,	
                                          masking_AmpA_slider11,
                                          masking_AmpA_slider12,
                                          masking_AmpA_slider13,
                                          masking_AmpA_slider14,
                                          masking_AmpA_slider15,
                                          masking_AmpA_slider16,
                                          masking_AmpA_slider17,
                                          masking_AmpA_slider18,
                                          masking_AmpA_slider19,
                                          masking_AmpA_slider20
                                      };
            widget.m_sender = invokeData;
            uiUpdate.updateValue(ref widget, null, ControlType.MaskingEqA);
        }

        /// <summary>
        /// Twenty masking EQ sliders for amp B, in the same band order as amp A.
        /// </summary>
        private void syncMaskingEqB(ref userWidget widget, UiUpdate uiUpdate)
        {
            Slider[] invokeData ={
                                        masking_AmpB_slider1,masking_AmpB_slider2,
                                        masking_AmpB_slider3,masking_AmpB_slider4,
                                        masking_AmpB_slider5,masking_AmpB_slider6,
                                        masking_AmpB_slider7,masking_AmpB_slider8,	
                                        masking_AmpB_slider9,masking_AmpB_slider10,	
                                        masking_AmpB_slider11,masking_AmpB_slider12,
                                        masking_AmpB_slider13,masking_AmpB_slider14,
                                        masking_AmpB_slider15,masking_AmpB_slider16,
                                        masking_AmpB_slider17,masking_AmpB_slider18,
                                        masking_AmpB_slider19,masking_AmpB_slider20
                                  };
            widget.m_sender = invokeData;
            uiUpdate.updateValue(ref widget, null, ControlType.MaskingEqB);
        }

        /// <summary>
        /// High-pass group: enable check boxes go in m_sender and their frequency text boxes in the
        /// extra argument.
        /// </summary>
        private void syncHiPass(ref userWidget widget, UiUpdate uiUpdate)
        {
            CheckBox[] mutes ={
                                    mic_HPF,aux_HPF,mskA_HPF,mskB_HPF
                                };
            // High-pass frequencies use the even text boxes fq10-fq16, in mic, aux, masking A,
            // masking B order like the check boxes.
            TextBox[] fq ={
                                    fq10,fq12,fq14,fq16,
                                };
            widget.m_sender = mutes;
            uiUpdate.updateValue(ref widget, fq, ControlType.Hipass);
        }

        /// <summary>
        /// Low-pass group, built like the high-pass one.
        /// </summary>
        private void syncLowPass(ref userWidget widget, UiUpdate uiUpdate)
        {
            CheckBox[] mutes ={
                                        mic_LPF,aux_LPF,mskA_LPF,mskB_LPF,
                                    };
            // Low-pass frequencies use the odd text boxes fq11-fq17, interleaved with the
            // high-pass ones.
            TextBox[] fq ={
                                        fq11,fq13,fq15,fq17,
                                    };
            widget.m_sender = mutes;
            uiUpdate.updateValue(ref widget, fq, ControlType.LowPass);
        }

        /// <summary>
        /// Control group holding switches such as mic/line, phantom, EQ bypass and the pink/white
        /// noise selectors for both amps.
        /// </summary>
        private void syncControl(ref userWidget widget, UiUpdate uiUpdate)
        {
            // An Object array lets controls of differing types share one list; its twelve entries
            // are matched by position in UiUpdate.
            Object[] mutes =
            {
                        line_mic,aux_mute_receive,phantom,mix_ByPassEQ,mic_ByPassEQ,
                        aux_ByPassEQ,mskA_ByPassEQ,mskB_ByPassEQ,pink_a,white_a,pink_b,white_b,
            };
            widget.m_sender = mutes;
            uiUpdate.updateValue(ref widget, null, ControlType.Control);
        }

        /// <summary>
        /// Sensitivity and limiter sliders for mic and aux, in mic-vox, mic-limiter,
        /// aux-sensitivity, aux-limiter order.
        /// </summary>
        private void syncBySensLimit(ref userWidget widget, UiUpdate uiUpdate)
        {
            Slider[] invokeData =
            {
                        mic_vox_slider, mic_limiter_slider, aux_auxSensitivity_slider, aux_limiter_slider
            };
            widget.m_sender = invokeData;
            uiUpdate.updateValue(ref widget, null, ControlType.SensLimit);
        }

        /// <summary>
        /// Notch group: one frequency slider plus the feed_filter check box as its enable switch.
        /// </summary>
        private void syncByNotch(ref userWidget widget, UiUpdate uiUpdate)
        {
            Slider[] invokeData =
                                {
                                   mic_fc_slider2
                                };
            CheckBox[] mutes =
                                {
                                    feed_filter,
                                };
            widget.m_sender = invokeData;
            widget.mute = mutes;
            uiUpdate.updateValue(ref widget, null, ControlType.Notch);
        }
        #endregion

        /// <summary>
        /// Depth-first walk of the visual tree returning every descendant of type T; a match is
        /// added but not searched further, while a non-match is searched recursively.
        /// </summary>
        private List<T> FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {

            try
            {
                List<T> list = new List<T>();
                // The child count is read again on every pass of the loop.
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    //使用VisualTreeHelper.GetChild方法获取可视化树中指定类型的子对象
                    DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                    //如果DependencyObject类型的child变量存储的对象是T类型的变量
                    if (child != null && child is T)
                    {
                        //声明一个List的泛型对象,将所有DependencyObject类型的child变量存储的对象添加到列表

                        list.Add((T)child);
                    }
                    else
                    {
                        // Results of the nested call are appended in tree order, so index 0 is the
                        // first match found.
                        List<T> childofchildren = FindVisualChild<T>(child);
                        if (childofchildren != null)
                        {

                            list.AddRange(childofchildren);
                        }
                    }

                }
                return list;
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user and the method returns null instead of a
                // list.
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        #region 控制按钮
        /// <summary>
        /// 复选框按钮处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mute_Click(object sender, RoutedEventArgs e)
        {
            //启动控制复选框发送时分割静音标志
            int i = Convert.ToInt32(((CheckBox)sender).Tag);
            // The check box Tag maps to a muteSend index; 0-4 and 11-15 share indices 0-4, and 6
            // and 16 share index 5.
            switch (i)
            {
                case 0:
                case 11:
                    muteSend("9910", 0);
                    break;
                case 1:
                case 12:
                    muteSend("9910", 1);
                    break;
                case 2:
                case 13:
                    muteSend("9910", 2);
                    break;
                case 3:
                case 14:
                    muteSend("9910", 3);
                    break;
                case 4:
                case 15:
                    muteSend("9910", 4);
                    break;
                // Tags 5 and 7 are the privacy mutes, sent with the "9911" header as indices 9 and
                // 10.
                case 5:
                    muteSend("9911", 9);
                    break;
                case 6:
                case 16:
                    muteSend("9910", 5);
                    break;
                case 7:
                    muteSend("9911", 10);
                    break;
                // Tags 8-10 map to indices 6-8; index 8 is the line-out slider. Tags outside 0-16
                // send nothing.
                case 8:
                    muteSend("9910", 6);
                    break;
                case 9:
                    muteSend("9910", 7);
                    break;
                case 10:
                    muteSend("9910", 8);
                    break;

            }

        }

        /// <summary>
        /// Rebuilds one channel's level byte from its slider and mute box, stores it in SyncData
        /// and sends head + channel + value + "0055".
        /// </summary>
        private void muteSend(string head,int index)
        {
            // The mutes and sliders arrays are parallel and indexed by the value from Mute_Click:
            // 0-8 are volume channels, 9-10 the privacy pair.
            CheckBox[] mutes ={
                                  mute0,
                                  mute1,
                                  mute2,
                                  mute3,
                                  mute4,
                                  mute6,
                                  mute8,
                                  mute9,
                                  mute10, 
                                  mute5,
                                  mute7
              
                                  };
            Slider[] sliders ={
                                  mix_ampa_level_slider,
                                  mix_ampb_level_slider,
                                  mix_aux_ampa_slider,  
                                  mix_aux_ampb_slider,  
                                  mix_masking_ampa_level_slider,
                                  mix_masking_ampb_level_slider,
                                  mix_master_ampa_slider,
                                  mix_master_ampb_slider,
                                  mix_line_level_output_slider,
                                  mix_masking_ampa_privacy_slider,
                                  mix_masking_ampb_privacy_slider
                                  };
            String str = null;
            // When muted, bit 7 is ORed into the level byte; unmuted, the plain level is used.
            if (mutes[index].IsChecked.Value)
            {
                if (index < 8)
                {
                    // For index 2 with the slider at -20: (40 - 20) * 2 = 40 = 0x28, muted 0xA8,
                    // giving "991002A80055".
                    byte value = (byte)(0x80 | (40 + (int)sliders[index].Value) * 2);
                    str = head + string.Format("{0:X02}", index) + string.Format("{0:X02}", value) + "0055";
                    SyncData.Volume[index] = value;
                }
                else if (index == 8)
                {
                    // Line out is sent on channel 08 or 09 according to the radio button, and the
                    // muted path zeroes the other slot.
                    if (line_out_ampA.IsChecked.Value)
                    {
                        byte value = (byte)(0x80 | (40 + (int)sliders[index].Value) * 2);
                        SyncData.Volume[8] = value;
                        SyncData.Volume[9] = 0x00;
                        str = head + "08" + string.Format("{0:X02}", value) + "0055";
                    }
                    else if (line_out_ampB.IsChecked.Value)
                    {
                        byte value = (byte)(0x80 | (40 + (int)sliders[index].Value) * 2);
                        SyncData.Volume[9] = value;
                        SyncData.Volume[8] = 0x00;
                        str = head + "09" + string.Format("{0:X02}", value) + "0055";
                    }
                }
                else if (index == 9)
                {
                    // Privacy levels use an offset of 12 instead of 40: a slider at -2 gives (12 -
                    // 2) * 2 = 20 = 0x14, muted 0x94, sent as "991100940055".
                    byte value = (byte)(0x80 | (12 + (int)sliders[index].Value) * 2);
                    SyncData.Privacy[0] = value;
                    // The channel byte restarts at 00 and 01 for the privacy pair, even though
                    // their array indices are 9 and 10.
                    str = head + "00" + string.Format("{0:X02}", value) + "0055";
                }
                else if (index == 10)
                {
                    byte value = (byte)(0x80 | (12 + (int)sliders[index].Value) * 2);
                    SyncData.Privacy[1] = value;
                    str = head + "01" + string.Format("{0:X02}", value) + "0055";
                }

            }
            else
            {
                // The unmuted branch uses the same offsets as the muted one, without the 0x80
                // flag.
                int value = (int)sliders[index].Value;
                if(index == 9)
                {
                    value = (value + 12) * 2;
                    SyncData.Privacy[0] = (byte)value;
                    str = head + string.Format("{0:X02}", 0) + string.Format("{0:X02}", value) + "0055";
                }
                else if (index == 10)
                {
                    value = (value + 12) * 2;
                    SyncData.Privacy[1] = (byte)value;
                    str = head + string.Format("{0:X02}", 1) + string.Format("{0:X02}", value) + "0055";

                }
                else if (index == 8)
                {
                    // Unmuted line out updates only the selected slot and leaves the other slot as
                    // it was.
                    if (line_out_ampA.IsChecked.Value)
                    {
                        SyncData.Volume[8] = (byte)((value + 40) * 2);
                        str = head + "08" + string.Format("{0:X02}", (value + 40) * 2) + "0055";
                    }
                    else if (line_out_ampB.IsChecked.Value)
                    {
                        SyncData.Volume[9] = (byte)((value + 40) * 2);
                        str = head + "09" + string.Format("{0:X02}", (value + 40) * 2) + "0055";
                    }
                }
                else
                {
                    value = (value + 40) * 2;
                    SyncData.Volume[index] = (byte)value;
                    str = head + string.Format("{0:X02}", index) + string.Format("{0:X02}", value) + "0055";
                }

            }
            if (serialComm != null)
            {
                serialComm.sendData(str, true);
                // lastStr keeps the last frame actually sent; it is not updated when no port is
                // open.
                lastStr = str;
            }
        }

        /// <summary>
        /// Only Tag 0 acts, and only while the dialog reports windowOpen; it sends the same
        /// "9700050055" request used before saving to the device.
        /// </summary>
        private void upDownFile(object sender, RoutedEventArgs e, DialogState state)
        {
            Button button = sender as Button;
            switch (Convert.ToInt32(button.Tag))
            {
                case 0:
                    if (serialComm != null && state == DialogState.windowOpen)
                    {
                        //通知第一个连接设备发起成功的应答
                        serialComm.sendData("9700050055", true);
                    }
                    break;
                case 1:
                    break;
            }
        }

        /// <summary>
        /// The file is written first, then loadOrSaveIni runs with mode 1 for the same name.
        /// </summary>
        private void saveSetToIniFile(string fileName)
        {
            WriteHomniFile.WriteFile(fileName);
            loadOrSaveIni(1, fileName);
        }

        /// <summary>
        /// Serializes all SyncData into one hex string: each byte as two hex digits and each 16-bit
        /// value as four, in a fixed field order ending with "55".
        /// </summary>
        private StringBuilder getSyncDataStringBuilder()
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < SyncData.Volume.Length; i++)
            {
                // This check is always true inside the loop; every Volume byte is appended.
                if (i < SyncData.Volume.Length)
                    builder.Append(string.Format("{0:X02}", SyncData.Volume[i]));
            }

            for (int i = 0; i < SyncData.Privacy.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", SyncData.Privacy[i]));
            }

            // Ten mic/aux EQ bands, each written as a two-digit gain followed by a four-digit
            // frequency, six hex characters per band.
            for (int i = 0; i < 10; i++)
            {
                builder.Append(string.Format("{0:X02}{1:X04}"
                    , SyncData.MicAuxEqDb[i]
                    , SyncData.MicAuxEqFq[i]));
            }

            // Twenty masking EQ values for amp A, then twenty for amp B.
            for (int i = 0; i < 20; i++)
            {
                builder.Append(string.Format("{0:X02}", SyncData.MaskingEqA[i]));
            }


            for (int i = 0; i < 20; i++)
            {
                builder.Append(string.Format("{0:X02}", SyncData.MaskingEqB[i]));
            }

            // High-pass, low-pass and notch frequencies are 16-bit fields; Control and SensLimiter
            // are single bytes.
            for (int i = 0; i < SyncData.Hipass.Length; i++)
            {
                builder.Append(string.Format("{0:X04}", SyncData.Hipass[i]));
            }

            for (int i = 0; i < SyncData.Lowpass.Length; i++)
            {
                builder.Append(string.Format("{0:X04}", SyncData.Lowpass[i]));
            }

            for (int i = 0; i < SyncData.Control.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", SyncData.Control[i]));
            }

            for (int i = 0; i < SyncData.SensLimiter.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", SyncData.SensLimiter[i]));
            }

            for (int i = 0; i < SyncData.Notch.Length; i++)
            {
                builder.Append(string.Format("{0:X04}", SyncData.Notch[i]));
            }
            // Amp A schedule header: "00", the switch byte, then the constant 230 written as "E6".
            builder.Append("00" + string.Format("{0:X02}{1:X02}", SyncData.AmpaSwitch[0], 230));
            // Each schedule entry starts with its row and column as decimal digits ("00", "01" and
            // so on), then hour, minute and dB as hex bytes; row counts come from the hours array
            // and column counts from the minutes array.
            for (int i = 0; i < SyncData.AmpaHours.GetLength(0); i++)
            {
                for (int j = 0; j < SyncData.AmpaMins.GetLength(1); j++)
                {
                    builder.Append(string.Format("{0:D1}{1:D1}", i, j));
                    builder.Append(string.Format("{0:X02}{1:X02}{2:X02}",
                        SyncData.AmpaHours[i, j], SyncData.AmpaMins[i, j], SyncData.AmpaDb[i, j]));
                }
            }
            // Amp B schedule uses the same layout behind the "01" header.
            builder.Append("01" + string.Format("{0:X02}{1:X02}", SyncData.AmpbSwitch[0], 230));
            for (int i = 0; i < SyncData.AmpbHours.GetLength(0); i++)
            {
                for (int j = 0; j < SyncData.AmpbMins.GetLength(1); j++)
                {
                    builder.Append(string.Format("{0:D1}{1:D1}", i, j));
                    builder.Append(string.Format("{0:X02}{1:X02}{2:X02}",
                        SyncData.AmpbHours[i, j], SyncData.AmpbMins[i, j], SyncData.AmpbDb[i, j]));
                }
            }

            //年月日时分秒
            DateTime currentTime = DateTime.Now;
            // The current time goes in as six hex bytes with the year counted from 2000; a month
            // of 11 becomes "0B".
            string year = string.Format("{0:X02}", currentTime.Year - 2000);
            string month = string.Format("{0:X02}", currentTime.Month);
            string day = string.Format("{0:X02}", currentTime.Day);
            string hour = string.Format("{0:X02}", currentTime.Hour);
            string minute = string.Format("{0:X02}", currentTime.Minute);
            string second = string.Format("{0:X02}", currentTime.Second);
            builder.Append(year + month + day + hour + minute + second);

            // Filter enable flags follow the timestamp: high-pass, then low-pass, then the single
            // notch flag, and "55" closes the payload.
            for (int i = 0; i < SyncData.HiPassFlag.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", SyncData.HiPassFlag[i]));
            }

            for (int i = 0; i < SyncData.LowPassFlag.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", SyncData.LowPassFlag[i]));
            }

            builder.Append(string.Format("{0:X02}", SyncData.NotchFlag[0]));
            builder.Append("55");
            return builder;
        }

        /// <summary>
        /// 滑到滑块加载红色线条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loadRedLine(object sender, RoutedEventArgs e)
        {
            // Finds the line shapes inside the slider's template; the first one acts as the red
            // marker.
            List<System.Windows.Shapes.Line> lines = FindVisualChild<System.Windows.Shapes.Line>((Slider)sender);
            if (lines.Count > 0)
            {
                // The marker shows only while the slider sits exactly at 0 and is hidden at every
                // other value.
                if (((Slider)sender).Value == 0f)
                {
                    lines[0].Visibility = Visibility.Visible;
                }
                else
                {
                    lines[0].Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion

        /// <summary>
        /// sliderDown goes true for the keys that move a slider, so keyboard changes are flagged
        /// the same way as a drag; other keys are ignored.
        /// </summary>
        private void SliderKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    sliderDown = true;
                    break;
            }

        }

        /// <summary>
        /// Clears sliderDown when one of the same navigation keys is released.
        /// </summary>
        private void SliderKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.PageUp:
                case Key.PageDown:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    sliderDown = false;
                    break;
            }
        }

        /// <summary>
        /// Watchdog tick: syncFlag is reset to 0 on every tick, so it is still 0 at the next tick
        /// unless something set it in between.
        /// </summary>
        private void receiveLedData(object sender, ElapsedEventArgs e)
        {
            if (syncFlag == 0)
            {
                // The timer is stopped first so closing runs once; System.Timers ticks can run off
                // the UI thread, so closeLeds and closeDevice go through the Dispatcher.
                tm.Enabled = false;
                this.Dispatcher.BeginInvoke(new Action(closeLeds), null);
                this.Dispatcher.BeginInvoke(new Action(closeDevice), null);
            }
            syncFlag = 0;
        }

        /// <summary>
        /// Both disconnect paths drop the serial reference and flag; they differ only in the
        /// argument passed to CloseDevice.getInstance, 1 here and 0 in closeDevice.
        /// </summary>
        private void disconnectDevice()
        {
            serialComm = null;
            serialOpen = false;
            closeDeviceWindow = CloseDevice.getInstance(1);
        }
        private void closeDevice()
        {
            serialComm = null;
            serialOpen = false;
            closeDeviceWindow = CloseDevice.getInstance(0);
        }

        /// <summary>
        /// Sends the caller's prepared string as it is, and only when a port exists.
        /// </summary>
        private void SyncDateTime(String str)
        {
            if (serialComm != null)
            {
                serialComm.sendData(str, true);
            }
        }

        /// <summary>
        /// Serializes a fileData record with the same field order as getSyncDataStringBuilder and
        /// sends it as a "97" frame for slot index.
        /// </summary>
        private void uploadFileToDevice(int index, ref fileData mfileData, string fileName)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < mfileData.volumes.Length; i++)
            {
                if (i < mfileData.volumes.Length)
                    builder.Append(string.Format("{0:X02}", mfileData.volumes[i]));
            }

            for (int i = 0; i < mfileData.privacy.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", mfileData.privacy[i]));
            }

            // Each EQ gain is paired with the frequency at the same index, so mic_aux_eqfq must be
            // at least as long as mic_aux_eq.
            for (int i = 0; i < mfileData.mic_aux_eq.Length; i++)
            {
                builder.Append(string.Format("{0:X02}{1:X04}",
                                mfileData.mic_aux_eq[i], mfileData.mic_aux_eqfq[i]));
            }

            for (int i = 0; i < mfileData.masterA_eq.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", mfileData.masterA_eq[i]));
            }

            for (int i = 0; i < mfileData.masterB_eq.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", mfileData.masterB_eq[i]));
            }

            for (int i = 0; i < mfileData.hipass.Length; i++)
            {
                builder.Append(string.Format("{0:X04}", mfileData.hipass[i]));
            }
            for (int i = 0; i < mfileData.lowpass.Length; i++)
            {
                builder.Append(string.Format("{0:X04}", mfileData.lowpass[i]));
            }
            for (int i = 0; i < mfileData.control.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", mfileData.control[i]));
            }

            for (int i = 0; i < mfileData.sens_limit.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", mfileData.sens_limit[i]));
            }
            // The notch frequency is a single four-digit field here, written before the schedule
            // blocks.
            builder.Append(string.Format("{0:X04}", mfileData.notch));

            #region amp Switch
            // Amp A schedule block: "00", the switch byte and the fixed 230, then one entry per
            // hour/column pair.
            builder.Append("00" + string.Format("{0:X02}{1:X02}", mfileData.ampa_switch, 230));
            //四个小时段
            for (int i = 0; i < mfileData.ampa_hours.GetLength(0); i++)
            {
                // Columns are counted from the hours array, so ampa_mins and ampa_dbs must have at
                // least the same shape.
                for (int j = 0; j < mfileData.ampa_hours.GetLength(1); j++)
                {
                    //从哪个小时开始
                    builder.Append(string.Format("{0:D1}{1:D1}", i, j));
                    builder.Append(string.Format("{0:X02}{1:X02}{2:X02}", mfileData.ampa_hours[i, j],
                        mfileData.ampa_mins[i, j], mfileData.ampa_dbs[i, j]));
                }
            }
            builder.Append("01" + string.Format("{0:X02}{1:X02}", mfileData.ampb_switch, 230));
            //四个小时段
            for (int i = 0; i < mfileData.ampb_hours.GetLength(0); i++)
            {
                for (int j = 0; j < mfileData.ampb_hours.GetLength(1); j++)
                {
                    //从哪个小时开始
                    builder.Append(string.Format("{0:D1}{1:D1}", i, j));
                    builder.Append(string.Format("{0:X02}{1:X02}{2:X02}", mfileData.ampb_hours[i, j],
                        mfileData.ampb_mins[i, j], mfileData.ampb_dbs[i, j]));
                }
            }

            //年月日时分秒
            DateTime currentTime = DateTime.Now;
            // A fresh timestamp is taken at upload time, not read from the stored file data.
            string year = string.Format("{0:X02}", currentTime.Year - 2000);
            string month = string.Format("{0:X02}", currentTime.Month);
            string day = string.Format("{0:X02}", currentTime.Day);
            string hour = string.Format("{0:X02}", currentTime.Hour);
            string minute = string.Format("{0:X02}", currentTime.Minute);
            string second = string.Format("{0:X02}", currentTime.Second);
            builder.Append(year + month + day + hour + minute + second);
            #endregion
            // Flag bytes close the payload just as in getSyncDataStringBuilder, followed by the
            // "55" terminator.
            for (int i = 0; i < mfileData.hiPassFlag.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", mfileData.hiPassFlag[i]));
            }
            for (int i = 0; i < mfileData.lowPassFlag.Length; i++)
            {
                builder.Append(string.Format("{0:X02}", mfileData.lowPassFlag[i]));
            }

            builder.Append(string.Format("{0:X02}", mfileData.notchFlag[0]));
            builder.Append("55");

            // The payload always ends with "55", so this check only stops the send when no port
            // exists.
            if (serialComm != null && !builder.ToString().Equals(""))
            {
                String fileNameHex = null;
                // The file name goes out as the hex of its ASCII bytes; each character becomes one
                // byte, so the byte count equals fileName.Length.
                byte[] data = Encoding.ASCII.GetBytes(fileName);
                for (int i = 0; i < data.Length; i++)
                {
                    fileNameHex += string.Format("{0:X02}", data[i]);
                }
                // Frame layout: "97", a 16-bit length equal to payload bytes + 5 + name length,
                // slot index, name length, name hex, payload. A 150-byte payload, slot 5 and name
                // "ABC" give "97009E" + "05" + "03" + "414243" + payload.
                string frame = "97" + string.Format("{0:X04}"
                    , (builder.ToString().Length / 2 + 5 + fileName.Length)) +
                string.Format("{0:X02}", index) +
                string.Format("{0:X02}", fileName.Length) + fileNameHex + builder.ToString();
                serialComm.sendData(frame, true);

            }
        }

        #region 保存的UI控件事件
        private void SavePopup_Click(object sender, RoutedEventArgs e)
        {
            // Anchoring the popup to the clicked button places it beside that button.
            save_Device.PlacementTarget = (System.Windows.Controls.Button)sender;//设置popup相对按钮显示，不至于默认在左上角
            save_Device.IsOpen = true;

        }

        /// <summary>
        /// Sends the "9700050055" request, waits three seconds behind a waiting box, then opens the
        /// save dialog, which calls back into the device-save store.
        /// </summary>
        private void SaveToDevice_Click(object sender, RoutedEventArgs e)
        {
            if (serialComm != null)
            {
                serialComm.sendData("9700050055", true);
            }

            WaitingBox.Show(() => { System.Threading.Thread.Sleep(3000); }, "There is a kind of happiness,called waiting...");
            //通过读取MCU中保存的文件列表决定显示文件应从内存第几个位置开始
            WindowDialog.Show(mSaveFileToDeviceStore.SaveToDevice, ref serialComm, ref  mfileData);
        }

        /// <summary>
        /// Saves the current SyncData to device slot index under the given name, framed the same
        /// way as uploadFileToDevice.
        /// </summary>
        private void SaveToDevice(string fileName, int index)
        {
            string bareName = "";
            StringBuilder builder = new StringBuilder();

            if (fileName != null)
            {
                // A trailing ".ASPMG" is removed, case-sensitively: "Room1.ASPMG" becomes "Room1",
                // while "Room1.aspmg" is sent whole.
                if (fileName.EndsWith(".ASPMG"))
                {
                    bareName = fileName.Substring(0, fileName.LastIndexOf("."));
                }
                else
                {
                    bareName = fileName;
                }
                // Each character is encoded on its own, so the hex name has two digits per
                // character.
                for (int i = 0; i < bareName.Length; i++)
                {
                    ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                    int num = asciiEncoding.GetBytes(
                    bareName.Substring(i, 1))[0];
                    builder.Append(string.Format("{0:X02}", num));
                }

                // The payload is rebuilt on each call with a new timestamp, but every field has a
                // fixed width, so the length in the frame still matches the appended payload.
                if (serialComm != null && !getSyncDataStringBuilder().ToString().Equals(""))
                {
                    string frame = "97" + string.Format("{0:X04}{1:X02}"
                        , (getSyncDataStringBuilder().ToString().Length / 2 + 5 + bareName.Length), index) +
                    string.Format("{0:X02}", bareName.Length) + builder.ToString()
                    + getSyncDataStringBuilder().ToString();
                    serialComm.sendData(frame, true);
                    // Success is reported as soon as the frame is handed to serialComm; nothing is
                    // shown when fileName is null or no port exists.
                    CMessageBox.Show(CMessageBox.DialogStyle.OK, "File save successfully. ");
                }
            }
        }

        #endregion

        /// <summary>
        /// Enter commits the typed frequency by calling InputFc with this text box and no event
        /// arguments; other keys pass through.
        /// </summary>
        private void Fc_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    InputFc((TextBox)sender, null);
                    break;
            }
        }
    }
}
