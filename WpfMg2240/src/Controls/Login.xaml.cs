/*
 * Logs in over the serial link. The user name and password go out as a fixed-width hex frame;
 * after a fixed 200 ms wait, the code reads the reply result that receiveData stored in the static
 * sessionStr. An accepted result is kept in static fields that other windows read (Import reads
 * currentUserId), and MainWindow opens with the same SerialComm. One fixed credential pair sends a
 * reset command instead and restarts the application. elementIniSession is a separate lookup of
 * users in an INI file.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfMg2240.cls;
using System.Threading;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login : Window
    {
        /// <summary>
        /// The same link object is handed to MainWindow after login.
        /// </summary>
        private SerialComm scomm;
        public static string currentUser;//当前用户名
        public static string masterUser;//主卡
        public static string currentPassword;//用户密码
        /// <summary>
        /// Set to "01" or "02" after a device login; elementIniSession can also set it from an INI
        /// "id" value.
        /// </summary>
        public static string currentUserId;//当前用户身份标识
        /// <summary>
        /// receiveData writes this and the login methods read it after their wait; it is static, so
        /// every window shares it.
        /// </summary>
        public static string sessionStr;//连接状态
        public static string deviceVer;//设备固件版本
        public static string deviceDate;//设备发行版本
        private bool deviceFlag;
        private Thread t;
        private bool driverInstallFlag;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="com"></param>
        public Login(ref SerialComm com)
        {
            InitializeComponent();
            scomm = com;
            // Assignment replaces any handler already on receiveString, so replies come only here
            // while this window is open; CloseWindow removes it.
            scomm.receiveString = new SerialComm.receiveData(receiveData);
        }
        /// <summary>
        /// 接收数据委托
        /// </summary>
        /// <param name="data"></param>
        private void receiveData(string data)
        {
            // Characters 2–3 select the reply kind and characters 6–7 carry the result; a reply
            // shorter than eight characters makes Substring throw.
            string funcCode = data.Substring(2, 2);
            switch (funcCode)
            {
                case "89":
                    // For "89" replies, only the results "00" to "03" are stored; anything else
                    // leaves sessionStr as it was.
                    funcCode = data.Substring(6, 2);
                    switch (funcCode)
                    {
                        case "00":
                            sessionStr = data.Substring(6, 2);
                            break;
                        case "01":
                            sessionStr = data.Substring(6, 2);
                            break;
                        case "02":
                            sessionStr = data.Substring(6, 2);
                            break;
                        case "03":
                            sessionStr = data.Substring(6, 2);
                            break;
                        default:
                            break;
                    }
                    break;
                case "90":
                    // For "90" replies, the result is stored unchecked; the reset branch compares
                    // it with "01".
                    sessionStr = data.Substring(6, 2);
                    break;
                default:
                    break;
            }
        }
      
        /// <summary>
        /// Receives the result of the login(string, string, out string) overload.
        /// </summary>
        private String userId = "00";
        /// <summary>
        /// 事件响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lost_showPassword(object sender, RoutedEventArgs e)
        {
            // Keeps the plain-text box in step with the password box.
            pws2.Text = pws1.Password;
        }
        private void ShowHide_password(object sender, RoutedEventArgs e)
        {
            // Switching copies the text into the box being shown, so nothing typed is lost.
            if (((CheckBox)sender).IsChecked.Value)
            {
                pws1.Visibility = Visibility.Hidden;
                pws2.Visibility = Visibility.Visible;
                pws2.Text = pws1.Password;
            }
            else
            {
                pws1.Visibility = Visibility.Visible;
                pws2.Visibility = Visibility.Hidden;
                pws1.Password = pws2.Text;
            }
        }
        private void login(object sender, RoutedEventArgs e)
        {
            string uName = userName.Text;
            // Reads whichever box is currently visible.
            string uPws = show_password_check.IsChecked.Value ? pws2.Text : pws1.Password;
            // Only empty strings are caught here; whitespace-only input goes on and the overload
            // returns "05".
            if (uName.Equals("") || uPws.Equals(""))
            {
                error_text.Visibility =Visibility.Visible;
                error_ico.Visibility = Visibility.Visible;
                return;
            }
            else
            {
                error_text.Visibility = Visibility.Hidden;
                error_ico.Visibility = Visibility.Hidden;
            }
            // A fixed credential pair sends a fixed reset command instead of logging in.
            if (uName.Equals("PelneTor") && uPws.Equals("PelneTor"))
            {
                // A value left by an earlier attempt must not answer for this one.
                Login.sessionStr = null;
                scomm.sendData("90010055", true);
                // Blocks this thread for 200 ms; receiveData must store the reply within that time
                // to count.
                System.Threading.Thread.Sleep(200);
                // Only "01" counts as a successful reset.
                if (Login.sessionStr != null && Login.sessionStr.Equals("01"))
                {
                    CMessageBox.Show(CMessageBox.DialogStyle.OK, "UserName and Passwrod reset 'admin',\nClick Ok restart software.");
                    this.Close();
                    // Restart launches a new instance and Shutdown ends this one.
                    System.Windows.Forms.Application.Restart();
                    Application.Current.Shutdown();
                    return;
                }
                else
                {
                    CMessageBox.Show(CMessageBox.DialogStyle.OK, "Reset userName and password fail;\nMake sure the device is properly connected.");

                    // After a failed reset, all input boxes are cleared.
                    userName.Text = "";
                    pws1.Password = "";
                    pws2.Text = "";
                }

            }
            else
            {
                login(uName, uPws, out userId);
                // "00", "03" and "05" are rejected; the overload yields "00" for an unknown or
                // late reply, so only "01" and "02" get through.
                if (userId.Equals("03") || userId.Equals("00") || userId.Equals("05"))
                {
                    error_text.Visibility = Visibility.Visible;
                    error_ico.Visibility = Visibility.Visible;
                    return;
                }
                // Stored statically for later windows; for example, Import picks its slot range
                // from it.
                Login.currentUserId = userId;
                MainWindow mw = new MainWindow(scomm);
                mw.Show();
                this.Close();
                return;
            }
        }
        private void quit(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 发送帐号和密码，帐号和密码用ascii输入
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        private void login(string userName, string password, out string userId)
        {
            // Null or whitespace input returns "05" without sending anything.
            if (userName == null || userName.Trim().Length == 0 || password == null || password.Trim().Length == 0)
            {
                userId = "05";
                return;
            }
            // The frame is "89", 32 hex digits of user name, 32 of password, then "55": 68
            // characters. User "ab" gives "6162" followed by 28 zeros.
            string data = "89" + char2Ascii(userName) + char2Ascii(password) + "55";
            // Cleared so a reply from an earlier exchange cannot be read as this one's.
            Login.sessionStr = null;
            scomm.sendData(data, true);

            // Stays "00" if no reply is stored within the wait.
            userId = "00";
            System.Threading.Thread.Sleep(200);
            if (Login.sessionStr != null)
            {
                switch (Login.sessionStr)
                {
                    case "00":
                        userId = "00";
                        break;
                    case "01":
                        // Only accepted logins record the user name and password.
                        Login.currentUser = userName;
                        Login.currentPassword = password;
                        userId = "01";
                        break;
                    case "02":
                        Login.currentUser = userName;
                        Login.currentPassword = password;
                        userId = "02";
                        break;
                    case "03":
                        userId = "03";
                        break;
                    default:
                        break;
                }
            }


        }
        /// <summary>
        /// 字符串转化为ascii码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string char2Ascii(string str)
        {
            // Always 16 characters, giving 32 hex digits: longer strings are cut after 16, shorter
            // ones are padded with "00", and null gives 32 zeros.
            StringBuilder result = new StringBuilder();
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            for (int i = 0; i < 16; i++)
            {
                if (str != null && i < str.Length)
                {
                    // ASCIIEncoding turns a non-ASCII character into '?', so it is sent as 3F.
                    int asciiCode = asciiEncoding.GetBytes(str.Substring(i, 1))[0];
                    // Two uppercase hex digits: 'A' (65) becomes "41".
                    result.Append(String.Format("{0:X02}", asciiCode));
                }
                else
                {
                    result.Append("00");
                }
            }
            return result.ToString();
        }
        /// <summary>
        /// 窗口加载事件响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(userName);
        }
        /// <summary>
        /// 窗口移动函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void window_move(object sender, MouseButtonEventArgs e)
        {
            switch (e.LeftButton)
            {
                case MouseButtonState.Pressed:
                    DragMove();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 按键函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void press_keyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter runs the same handler as the login button.
                case Key.Return:
                    login(sender, e);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 移除接收数据委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            // A new delegate for the same method and target removes the one added in the
            // constructor.
            if (scomm.receiveString.GetInvocationList().Length > 0)
                scomm.receiveString -= new SerialComm.receiveData(receiveData);
        }

        /// <summary>
        /// 查找满足要求的用户名及密码及对应的用户
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pws"></param>
        /// <returns></returns>
        public static string elementIniSession(string userName, string pws,string path)
        {
            //查询用户session
            string[] layers = new string[] { "admin", "user1", "user2", "user3", "master" };
            string tuser = null;
            // Checks the sections admin, user1, user2, user3 and master in that order. The first
            // section whose user and password match sets currentUserId from its "id" key, and its
            // name is returned; with no match the result is null.
            for (int i = 0; i < layers.Length; i++)
            {
                String u = OperationIni.readIni(layers[i], "user",path);
                String p = OperationIni.readIni(layers[i], "pwd", path);
                String id = OperationIni.readIni(layers[i], "id", path);
                // Comparisons are exact and case-sensitive.
                if (u.Equals(userName) && pws.Equals(p))
                {
                    Login.currentUserId = id;
                    tuser = layers[i];
                    return tuser;
                }
                else
                {
                    tuser = null;
                }
            }
            return tuser;
        }
    }
}
