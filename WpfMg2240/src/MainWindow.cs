/*
 * The main window's code-behind wires its controls to the device logic. The constructor adds press
 * and release handlers to the sliders and to the EQ step buttons, sizes the arrays of ten
 * file-data slots, prepares a 5-second timer, and hooks the Loaded event. Holding an add or
 * subtract button starts a repeating timer whose ticks are sent back to the UI thread to step an
 * EQ slider. Releasing the button makes one last step and disposes that timer. On load, the window
 * subscribes to window, setting and port-watch events once, and attaches the serial receive
 * handler while the port is open. Switching tabs resizes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfMg2240.cls;

namespace WpfMg2240
{
    public partial class MainWindow : Window, IMasterLogin
    {
        /// <summary>
        /// Set true by the first Loaded event, so the one-time subscriptions in MainWindow_Loaded
        /// are made only once. tabSteps_SelectionChanged also checks it before resizing
        /// help_min_close.
        /// </summary>
        private bool IsFirstLoaded;
        private CheckBox bt_setting;
        private SerialComm serialComm;
        private bool serialOpen;
        private bool sliderDown = false;
        public static UpdateProgressBar progressBar;
        string lastStr;
        userWidget widget;
        UiUpdate uiUpdate;
        SaveFileToDeviceStore mSaveFileToDeviceStore;
        MisaNix.CommWatch commWatch;
        private byte fileDownloadIndex;
        private byte syncFlag;
        /// <summary>
        /// Ten slots, each with its inner buffers sized in the constructor before any other code
        /// runs.
        /// </summary>
        fileData[] mfileData = new fileData[10];
        /// <summary>
        /// Created in the constructor with a 5000 ms auto-repeating interval that calls
        /// receiveLedData. Nothing in the constructor starts it.
        /// </summary>
        System.Timers.Timer tm;
        WpfMg2240.Controls.CloseDevice closeDeviceWindow;
        const string factoryFileName = "Factory Default File V1.2";
        /// <summary>
        /// One field shared by both the add and the subtract buttons. Each press replaces it with a
        /// new timer, and the matching release disposes whichever timer it holds at that moment.
        /// </summary>
        private System.Timers.Timer longClickTimer;
        /// <summary>
        /// Static, so the one stored instance is shared by every MainWindow and is set through
        /// setModifyUserInfo.
        /// </summary>
        static IModifyUserInfo mModifyUserInfo;
        TimeSync mTimeSync;
        public static event CloseInfoBox closeInfoBox; 
        private string currentHeaderStr = "";
        private string softwarever = "ASP-MG2240 Software " + softwareVersion;
        private WpfMg2240.mode.ResetEQ resetEq = new WpfMg2240.mode.ResetEQ();

        public MainWindow(SerialComm commPort)
        {

            this.InitializeComponent();
            mTimeSync = new TimeSync();
            // The handlers are added with handledEventsToo set to true, because a WPF Slider marks
            // left-button mouse events as handled. A plain event subscription would therefore
            // never see the press or the release.
            Slider[] slider = { mix_ampa_level_slider, mix_ampb_level_slider, mix_aux_ampa_slider, mix_aux_ampb_slider, mix_masking_ampa_level_slider, mix_masking_ampa_privacy_slider,
                mix_masking_ampb_level_slider, mix_masking_ampb_privacy_slider, mix_master_ampa_slider, mix_master_ampb_slider,mix_line_level_output_slider,
                mic_db_slider1,mic_db_slider2,mic_db_slider3,mic_db_slider4,mic_db_slider5,aux_db_slider1,aux_db_slider2,aux_db_slider3,aux_db_slider4,aux_db_slider5,
                masking_AmpA_slider1,masking_AmpA_slider2,masking_AmpA_slider3,masking_AmpA_slider4,masking_AmpA_slider5,masking_AmpA_slider6,masking_AmpA_slider7,masking_AmpA_slider8,
                masking_AmpA_slider9,masking_AmpA_slider10,masking_AmpA_slider11,masking_AmpA_slider12,masking_AmpA_slider13,masking_AmpA_slider14,masking_AmpA_slider15,masking_AmpA_slider16,
                masking_AmpA_slider17,masking_AmpA_slider18,masking_AmpA_slider19,masking_AmpA_slider20,masking_AmpB_slider1,masking_AmpB_slider2,masking_AmpB_slider3,masking_AmpB_slider4,
                masking_AmpB_slider5,masking_AmpB_slider6,masking_AmpB_slider7,masking_AmpB_slider8,masking_AmpB_slider9,masking_AmpB_slider10,masking_AmpB_slider11,masking_AmpB_slider12,
                masking_AmpB_slider13,masking_AmpB_slider14,masking_AmpB_slider15,masking_AmpB_slider16,masking_AmpB_slider17,masking_AmpB_slider18,masking_AmpB_slider19,masking_AmpB_slider20,
                mic_ampA_slider,mic_ampB_slider,aux_ampA_slider,aux_ampB_slider,masking_level_slider,masking_privacy_slider,
                masking_ampab_level_slider,masking_ampab_Privacy_slider,mic_fc_slider2,mic_vox_slider,mic_limiter_slider,aux_limiter_slider,aux_auxSensitivity_slider};

            for (int index = 0; index < slider.Length; index++)
            {
                slider[index].AddHandler(Slider.MouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(this.sliderMouseEventDown), true);
                slider[index].AddHandler(Slider.MouseLeftButtonUpEvent, new System.Windows.Input.MouseButtonEventHandler(this.sliderMouseEventUp), true);
            }


            // Buttons also mark MouseLeftButtonDown as handled while they process Click, which is
            // why AddHandler with true is used here as well. Each button's Tag picks the EQ slider
            // it steps.
            Button[] button_add = { ad0, ad1, ad2, ad3, ad4, ad5, ad6, ad7, ad8, ad9, ad10, ad11, ad12, ad13, ad14, ad15, ad16, ad17 };
            for (int index = 0; index < button_add.Length; index++)
            {
                button_add[index].AddHandler(Button.MouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(this.addLeftDown), true);
                button_add[index].AddHandler(Button.MouseLeftButtonUpEvent, new System.Windows.Input.MouseButtonEventHandler(this.addLeftUp), true);
            }

            Button[] button_sub = { sb0, sb1, sb2, sb3, sb4, sb5, sb6, sb7, sb8, sb9, sb10, sb11, sb12, sb13, sb14, sb15, sb16, sb17 };
            for (int index = 0; index < button_sub.Length; index++)
            {
                button_sub[index].AddHandler(Button.MouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(this.subLeftDown), true);
                button_sub[index].AddHandler(Button.MouseLeftButtonUpEvent, new System.Windows.Input.MouseButtonEventHandler(this.subLeftUp), true);
            }

            // This handler is attached before MainWindow_Loaded, so UpdateVer runs first on every
            // Loaded event.
            this.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                UpdateVer();
            };



            // Sizes every buffer in each of the ten slots. The schedule tables use 7 rows of 8
            // entries each.
            for (int index = 0; index < mfileData.Length; index++)
            {
                mfileData[index].volumes = new byte[10];
                mfileData[index].privacy = new byte[2];
                mfileData[index].mic_aux_eq = new byte[10];
                mfileData[index].mic_aux_eqfq = new ushort[10];
                mfileData[index].masterA_eq = new byte[20];
                mfileData[index].masterB_eq = new byte[20];
                mfileData[index].hipass = new ushort[4];
                mfileData[index].lowpass = new ushort[4];
                mfileData[index].control = new byte[10];
                mfileData[index].sens_limit = new byte[4];
                mfileData[index].ampa_hours = new byte[7, 8];
                mfileData[index].ampa_mins = new byte[7, 8];
                mfileData[index].ampa_dbs = new byte[7, 8];
                mfileData[index].ampb_hours = new byte[7, 8];
                mfileData[index].ampb_mins = new byte[7, 8];
                mfileData[index].ampb_dbs = new byte[7, 8];
                mfileData[index].hiPassFlag = new byte[4];
                mfileData[index].lowPassFlag = new byte[4];
                mfileData[index].notchFlag = new byte[1];
            }
            serialComm = commPort;
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            mSaveFileToDeviceStore = new SaveFileToDeviceStore();
            Controls.SyncTime.mUpdatetime += new Controls.SyncTime.UpdateTime(SyncDateTime);
            tm = new System.Timers.Timer();
            tm.Interval = 5000;
            tm.AutoReset = true;
            tm.Elapsed += new System.Timers.ElapsedEventHandler(receiveLedData);
            // Hands upDownFile to the file dialog through a static member, so the dialog can reach
            // this window's button.
            Controls.FileDialog.upDownButton = upDownFile;
            // The callback writes the same file name into the active-file labels on all five tabs.
            SaveFileToDeviceStore.setUpdateFileName(delegate(String fileName)
                {
                    active_mix.Content = fileName;
                    active_mic.Content = fileName;
                    active_aux.Content = fileName;
                    active_ampA.Content = fileName;
                    active_ampB.Content = fileName;
                });
           
        }

        /// <summary>
        /// Each 100 ms Elapsed tick runs on a thread-pool thread, not the UI thread, so autoAdd has
        /// to marshal the step. The lambda captures the pressed button so that each tick knows
        /// which slider to step.
        /// </summary>
        public void addLeftDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            longClickTimer = new System.Timers.Timer();
            longClickTimer.Interval = 100;
            longClickTimer.AutoReset = true;
            longClickTimer.Elapsed += ((object s, System.Timers.ElapsedEventArgs e1) => { autoAdd(s, e1, (Button)sender); });
            longClickTimer.Start();
        }

        /// <summary>
        /// A release always makes one more step before the timer is stopped. A quick click
        /// therefore gives exactly one step, and a hold of about one second gives roughly ten timer
        /// steps plus this one.
        /// </summary>
        private void addLeftUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Slider[] slider = { mic_db_slider1, mic_db_slider2, mic_db_slider3, mic_db_slider4, mic_db_slider5, aux_db_slider1, aux_db_slider2, aux_db_slider3, aux_db_slider4, aux_db_slider5 };
            int tag = Convert.ToInt32(((Button)sender).Tag);
            Slider eqSlider = null;
            // Tags 0 to 4 select the mic sliders and tags 5 to 9 the aux sliders. For example, tag
            // 7 gives aux_db_slider3. Tags of 10 and above fall back to slider[0], so addBt
            // receives a slider even for buttons that do not drive one of these ten.
            if (tag < 10)
            {
                eqSlider = slider[tag];
            }
            else { eqSlider = slider[0]; }
            addBt(tag, eqSlider);
            // The timer is disposed only here. Without this line it would keep firing after the
            // button was released.
            longClickTimer.Dispose();
        }

        public static void setModifyUserInfo(IModifyUserInfo modifyUser)
        {
            mModifyUserInfo = modifyUser;
        }

        /// <summary>
        /// Repeats the tag-to-slider mapping from addLeftUp, but inside BeginInvoke, because the
        /// sliders may only be touched on the dispatcher thread. BeginInvoke queues the step
        /// without blocking the timer thread.
        /// </summary>
        private void autoAdd(Object sender, System.Timers.ElapsedEventArgs e, Button bt)
        {

            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                Slider[] slider = { mic_db_slider1, mic_db_slider2, mic_db_slider3, mic_db_slider4, mic_db_slider5, aux_db_slider1, aux_db_slider2, aux_db_slider3, aux_db_slider4, aux_db_slider5 };
                int tag = Convert.ToInt32(bt.Tag);
                Slider eqSlider = null;
                if (tag < 10)
                {
                    eqSlider = slider[tag];
                }
                else
                {
                    eqSlider = slider[0];
                }
                addBt(tag, eqSlider);
            }));

        }

        /// <summary>
        /// Works like addLeftDown but routes its ticks to autoSub.
        /// </summary>
        private void subLeftDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            longClickTimer = new System.Timers.Timer();
            longClickTimer.Interval = 100;
            longClickTimer.AutoReset = true;
            longClickTimer.Elapsed += ((object s, System.Timers.ElapsedEventArgs e1) => { autoSub(s, e1, (Button)sender); });
            
            longClickTimer.Start();
        }

        /// <summary>
        /// Works like addLeftUp but uses subBt, with the same tag mapping and the same final step
        /// before the timer is disposed.
        /// </summary>
        private void subLeftUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Slider[] slider = { mic_db_slider1, mic_db_slider2, mic_db_slider3, mic_db_slider4, mic_db_slider5, aux_db_slider1, aux_db_slider2, aux_db_slider3, aux_db_slider4, aux_db_slider5 };
            int tag = Convert.ToInt32(((Button)sender).Tag);
            Slider eqSlider = null;
            if (tag < 10)
            {
                eqSlider = slider[tag];
            }
            else { eqSlider = slider[0]; }
            subBt(tag, eqSlider);
            longClickTimer.Dispose();
        }

        /// <summary>
        /// Marshals each repeated subtract step onto the UI thread, using the same tag mapping as
        /// subLeftUp.
        /// </summary>
        private void autoSub(Object sender, System.Timers.ElapsedEventArgs e, Button bt)
        {

            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                Slider[] slider = { mic_db_slider1, mic_db_slider2, mic_db_slider3, mic_db_slider4, mic_db_slider5, aux_db_slider1, aux_db_slider2, aux_db_slider3, aux_db_slider4, aux_db_slider5 };
                int tag = Convert.ToInt32(bt.Tag);
                Slider eqSlider = null;
                if (tag < 10)
                {
                    eqSlider = slider[tag];
                }
                else
                {
                    eqSlider = slider[0];
                }
                subBt(tag, eqSlider);
            }));

        }

        /// <summary>
        /// The Loaded event can fire more than once, for example when the window is re-parented;
        /// the flag keeps the event subscriptions and the port watcher from being added twice.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsFirstLoaded)
            {
                IsFirstLoaded = true;
                DicEvent.min += new DicEvent.buttonEvent(this.min_fun);
                DicEvent.close += new DicEvent.buttonEvent(this.close_fun);
                SettingChecked.settingCheck += new SettingChecked.buttonEvent(this.setting_fun);
                commWatch = new MisaNix.CommWatch(this);
                commWatch.addNotify += new MisaNix.CommWatch.commNotify(addComm);
                commWatch.removeNotify += new MisaNix.CommWatch.commNotify(removeComm);
            }

            // This part runs on every Loaded event, not only the first one. It refreshes
            // serialOpen from the port's current state. When the port is closed, no receive
            // handler is attached and dataLedsOn is not called.
            if (serialComm != null)
            {
                serialOpen = serialComm.getComm.IsOpen;
                if (serialOpen)
                {
                    // Removed first, so that a second Loaded leaves a single handler.
                    serialComm.receiveString -= new SerialComm.receiveData(receiveData);
                    serialComm.receiveString += new SerialComm.receiveData(receiveData);
                    dataLedsOn();
                }
            }
        }




        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }





        private void tabSteps_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The first four tabs use the narrow 1063-pixel window. Any later tab widens the
            // window to 1330 and the help, minimize and close bar to 380.
            if (((System.Windows.Controls.TabControl)sender).SelectedIndex < 4)
            {
                // This check stops the bar width from being set during selection changes that
                // happen before the first load.
                if (IsFirstLoaded)
                {
                    help_min_close.Width = 117;
                }
                this.Width = 1063;
            }
            else
            {
                this.Width = 1330;
                help_min_close.Width = 380;
            }
            // Any tab change clears the settings toggle when one has been assigned.
            if (bt_setting != null)
            {
                bt_setting.IsChecked = false;
            }
        }

    }
}
