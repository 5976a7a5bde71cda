/*
 * Runs the main window of a USB HID device configuration tool: window dragging, tab and
 * settings-menu navigation, bypass-EQ check boxes, EQ reset presets, project file saving and the
 * masking send buttons. Each page edits a local model (mixerModel, micAmodel, micBmodel,
 * ampAModel, ampBModel, auxAModel), and a clone of it is stored in the matching slot of
 * delayGetSetHID.Instance. That happens either when a bypass box changes or when
 * tabSteps_SelectionChanged finds the local and stored models differ. Per-channel isChanged flags
 * are raised just around a bypass clone and are tested by the tab handler before it clones, and
 * justConfigure, set by the disconnect menu item, turns the tab syncing off. device_setting, set
 * by the two save-popup openers, is tested with File.Exists to choose hardMute and to clear
 * pending power changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using WpfMg2240.cls;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Commands;
using MisaNix;
using WpfMg2240;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using Label = System.Windows.Controls.Label;
using TextBox = System.Windows.Controls.TextBox;
using RadioButton = System.Windows.Controls.RadioButton;
using TabControl = System.Windows.Controls.TabControl;


namespace WpfMg2240
{
    public partial class MainWindow : Window, DraletroLogin

    {
        private bool _sliderClicked;
        /// <summary>
        /// obj is the Icls instance the rest of the window leans on: the constructor hands it the
        /// models and validators, and later code asks it for connection state, the data directory,
        /// progress values and file listings.
        /// </summary>
        Icls obj = new Icls();
        /// <summary>
        /// Full paths of .mdu project files known to the window. Save_file_name adds a file it has
        /// just written, SavePopup_Click adds any file found in the Projects folder, and after
        /// either change the whole collection is passed to obj.get_all_files.
        /// </summary>
        ObservableCollection<String> file_name = new ObservableCollection<String>();
        core.Serials serial = new core.Serials();

        /// <summary>
        /// DataContext is set first so that the bindings created by InitializeComponent resolve
        /// against this window. initializeComponentNew runs before InitializeComponent, so at that
        /// point every named XAML element field is still null; only the window itself and fresh
        /// model and validation objects are passed in. The three date setters come last, after the
        /// named elements exist.
        /// </summary>
        public MainWindow()
        {
            DataContext = this;
            obj.initializeComponentNew(new mixer_model(), new micA_model(), new micB_model(), new ampA_model(), new ampB_model(),
                    new auxA_model(), new auxB_model(), this, new microphone_validation(), new aux_validation(),
                    new series_validation());
            InitializeComponent();
            setCompliedDateTime();
            setHelpCompliedDate();
            setDisclaimerDate();
            
        }

        /// <summary>
        /// Starts a window drag on a single left-button press. DragMove throws
        /// InvalidOperationException unless the left button is down, which the first test guards
        /// against, and ClickCount == 1 keeps a double-click from starting a drag.
        /// </summary>
        private void window_move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 1)
            {
                this.DragMove();
            }
        }

        private void close_application(object sender, RoutedEventArgs e)//For Application Close
        {
            this.Close();
        }

        private void Mini_size(object sender, RoutedEventArgs e)//for minimized the Window
        {
            this.WindowState = WindowState.Minimized;
        }

      

        #region tabcontrols
        /// <summary>
        /// Opens the settings view: the setting tab is selected, the main tab strip is hidden, the
        /// settings popup is shown, and the settings toggle is checked while the other-active
        /// toggle is cleared. settingPopup_Closed undoes the hiding, so the two handlers must stay
        /// paired.
        /// </summary>
        private void menu_setting(object sender, RoutedEventArgs e)//for opening the setting tab
        {
            setting.IsSelected = true;
            tabSteps.Visibility = Visibility.Collapsed;
            settingPopup.IsOpen = true;
            active_menu_setting.IsChecked = true;
            menu_other_active.IsChecked = false;
        }

        /// <summary>
        /// Only the tab strip and the settings toggle are restored here; setting stays selected
        /// until some other handler clears it.
        /// </summary>
        private void settingPopup_Closed(object sender, EventArgs e)//for closing the Settings tab
        {
            active_menu_setting.IsChecked = false;
            tabSteps.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs on every tab change and, for the page now selected, reconciles that page's local
        /// model with the copy held in delayGetSetHID.Instance, validates it and redraws the page.
        /// Each sync block needs justConfigure to be false and a live connection. The disconnect
        /// case in setting_menu sets justConfigure to true, which switches all of this syncing off.
        /// The tests are separate ifs, so more than one block can run in a single call.
        /// </summary>
        private void tabSteps_SelectionChanged(object sender, SelectionChangedEventArgs e)//for opening the menu tab
        {

            if (menu_Mixer.IsSelected == true && obj.globalConnection == true)// opening the mixer tab
            {
                // Selecting the mixer page outside justConfigure mode calls justConfigureJEO with
                // the firmware-version key, the HID enum values, device_id, the shared
                // backgroundWorker and a fresh mixer_model.
                if (justConfigure == false)
                {
                    justConfigureobeject.justConfigureJEO(this, this, Keys.GetFwVersion, Cmd.write, USB.HID.EEPROM, USB.HID.FW, USB.HID.AMPA_PANEL,
                                                                device_id, backgroundWorker,new mixer_model());
                }
            }
            // The other-active toggle routes to setting_menu. The event args here are
            // SelectionChangedEventArgs, whose Source is never a Button, so setting_menu's switch
            // sees null and only its first two assignments take effect.
            if (menu_other_active.IsChecked == true && obj.globalConnection == true) /// opening the other tab
            {
                setting.IsSelected = true;
                setting_menu(sender, e);

            }
            
            // The Mic A block runs while menu_inputs is selected, and like the Mic B, bs, masking
            // B and aux blocks it ends by deselecting setting.
            if (menu_inputs.IsSelected == true)//// Opening Mic A Tap
            {

                if (justConfigure == false && obj.getState().globalConnection == true)
                {
                     
                    // The stored Mic A copy is refreshed only when micAMIC_LINE.ByPassEQ.isChanged
                    // is false and isEqual reports a difference, so an unchanged model never
                    // produces a new clone.
                    if (micAMIC_LINE.ByPassEQ.isChanged == false && !micAmodel.isEqual(delayGetSetHID.Instance.MicAModel))
                    {
                        delayGetSetHID.Instance.MicAModel = micAmodel.clone();
                    }

                    // A pending Mic A power change is cleared once the observer's mtA flag is set
                    // and the device_setting file exists on disk.
                    if (micAmodel.isPowerChanged && obj.getState().mtA == true && File.Exists(this.device_setting))
                    {
                        micAmodel.isPowerChanged = false;
                    }
                    // Validation and setMICUI(false) run on every connected visit, changed or not.
                    // The bypass flag is lowered last so the next visit starts with it false.
                    micA_validation.validate("micAmodel",micAmodel, true);
                    setMICUI(false);
                    micAMIC_LINE.ByPassEQ.isChanged = false;
                }
                setting.IsSelected = false;
            }

            // The Mic B block runs while menu_outputs is selected.
            if (menu_outputs.IsSelected == true)/// Opening Mic B Tab
            {


                if (justConfigure == false && obj.getState().globalConnection == true)
                {
                    // Before Mic B is handled, Mic A is validated and redrawn again whenever
                    // isModeChanged reports a mode difference between the two mic models.
                    if (micA_model.isModeChanged(micAmodel, micBmodel)) {

                        micA_validation.validate("micAmodel", micAmodel, true);
                        setMICUI(false);

                    }
                    // The same guard as for Mic A, but using the micBIN_AUX_LINE bypass flag and
                    // the stored MicBModel.
                    if (micBIN_AUX_LINE.ByPassEQ.isChanged == false && !micBmodel.isEqual(delayGetSetHID.Instance.MicBModel)) {
                        delayGetSetHID.Instance.MicBModel = micBmodel.clone();
                    }
                    if (micBmodel.isPowerChanged && obj.getState().mtB == true && File.Exists(this.device_setting))
                    {
                        micBmodel.isPowerChanged = false;
                    }
                    // Mic B is validated and redrawn on every connected visit, and its bypass flag
                    // is then cleared.
                    micB_validation.validate("micBmodel",micBmodel, true);
                    setMIC2UI(false);
                    micBIN_AUX_LINE.ByPassEQ.isChanged = false;
                }
                setting.IsSelected = false;
            }
            // When bs is selected, the masking A model ampAModel is synced with the stored
            // AmpAModel.
            if (bs.IsSelected == true)//// for opening the Bs Tap
            {
                if (justConfigure == false && obj.getState().globalConnection == true)
                {
                    
                    // Because && binds tighter than ||, this reads as three alternatives. The
                    // first is that no EQ-bypass or limiter change is flagged and the stored copy
                    // differs. The second is that the stored mix is Pink and the local one White,
                    // and the third is the reverse. A Pink/White swap in either direction
                    // therefore forces a fresh clone even while a change flag is set.
                    if ((!maskA_Eq_ByPass.isChanged && !maskA_limiter.isChanged && !delayGetSetHID.Instance.AmpAModel.isEqual(ampAModel)) || delayGetSetHID.Instance.AmpAModel.mix == (byte)USB.HID.HID_MASKING_AMP_MIX.Pink && ampAModel.mix == (byte)USB.HID.HID_MASKING_AMP_MIX.White || delayGetSetHID.Instance.AmpAModel.mix == (byte)USB.HID.HID_MASKING_AMP_MIX.White && ampAModel.mix == (byte)USB.HID.HID_MASKING_AMP_MIX.Pink)
                    {
                        delayGetSetHID.Instance.AmpAModel = ampAModel.clone();
                    }
                    if (ampAModel.hardMute == false && obj.getState().maskingA == 2 && File.Exists(this.device_setting))
                    {
                        ampAModel.hardMute = false;
                    }
                    // Masking A is validated and redrawn only when ampA_model.isModeChanged
                    // reports a difference between the A and B amp models; the two change flags
                    // below are cleared either way.
                    if (ampA_model.isModeChanged(ampAModel, ampBModel)) {
                    ampA_validation.validate("ampAModel",ampAModel, true);
                    setMASKINGAUI(false);
                    }
                    maskA_Eq_ByPass.isChanged = false;
                    maskA_limiter.isChanged = false;
                }
                setting.IsSelected = false;
            }

            // The masking B block runs while menu_maskingB is selected.
            if (menu_maskingB.IsSelected == true)/// For Opening the Bs Tap
            {
                if (justConfigure == false && obj.getState().globalConnection == true)
                {
                    
                    // This is the same three-way test as for masking A but without the limiter
                    // flag: either no bypass change is flagged and the models differ, or the mix
                    // swapped between Pink and White.
                    if ((!maskB_Eq_ByPass.isChanged && !delayGetSetHID.Instance.AmpBModel.isEqual(ampBModel)) || delayGetSetHID.Instance.AmpBModel.mix == (byte)USB.HID.HID_MASKING_AMP_MIX.Pink && ampBModel.mix == (byte)USB.HID.HID_MASKING_AMP_MIX.White || delayGetSetHID.Instance.AmpBModel.mix == (byte)USB.HID.HID_MASKING_AMP_MIX.White && ampBModel.mix == (byte)USB.HID.HID_MASKING_AMP_MIX.Pink)
                    {
                        delayGetSetHID.Instance.AmpBModel = ampBModel.clone();
                    }

                    if (ampBModel.hardMute == false && obj.getState().maskingB == 2 && File.Exists(this.device_setting))
                    {
                        ampBModel.hardMute = false;
                    }
                    // Masking B also relies on ampA_model.isModeChanged over the A and B models to
                    // decide whether to validate and redraw. The bypass and limiter flags are
                    // cleared afterwards whichever way that goes.
                    if (ampA_model.isModeChanged(ampAModel, ampBModel)) {
                        ampB_validation.validate( "ampBModel",ampBModel, true);
                        setMASKINGBUI(false);
                        maskB_Eq_ByPass.isChanged = false;
                    }
                    maskB_Eq_ByPass.isChanged = false;
                    mskB_limiter.isChanged = false;
                }
                setting.IsSelected = false;
            }
            // The aux block runs while menu_aux is selected.
            if (menu_aux.IsSelected == true)  ///For Opening the Aux Tap 
            {
                if (justConfigure == false && obj.getState().globalConnection == true)
                {
                    
                    // Aux is re-cloned when no bypass or limiter change is flagged and the models
                    // differ. It is also re-cloned whenever limSensitivity differs, and that case
                    // ignores the flags.
                    if ((!aux_Eq_ByPass.isChanged && !aux_limiter.isChanged && !delayGetSetHID.Instance.AuxAModel.isEqual(auxAModel)) || delayGetSetHID.Instance.AuxAModel.limSensitivity != auxAModel.limSensitivity)
                    {
                        delayGetSetHID.Instance.AuxAModel = auxAModel.clone();
                    }

                    // A pending aux power change is cleared when the observer's AuxA flag is set
                    // and the device_setting file exists.
                    if (auxAModel.isPowerChanged && obj.getState().AuxA == true && File.Exists(this.device_setting))
                    {
                        auxAModel.isPowerChanged = false;
                    }
                    // As with Mic A, aux is validated and redrawn on every connected visit, and
                    // both of its change flags are then cleared.
                    auxA_validation.validate("auxAModel",auxAModel, true);
                    setAUXUI(false);
                    aux_Eq_ByPass.isChanged = false;
                    aux_limiter.isChanged = false;
                }
                setting.IsSelected = false;
            }

            // The output log goes to obj.TapChanged only if all of these hold: the connection is
            // live, the device reported under device_id["size"] is not eDevice_MP2240, and
            // backup_check, timecheck and device_check are all false.
            if (state.globalConnection == true && device_id["size"] != (int)USB.HID.HID_DEVICE.eDevice_MP2240 && backup_check == false && timecheck == false && device_check == false)
            {
                // The path is getDataDir() plus \log\output.txt; if the file is absent, nothing is
                // passed on.
                string path = getDataDir() + "\\log\\output.txt";
                if (File.Exists(path))
                {
                    obj.TapChanged(path);
                }
                timecheck = false;
            }
            // While ticks is 0, the timer gets a one-second interval, dispatcherTimer_Tick is
            // attached and the timer is started. DispatcherTimer raises Tick on the UI thread, so
            // that handler runs alongside these event handlers, not in parallel with them.
            if (ticks == 0)
            {
                dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.IsEnabled = true;
                dispatcherTimer.Start();
            }

        }


        #endregion


        #region checkbox_controls

        /// <summary>
        /// Shared handler for several check boxes, dispatched on the sender's Name. The reflection
        /// lookup returns the same string as checkBox.Name, and the cast throws
        /// InvalidCastException if a non-CheckBox control is wired here. For the five bypass boxes
        /// it stores a clone of the matching model in delayGetSetHID.Instance with that channel's
        /// change flag raised, then shows or hides the response curve. An unknown name reaches
        /// Debug.Assert(false), which only fires in debug builds.
        /// </summary>
        private void byPassEQ(object sender, RoutedEventArgs e)//by Pass Equalizer method start
        {
            var checkBox = (CheckBox)sender;
            
            switch (checkBox.GetType().GetProperty("Name").GetValue(checkBox, null).ToString())
            {
                case "mix_ByPassEQ":
                    {
                        // The flag is raised just before the clone is made and lowered right after
                        // the assignment, so it is true while the clone is made and stored and
                        // false again on the live mixerModel afterwards.
                        mixerModel.isByPassEQChanged = true;
                        delayGetSetHID.Instance.MixerModel = mixerModel.clone();
                        mixerModel.isByPassEQChanged = false;

                        // With bypass on, the response curve is hidden. With bypass off, both
                        // filter boxes are unchecked, the two fq text boxes read OFF and the curve
                        // is shown again.
                        if (true == mixerModel.ByPassEQ)
                        {
                            mix_response_curves.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            mic_HPF.IsChecked = false;
                            mic_LPF.IsChecked = false;
                            fq10.Text = "OFF";
                            fq10.InvalidatePropertySource();
                            fq11.Text = "OFF";
                            fq11.InvalidatePropertySource();
                            mix_response_curves.Visibility = Visibility.Visible;
                        }
                        break;
                        
                    }
                case "mic_ByPassEQ":
                    {
                        // For Mic A the flag lives on micAMIC_LINE.ByPassEQ and not on the model;
                        // tabSteps_SelectionChanged skips its own Mic A clone whenever that flag
                        // is true.
                        micAMIC_LINE.ByPassEQ.isChanged = true;
                        delayGetSetHID.Instance.MicAModel = micAmodel.clone();
                        micAMIC_LINE.ByPassEQ.isChanged = false;

                        if (true == micAmodel.ByPassEQ)
                        {
                            response_curve.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            mic_HPF.IsChecked = false;
                            mic_LPF.IsChecked = false;
                            fq12.Text = "OFF";
                            fq12.InvalidatePropertySource();
                            fq13.Text = "OFF";
                            fq13.InvalidatePropertySource();
                            response_curve.Visibility = Visibility.Visible;
                        }
                        break;
                        
                    }
                case "aux_ByPassEQ":
                    {
                        // Aux follows the same raise, clone and lower order, using
                        // aux_Eq_ByPass.isChanged, which the aux block of the tab handler also
                        // tests.
                        aux_Eq_ByPass.isChanged = true;
                        delayGetSetHID.Instance.AuxAModel = auxAModel.clone();
                        aux_Eq_ByPass.isChanged = false;

                        if (true == auxAModel.ByPassEQ)
                        {
                            aux_response_curve.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            aux_HPF.IsChecked = false;
                            aux_LPF.IsChecked = false;
                            fq14.Text = "OFF";
                            fq14.InvalidatePropertySource();
                            fq15.Text = "OFF";
                            fq15.InvalidatePropertySource();
                            aux_response_curve.Visibility = Visibility.Visible;
                        }
                        break;
                        
                    }
                case "mskA_ByPassEQ":
                    {
                        // Masking A uses maskA_Eq_ByPass.isChanged, the flag the bs block of the
                        // tab handler checks before cloning ampAModel.
                        maskA_Eq_ByPass.isChanged = true;
                        delayGetSetHID.Instance.AmpAModel = ampAModel.clone();
                        maskA_Eq_ByPass.isChanged = false;

                        if (true == ampAModel.ByPassEQ)
                        {
                            maskingA_response_curves.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            mskA_HPF.IsChecked = false;
                            mskA_LPF.IsChecked = false;
                            fq16.Text = "OFF";
                            fq16.InvalidatePropertySource();
                            fq17.Text = "OFF";
                            fq17.InvalidatePropertySource();
                            maskingA_response_curves.Visibility = Visibility.Visible;
                        }
                        break;
                        
                    }
                case "mskB_ByPassEQ":
                    {
                        // Masking B uses maskB_Eq_ByPass.isChanged, the flag the masking B tab
                        // block checks before cloning ampBModel.
                        maskB_Eq_ByPass.isChanged = true;
                        delayGetSetHID.Instance.AmpBModel = ampBModel.clone();
                        maskB_Eq_ByPass.isChanged = false;

                        if (true == ampBModel.ByPassEQ)
                        {
                            maskingB_response_curves.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            mskB_HPF.IsChecked = false;
                            mskB_LPF.IsChecked = false;
                            fq16.Text = "OFF";
                            fq16.InvalidatePropertySource();
                            fq17.Text = "OFF";
                            fq17.InvalidatePropertySource();
                            maskingB_response_curves.Visibility = Visibility.Visible;
                        }
                        break;
                        
                    }
                // Each of the next four cases stores a fresh clone only while its bypass is on.
                // feed_filter tests the stored mixer copy in delayGetSetHID.Instance, whereas
                // line_mic, aux_mute_recive and phantom test the live models.
                case "feed_filter":
                    {
                        if (true == delayGetSetHID.Instance.MixerModel.ByPassEQ)
                        {
                            mixerModel.isByPassEQChanged = true;
                            delayGetSetHID.Instance.MixerModel = mixerModel.clone();
                            mixerModel.isByPassEQChanged = false;
                        }
                        break;
                        
                    }
                case "line_mic":
                    {
                        if (true == micAmodel.ByPassEQ)
                        {
                            micAMIC_LINE.ByPassEQ.isChanged = true;
                            delayGetSetHID.Instance.MicAModel = micAmodel.clone();
                            micAMIC_LINE.ByPassEQ.isChanged = false;
                        }
                        break;
                        
                    }
                case "aux_mute_recive":
                    {
                        if (true == auxAModel.ByPassEQ)
                        {
                            aux_Eq_ByPass.isChanged = true;
                            delayGetSetHID.Instance.AuxAModel = auxAModel.clone();
                            aux_Eq_ByPass.isChanged = false;
                        }
                        break;
                        
                    }
                case "phantom":
                    {
                        if (true == micAmodel.ByPassEQ)
                        {
                            micAMIC_LINE.ByPassEQ.isChanged = true;
                            delayGetSetHID.Instance.MicAModel = micAmodel.clone();
                            micAMIC_LINE.ByPassEQ.isChanged = false;
                        }
                        break;
                        
                    }
                default:
                    {
                        Debug.Assert(false);
                        break;
                        
                    }
            }

        }// End of by Pass Equalizer method

        #endregion

        #region load_popup_button_click

        #region unwanted popup
        /// <summary>
        /// Acts only while the observer reports a connection. The JEO folder under obj.getDataDir()
        /// is created if needed and becomes the dialog's start folder. device_name shows MDU FILE
        /// NAME until a file is chosen. On cancel or an empty name, that text stays and SendEEPROM
        /// is not called.
        /// </summary>
        private void Save_Project_Click(object sender, RoutedEventArgs e)// for saving the device settings
        {
            if (observer.getState()["globalConnection"] == true)
            {

                if (!Directory.Exists(obj.getDataDir() + "JEO"))
                {
                    Directory.CreateDirectory(obj.getDataDir() + "JEO");
                }

                device_name.Content = "MDU FILE NAME";
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();

                saveFileDialog1.InitialDirectory = obj.getDataDir() + "JEO";
                saveFileDialog1.Filter = "mdu files (*.mdu)|*.mdu";
                saveFileDialog1.FilterIndex = 2;
                saveFileDialog1.RestoreDirectory = true;
                // This is the WinForms SaveFileDialog, so ShowDialog returns a
                // System.Windows.Forms.DialogResult, not the WPF nullable bool.
                System.Windows.Forms.DialogResult dialogResult = saveFileDialog1.ShowDialog();
                if (dialogResult == System.Windows.Forms.DialogResult.OK && saveFileDialog1.FileName.Length > 0)
                {
                    device_name.Content = saveFileDialog1.FileName;
                    // Only the last backslash segment is kept, with its extension: for example,
                    // ...\JEO\lobby.mdu becomes lobby.mdu.
                    string[] filename = device_name.Content.ToString().Split('\\');
                    device_name.Content = filename[filename.Length - 1];
                    SendEEPROM();
                }
            }
        }

        /// <summary>
        /// Same flow as Save_Project_Click, but rooted in the Projects folder and finishing with
        /// SendSD instead of SendEEPROM.
        /// </summary>
        private void Save_Project_Click1(object sender, RoutedEventArgs e)
        {
            if (observer.getState()["globalConnection"] == true)
            {

                if (!Directory.Exists(obj.getDataDir() + "Projects"))
                {
                    Directory.CreateDirectory(obj.getDataDir() + "Projects");
                }
                device_name.Content = "MDU FILE NAME";
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();

                saveFileDialog1.InitialDirectory = obj.getDataDir() + "Projects";
                saveFileDialog1.Filter = "mdu files (*.mdu)|*.mdu";
                saveFileDialog1.FilterIndex = 2;
                saveFileDialog1.RestoreDirectory = true;
                System.Windows.Forms.DialogResult dialogResult = saveFileDialog1.ShowDialog();
                if (dialogResult == System.Windows.Forms.DialogResult.OK && saveFileDialog1.FileName.Length > 0)
                {
                    device_name.Content = saveFileDialog1.FileName;
                    string[] filename = device_name.Content.ToString().Split('\\');
                    device_name.Content = filename[filename.Length - 1];
                    SendSD();

                }
            }
        }

        #endregion


        /// <summary>
        /// Writes a new project file named from txt_file_name into the Projects folder; for
        /// example, the text room1 gives getDataDir() + \Projects\room1.mdu. An existing file of
        /// that name is never overwritten: the whole block is skipped and nothing is reported.
        /// </summary>
        private void Save_file_name(object sender, EventArgs e)// for saving the device settings
        {
            if (observer.getState()["globalConnection"] == true)
            {
                mix_settings mix = new mix_settings();
                string name = getDataDir() + "\\Projects\\" + txt_file_name.Text + ".mdu";
                if (!File.Exists(name))
                {
                    // After saveFile, the full path joins file_name, device_name shows the bare
                    // name without extension, obj.get_all_files receives the updated list, and the
                    // IsOpen popup opens.
                    saveFile(name);
					 file_name.Add(name);
                    device_name.Content = txt_file_name.Text;
					obj.get_all_files(file_name);
                    IsOpen.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Returns the window to its disconnected look: both save popups are closed, obj and state
        /// are told there is no connection, every menu toggle is unchecked, and the eight mute
        /// toggles and the mixer LED toggles are cleared.
        /// </summary>
        public void connected_without_device() {
            IsOpen.IsOpen = false;
            save_Device.IsOpen = false;
            obj.preConnectState(false);
            state.mixerConnect(false);
            menu_other_active.IsChecked = false;
            menu_inputs.IsChecked = false;
            menu_outputs.IsChecked = false;
            menu_maskingA.IsChecked = false;
            menu_maskingB.IsChecked = false;
            menu_aux.IsChecked = false;
            active_menu_setting.IsChecked = false;

            mute0.IsChecked = false;
            mute1.IsChecked = false;
                                mute2.IsChecked = false;
                                mute3.IsChecked = false;
                                mute4.IsChecked = false;
                                mute5.IsChecked = false;
                                mute6.IsChecked = false;
                                mute7.IsChecked = false;
                                mix_mic_line_led.IsChecked = false;
                                mix_aux_led.IsChecked = false;
                                mix_maskingA_green_led.IsChecked = false;
                                mix_maskingA_Orange_led.IsChecked = false;
                                mix_maskingB_green_led.IsChecked = false;
                                mix_maskingB_Orange_led.IsChecked = false;

                                mix_mic_ampb_level_Green_LED.IsChecked = false;
                                mix_mic_ampa_level_Green_LED.IsChecked = false;
                                mix_aux_ampb_level_Green_LED.IsChecked = false;
                                mix_aux_ampa_level_Green_LED.IsChecked = false;
                                mix_masking_ampa_level_Green_LED.IsChecked = false;
                                mix_masking_ampa_level_Orange_LED.IsChecked = false;
                                mix_masking_ampb_level_Green_LED.IsChecked = false;
                                mix_masking_ampb_level_Orange_LED.IsChecked = false;
                                mix_master_ampa_level_Green_LED.IsChecked = false;
                                mix_master_ampb_level_Green_LED.IsChecked = false;
                                mix_master_ampa_level_Orange_LED.IsChecked = false;
                                mix_master_ampb_level_Orange_LED.IsChecked = false;

                                mix_masterA_led.IsChecked = false;
            mix_masterB_led.IsChecked = false;
        }

        #region transimitt_from_device

        /// <summary>
        /// Sends masking amp B. It sets state.maskingB to 2, sets hardMute to true when the
        /// device_setting file exists and false otherwise, and then starts backgroundWorker.
        /// RunWorkerAsync throws InvalidOperationException if the worker is still busy from an
        /// earlier run. The progress values 1, 50 and 100 are set on the UI thread around that
        /// start, so they mark steps of this handler and not the worker's own progress.
        /// </summary>
        private void SendToDevice_AmpB_Click(object sender, RoutedEventArgs e)
        {
            disclaimer.IsOpen = false;
            state.maskingB = 2;
            if (File.Exists(device_setting))
                ampBModel.hardMute = true;
            else
                ampBModel.hardMute = false;
            if (obj.getState().globalConnection == true)
            {
                obj.getState().progressBar = 1;

            }
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;

            backgroundWorker.RunWorkerAsync();
            bs.IsSelected = true;
            save_Device.IsOpen = false;
            if (obj.getState().globalConnection == true)
            {
                obj.getState().progressBar = 50;

            }


            // These six lines print calculatebgToMaster results for bgLimVal and for half of it at
            // three scalings. Debug.WriteLine is conditional on DEBUG, so in release builds the
            // calls and their arguments are not evaluated at all.
            Debug.WriteLine(observer.calculatebgToMaster(ampBModel.bgLimVal) * 25 / 256);
            Debug.WriteLine(observer.calculatebgToMaster(ampBModel.bgLimVal / 2) * 25 / 256);


            Debug.WriteLine(observer.calculatebgToMaster(ampBModel.bgLimVal) * 128 / (256 * 8));
            Debug.WriteLine(observer.calculatebgToMaster(ampBModel.bgLimVal / 2) * 128 / (256 * 8));
            Debug.WriteLine(observer.calculatebgToMaster(ampBModel.bgLimVal) * 256 / (256 * 8));
            Debug.WriteLine(observer.calculatebgToMaster(ampBModel.bgLimVal / 2) * 256 / (256 * 8));
            // The page is redrawn with setMASKINGBUI(true) only if the observer still reports a
            // connection.
            if (observer.getState()["globalConnection"] == true)
            {
                setMASKINGBUI(true);
            }
            if (obj.getState().globalConnection == true)
            {
                obj.getState().progressBar = 100;

            }
            device_check = true;
            device_check = false;
        }

        #endregion

        #endregion

        #region menu_button_click

        #region unwanted_function

        /// <summary>
        /// Toggle handler for the mixer and Mic A buttons. A click selects the tab if it is not
        /// already selected and closes the settings, file1, device and device_information popups; a
        /// click on an already selected tab deselects it. e.Source is cast directly to Button,
        /// which throws for any other source, and a name matching neither case only clears setting.
        /// </summary>
        private void menu_input_click(object sender, RoutedEventArgs e)
        {

            setting.IsSelected = false;
            switch (((Button)e.Source).Name)
            {
                case "setting_mixer_button":
                    if (menu_Mixer.IsSelected == false)
                    {
                        menu_Mixer.IsSelected = true;
                        settingPopup.IsOpen = false;
                        setting.IsSelected = false;
                        tabSteps.Visibility = Visibility.Visible;
                        file1.IsOpen = false;
                        device.IsOpen = false;
                        device_information.IsOpen = false;
                        // Selecting the mixer also writes EEPROM_OK to eMainProgram over HID, but
                        // only when globalEnable is 1.
                        if (observer.getState()["globalEnable"] == 1)
                            USB.HID.Instance.HID_Write((UInt16)USB.HID.HID_DEVICE.eMainProgram, (UInt16)USB.HID.EEPROM.EEPROM_OK, 0, 0, 0);
                    }
                    else
                    {
                        menu_Mixer.IsSelected = false;
                        setting.IsSelected = false;
                    }
                    break;
                case "setting_mic_a_button":
                    if (menu_inputs.IsSelected == false)
                    {
                        menu_inputs.IsSelected = true;
                        settingPopup.IsOpen = false;
                        setting.IsSelected = false;
                        tabSteps.Visibility = Visibility.Visible;
                        file1.IsOpen = false;
                        device.IsOpen = false;
                        device_information.IsOpen = false;

                    }
                    else
                    {
                        menu_inputs.IsSelected = false;
                        setting.IsSelected = false;
                    }

                    break;
            }
        }
        /// <summary>
        /// Uses the same toggle pattern as menu_input_click, for the Mic B and masking A buttons.
        /// </summary>
        private void menu_output_click(object sender, RoutedEventArgs e)
        {

            setting.IsSelected = false;
            switch (((Button)e.Source).Name)
            {
                case "setting_mic_b_button":
                    if (menu_outputs.IsSelected == false)
                    {
                        menu_outputs.IsSelected = true;
                        settingPopup.IsOpen = false;
                        setting.IsSelected = false;
                        tabSteps.Visibility = Visibility.Visible;
                        file1.IsOpen = false;
                        device.IsOpen = false;
                        device_information.IsOpen = false;
                    }
                    else
                    {
                        menu_outputs.IsSelected = false;
                        setting.IsSelected = false;
                    }
                    break;
                case "masking_a_button":
                    if (menu_maskingA.IsSelected == false)
                    {
                        menu_maskingA.IsSelected = true;
                        settingPopup.IsOpen = false;
                        setting.IsSelected = false;
                        tabSteps.Visibility = Visibility.Visible;
                        file1.IsOpen = false;
                        device.IsOpen = false;
                        device_information.IsOpen = false;
                    }
                    else
                    {
                        menu_maskingA.IsSelected = false;
                        setting.IsSelected = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Uses the same toggle pattern, for the masking B and aux buttons.
        /// </summary>
        private void menu_outlay_click(object sender, RoutedEventArgs e)
        {

            setting.IsSelected = false;

            switch (((Button)e.Source).Name)
            {
                case "masking_b_button":
                    if (menu_maskingB.IsSelected == false)
                    {
                        menu_maskingB.IsSelected = true;
                        settingPopup.IsOpen = false;
                        setting.IsSelected = false;
                        tabSteps.Visibility = Visibility.Visible;
                        file1.IsOpen = false;
                        device.IsOpen = false;
                        device_information.IsOpen = false;
                    }
                    else
                    {
                        menu_maskingB.IsSelected = false;
                        setting.IsSelected = false;
                    }
                    break;
                case "setting_aux_button":
                    if (menu_aux.IsSelected == false)
                    {
                        menu_aux.IsSelected = true;
                        settingPopup.IsOpen = false;
                        setting.IsSelected = false;
                        tabSteps.Visibility = Visibility.Visible;
                        file1.IsOpen = false;
                        device.IsOpen = false;
                        device_information.IsOpen = false;
                    }
                    else
                    {
                        menu_aux.IsSelected = false;
                        setting.IsSelected = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each button copies its own log over optimized_log.txt, with overwrite allowed, and
        /// readHelpLog then reads that copy, so the reader always opens the same file name.
        /// File.Copy throws FileNotFoundException if the source log is missing.
        /// </summary>
        private void menu_down_click(object sender, RoutedEventArgs e)
        {
            setting.IsSelected = false;

            switch (((Button)e.Source).Name)
            {
                case "min_button":
                    File.Copy(getDataDir() + "log\\minmized_log.txt", getDataDir() + "log\\optimized_log.txt", true);
                    readHelpLog(getDataDir() + "log\\optimized_log.txt");
                    break;
                case "help_button":
                    File.Copy(getDataDir() + "log\\help_log.txt", getDataDir() + "log\\optimized_log.txt", true);
                    readHelpLog(getDataDir() + "log\\optimized_log.txt");
                    break;
            }
        }

        #endregion



        #endregion



        #region setting_popup_button_click

        /// <summary>
        /// Checks schudlerA and hands a new ALNT_TIME_SLIDERA the masking A scheduler LED followed
        /// by a long fixed list of curves, tracks, text boxes and channel controls. The arguments
        /// are positional, so their order must match SchedulerState exactly. show_Scheduler_ampB
        /// passes the same list after its own LED.
        /// </summary>
        private void show_Scheduler(object sender, RoutedEventArgs e)
        {
            schudlerA.IsChecked = true;
            ALNT_TIME_SLIDERA ss = new ALNT_TIME_SLIDERA();
            ss.SchedulerState(maskingA_scheduler_led, mix_response_curves, response_curve, maskingA_response_curves, maskingB_response_curves,
                aux_response_curve, level_curve, limiter_curve, auxSenivity_curve, auxLevel_curve, privacy_curve, maskingAmpa_level_curve,
                maskingAmpa_privacy_curve, maskingAmpb_level_curve, maskingAmpb_privacy_curve, maskingMasterAmpa_level_curve, maskingMasterAmpb_level_curve,
                lineLevelOutput_curve, maskingALimiter_curve, maskingBLimiter_curve, maskingALevel_curve, maskingAPrivacy_curve, maskingBLevel_curve, maskingBPrivacy_curve,
                mixMic_amp_curve, mixMicB_curve,
                mic_vox_track, mic_limiter_track, mic_fc_track1, mic_fc_track2, mic_fc_track3, mic_fc_track4, mic_fc_track5, mic_HPF1_track, mic_LPF1_track, mic_ampA_track, mic_ampB_track,
                mic_response_track1, mic_response_track2, mic_response_track3, mic_response_track4, mic_response_track5, mic_response_track10, mic_response_track11, mic_response_curves,
                mic_response_track13, mic_response_track12, mic_response_curvesB2, mic_response_curvesB1, mic_response_curvesB0, mic_response_curvesB3, mic_response_curvesB4, mic_response_track2B0, mic_response_track4B0, mic_response_track5B0, mic_response_track10B0, mic_response_track11B0, mic_response_curvesB11, mic_response_curvesB10,
                mic_response_track12B0, mic_response_track13B0, mic_response_curvesB13, mic_response_curvesB12, auxResponse_curves, aux_response_track13, aux_response_track12, aux_response_curvesB1, aux_response_curvesB0, aux_response_curvesB11, aux_response_curvesB10, aux_response_curvesB2, aux_response_curvesB3, aux_response_curvesB4, aux_response_track5, aux_response_track10, aux_response_track11, aux_response_track0, aux_response_track1, aux_response_track2, aux_response_track3, aux_response_track4,
                aux_response_track2B0, aux_response_track4B0, aux_response_track5B0, aux_response_track10B0, aux_response_track11B0, aux_response_curvesB13, aux_response_curvesB12,
                aux_response_track12B0, aux_response_track13B0, aux_HPF1_track, aux_LPF1_track, aux_ampA_track, aux_ampB_track, mixMic_track, mix_line_response_track0, mixLine_track, mixMic_amp_trackA0,
                mixMic_amp_trackB0, mixAux_amp_trackA0, mixAux_amp_trackB0, aux_mute_recive, aux_level_track, aux_limiter_track, aux_auxSenivity_track, aux_response_track, maskingA_privacy_track, limiter_track,
                maskingA_response_track, response_track, maskingB_response_track, mixMaskingA_amp_track, mixMaskingA_amp_trackB0,
                mixMaskingB_amp_track, mixMaskingB_amp_trackB0,
                mixMaster_amp_track, mixMaster_amp_trackB0,
                mix_mic_ampa_textbox, mix_mic_ampb_textbox, mix_aux_ampa_textbox, mix_aux_ampb_textbox, mix_masking_ampa_level_textbox, mix_masking_ampa_prvacy_textbox,
                mix_masking_ampb_level_box, mix_masking_ampb_prvacy_Text, mix_master_ampa_textbox, mix_master_ampb_textbox, mix_line_level_output_textbox,
                mic_fc_textbox1, mic_fc_textbox2, mic_fc_textbox3, mic_fc_textbox4, mic_fc_textbox5,
                aux_fc_textbox1, aux_fc_textbox2, aux_fc_textbox3, aux_fc_textbox4, aux_fc_textbox5, maskingA_amp_track, maskingA_amp_trackB0, maskingB_amp_track, maskingB_amp_trackB0,
                channel_nb, ampA, ampB);
        }

        /// <summary>
        /// Masking B counterpart of show_Scheduler: it checks schudlerB and uses ALNT_TIME_SLIDERB,
        /// with maskingB_scheduler_led as the first argument.
        /// </summary>
        private void show_Scheduler_ampB(object sender, RoutedEventArgs e)
        {
            schudlerB.IsChecked = true;
            ALNT_TIME_SLIDERB ss = new ALNT_TIME_SLIDERB();
            ss.SchedulerState(maskingB_scheduler_led, mix_response_curves, response_curve, maskingA_response_curves, maskingB_response_curves,
                aux_response_curve, level_curve, limiter_curve, auxSenivity_curve, auxLevel_curve, privacy_curve, maskingAmpa_level_curve,
                maskingAmpa_privacy_curve, maskingAmpb_level_curve, maskingAmpb_privacy_curve, maskingMasterAmpa_level_curve, maskingMasterAmpb_level_curve,
                lineLevelOutput_curve, maskingALimiter_curve, maskingBLimiter_curve, maskingALevel_curve, maskingAPrivacy_curve, maskingBLevel_curve, maskingBPrivacy_curve,
                mixMic_amp_curve, mixMicB_curve,
                mic_vox_track, mic_limiter_track, mic_fc_track1, mic_fc_track2, mic_fc_track3, mic_fc_track4, mic_fc_track5, mic_HPF1_track, mic_LPF1_track, mic_ampA_track, mic_ampB_track,
                mic_response_track1, mic_response_track2, mic_response_track3, mic_response_track4, mic_response_track5, mic_response_track10, mic_response_track11, mic_response_curves,
                mic_response_track13, mic_response_track12,
                mic_response_curvesB2, mic_response_curvesB1, mic_response_curvesB0, mic_response_curvesB3, mic_response_curvesB4, mic_response_track2B0, mic_response_track4B0, mic_response_track5B0, mic_response_track10B0, mic_response_track11B0,
                mic_response_curvesB11, mic_response_curvesB10,
                mic_response_track12B0, mic_response_track13B0, mic_response_curvesB13, mic_response_curvesB12,
                auxResponse_curves, aux_response_track13, aux_response_track12, aux_response_curvesB1, aux_response_curvesB0, aux_response_curvesB11, aux_response_curvesB10, aux_response_curvesB2, aux_response_curvesB3, aux_response_curvesB4, aux_response_track5, aux_response_track10, aux_response_track11, aux_response_track0, aux_response_track1, aux_response_track2, aux_response_track3, aux_response_track4,
                aux_response_track2B0, aux_response_track4B0, aux_response_track5B0, aux_response_track10B0, aux_response_track11B0, aux_response_curvesB13, aux_response_curvesB12,
                aux_response_track12B0, aux_response_track13B0, aux_HPF1_track, aux_LPF1_track, aux_ampA_track, aux_ampB_track, mixMic_track, mix_line_response_track0, mixLine_track, mixMic_amp_trackA0, mixMic_amp_trackB0, mixAux_amp_trackA0,
                mixAux_amp_trackB0, aux_mute_recive, aux_level_track, aux_limiter_track, aux_auxSenivity_track, aux_response_track, maskingA_privacy_track, limiter_track, maskingA_response_track, response_track, maskingB_response_track,
                mixMaskingA_amp_track, mixMaskingA_amp_trackB0,
                mixMaskingB_amp_track, mixMaskingB_amp_trackB0,
                mixMaster_amp_track, mixMaster_amp_trackB0,
                mix_mic_ampa_textbox, mix_mic_ampb_textbox, mix_aux_ampa_textbox, mix_aux_ampb_textbox, mix_masking_ampa_level_textbox, mix_masking_ampa_prvacy_textbox,
                mix_masking_ampb_level_box, mix_masking_ampb_prvacy_Text, mix_master_ampa_textbox, mix_master_ampb_textbox, mix_line_level_output_textbox,
                mic_fc_textbox1, mic_fc_textbox2, mic_fc_textbox3, mic_fc_textbox4, mic_fc_textbox5,
                aux_fc_textbox1, aux_fc_textbox2, aux_fc_textbox3, aux_fc_textbox4, aux_fc_textbox5, maskingA_amp_track, maskingA_amp_trackB0, maskingB_amp_track, maskingB_amp_trackB0,
                channel_nb, ampA, ampB);
        }

        #endregion

        #region restButton

        /// <summary>
        /// Restores Mic A's five-band EQ defaults for the configuration held in
        /// delayGetSetHID.Instance.MicAModel, not the one being edited. Each branch sets the five
        /// fq values and pushes them through setFC0UI to setFC4UI. It then writes the gains and q
        /// values to both micAModel and micAMIC_LINE.ByPassEQ and moves the five gain sliders.
        /// eMIC_LINE and any unmatched configuration receive identical values.
        /// </summary>
        private void RestEqMicLine(object sender, RoutedEventArgs e) {
            if (delayGetSetHID.Instance.MicAModel.deviceConfigure == (byte)USB.HID.HID_MIC_CONFIG.eMIC_LINE)
            {
                micAModel.fq0 = 50;
                micAModel.fq1 = 604;
                micAModel.fq2 = 2800;
                micAModel.fq3 = 8000;
                micAModel.fq4 = 1200;
                setFC0UI(micAModel.fq0);
                setFC1UI(micAModel.fq1);
                setFC2UI(micAModel.fq2);
                setFC3UI(micAModel.fq3);
                setFC4UI(micAModel.fq4);
                // A chained assignment stores the value in micAModel first and then writes that
                // same value to the bypass object, so the two hold equal values after a reset.
                micAMIC_LINE.ByPassEQ.Gain0 = micAModel.gain0 = 0;
                micAMIC_LINE.ByPassEQ.Gain1 = micAModel.gain1 = 0;
                micAMIC_LINE.ByPassEQ.Gain2 = micAModel.gain2 = 0;
                micAMIC_LINE.ByPassEQ.Gain3 = micAModel.gain3 = 0;
                micAMIC_LINE.ByPassEQ.Gain4 = micAModel.gain4 = 0;
                micAMIC_LINE.ByPassEQ.Q0 = micAModel.q0 = 16;
                micAMIC_LINE.ByPassEQ.Q1 = micAModel.q1 = 8;
                micAMIC_LINE.ByPassEQ.Q2 = micAModel.q2 = 1;
                micAMIC_LINE.ByPassEQ.Q3 = micAModel.q3 = 16;
                micAMIC_LINE.ByPassEQ.Q4 = micAModel.q4 = 10;
                mic_db_slider1.Value = micAModel.gain0;
                mic_db_slider2.Value = micAModel.gain1;
                mic_db_slider3.Value = micAModel.gain2;
                mic_db_slider4.Value = micAModel.gain3;
                mic_db_slider5.Value = micAModel.gain4;

            }
            else if (delayGetSetHID.Instance.MicAModel.deviceConfigure == (byte)USB.HID.HID_MIC_CONFIG.eMIC_MIC) {

                // eMIC_MIC differs from the line defaults in every fq value and in q1 and q2,
                // which become 6 and 3 instead of 8 and 1.
                micAModel.fq0 = 80;
                micAModel.fq1 = 512;
                micAModel.fq2 = 1800;
                micAModel.fq3 = 10000;
                micAModel.fq4 = 2500;
                setFC0UI(micAModel.fq0);
                setFC1UI(micAModel.fq1);
                setFC2UI(micAModel.fq2);
                setFC3UI(micAModel.fq3);
                setFC4UI(micAModel.fq4);
                micAMIC_LINE.ByPassEQ.Gain0 = micAModel.gain0 = 0;
                micAMIC_LINE.ByPassEQ.Gain1 = micAModel.gain1 = 0;
                micAMIC_LINE.ByPassEQ.Gain2 = micAModel.gain2 = 0;
                micAMIC_LINE.ByPassEQ.Gain3 = micAModel.gain3 = 0;
                micAMIC_LINE.ByPassEQ.Gain4 = micAModel.gain4 = 0;
                micAMIC_LINE.ByPassEQ.Q0 = micAModel.q0 = 16;
                micAMIC_LINE.ByPassEQ.Q1 = micAModel.q1 = 6;
                micAMIC_LINE.ByPassEQ.Q2 = micAModel.q2 = 3;
                micAMIC_LINE.ByPassEQ.Q3 = micAModel.q3 = 16;
                micAMIC_LINE.ByPassEQ.Q4 = micAModel.q4 = 10;
                mic_db_slider1.Value = micAModel.gain0;
                mic_db_slider2.Value = micAModel.gain1;
                mic_db_slider3.Value = micAModel.gain2;
                mic_db_slider4.Value = micAModel.gain3;
                mic_db_slider5.Value = micAModel.gain4;

            }
            else if (delayGetSetHID.Instance.MicAModel.deviceConfigure == (byte)USB.HID.HID_MIC_CONFIG.eMIC_PHONE) {

                // eMIC_PHONE is the only mic preset with non-zero gains: gain2 and gain3 become
                // -12 and -20, so sliders 3 and 4 move down while the others return to 0. Here q0
                // to q3 are all 16, and q4 stays 10.
                micAModel.fq0 = 80;
                micAModel.fq1 = 605;
                micAModel.fq2 = 10000;
                micAModel.fq3 = 10000;
                micAModel.fq4 = 1200;
                setFC0UI(micAModel.fq0);
                setFC1UI(micAModel.fq1);
                setFC2UI(micAModel.fq2);
                setFC3UI(micAModel.fq3);
                setFC4UI(micAModel.fq4);
                micAMIC_LINE.ByPassEQ.Gain0 = micAModel.gain0 = 0;
                micAMIC_LINE.ByPassEQ.Gain1 = micAModel.gain1 = 0;
                micAMIC_LINE.ByPassEQ.Gain2 = micAModel.gain2 = -12;
                micAMIC_LINE.ByPassEQ.Gain3 = micAModel.gain3 = -20;
                micAMIC_LINE.ByPassEQ.Gain4 = micAModel.gain4 = 0;
                micAMIC_LINE.ByPassEQ.Q0 = micAModel.q0 = 16;
                micAMIC_LINE.ByPassEQ.Q1 = micAModel.q1 = 16;
                micAMIC_LINE.ByPassEQ.Q2 = micAModel.q2 = 16;
                micAMIC_LINE.ByPassEQ.Q3 = micAModel.q3 = 16;
                micAMIC_LINE.ByPassEQ.Q4 = micAModel.q4 = 10;
                mic_db_slider1.Value = micAModel.gain0;
                mic_db_slider2.Value = micAModel.gain1;
                mic_db_slider3.Value = micAModel.gain2;
                mic_db_slider4.Value = micAModel.gain3;
                mic_db_slider5.Value = micAModel.gain4;

            }
            else
            {
                micAModel.fq0 = 50;
                micAModel.fq1 = 604;
                micAModel.fq2 = 2800;
                micAModel.fq3 = 8000;
                micAModel.fq4 = 1200;
                setFC0UI(micAModel.fq0);
                setFC1UI(micAModel.fq1);
                setFC2UI(micAModel.fq2);
                setFC3UI(micAModel.fq3);
                setFC4UI(micAModel.fq4);
                micAMIC_LINE.ByPassEQ.Gain0 = micAModel.gain0 = 0;
                micAMIC_LINE.ByPassEQ.Gain1 = micAModel.gain1 = 0;
                micAMIC_LINE.ByPassEQ.Gain2 = micAModel.gain2 = 0;
                micAMIC_LINE.ByPassEQ.Gain3 = micAModel.gain3 = 0;
                micAMIC_LINE.ByPassEQ.Gain4 = micAModel.gain4 = 0;
                micAMIC_LINE.ByPassEQ.Q0 = micAModel.q0 = 16;
                micAMIC_LINE.ByPassEQ.Q1 = micAModel.q1 = 8;
                micAMIC_LINE.ByPassEQ.Q2 = micAModel.q2 = 1;
                micAMIC_LINE.ByPassEQ.Q3 = micAModel.q3 = 16;
                micAMIC_LINE.ByPassEQ.Q4 = micAModel.q4 = 10;
                mic_db_slider1.Value = micAModel.gain0;
                mic_db_slider2.Value = micAModel.gain1;
                mic_db_slider3.Value = micAModel.gain2;
                mic_db_slider4.Value = micAModel.gain3;
                mic_db_slider5.Value = micAModel.gain4;

            }
        }

        /// <summary>
        /// Chooses the aux presets from the stored AuxAModel configuration. eAUX_LINEIN and every
        /// other configuration share the fq and gain values and differ only in q1 and q2, which are
        /// 3 and 2 versus 8 and 1. Values go to auxAModel and aux_Eq_ByPass together through
        /// chained assignments.
        /// </summary>
        private void RestAuxEq(object sender, RoutedEventArgs e)
        {
            if (delayGetSetHID.Instance.AuxAModel.deviceConfigure == (byte)USB.HID.HID_AUX_CONFIG.eAUX_LINEIN)
            {
                auxAModel.fq0 = 50;
                auxAModel.fq1 = 508;
                auxAModel.fq2 = 2560;
                auxAModel.fq3 = 9000;
                auxAModel.fq4 = 1100;
                setFC0AUX(auxAModel.fq0);
                setFC1AUX(auxAModel.fq1);
                setFC2AUX(auxAModel.fq2);
                setFC3AUX(auxAModel.fq3);
                setFC4AUX(auxAModel.fq4);
                aux_Eq_ByPass.Gain0 = auxAModel.gain0 = 0;
                aux_Eq_ByPass.Gain1 = auxAModel.gain1 = 0;
                aux_Eq_ByPass.Gain2 = auxAModel.gain2 = 0;
                aux_Eq_ByPass.Gain3 = auxAModel.gain3 = 0;
                aux_Eq_ByPass.Gain4 = auxAModel.gain4 = 0;
                aux_Eq_ByPass.Q0 = auxAModel.q0 = 16;
                aux_Eq_ByPass.Q1 = auxAModel.q1 = 3;
                aux_Eq_ByPass.Q2 = auxAModel.q2 = 2;
                aux_Eq_ByPass.Q3 = auxAModel.q3 = 16;
                aux_Eq_ByPass.Q4 = auxAModel.q4 = 10;
                aux_db_slider1.Value = auxAModel.gain0;
                aux_db_slider2.Value = auxAModel.gain1;
                aux_db_slider3.Value = auxAModel.gain2;
                aux_db_slider4.Value = auxAModel.gain3;
                aux_db_slider5.Value = auxAModel.gain4;

            }
            else
            {
                auxAModel.fq0 = 50;
                auxAModel.fq1 = 508;
                auxAModel.fq2 = 2560;
                auxAModel.fq3 = 9000;
                auxAModel.fq4 = 1100;
                setFC0AUX(auxAModel.fq0);
                setFC1AUX(auxAModel.fq1);
                setFC2AUX(auxAModel.fq2);
                setFC3AUX(auxAModel.fq3);
                setFC4AUX(auxAModel.fq4);
                aux_Eq_ByPass.Gain0 = auxAModel.gain0 = 0;
                aux_Eq_ByPass.Gain1 = auxAModel.gain1 = 0;
                aux_Eq_ByPass.Gain2 = auxAModel.gain2 = 0;
                aux_Eq_ByPass.Gain3 = auxAModel.gain3 = 0;
                aux_Eq_ByPass.Gain4 = auxAModel.gain4 = 0;
                aux_Eq_ByPass.Q0 = auxAModel.q0 = 16;
                aux_Eq_ByPass.Q1 = auxAModel.q1 = 8;
                aux_Eq_ByPass.Q2 = auxAModel.q2 = 1;
                aux_Eq_ByPass.Q3 = auxAModel.q3 = 16;
                aux_Eq_ByPass.Q4 = auxAModel.q4 = 10;
                aux_db_slider1.Value = auxAModel.gain0;
                aux_db_slider2.Value = auxAModel.gain1;
                aux_db_slider3.Value = auxAModel.gain2;
                aux_db_slider4.Value = auxAModel.gain3;
                aux_db_slider5.Value = auxAModel.gain4;

            }
            // The EQ panel and both band-5 arrows are made visible whichever branch ran.
            byPassAux_EQ.Visibility = Visibility.Visible;
            band5_aux_down.Visibility = Visibility.Visible;
            band5_aux_up.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Chooses the masking A presets from the stored AmpAModel configuration, and only
        /// ampAModel is written; no bypass object is mirrored. SPECK uses fq1 546, fq2 3000, and 5
        /// for q1 and q4. STANDARD uses 515, 2560, q1 7 and q4 9. Any other configuration matches
        /// STANDARD except that q4 is 7.
        /// </summary>
        private void RestMaskingAEQ(object sender, RoutedEventArgs e)
        {
            if (delayGetSetHID.Instance.AmpAModel.deviceConfigure == (byte)USB.HID.HID_MASKING_AMP_CONFIG.eMASKING_OFFICE_CONFIG_SPECK)
            {
                ampAModel.fq0 = 50;
                ampAModel.fq1 = 546;
                ampAModel.fq2 = 3000;
                ampAModel.fq3 = 10000;
                ampAModel.fq4 = 1100;
                setFC0AMPA(ampAModel.fq0);
                setFC1AMPA(ampAModel.fq1);
                setFC2AMPA(ampAModel.fq2);
                setFC3AMPA(ampAModel.fq3);
                setFC4AMPA(ampAModel.fq4);
                ampAModel.gain0 = 0;
                ampAModel.gain1 = 0;
                ampAModel.gain2 = 0;
                ampAModel.gain3 = 0;
                ampAModel.gain4 = 0;
                ampAModel.q0 = 16;
                ampAModel.q1 = 5;
                ampAModel.q2 = 2;
                ampAModel.q3 = 16;
                ampAModel.q4 = 5;
                masking_AmpA_slider1.Value = ampAModel.gain0;
                masking_AmpA_slider2.Value = ampAModel.gain1;
                masking_AmpA_slider3.Value = ampAModel.gain2;
                masking_AmpA_slider4.Value = ampAModel.gain3;
                masking_AmpA_slider5.Value = ampAModel.gain4;

            }
            else if (delayGetSetHID.Instance.AmpAModel.deviceConfigure == (byte)USB.HID.HID_MASKING_AMP_CONFIG.eMASKING_OFFICE_CONFIG_STANDARD)
            {
                ampAModel.fq0 = 50;
                ampAModel.fq1 = 515;
                ampAModel.fq2 = 2560;
                ampAModel.fq3 = 10000;
                ampAModel.fq4 = 1100;
                setFC0AMPA(ampAModel.fq0);
                setFC1AMPA(ampAModel.fq1);
                setFC2AMPA(ampAModel.fq2);
                setFC3AMPA(ampAModel.fq3);
                setFC4AMPA(ampAModel.fq4);
                ampAModel.gain0 = 0;
                ampAModel.gain1 = 0;
                ampAModel.gain2 = 0;
                ampAModel.gain3 = 0;
                ampAModel.gain4 = 0;
                ampAModel.q0 = 16;
                ampAModel.q1 = 7;
                ampAModel.q2 = 2;
                ampAModel.q3 = 16;
                ampAModel.q4 = 9;
                masking_AmpA_slider1.Value = ampAModel.gain0;
                masking_AmpA_slider2.Value = ampAModel.gain1;
                masking_AmpA_slider3.Value = ampAModel.gain2;
                masking_AmpA_slider4.Value = ampAModel.gain3;
                masking_AmpA_slider5.Value = ampAModel.gain4;

            }
            else
            {
                ampAModel.fq0 = 50;
                ampAModel.fq1 = 515;
                ampAModel.fq2 = 2560;
                ampAModel.fq3 = 10000;
                ampAModel.fq4 = 1100;
                setFC0AMPA(ampAModel.fq0);
                setFC1AMPA(ampAModel.fq1);
                setFC2AMPA(ampAModel.fq2);
                setFC3AMPA(ampAModel.fq3);
                setFC4AMPA(ampAModel.fq4);
                ampAModel.gain0 = 0;
                ampAModel.gain1 = 0;
                ampAModel.gain2 = 0;
                ampAModel.gain3 = 0;
                ampAModel.gain4 = 0;
                ampAModel.q0 = 16;
                ampAModel.q1 = 7;
                ampAModel.q2 = 2;
                ampAModel.q3 = 16;
                ampAModel.q4 = 7;
                masking_AmpA_slider1.Value = ampAModel.gain0;
                masking_AmpA_slider2.Value = ampAModel.gain1;
                masking_AmpA_slider3.Value = ampAModel.gain2;
                masking_AmpA_slider4.Value = ampAModel.gain3;
                masking_AmpA_slider5.Value = ampAModel.gain4;

            }
            // The masking A EQ panel and its two arrows are shown after any branch.
            mMskA_EQ.Visibility = Visibility.Visible;
            msk_a_down.Visibility = Visibility.Visible;
            msk_a_up.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Masking B version of RestMaskingAEQ with the same three presets. It reads the stored
        /// AmpBModel configuration, writes ampBModel and drives the masking_AmpB sliders.
        /// </summary>
        private void RestMaskingBEQ(object sender, RoutedEventArgs e)
        {
            if (delayGetSetHID.Instance.AmpBModel.deviceConfigure == (byte)USB.HID.HID_MASKING_AMP_CONFIG.eMASKING_OFFICE_CONFIG_SPECK)
            {
                ampBModel.fq0 = 50;
                ampBModel.fq1 = 546;
                ampBModel.fq2 = 3000;
                ampBModel.fq3 = 10000;
                ampBModel.fq4 = 1100;
                setFC0AMPB(ampBModel.fq0);
                setFC1AMPB(ampBModel.fq1);
                setFC2AMPB(ampBModel.fq2);
                setFC3AMPB(ampBModel.fq3);
                setFC4AMPB(ampBModel.fq4);
                ampBModel.gain0 = 0;
                ampBModel.gain1 = 0;
                ampBModel.gain2 = 0;
                ampBModel.gain3 = 0;
                ampBModel.gain4 = 0;
                ampBModel.q0 = 16;
                ampBModel.q1 = 5;
                ampBModel.q2 = 2;
                ampBModel.q3 = 16;
                ampBModel.q4 = 5;
                masking_AmpB_slider1.Value = ampBModel.gain0;
                masking_AmpB_slider2.Value = ampBModel.gain1;
                masking_AmpB_slider3.Value = ampBModel.gain2;
                masking_AmpB_slider4.Value = ampBModel.gain3;
                masking_AmpB_slider5.Value = ampBModel.gain4;

            }
            else if (delayGetSetHID.Instance.AmpBModel.deviceConfigure == (byte)USB.HID.HID_MASKING_AMP_CONFIG.eMASKING_OFFICE_CONFIG_STANDARD)
            {
                ampBModel.fq0 = 50;
                ampBModel.fq1 = 515;
                ampBModel.fq2 = 2560;
                ampBModel.fq3 = 10000;
                ampBModel.fq4 = 1100;
                setFC0AMPB(ampBModel.fq0);
                setFC1AMPB(ampBModel.fq1);
                setFC2AMPB(ampBModel.fq2);
                setFC3AMPB(ampBModel.fq3);
                setFC4AMPB(ampBModel.fq4);
                ampBModel.gain0 = 0;
                ampBModel.gain1 = 0;
                ampBModel.gain2 = 0;
                ampBModel.gain3 = 0;
                ampBModel.gain4 = 0;
                ampBModel.q0 = 16;
                ampBModel.q1 = 7;
                ampBModel.q2 = 2;
                ampBModel.q3 = 16;
                ampBModel.q4 = 9;
                masking_AmpB_slider1.Value = ampBModel.gain0;
                masking_AmpB_slider2.Value = ampBModel.gain1;
                masking_AmpB_slider3.Value = ampBModel.gain2;
                masking_AmpB_slider4.Value = ampBModel.gain3;
                masking_AmpB_slider5.Value = ampBModel.gain4;

            }
            else
            {
                ampBModel.fq0 = 50;
                ampBModel.fq1 = 515;
                ampBModel.fq2 = 2560;
                ampBModel.fq3 = 10000;
                ampBModel.fq4 = 1100;
                setFC0AMPB(ampBModel.fq0);
                setFC1AMPB(ampBModel.fq1);
                setFC2AMPB(ampBModel.fq2);
                setFC3AMPB(ampBModel.fq3);
                setFC4AMPB(ampBModel.fq4);
                ampBModel.gain0 = 0;
                ampBModel.gain1 = 0;
                ampBModel.gain2 = 0;
                ampBModel.gain3 = 0;
                ampBModel.gain4 = 0;
                ampBModel.q0 = 16;
                ampBModel.q1 = 7;
                ampBModel.q2 = 2;
                ampBModel.q3 = 16;
                ampBModel.q4 = 7;
                masking_AmpB_slider1.Value = ampBModel.gain0;
                masking_AmpB_slider2.Value = ampBModel.gain1;
                masking_AmpB_slider3.Value = ampBModel.gain2;
                masking_AmpB_slider4.Value = ampBModel.gain3;
                masking_AmpB_slider5.Value = ampBModel.gain4;

            }
            mMskB_EQ.Visibility = Visibility.Visible;
            msk_b_down.Visibility = Visibility.Visible;
            msk_b_up.Visibility = Visibility.Visible;
        }

        #endregion

        #region ShowUSBPopup
        /// <summary>
        /// to check USB Connected
        /// </summary>
        private void ShowPopup()
        {
            // setting_menu's disconnect case opens device just before calling this method.
            device.IsOpen = false;
            T.Start();
        }

        /// <summary>
        /// Closes device and deselects setting, touching no connection state.
        /// </summary>
        private void T_Tick(object sender, EventArgs e)
        {
            device.IsOpen = false;
            setting.IsSelected = false;
        }

        #endregion 

        /// <summary>
        /// Routes settings-menu buttons by name. e.Source is read with as, so a source that is not
        /// a Button yields null and matches no case; only setting stays selected and
        /// menu_setting_button checked. The page cases select their tab and close the settings,
        /// file1, device and device_information popups. Mixer_menu, unlike the other page cases,
        /// leaves setting selected.
        /// </summary>
        private void setting_menu(object sender, RoutedEventArgs e)
        {
            setting.IsSelected = true;
            menu_setting_button.IsChecked = true;
            Button button = e.Source as Button;
            switch (button != null ? button.Name : null)
            {
                // Disconnect raises justConfigure, which stops tabSteps_SelectionChanged from
                // syncing any page, and it drops both connection flags before the device popup is
                // handled.
                case "disconnect":
                    menu_Mixer.IsSelected = false;
                    justConfigure = true;
                    menu_inputs.IsSelected = false;
                    menu_other_active.IsChecked = false;
                    state.globalConnection = false;
                    state.mixerConnect(false);
                    device.IsOpen = true;
                    ShowPopup();
                    break;
                case "Mixer_menu":
                    menu_Mixer.IsSelected = true;
                    settingPopup.IsOpen = false;
                    tabSteps.Visibility = Visibility.Visible;
                    file1.IsOpen = false;
                    device.IsOpen = false;
                    device_information.IsOpen = false;
                    // As in menu_input_click, EEPROM_OK is written only when globalEnable is 1.
                    if (observer.getState()["globalEnable"] == 1)
                        USB.HID.Instance.HID_Write((UInt16)USB.HID.HID_DEVICE.eMainProgram, (UInt16)USB.HID.EEPROM.EEPROM_OK, 0, 0, 0);
                    break;
                case "Mic_A_menu":
                    menu_inputs.IsSelected = true;
                    settingPopup.IsOpen = false;
                    setting.IsSelected = false;
                    tabSteps.Visibility = Visibility.Visible;
                    file1.IsOpen = false;
                    device.IsOpen = false;
                    device_information.IsOpen = false;

                    break;
                case "Mic_B_menu":
                    menu_outputs.IsSelected = true;
                    settingPopup.IsOpen = false;
                    setting.IsSelected = false;
                    tabSteps.Visibility = Visibility.Visible;
                    file1.IsOpen = false;
                    device.IsOpen = false;
                    device_information.IsOpen = false;

                    break;
                case "Amp_A_menu":
                    menu_maskingA.IsSelected = true;
                    settingPopup.IsOpen = false;
                    setting.IsSelected = false;
                    tabSteps.Visibility = Visibility.Visible;
                    file1.IsOpen = false;
                    device.IsOpen = false;
                    device_information.IsOpen = false;


                    break;
                case "Amp_B_menu":
                    menu_maskingB.IsSelected = true;
                    settingPopup.IsOpen = false;
                    setting.IsSelected = false;
                    tabSteps.Visibility = Visibility.Visible;
                    file1.IsOpen = false;
                    device.IsOpen = false;
                    device_information.IsOpen = false;


                    break;
                case "Aux_menu":
                    menu_aux.IsSelected = true;
                    settingPopup.IsOpen = false;
                    setting.IsSelected = false;
                    tabSteps.Visibility = Visibility.Visible;
                    file1.IsOpen = false;
                    device.IsOpen = false;
                    device_information.IsOpen = false;

                    break;
                // Other_Active and Production_setting both keep the settings popup open, select
                // setting and check menu_other_active; Production_setting also hides the tab
                // strip.
                case "Other_Active":
                    settingPopup.IsOpen = true;
                    setting.IsSelected = true;
                    menu_other_active.IsChecked = true;
                    active_menu_setting.IsChecked = false;

                    break;
                case "Log_menu":
                    setting.IsSelected = false;
                    settingPopup.IsOpen = false;
                    tabSteps.Visibility = Visibility.Visible;
                    break;
                // Help_menu selects help_min_close, while About_menu instead calls onhelpabout
                // after closing the popup.
                case "Help_menu":
                    help_min_close.IsSelected = true;
                    settingPopup.IsOpen = false;
                    setting.IsSelected = false;
                    tabSteps.Visibility = Visibility.Visible;
                    break;
                case "About_menu":
                    setting.IsSelected = false;
                    settingPopup.IsOpen = false;
                    tabSteps.Visibility = Visibility.Visible;
                    onhelpabout();
                    break;
                case "Production_setting":
                    settingPopup.IsOpen = true;
                    tabSteps.Visibility = Visibility.Collapsed;
                    menu_other_active.IsChecked = true;
                    active_menu_setting.IsChecked = false;
                    setting.IsSelected = true;
                    break;
            }
        }

        /// <summary>
        /// Closes the settings popup and shows help_min_close and the tab strip. For About_menu it
        /// clears both help toggles and reads about_log.txt directly, skipping the copy step that
        /// menu_down_click uses. The cast to Button throws for any other source.
        /// </summary>
        private void OnAbout(object sender, RoutedEventArgs e)
        {
            setting.IsSelected = false;
            settingPopup.IsOpen = false;
            help_min_close.Visibility = Visibility.Visible;
            tabSteps.Visibility = Visibility.Visible;
            tabSteps.Visibility = Visibility.Visible;
            switch (((Button)e.Source).Name)
            {
                case "About_menu":
                    min_button.IsChecked = false;
                    help_button.IsChecked = false;
                    readHelpLog(getDataDir() + "log\\about_log.txt");
                    break;
            }

        }

        #region saveDevice_button


        #region transimitt_from_device

        /// <summary>
        /// Masking A counterpart of SendToDevice_AmpB_Click: hardMute is chosen before
        /// state.maskingA is set to 2, and the same worker start, progress steps and debug-only
        /// output follow.
        /// </summary>
        private void SendToDevice_AmpA_Click(object sender, RoutedEventArgs e)
        {
            disclaimer.IsOpen = false;
            if (File.Exists(device_setting))
                ampAModel.hardMute = true;
            else
                ampAModel.hardMute = false;
            state.maskingA = 2;
            if (obj.getState().globalConnection == true)
            {
                obj.getState().progressBar = 1;

            }
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;

            backgroundWorker.RunWorkerAsync();
            bs.IsSelected = true;
            save_Device.IsOpen = false;
            if (obj.getState().globalConnection == true)
            {
                obj.getState().progressBar = 50;

            }


            // These are debug-only prints, as in the B handler, here for ampAModel.bgLimVal and
            // half of it; they change no state.
            Debug.WriteLine(observer.calculatebgToMaster(ampAModel.bgLimVal) * 25 / 256);
            Debug.WriteLine(observer.calculatebgToMaster(ampAModel.bgLimVal / 2) * 25 / 256);



            Debug.WriteLine(observer.calculatebgToMaster(ampAModel.bgLimVal) * 128 / (256 * 8));
            Debug.WriteLine(observer.calculatebgToMaster(ampAModel.bgLimVal / 2) * 128 / (256 * 8));

            Debug.WriteLine(observer.calculatebgToMaster(ampAModel.bgLimVal) * 256 / (256 * 8));
            Debug.WriteLine(observer.calculatebgToMaster(ampAModel.bgLimVal / 2) * 256 / (256 * 8));
            if (observer.getState()["globalConnection"] == true)
            {
                // setMASKINGAUI(true) runs only while the observer reports a connection.
                setMASKINGAUI(true);
            }
            if (obj.getState().globalConnection == true)
            {
                obj.getState().progressBar = 100;

            }
            device_check = true;
            device_check = false;

        }
        #endregion

        #region ShowSavePage
        /// <summary>
        /// To Show the File Saver page
        /// </summary>
        /// <returns></returns>
        private IEnumerable<String> ShowSavePage()
        {
            // Builds the list of project names from the Projects folder, creating the folder first
            // so that GetFiles does not throw DirectoryNotFoundException. Lst is cleared and
            // refilled in place, and that same collection is returned, so anyone already holding
            // it sees the new contents.
            if (!Directory.Exists(obj.getDataDir() + "Projects"))
            {
                Directory.CreateDirectory(obj.getDataDir() + "Projects");
            }
            Lst.Clear();

            foreach (var item in Directory.GetFiles(obj.getDataDir() + "Projects"))
            {
                // Example: ...\Projects\room1.mdu splits to room1.mdu. Replace turns .mdu into a
                // space, giving room1 with a trailing space, and Trim yields room1. Replace acts
                // on every occurrence, so a .mdu inside a name also becomes a space.
                string[] fileName = item.Split('\\');
                string str = fileName[fileName.Length - 1];
                String filecontent = str.Replace(".mdu", " ");
                String filecontent1 = filecontent.Trim();
                Lst.Add(filecontent1);
            }
            return Lst;
        }
        #endregion

        /// <summary>
        /// Points device_setting at the factory setting path. File.Exists on that path later
        /// decides hardMute in the SendToDevice handlers and the power-flag resets in
        /// tabSteps_SelectionChanged. The file popup then opens with the current device name
        /// prefilled.
        /// </summary>
        private void SaveToDevice_Click(object sender, RoutedEventArgs e)// for saving the device settings
        {
            disclaimer.IsOpen = false;
            device_setting = getFactorySettingPath();
            device_information.IsOpen = true;
            file.IsOpen = true;


            txt_file_name.Text = device_name.Content.ToString();
            IsOpen.IsOpen = true;
        }


        /// <summary>
        /// Project counterpart of SaveToDevice_Click: once device_setting holds the project path,
        /// the File.Exists checks elsewhere test this .mdu file instead of the factory file.
        /// </summary>
        private void progject_file_name(object sender, RoutedEventArgs e)
        {
            // For a project the path is the Projects folder plus the shown name plus ".mdu", where
            // Save_file_name writes it.
            device_setting = getDataDir() + "\\Projects\\" + device_name.Content + ".mdu";
            device_information.IsOpen = true;
            file.IsOpen = true;
            

            txt_file_name.Text = device_name.Content.ToString();
            IsOpen.IsOpen = true;
        }
        #endregion

        #region save_button_click

        /// <summary>
        /// Closes the save popups and restores the tab strip when settings were active. It shows bs
        /// when connected and writes EEPROM_OK when globalEnable is 1, then passes the refreshed
        /// file_name list to obj.get_all_files.
        /// </summary>
        private void SavePopup_Click(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(obj.getDataDir() + "Projects"))
            {
                // Paths in Projects that file_name does not hold yet are appended.
                foreach (String path in Directory.GetFiles(obj.getDataDir() + "Projects"))
                {
                    // Contains uses exact, case-sensitive string equality, so only an identical
                    // path string counts as already listed.
                    if (!file_name.Contains(path))
                        file_name.Add(path);
                }
            }
            disclaimer.IsOpen = false;
            if (active_menu_setting.IsChecked == true)
            {
                settingPopup.IsOpen = false;
                setting.IsSelected = false;
                tabSteps.Visibility = Visibility.Visible;
            }
            file.IsOpen = false;
            file1.IsOpen = false;
            device_information.IsOpen = false;
            if (obj.getState().globalConnection == true)
            {
                bs.Visibility = Visibility.Visible;
            }
            if (obj.getState().globalEnable == 1)
            {
                USB.HID.Instance.HID_Write((UInt16)USB.HID.HID_DEVICE.eMainProgram, (UInt16)USB.HID.EEPROM.EEPROM_OK, 0, 0, 0);
            }

            // Only the five save buttons are expected here; any other name trips Debug.Assert in
            // debug builds, and the cast throws for a source that is not a Button.
            switch (((Button)e.Source).Name)
            {
                case "mix_save":
                    device_name.Content = device_name.Content;
                    break;
                case "mic_save":
                    device_name.Content = device_name.Content;
                    break;
                case "aux_save":
                    device_name.Content = device_name.Content;
                    break;
                case "ampA_save":
                    device_name.Content = device_name.Content;
                    break;
                case "ampB_save":
                    device_name.Content = device_name.Content;
                    break;
                default:
                    Debug.Assert(false);
                    break;
            }

            // get_all_files always receives the full collection, including paths added in earlier
            // calls.
            obj.get_all_files(file_name);

        }

        /// <summary>
        /// Clears every settings toggle and popup, shows the tab strip, and opens file1 with
        /// txt_file_name_1 prefilled from device_name. The connection and EEPROM_OK steps match
        /// those in SavePopup_Click.
        /// </summary>
        private void save_as_Click(object sender, RoutedEventArgs e)
        {
            menu_setting_button.IsChecked = false;
            active_menu_setting.IsChecked = false;
            menu_other_active.IsChecked = false;
            settingPopup.IsOpen = false;
            disclaimer.IsOpen = false;
            setting.IsSelected = false;
            tabSteps.Visibility = Visibility.Visible;
            device_information.IsOpen = true;
            file1.IsOpen = true;
            txt_file_name_1.Text = device_name.Content.ToString();
            if (obj.getState().globalConnection == true)
            {
                bs.Visibility = Visibility.Visible;
            }
            if (obj.getState().globalEnable == 1)
            {
                USB.HID.Instance.HID_Write((UInt16)USB.HID.HID_DEVICE.eMainProgram, (UInt16)USB.HID.EEPROM.EEPROM_OK, 0, 0, 0);
            }

        }

        #endregion

        #region saveDevice_control
        /// <summary>
        /// Close_SD closes the file popup opened by SaveToDevice_Click and progject_file_name,
        /// while Close_SD1 closes the file1 popup opened by save_as_Click.
        /// </summary>
        private void Close_SD(object sender, RoutedEventArgs e)
        {
            file.IsOpen = false;
        }

        private void Close_SD1(object sender, RoutedEventArgs e)
        {
            file1.IsOpen = false;
        }
        #endregion
    }
}
