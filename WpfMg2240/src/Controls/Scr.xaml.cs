/*
 * Modal dialog that reads and writes a day count and an on/off switch for one of two amps, "ampA"
 * or any other type, as hex frames passed to SendData. The constructor registers with MainWindow,
 * sends a query frame and subscribes backData to TimeSync. backData parses the "86" reply into the
 * switch, the day box and the static getScrState callback. Focusing the day box clears it, and
 * leaving it restores and clamps the value. Return writes a frame built by getSendStr, and the
 * change button does the same.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using WpfMg2240.cls;
namespace WpfMg2240.Controls
{
    /// <summary>
    /// Scr.xaml の相互作用ロジック
    /// </summary>
    public partial class Scr : Window,IModifyUserInfo
    {
        #region import
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        #endregion
        /// <summary>
        /// Every outgoing frame string is passed to this delegate.
        /// </summary>
        private SendData sendData = null;
        /// <summary>
        /// Holds the day that was shown before gotFocus cleared the box; it stays -1 until the
        /// first focus.
        /// </summary>
        private int oldDay = -1;
        /// <summary>
        /// CTOR
        /// </summary>
        private Scr(SendData sData, String mtype)
        {
            sendData = sData;
            this.type = mtype;
            // Registered before the request below, so that a quick reply is not missed.
            MainWindow.setModifyUserInfo(this);

            // The query frames differ only in the third byte pair, 00 for ampA and 01 for any
            // other type, the same choice getSendStr makes.
            if (type.Equals("ampA"))
            {
                sendData.Invoke("860000000055");
            }
            else
            {
                sendData.Invoke("860001000055");
            }

            // The days control exists only after InitializeComponent, so its handlers are attached
            // after this call.
            InitializeComponent();
            days.KeyDown += new KeyEventHandler(keyDown);
            days.LostFocus += new RoutedEventHandler(lostFocus);
            days.GotFocus += new RoutedEventHandler(gotFocus);
            // Time frames reach backData through this event too; backData acts only on "86"
            // replies, which fill the switch and the day box.
            TimeSync.mTimeSync += backData;
            // Without this unsubscribe, the static event would keep referencing the closed window
            // and keep calling backData.
            Closed += (sender, e) => TimeSync.mTimeSync -= backData;
        }
        private string type = null;

        /// <summary>
        /// 表示
        /// </summary>
        public static Scr show(SendData sData,String type)
        {
            // ShowDialog blocks until the window closes, so the Scr that is returned is already
            // closed.
            Scr scr = new Scr(sData, type);
            Window topWindow = scr.getTopWindow();
            scr.Owner = topWindow;
            scr.ShowDialog();
            return scr;
        }
        /// <summary>
        /// backData calls this directly on every "86" reply, so it has to be assigned before a
        /// reply arrives.
        /// </summary>
        public static ScrState getScrState;

        #region 補助メソッド

        /// <summary>
        /// 指定のウィンドウハンドルから Window のインスタンスを取得する
        /// </summary>
        private Window getWindowFromHwnd(System.IntPtr hwnd)
        {
            // Expects the handle to belong to a WPF Window of this process, because the direct
            // cast has no null path.
            return (Window)System.Windows.Interop.HwndSource.FromHwnd(hwnd).RootVisual;
        }
        private Window getTopWindow()
        {
            IntPtr hwnd = GetForegroundWindow();
            if (hwnd == IntPtr.Zero)
            {
                return System.Windows.Application.Current.MainWindow;
            }
            else
            {
                return getWindowFromHwnd(hwnd);
            }
        }
        #endregion

        #region イベントハンドラ
        private void closeWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void scr_change(object sender, RoutedEventArgs e)
        {
            // The day text sits in a TextBox named days inside the days control's template, so it
            // is found through FindName.
            int day = System.Convert.ToInt16((days.Template.FindName("days", days) as TextBox).Text);
            String sendStr = getSendStr(day);
            sendData.Invoke(sendStr);

        }
        /// <summary>
        /// 受信処理
        /// </summary>
        public void backData(string str)
        {
            Console.WriteLine("sss===========================================" + str);
            bool OnOff = false;
            // Reply layout: pair 0 is the command, pair 1 is the switch (00 is off, anything else
            // is on) and pair 2 is the day in hex. For example, "86010E" gives switch on and day
            // 14.
            string command = str.Substring(0, 2);
            if (command == "86")
            {
                //when getting command
                if (str.Substring(2, 2) == "00")
                {
                    OnOff = false;
                    getScrState(false);
                }
                else
                {
                    OnOff = true;
                    getScrState(true);
                }
                // Controls are updated only through the Dispatcher, because this handler can be
                // reached from the event source's thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    switchOnOff.IsChecked = OnOff;
                    // The hex pair is shown as two decimal digits, so "0E" becomes "14" and "07"
                    // becomes "07".
                    days.Text = (String.Format("{0:D2}", System.Convert.ToInt16(str.Substring(4, 2), 16)));
                }));
            }
        }

        private void keyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // lostFocus runs first so that the text is restored, clamped and padded before
                    // it is parsed.
                    lostFocus(sender, e);
                    int day = System.Convert.ToInt16((days.Template.FindName("days", days) as TextBox).Text);
                    String sendStr = getSendStr(day);
                    UIElement uiElement = e.OriginalSource as UIElement;
                    // The key is marked handled so that Return goes no further than this box.
                    e.Handled = true;
                    uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    sendData.Invoke(sendStr);
                    break;
                default: break;
            }
        }
        private String getSendStr(int days)
        {
            // Builds a six-pair write frame: 86, 01, the amp (00 for ampA, 01 otherwise), the
            // switch (01 on, 00 off), the day and 55. For example, ampA with the switch on and 14
            // days gives "860100010E55".
            StringBuilder sendStr = new StringBuilder();
            sendStr.Append("86");
            sendStr.Append("01");
            if (type.Equals("ampA"))
            {
                sendStr.Append("00");
            }
            else
            {
                sendStr.Append("01");
            }

            if (this.switchOnOff.IsChecked.Value)
            {
                sendStr.Append("01");
            }
            else
            {
                sendStr.Append("00");
            }
            // The day is written as two upper-case hex digits, so 14 becomes "0E".
            sendStr.Append(String.Format("{0:X02}", days));
            sendStr.Append("55");
            return sendStr.ToString();
        }

        private void lostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (days.Template.FindName("days", days) as TextBox);
            String day = tb.Text;
            // An empty box is refilled from oldDay; if no day was ever remembered, the box is left
            // empty.
            if (day.Equals("") || day.Length == 0)
            {
                if (oldDay == -1)
                {
                    return;
                }
                else
                {
                    day = ("" + oldDay);
                }
            }
            int dayInt = System.Convert.ToInt16(day);
            // Clamps the day to 1..14 and pads it to two digits. For example, 20 becomes "14", 0
            // becomes "01" and 7 becomes "07".
            if (dayInt > 14)
            {
                dayInt = 14;
            }
            else if (dayInt == 0)
            {
                dayInt = 1;
            }
            tb.Text = String.Format("{0:D02}", dayInt);
        }
        private void gotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (days.Template.FindName("days", days) as TextBox);
            // The old value is remembered so that clearing the box on focus can be undone in
            // lostFocus.
            oldDay = System.Convert.ToInt16(tb.Text);
            tb.Text = "";
        }
        #endregion
        #region Enable数字入力
        /// <summary>
        /// 数値を入力以外はブロックする
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex 
                = new System.Text.RegularExpressions.Regex("[^0-9]");

            // Any non-digit in the typed text cancels the input, so only 0-9 reach the box.
            e.Handled = regex.IsMatch(e.Text);
        }
        #endregion
    }
}
