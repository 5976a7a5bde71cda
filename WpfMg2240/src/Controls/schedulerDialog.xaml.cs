/*
 * Edits a seven-day schedule of eight time and dB slots per day for one channel, picked by the
 * window name ("ampA" for the A arrays, other names mostly for B), and sends it to a device as hex
 * command strings. Show builds the dialog on the WPF dispatcher, keeps the serial link and file
 * data in static fields, and blocks until it closes. Each edit writes straight into the shared
 * SyncData arrays at row weekdayFlag. Saving sends a file-name message followed by a full-week
 * frame through the scheduler callback. Device replies reach backData through TimeSync.mTimeSync,
 * and a timer re-requests the time every 30 seconds until close disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using Microsoft.Win32;
using WpfMg2240.cls;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// Interaction logic for schedulerDialog.xaml
    /// </summary>
    public partial class schedulerDialog : Window, IModifyUserInfo
    {
        /// <summary>
        /// Carries one hex command string, such as "94000055", from the dialog to whoever opened
        /// it.
        /// </summary>
        public delegate void SendData(String send);
        /// <summary>
        /// Set from the constructor's argument and called once for each command the dialog emits.
        /// Only save checks it for null before calling.
        /// </summary>
        public event SendData scheduler;
        /// <summary>
        /// Static, so it is shared by every instance. Show sets it before the window exists, and
        /// save2DeviceData and sendScr read it, each checking for null first.
        /// </summary>
        private static SerialComm serialComm;
        public WindowDialog.ButtonStyle button { get; set; }
        /// <summary>
        /// Static like serialComm; it is handed by ref to WindowDialog.Show when saving to the
        /// device.
        /// </summary>
        private static fileData[] _mfileData;
        /// <summary>
        /// Filled on the first read of getDb. getDbValue indexes this field directly rather than
        /// going through the getter.
        /// </summary>
        private List<Db> db;
        private SaveFileToDeviceStore mSaveFileToDeviceStore = new SaveFileToDeviceStore();
        /// <summary>
        /// "ampA" selects the Ampa arrays in every branch. Most other branches fall to the Ampb
        /// arrays for any other name, but scheduler_on_off, Reset and the d1 combo act on B only
        /// when the name is exactly "ampB".
        /// </summary>
        private string windowName;
        /// <summary>
        /// Holds the instance most recently built by Show.
        /// </summary>
        private static schedulerDialog msche;
        /// <summary>
        /// Built in Window_Loaded in weekday order 0 to 6, so a device weekday number indexes it
        /// directly.
        /// </summary>
        private RadioButton[] weekButtons;
        /// <summary>
        /// The current weekday, 0 to 6. It picks the row of the SyncData arrays that the time boxes
        /// and dB combos read and write.
        /// </summary>
        private int weekdayFlag;
        /// <summary>
        /// The on/off switch as it was when the window loaded (1 on, 0 off). close(true) writes it
        /// back into SyncData.
        /// </summary>
        private int switchOnOffStateOld;
        /// <summary>
        /// oldHi and oldLo hold the hours and minutes a time box showed when it got focus, with -1
        /// meaning none. flag counts minus presses and is reset to 3 on each focus; the fourth
        /// press forgets the remembered time.
        /// </summary>
        private int oldLo = -1, oldHi=-1, flag =3;
        /// <summary>
        /// Working text for the minus-key erase. confirmText resets it to null.
        /// </summary>
        private String str;

        /// <summary>
        /// Receives a saved file's name or full path once a save has finished.
        /// </summary>
        public delegate void ChangeFileName(String fileName);
        /// <summary>
        /// Static and assigned (not added to) by showChangeFileName, so only the last registered
        /// handler is kept.
        /// </summary>
        private static event ChangeFileName mChangeFileName;
        private bool onOff{get;set;}

        /// <summary>
        /// Raised from backData with the raw "99" time reply, for other listeners.
        /// </summary>
        public static event SyncDate mSyncDate;

        private List<Weekdays> weekdays;
        /// <summary>
        /// Fills the list on first read with seven entries, so index 0 is Sunday and 6 is Saturday,
        /// matching the weekday numbers in device replies. The getter adds to the list the
        /// constructor created rather than allocating its own.
        /// </summary>
        private List<Weekdays> getWeekdays
        {
            get {
                if (weekdays == null || weekdays.Count == 0)
                {
                    weekdays.Add(new Weekdays("Sunday", 0));
                    weekdays.Add(new Weekdays("Monday", 1));
                    weekdays.Add(new Weekdays("Tuesday", 2));
                    weekdays.Add(new Weekdays("Wednesday", 3));
                    weekdays.Add(new Weekdays("Thursday", 4));
                    weekdays.Add(new Weekdays("Friday", 5));
                    weekdays.Add(new Weekdays("Saturday", 6));
                }
                return weekdays;
            }
            set { weekdays = value; }
        }

        /// <summary>
        /// Created in Window_Loaded and disposed in close. Its callback runs on a thread-pool
        /// thread, not the UI thread.
        /// </summary>
        private System.Threading.Timer timer;

        /// <summary>
        /// Private, so Show is the only way to build the dialog. It hooks MainWindow and the
        /// TimeSync feed before InitializeComponent, and close removes the TimeSync handler again.
        /// </summary>
        private schedulerDialog(SendData se, String _windowName)
        {
            scheduler = se;
            this.windowName = _windowName;
            weekdays = new List<Weekdays>();
            MainWindow.setModifyUserInfo(this);//注册监听回调函数
            WpfMg2240.cls.TimeSync.mTimeSync += backData;

            InitializeComponent();
            // Scr reports its state back through scrState, which marshals the button colour change
            // onto this window's dispatcher.
            Scr.getScrState = scrState;


            // Gives every time box the same four handlers. Focus clears the box and remembers its
            // time, losing focus parses and stores it, key-down handles Enter, Escape and minus,
            // and text input lets only digits through.
            TextBox[] amptimeArray = { t1, t2, t3, t4, t5, t6, t7, t8 };
            for (int i = 0; i < amptimeArray.Length; i++)
            {
                amptimeArray[i].GotFocus += clearText;
                amptimeArray[i].LostFocus += confirmText;
                amptimeArray[i].PreviewKeyDown += onKeyDown;
                amptimeArray[i].PreviewTextInput += textInputNum;
            }
            // Any name other than "ampA" gets the B title.
            if (_windowName == "ampA")
            {
                title.Content = "7 Day Masking A Scheduler";
            }
            else
            {
                title.Content ="7 Day Masking B Scheduler";
            }
        }

        /// <summary>
        /// Replaces any earlier handler instead of adding one.
        /// </summary>
        public static void showChangeFileName(ChangeFileName mfileName)
        {
            mChangeFileName = mfileName;
        }

        #region 获取数据库数据
        /// <summary>
        /// Loads the Db list from DbClass once, then returns the cached list until the setter
        /// replaces it.
        /// </summary>
        public List<Db> getDb
        {
            get
            {
                if (db == null)
                {
                    DbClass dc = new DbClass();
                    db = dc.dbData;
                }
                return db;
            }

            set
            {
                db = value;
            }
        }

        #endregion

        /// <summary>
        /// 显示schedulerDialog窗口
        /// </summary>
        /// <param name="sendData">与主窗口关联的回调名</param>
        /// <param name="windowName">窗口名称，请看代码中的说明</param>
        public static WindowDialog.ButtonStyle Show(SendData sendData, String windowName, ref SerialComm com, ref fileData[] mfileData)
        {

            // This is the result if the dispatcher call never assigns bt. Otherwise the dialog's
            // own button field is read after ShowDialog returns.
            WindowDialog.ButtonStyle bt = WindowDialog.ButtonStyle.CANCEL;

            // Stored before the window is created, so the save paths inside the dialog can use
            // them.
            serialComm = com;
            _mfileData = mfileData;

            // Dispatcher.Invoke runs the block synchronously on the UI thread. Show can therefore
            // be called from another thread and still blocks until the modal dialog has closed.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                msche = new schedulerDialog(sendData, windowName);
                msche.Owner = ControlHandler.getTopWindow();
                msche.ShowDialog();
                bt = msche.button;
            }));

            return bt;
        }

        

        /// <summary>
        /// 获取数据库中的数据
        /// </summary>
        /// <param name="value">下标</param>
        public int getDbValue(int value)
        {
            // Throws if value is out of range, and needs db to have been loaded already through
            // getDb.
            return db[value].value;
        }

        /// <summary>
        /// 按回车键
        /// 按ESC退出
        /// 按BACKSPACE键
        /// </summary>
        private void onKeyDown(object sender, KeyEventArgs e)
        {
            // Logs every key that reaches a time box.
            System.Console.WriteLine("=============="+e.Key);
            switch (e.Key)
            {
                case Key.Return:
                    // Enter moves focus to the next control. That makes the box lose focus, and
                    // confirmText then commits the typed time.
                    UIElement elem = e.OriginalSource as UIElement;
                    if (e.Key == Key.Return)
                    {
                        e.Handled = true;
                        // Request focus to the next control or element. 
                        elem.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    break;

                case Key.Escape:
                    // Escape closes directly, without the save prompt that Cancel shows, and
                    // discards the changes as that prompt's "no" does.
                    close(true);
                    break;

                // Swallowing Backspace leaves minus as the only way to erase digits inside a time
                // box.
                case Key.Back:
                    e.Handled = true;
                    break;

                // Minus acts as a backspace in a time box, because Back itself is swallowed
                // above. With no time remembered from focus it just removes the last character.
                case Key.Subtract:
                case Key.OemMinus:
                    if (!(sender is TextBox))
                        break;
                    if (oldHi==-1 || oldLo==-1)
                    {
                        String tmp_num = ((TextBox)sender).Text;
                        if (tmp_num.Length > 0)
                        {
                            tmp_num = tmp_num.Remove(tmp_num.Length - 1, 1);
                            ((TextBox)sender).Text = tmp_num;
                            ((TextBox)sender).SelectionStart = tmp_num.Length;
                        }
                        else
                        {
                            ((TextBox)sender).Text = "";
                        }

                    }
                    else
                    {
                        // With 08:30 remembered and the box empty, the first minus rebuilds "0830"
                        // and cuts it to "083". Later presses give "08", then "0", then "".
                        str = ((TextBox)sender).Text;
                        if (str == null || str.Equals(""))
                        {
                            str = String.Format("{0:D2}{1:D2}", oldHi, oldLo);
                        }
                        str = str.Remove(str.Length - 1, 1);
                        ((TextBox)sender).Text = str;
                        ((TextBox)sender).SelectionStart = str.Length;
                        // flag runs 3, 2, 1, 0 over the first three presses. The fourth press
                        // finds it at 0 and forgets the remembered time, so later presses take the
                        // plain erase branch.
                        if (flag == 0)
                        {
                            oldHi = -1;
                            oldLo = -1;
                            str = null;
                        }
                        flag--;
                    }
                    e.Handled = true;
                    break;

                default:
                    break;

            }
        }
        /// <summary>
        ///  showSyncTime
        /// </summary>
        private void showSyncTime(object sender, RoutedEventArgs e)
        {
            // Asks the device for its time, waits one second behind a waiting box, then opens
            // SyncTime. If that dialog returns true, the radio button for the stored device
            // weekday is checked.
            scheduler("94000055");
            WaitingBox.Show(() =>
            {
                Thread.Sleep(1000);
            });
            if (SyncTime.Show(syncTime))
            {
                weekButtons[SyncData.DeviceTime[0]].IsChecked = true;
            }
        }

        private void window_move(object sender, MouseButtonEventArgs e)
        {
            // Dragging with the left button pressed moves the window.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 取消要保存
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The prompt's three handlers are attached only for the span of the show call and
            // detached after it, so repeated Cancel clicks never stack them.
            schedulerSave.save2computer += new opFunction(save2computerData);
            schedulerSave.save2device += new opFunction(save2DeviceData);
            schedulerSave.cancel += new NoSave(close);
            // Cancel is recorded first. If the user then saves through the prompt, save overwrites
            // this with OK.
            button = WindowDialog.ButtonStyle.CANCEL;
            schedulerSave.show("Save Configuration?");
            schedulerSave.save2computer -= new opFunction(save2computerData);
            schedulerSave.save2device -= new opFunction(save2DeviceData);
            schedulerSave.cancel -= new NoSave(close);
        }

        //焦点失去保存时间数据
        private void timeBoxLost(object sender, RoutedEventArgs e)
        {
            // Expects text of the form "HH：MM", split on the full-width colon, with both parts
            // numeric. The box name t1 to t8 selects slot 0 to 7 of the current weekday row.
            String[] temp = ((MaskedTextBox)sender).Text.Split('：');
            switch (((MaskedTextBox)sender).Name)
            {
                case "t1":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 0] = Convert.ToByte(temp[0]);
                        SyncData.AmpaMins[weekdayFlag, 0] = Convert.ToByte(temp[1]);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 0] = Convert.ToByte(temp[0]);
                        SyncData.AmpbMins[weekdayFlag, 0] = Convert.ToByte(temp[1]);
                    }

                    break;
                case "t2":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 1] = Convert.ToByte(temp[0]);
                        SyncData.AmpaMins[weekdayFlag, 1] = Convert.ToByte(temp[1]);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 1] = Convert.ToByte(temp[0]);
                        SyncData.AmpbMins[weekdayFlag, 1] = Convert.ToByte(temp[1]);
                    }
                    break;
                case "t3":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 2] = Convert.ToByte(temp[0]);
                        SyncData.AmpaMins[weekdayFlag, 2] = Convert.ToByte(temp[1]);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 2] = Convert.ToByte(temp[0]);
                        SyncData.AmpbMins[weekdayFlag, 2] = Convert.ToByte(temp[1]);
                    }
                    break;
                case "t4":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 3] = Convert.ToByte(temp[0]);
                        SyncData.AmpaMins[weekdayFlag, 3] = Convert.ToByte(temp[1]);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 3] = Convert.ToByte(temp[0]);
                        SyncData.AmpbMins[weekdayFlag, 3] = Convert.ToByte(temp[1]);
                    }
                    break;
                case "t5":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 4] = Convert.ToByte(temp[0]);
                        SyncData.AmpaMins[weekdayFlag, 4] = Convert.ToByte(temp[1]);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 4] = Convert.ToByte(temp[0]);
                        SyncData.AmpbMins[weekdayFlag, 4] = Convert.ToByte(temp[1]);
                    }
                    break;
                case "t6":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 5] = Convert.ToByte(temp[0]);
                        SyncData.AmpaMins[weekdayFlag, 5] = Convert.ToByte(temp[1]);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 5] = Convert.ToByte(temp[0]);
                        SyncData.AmpbMins[weekdayFlag, 5] = Convert.ToByte(temp[1]);
                    }
                    break;
                case "t7":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 6] = Convert.ToByte(temp[0]);
                        SyncData.AmpaMins[weekdayFlag, 6] = Convert.ToByte(temp[1]);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 6] = Convert.ToByte(temp[0]);
                        SyncData.AmpbMins[weekdayFlag, 6] = Convert.ToByte(temp[1]);
                    }
                    break;
                case "t8":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 7] = Convert.ToByte(temp[0]);
                        SyncData.AmpaMins[weekdayFlag, 7] = Convert.ToByte(temp[1]);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 7] = Convert.ToByte(temp[0]);
                        SyncData.AmpbMins[weekdayFlag, 7] = Convert.ToByte(temp[1]);
                    }
                    break;
            }
        }

        /// <summary>
        /// 点击改变DB大小
        /// </summary>
        private void dbChange(object sender, SelectionChangedEventArgs e)
        {
            byte tempIndex = 80;
            // Keeps only the low 7 bits of the selected Db value, giving 0 to 127. For example,
            // 0x85 (133) becomes 5 and 80 stays 80.
            tempIndex = Convert.ToByte( ((Db)((ComboBox)sender).SelectedValue).value & 0x7f);

            switch (((ComboBox)sender).Name)
            {
                // The combo name d1 to d8 selects slot 0 to 7 of the current weekday row. Only d1
                // needs the name to be exactly "ampB" before it writes the B array.
                case "d1":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaDb[weekdayFlag, 0] = tempIndex;
                    }
                    else if (windowName.Equals("ampB"))
                    {
                        SyncData.AmpbDb[weekdayFlag, 0] = tempIndex;
                    }
                    break;
                case "d2":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaDb[weekdayFlag, 1] = tempIndex;
                    }
                    else
                    {
                        SyncData.AmpbDb[weekdayFlag, 1] = tempIndex;
                    }
                    break;
                case "d3":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaDb[weekdayFlag, 2] = tempIndex;
                    }
                    else
                    {
                        SyncData.AmpbDb[weekdayFlag, 2] = tempIndex;
                    }
                    break;
                case "d4":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaDb[weekdayFlag, 3] = tempIndex;
                    }
                    else
                    {
                        SyncData.AmpbDb[weekdayFlag, 3] = tempIndex;
                    }
                    break;
                case "d5":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaDb[weekdayFlag, 4] = tempIndex;
                    }
                    else
                    {
                        SyncData.AmpbDb[weekdayFlag, 4] = tempIndex;
                    }
                    break;
                case "d6":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaDb[weekdayFlag, 5] = tempIndex;
                    }
                    else
                    {
                        SyncData.AmpbDb[weekdayFlag, 5] = tempIndex;
                    }
                    break;
                case "d7":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaDb[weekdayFlag, 6] = tempIndex;
                    }
                    else
                    {
                        SyncData.AmpbDb[weekdayFlag, 6] = tempIndex;
                    }
                    break;
                case "d8":
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaDb[weekdayFlag, 7] = tempIndex;
                    }
                    else
                    {
                        SyncData.AmpbDb[weekdayFlag, 7] = tempIndex;
                    }
                    break;
            }

        }

        //改变星期
        private void changeWeekDays(object sender, RoutedEventArgs e)
        {
            // The radio button's Tag, 0 to 6, becomes the current weekday, and the boxes are
            // refreshed from that row. Any other Tag is ignored.
            switch (Convert.ToInt32(((RadioButton)sender).Tag))
            {
                case 0:
                    weekdayFlag = 0;
                    getTimeBindBox(0);
                    break;
                case 1:
                    weekdayFlag = 1;
                    getTimeBindBox(1);
                    break;
                case 2:
                    weekdayFlag = 2;
                    getTimeBindBox(2);
                    break;
                case 3:
                    weekdayFlag = 3;
                    getTimeBindBox(3);
                    break;
                case 4:
                    weekdayFlag = 4;
                    getTimeBindBox(4);
                    break;
                case 5:
                    weekdayFlag = 5;
                    getTimeBindBox(5);
                    break;
                case 6:
                    weekdayFlag = 6;
                    getTimeBindBox(6);
                    break;
            }
        }

        /// <summary>
        /// 取出数据在界面显示
        /// </summary>
        /// <param name="index">星期*循环8次(0--6)*(0--7)</param>
        private void getTimeBindBox(int index)
        {
            // Shows row index of the chosen channel in the eight time boxes and eight combos, slot
            // by slot.
            TextBox[] amptimeArray = { t1, t2, t3, t4, t5, t6, t7, t8 };
            ComboBox[] cbbArray = { d1, d2, d3, d4, d5, d6, d7, d8 };


            for (int i = 0; i < amptimeArray.Length; i++)
            {
                if (windowName.Equals("ampA"))
                {
                    // A value of 255 in either hours or minutes marks an empty slot, shown as
                    // "--:--".
                    if ((SyncData.AmpaHours[index, i] == 255) || (SyncData.AmpaMins[index, i] == 255))
                    {
                        amptimeArray[i].Text = "--:--";
                    }
                    else
                    {
                        amptimeArray[i].Text = String.Format("{0:D2}", SyncData.AmpaHours[index, i]) + ":" + String.Format("{0:D2}", SyncData.AmpaMins[index, i]);
                    }
                    // The combo index is 80 minus the stored dB, masked to 7 bits. So 80 gives 0,
                    // 70 gives 10, and 90 gives (-10) & 0x7f = 118.
                    cbbArray[i].SelectedIndex = (80 - SyncData.AmpaDb[index, i])&0x7f;//这个值是两个byte原-127---128转换而来
                }
                else
                {
                    if ((SyncData.AmpbHours[index, i] == 255) || (SyncData.AmpbMins[index, i] == 255))
                    {
                        amptimeArray[i].Text = "--:--";
                    }
                    else
                    {
                        amptimeArray[i].Text = String.Format("{0:D2}", SyncData.AmpbHours[index, i]) + ":" + String.Format("{0:D2}", SyncData.AmpbMins[index, i]);
                    }
                    cbbArray[i].SelectedIndex = (80 - SyncData.AmpbDb[index, i]) & 0x7f;//这个值是两个byte原-127---128转换而来
                }
            }
        }

        private void save(String fileName)
        {
            String saveStr;
            if (windowName.Equals("ampA"))
            {
                // The frame is "9800" (A) or "9801" (B), then "01"/"00" for the switch, a hex
                // length byte, the week payload and "0055". The payload is 448 hex characters, so
                // the length byte is 448/2 + 6 = 230, written "E6".
                saveStr = "9800" + (switchOnOff.IsChecked.Value ? "01" : "00") +
                    string.Format("{0:X02}", getSchedulerTimeDb().Length / 2 + 6) +
                    getSchedulerTimeDb().ToString() + "0055";
            }else
            {
                saveStr = "9801" + (switchOnOff.IsChecked.Value ? "01" : "00") +
                    string.Format("{0:X02}", getSchedulerTimeDb().Length / 2 + 6) +
                    getSchedulerTimeDb().ToString() + "0055";

            }
            if (scheduler != null && saveStr != null)
            {
                // The name frame is "91", then the name's hex length halved as a byte, then the
                // hex name, then "55"; a 10-character hex name gives "91" + "05" + name + "55". It
                // is sent before the schedule frame.
                String temp = MainWindow.string2HexStr(fileName);
                temp = "91" + String.Format("{0:X02}", temp.Length/2) + temp +"55";
                scheduler(temp);
                scheduler(saveStr);
            }
            // OK is recorded even when scheduler is null and nothing was sent.
            button = WindowDialog.ButtonStyle.OK;
            WaitingBox.Show(() =>
            {
                Thread.Sleep(1000);
            });
        }

        /// <summary>
        /// 生成一周的时间和dB数据
        /// </summary>
        private StringBuilder getSchedulerTimeDb()
        {
            // Writes 56 entries of 8 characters each: the weekday digit, the slot digit, then
            // hours, minutes and dB as two hex digits apiece. Weekday 2, slot 3 at 08:30 with dB
            // 80 gives "23081E50", and an empty slot carries "FFFF" for its time.
            StringBuilder str = new StringBuilder();
            for (int weekIndex = 0; weekIndex < 7; weekIndex++)
            {
                for (int num = 0; num < 8; num++)
                {
                    str.Append(weekIndex);
                    str.Append(num);
                    if (windowName.Equals("ampA"))
                    {
                        str.Append(String.Format("{0:X02}{1:X02}{2:X02}",
                            SyncData.AmpaHours[weekIndex, num],
                            SyncData.AmpaMins[weekIndex, num],
                            SyncData.AmpaDb[weekIndex, num]));
                    }
                    else
                    {
                        str.Append(String.Format("{0:X02}{1:X02}{2:X02}",
                            SyncData.AmpbHours[weekIndex, num],
                            SyncData.AmpbMins[weekIndex, num],
                            SyncData.AmpbDb[weekIndex, num]));
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// 点击改变开关
        /// </summary>
        private void scheduler_on_off(object sender, RoutedEventArgs e)
        {
            // Writes the switch byte into SyncData at once. The B byte changes only when the name
            // is exactly "ampB".
            if (((CheckBox)sender).IsChecked.Value)
            {
                if (windowName == "ampA")
                {
                    SyncData.AmpaSwitch[0] = 1;
                }
                else if (windowName == "ampB")
                {
                    SyncData.AmpbSwitch[0] = 1;
                }
                onOff = true;
            }
            else
            {
                if (windowName == "ampA")
                {
                    SyncData.AmpaSwitch[0] = 0;
                }
                else if (windowName == "ampB")
                {
                    SyncData.AmpbSwitch[0] = 0;
                }
                onOff = false;

            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The radio order must match weekday numbers, because the device weekday indexes this
            // array directly.
            weekButtons = new RadioButton[] { w1, w2, w3, w4, w5, w6, w7 };
            TextBox[] amptimeArray = { t1, t2, t3, t4, t5, t6, t7, t8 };
            ComboBox[] cbbArray = { d1, d2, d3, d4, d5, d6, d7, d8 };

            // Starts on the device's current weekday, taken from SyncData.DeviceTime[0], which
            // must be 0 to 6.
            weekdayFlag = SyncData.DeviceTime[0];
            weekButtons[weekdayFlag].IsChecked = true;
            if (windowName.Equals("ampA"))
            {
                for (int i = 0; i < amptimeArray.Length; i++)
                {
                    if ((SyncData.AmpaHours[0, i] == 255) || (SyncData.AmpaMins[0, i] == 255))
                    {
                        amptimeArray[i].Text = "--:--";
                    }
                    else
                    {
                        // The times come from row 0, with hours above 23 and minutes above 59
                        // shown as 00. These boxes use the full-width colon. getTimeBindBox below
                        // rewrites every box for weekdayFlag, and that is what stays on screen.
                        amptimeArray[i].Text = string.Format("{0:D2}",
                            (SyncData.AmpaHours[0, i]<=23 ? SyncData.AmpaHours[0, i] : 0)) + "：" +
                        String.Format("{0:D2}", SyncData.AmpaMins[0, i]<=59 ? SyncData.AmpaMins[0,i]  :0);
                    }

                    // Stored dB above 80 maps to index 0; otherwise the index is 80 minus dB, so
                    // 75 gives 5. Unlike the times, this reads the weekdayFlag row.
                    cbbArray[i].SelectedIndex = ((SyncData.AmpaDb[weekdayFlag, i]) > 80)?0:(80 - SyncData.AmpaDb[weekdayFlag, i]);
                }

                if (SyncData.AmpaSwitch[0] != 0 ) switchOnOff.IsChecked = true;
            }
            else
            {
                for (int i = 0; i < amptimeArray.Length; i++)
                {
                    if ((SyncData.AmpbHours[0, i] == 255) || (SyncData.AmpbMins[0, i] == 255))
                    {
                        amptimeArray[i].Text = "--:--";
                    }
                    else
                    {
                        amptimeArray[i].Text = String.Format("{0:D2}",
                            (SyncData.AmpbHours[0, i] <= 23 ? SyncData.AmpbHours[0, i] : 0)) + "：" +
                        String.Format("{0:D2}", SyncData.AmpbMins[0, i] <= 59 ? SyncData.AmpbMins[0,i]:0);
                    }
                    cbbArray[i].SelectedIndex = ((SyncData.AmpbDb[weekdayFlag, i]) > 80) ? 0 : (80 - SyncData.AmpbDb[weekdayFlag, i]);
                }
                if (SyncData.AmpbSwitch[0] != 0) switchOnOff.IsChecked = true;
            }

            getTimeBindBox(weekdayFlag);
            // Requests the device time, then, after a 50 ms pause on the UI thread, sends the "86"
            // request for this channel. backData turns the "86" reply into the scr button colour.
            scheduler("94000055");
            Thread.Sleep(50);
            String strs;

            if (windowName.Equals("ampA"))
            {
                strs = "860000000055";
            }
            else
            {
                strs = "860001000055";
            }
            scheduler(strs);

            // Taken after the switch box has been set from SyncData, so it is the state
            // close(true) restores.
            if (switchOnOff.IsChecked.Value)
            {
                switchOnOffStateOld = 1;
            }
            else
            {
                switchOnOffStateOld = 0;
            }
            // The first tick comes after 30 seconds and then every 30 seconds, each re-requesting
            // the device time.
            timer = new System.Threading.Timer(updateTime, null, 30000, 30000);

        }

        //点击Reset
        private void Reset(object sender, RoutedEventArgs e)
        {
            // Opens the same confirmation for either channel and wires the matching reset handler.
            // Any other window name does nothing.
            switch (windowName)
            {
                case "ampA":

                    ResetWindow rwA = ResetWindow.Show(4, "Reset 24Hr Time & dB to 0.\nAre you sure reset?");
                    rwA.confirm += ResetAmpA;
                    rwA.ShowDialog();

                    break;
                case "ampB":
                    ResetWindow rwB = ResetWindow.Show(4, "Reset 24Hr Time & dB to 0.\nAre you sure reset?");
                    rwB.confirm += ResetAmpB;
                    rwB.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// A buttonType of 0 means the user declined. Otherwise all 56 slots of channel A get hours
        /// and minutes of 255 (empty) and dB 80, and the boxes show "--:--" with combo index 0,
        /// which is (80 - 80) &amp; 0x7f. The on/off switch is not touched.
        /// </summary>
        private void ResetAmpA(byte buttonType, byte windowType)
        {
            if (buttonType == 0)
            {
                return;
            }
            else
            {
                for (int weekIndex = 0; weekIndex < 7; weekIndex++)
                {
                    for (int num = 0; num < 8; num++)
                    {
                        SyncData.AmpaHours[weekIndex, num] = 255;
                        SyncData.AmpaMins[weekIndex, num] = 255;
                        SyncData.AmpaDb[weekIndex, num] = 80;
                    }
                }
                TextBox[] amptimeArray = { t1, t2, t3, t4, t5, t6, t7, t8 };
                ComboBox[] cbbArray = { d1, d2, d3, d4, d5, d6, d7, d8 };
                for (int i = 0; i < amptimeArray.Length; i++)
                {
                    amptimeArray[i].Text = "--:--";
                    cbbArray[i].SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Same as ResetAmpA, but clears the B arrays.
        /// </summary>
        private void ResetAmpB(byte buttonType, byte windowType)
        {
            if (buttonType == 0)
            {
                return;
            }
            else
            {
                for (int weekIndex = 0; weekIndex < 7; weekIndex++)
                {
                    for (int num = 0; num < 8; num++)
                    {
                        SyncData.AmpbHours[weekIndex, num] = 255;
                        SyncData.AmpbMins[weekIndex, num] = 255;
                        SyncData.AmpbDb[weekIndex, num] = 80;
                    }
                }
                TextBox[] amptimeArray = { t1, t2, t3, t4, t5, t6, t7, t8 };
                ComboBox[] cbbArray = { d1, d2, d3, d4, d5, d6, d7, d8 };
                for (int i = 0; i < amptimeArray.Length; i++)
                {
                    amptimeArray[i].Text = "--:--";
                    cbbArray[i].SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The name sent to the device is the file name without its folder and without a
        /// case-sensitive ".ASPMG" suffix, so "...\\Show1.ASPMG" gives "Show1". The file itself is
        /// written to the full path, and listeners then receive that full path.
        /// </summary>
        private void save2computerData()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "ASPMG file|*.ASPMG";
            sfd.RestoreDirectory = false;
            if (sfd.ShowDialog() ?? false)
            {
                String name = sfd.FileName;
                name = name.Substring(name.LastIndexOf("\\") + 1);
                if (name.EndsWith(".ASPMG"))
                {
                    name = name.Substring(0, name.LastIndexOf(".ASPMG"));
                }
                save(name);
                WriteHomniFile.WriteFile(sfd.FileName);
                WaitingBox.Show(() =>
                {
                    Thread.Sleep(1000);
                });
                mChangeFileName(sfd.FileName);
            }
        }
        /// <summary>
        /// 直接保存到内部
        /// </summary>
        private void save2DeviceData()
        {
            // Sends "9700050055" if a serial link exists and waits three seconds. It then opens
            // the device-store dialog, and only on OK reports the chosen name and sends the
            // schedule under it.
            if (serialComm != null) serialComm.sendData("9700050055", true);
            WaitingBox.Show(() =>
            {
                Thread.Sleep(3000);
            });
            // serialComm is passed by ref, so a reassignment inside WindowDialog updates this static
            // field, not the caller's variable.
            if (WindowDialog.Show(mSaveFileToDeviceStore.SaveToDevice, ref serialComm, ref _mfileData) == WindowDialog.ButtonStyle.OK)
            {
                mChangeFileName(mSaveFileToDeviceStore.getName);
                save(mSaveFileToDeviceStore.getName);
            }
        }

        /// <summary>
        /// 取消时恢复原来的状态
        /// </summary>
        private void close(bool s)
        {
            // With s true, only the on/off switch is put back from switchOnOffStateOld. Time and
            // dB edits already written into SyncData stay there. Every call disposes the timer and
            // unsubscribes backData before closing, so no poll or reply touches the closed window.
            if(s)
            {
                if (windowName == "ampA")
                {
                    SyncData.AmpaSwitch[0] = (byte)switchOnOffStateOld;
                }
                else
                {
                    SyncData.AmpbSwitch[0] = (byte)switchOnOffStateOld;
                }
            }

            timer.Dispose();
            WpfMg2240.cls.TimeSync.mTimeSync -= backData;
           
            Close();
        }

        private void scr_click(object sender, RoutedEventArgs e)
        {
            // Opens the Scr window for this channel, which sends its commands through sendScr.
            Scr.show(sendScr, windowName);
        }

        /// <summary>
        /// Writes straight to the serial link, bypassing the scheduler callback, and does nothing
        /// if the link or the string is null.
        /// </summary>
        private void sendScr(String str)
        {
            Console.WriteLine("Test发送数据======="+str);
            if (serialComm != null && str!=null) serialComm.sendData(str, true);
        }

        private void clearText(object sender, RoutedEventArgs e)
        {
            // On focus an empty slot clears to "" with no remembered time. Otherwise "08:30" is
            // split on ':' so that oldHi = 8 and oldLo = 30, and the box is emptied for new
            // typing.
            TextBox tmp = (TextBox)sender;
            if (tmp.Text.Equals("--:--"))
            {
                tmp.Text = "";
                oldHi = -1;
                oldLo = -1;
            }
            else
            {
                String str1 = tmp.Text;
                String[] numstr = str1.Split(new Char[] { ':' });
                str1 = str1.Replace(":", "");
                tmp.Text = str1;
                if (numstr.Length == 2)
                {
                    if (isNumber(numstr[0]))
                    {
                        oldHi = Convert.ToInt16(numstr[0]);
                    }
                    if (isNumber(numstr[1]))
                    {
                        oldLo = Convert.ToInt16(numstr[1]);
                    }
                }
                tmp.Text = "";
            }
            // A new focus always restarts the count of minus presses.
            flag = 3;
        }

        private void confirmText(object sender, RoutedEventArgs e)
        {
            TextBox tmp = (TextBox)sender;
            str = null;
            String str1 = tmp.Text;
            int hh1 = -1;
            int mm1 = -1;

            // Leaving a box empty restores the remembered time, or "--:--" if none, and writes
            // nothing to SyncData.
            if (str1.Equals(""))
            {
                if (oldHi == -1 || oldLo == -1)
                {
                    tmp.Text = "--:--";
                }
                else
                {
                    tmp.Text = String.Format("{0:D2}:{1:D2}", oldHi, oldLo);
                }
                return;
            }
            // Non-digits or more than four digits show "--:--" and return without writing to
            // SyncData.
            if (!isNumber(str1) || str1.Length>4)
            {
                tmp.Text = "--:--";
                return;
            }
            // Digits are read right to left as minutes: "5" is 00:05, "93" is 09:03, "845" is
            // 08:45 and "875" is 08:59, with minutes capped at 59. Four digits, as in "2575", give
            // 23:59 after the hour is capped at 23.
            switch (str1.Length)
            {
                case 1:
                    hh1 = 0;
                    mm1 = Convert.ToInt32(str1.Substring(0, 1));
                    tmp.Text = String.Format("{0:D2}:{1:D2}", hh1, mm1);
                    break;
                case 2:
                    hh1 = Convert.ToInt32(str1.Substring(0, 1));
                    mm1 = Convert.ToInt32(str1.Substring(1, 1));
                    tmp.Text = String.Format("{0:D2}:{1:D2}", hh1, mm1);
                    break;
                case 3:
                    hh1 = Convert.ToInt32(str1.Substring(0, 1));
                    mm1 = Convert.ToInt32(str1.Substring(1, 2));
                    if (mm1 > 59)
                    {
                        mm1 = 59;
                    }
                    tmp.Text = String.Format("{0:D2}:{1:D2}", hh1, mm1);
                    break;
                case 4:
                    hh1 = Convert.ToInt32(str1.Substring(0, 2));
                    mm1 = Convert.ToInt32(str1.Substring(2, 2));
                    if (hh1 > 23)
                    {
                        hh1 = 23;
                    }
                    if (mm1 > 59)
                    {
                        mm1 = 59;
                    }
                    tmp.Text = String.Format("{0:D2}:{1:D2}", hh1, mm1);
                    break;
            }
            // The box name t1 to t8 selects slot 0 to 7 of the current weekday row for the parsed
            // hour and minute.
            switch (tmp.Name)
            {
                case "t1":
                    if (t1.Text.Equals("--:--"))
                    {
                        hh1 = 255;
                        mm1 = 255;
                    }
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 0] = Convert.ToByte(hh1);
                        SyncData.AmpaMins[weekdayFlag, 0] = Convert.ToByte(mm1);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 0] = Convert.ToByte(hh1);
                        SyncData.AmpbMins[weekdayFlag, 0] = Convert.ToByte(mm1);
                    }

                    break;
                case "t2":
                    if (t2.Text.Equals("--:--"))
                    {
                        hh1 = 255;
                        mm1 = 255;
                    }
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 1] = Convert.ToByte(hh1);
                        SyncData.AmpaMins[weekdayFlag, 1] = Convert.ToByte(mm1);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 1] = Convert.ToByte(hh1);
                        SyncData.AmpbMins[weekdayFlag, 1] = Convert.ToByte(mm1);
                    }
                    break;
                case "t3":
                    if (t3.Text.Equals("--:--"))
                    {
                        hh1 = 255;
                        mm1 = 255;
                    }
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 2] = Convert.ToByte(hh1);
                        SyncData.AmpaMins[weekdayFlag, 2] = Convert.ToByte(mm1);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 2] = Convert.ToByte(hh1);
                        SyncData.AmpbMins[weekdayFlag, 2] = Convert.ToByte(mm1);
                    }
                    break;
                case "t4":
                    if (t4.Text.Equals("--:--"))
                    {
                        hh1 = 255;
                        mm1 = 255;
                    }
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 3] = Convert.ToByte(hh1);
                        SyncData.AmpaMins[weekdayFlag, 3] = Convert.ToByte(mm1);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 3] = Convert.ToByte(hh1);
                        SyncData.AmpbMins[weekdayFlag, 3] = Convert.ToByte(mm1);
                    }
                    break;
                case "t5":
                    if (t5.Text.Equals("--:--"))
                    {
                        hh1 = 255;
                        mm1 = 255;
                    }
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 4] = Convert.ToByte(hh1);
                        SyncData.AmpaMins[weekdayFlag, 4] = Convert.ToByte(mm1);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 4] = Convert.ToByte(hh1);
                        SyncData.AmpbMins[weekdayFlag, 4] = Convert.ToByte(mm1);
                    }
                    break;
                case "t6":
                    if (t6.Text.Equals("--:--"))
                    {
                        hh1 = 255;
                        mm1 = 255;
                    }
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 5] = Convert.ToByte(hh1);
                        SyncData.AmpaMins[weekdayFlag, 5] = Convert.ToByte(mm1);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 5] = Convert.ToByte(hh1);
                        SyncData.AmpbMins[weekdayFlag, 5] = Convert.ToByte(mm1);
                    }
                    break;
                case "t7":
                    if (t7.Text.Equals("--:--"))
                    {
                        hh1 = 255;
                        mm1 = 255;
                    }
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 6] = Convert.ToByte(hh1);
                        SyncData.AmpaMins[weekdayFlag, 6] = Convert.ToByte(mm1);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 6] = Convert.ToByte(hh1);
                        SyncData.AmpbMins[weekdayFlag, 6] = Convert.ToByte(mm1);
                    }
                    break;
                case "t8":
                    if (t8.Text.Equals("--:--"))
                    {
                        hh1 = 255;
                        mm1 = 255;
                    }
                    if (windowName.Equals("ampA"))
                    {
                        SyncData.AmpaHours[weekdayFlag, 7] = Convert.ToByte(hh1);
                        SyncData.AmpaMins[weekdayFlag, 7] = Convert.ToByte(mm1);
                    }
                    else
                    {
                        SyncData.AmpbHours[weekdayFlag, 7] = Convert.ToByte(hh1);
                        SyncData.AmpbMins[weekdayFlag, 7] = Convert.ToByte(mm1);
                    }
                    break;
            }
        }

        /// <summary>
        /// True only for a non-empty string whose characters all pass Char.IsDigit. A null or empty
        /// string gives false.
        /// </summary>
        private bool isNumber(String str)
        {
            if (String.IsNullOrEmpty(str)) return false;

            foreach (char c in str)
            {
                if (!Char.IsDigit(c)) return false;
            }
            return true;
        }
        private void mouseUpTextBox(object sender, MouseEventArgs e)
        {

            // Tag serves as a one-shot flag: when it holds true, the text is selected and the flag
            // is cleared. The cast needs Tag to hold a bool.
            TextBox tmp = (TextBox)sender;
            if (e.LeftButton == Mouse.LeftButton && (Boolean)tmp.Tag)
                tmp.SelectAll();
            tmp.Tag = false;
        }

        /// <summary>
        /// Blocks any typed text that is not all digits, so a time box only receives numbers. Minus
        /// is handled earlier in onKeyDown.
        /// </summary>
        private void textInputNum(Object sender, TextCompositionEventArgs e)
        {
            if (isNumber(e.Text))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs on whatever thread TimeSync raises from, so every UI change goes through
        /// Dispatcher.BeginInvoke. Replies whose first two characters are not "99" or "86" are
        /// ignored.
        /// </summary>
        public void backData(String str)
        {
            System.Console.WriteLine("收到数据=================="+str);
            String week=null,tm=null;
            switch (str.Substring(0, 2))
            {
                case "99":
                    // In a "99" reply, characters 4 and 5 are the weekday as decimal, while 6–7
                    // and 8–9 are hour and minute in hex. "9900020E1E" shows "Tuesday 14:30" and
                    // stores 2, 14 and 30 in DeviceTime.
                    week = getWeekdays[Convert.ToInt16(str.Substring(4, 2))].weekdayName;
                    tm = String.Format("{0:D02}:{1:D02}", Convert.ToInt16(str.Substring(6, 2),16), Convert.ToInt16(str.Substring(8, 2),16));
                    SyncData.DeviceTime[0] = Convert.ToByte(str.Substring(4, 2));
                    SyncData.DeviceTime[1] = Convert.ToByte(Convert.ToInt16(str.Substring(6, 2), 16));
                    SyncData.DeviceTime[2] = Convert.ToByte(Convert.ToInt16(str.Substring(8, 2), 16));
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        timeDisplay.Content = week + " " + tm;
                    }));
                    if (mSyncDate != null)
                        mSyncDate(str);


                    // Only a reply exactly 22 characters long has a status at characters 16–17:
                    // "01" makes the scr button green, anything else makes it dark. Other lengths
                    // leave the colour as it is.
                    if (str.Length == 22 && str.Substring(16, 2).Equals("01"))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            scrButton.Background = new SolidColorBrush(Color.FromRgb(0, 255, 0));
                        }));
                    }
                    else if (str.Length == 22)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            scrButton.Background = new SolidColorBrush(Color.FromRgb(23, 34, 47));
                        }));
                    }
                    break;
                case "86":
                    // In an "86" reply, characters 2–3 of "01" mean on and turn the scr button
                    // green; anything else turns it dark.
                    if (str.Substring(2, 2).Equals("01"))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            scrButton.Background = new SolidColorBrush(Color.FromRgb(0, 255, 0));
                        }));
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            scrButton.Background = new SolidColorBrush(Color.FromRgb(23, 34, 47));
                        }));
                    }

                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Callback from Scr; it marshals onto the dispatcher because it may arrive from another
        /// thread.
        /// </summary>
        private void scrState(bool state)
        {
            if (state)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    scrButton.Background = new SolidColorBrush(Color.FromRgb(0, 255, 0));
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    scrButton.Background = new SolidColorBrush(Color.FromRgb(23, 34, 47));
                }));
            }
        }

        /// <summary>
        /// Callback from SyncTime. Here all three fields are decimal, so "031530" shows "Wednesday
        /// 15:30".
        /// </summary>
        private void syncTime(String str)
        {
            System.Console.WriteLine("time============="+str);
            String week = getWeekdays[Convert.ToInt16(str.Substring(0, 2))].weekdayName;
            String tm = String.Format("{0:D02}:{1:D02}", Convert.ToInt16(str.Substring(2,2)), Convert.ToInt16(str.Substring(4, 2)));
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                timeDisplay.Content = week + " " + tm;
            }));
        }
        /// <summary>
        /// Timer callback on a thread-pool thread. The reply reaches backData, which refreshes the
        /// clock label.
        /// </summary>
        private void updateTime(Object ob)
        {
            scheduler("94000055");
        }
    }
}
