/*
 * Collects a master password, hands it to a listener, and then acts on a coded reply. The
 * constructor registers the window with MainWindow as its IModifyUserInfo, and
 * setMasterLogListener stores the listener and asks it for user info straight away. Pressing OK or
 * Enter checks the password and passes it to loginMaster. The reply arrives later in backData,
 * which either shows the error marks or records the master login in Login's static fields and
 * closes the window. A check box swaps the password box for a plain text box that mirrors it.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfMg2240.cls;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// MasterLogin.xaml 的交互逻辑
    /// </summary>
    public partial class MasterLogin : Window,IModifyUserInfo
    {
        /// <summary>
        /// Set through setMasterLogListener; masterLogin calls loginMaster on it without a null
        /// check, so the listener must be set before OK or Enter is used.
        /// </summary>
        private IMasterLogin mMasterLogin;
        public MasterLogin()
        {
            InitializeComponent();
            MainWindow.setModifyUserInfo(this);
        }
       
        /// <summary>
        /// Copies the hidden password into the plain text box so that both hold the same text.
        /// </summary>
        private void lost_pws1_change(object sender, RoutedEventArgs e)
        {
            pws2.Text = pws1.Password;
        }
        private void show_password(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the cast requires the box never to be
            // indeterminate. Checking copies the password into the text box, and unchecking copies
            // any edits back.
            if ((bool)((CheckBox)sender).IsChecked)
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
        /// <summary>
        /// 设置用户登录接口监听
        /// </summary>
        /// <param name="masterLogin"></param>
        public void setMasterLogListener(IMasterLogin masterLogin)
        {

            mMasterLogin = masterLogin;
            // A null listener is stored, but nothing is requested.
            if (mMasterLogin != null)
            {
                mMasterLogin.getUserInfo("85000055");
            }
        }
        /// <summary>
        /// 关闭对话框 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Master 登陆事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void masterLogin(object sender, RoutedEventArgs e)
        {
            // In visible mode the text box holds the latest edits, so they are copied back before
            // the check.
            if (show_password_check.IsChecked.Value)
                pws1.Password = pws2.Text;
            // An empty password only shows the error marks, and the listener is not called.
            if(pws1.Password.Equals("")||pws1.Password==null)
            {
                error_ico.Visibility = Visibility.Visible;
                error_text.Visibility = Visibility.Visible;
                return;
            }
            mMasterLogin.loginMaster(pws1.Password);
        }
        /// <summary>
        /// 响应Enter键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void login_Master(object sender,KeyEventArgs e)
        {
            switch (e.Key)
            {
                case(Key.Enter):
                     masterLogin(sender,e);
                     break;
                default:
                    break;
            }
           
        }

        private void masterLogin_GotFocus(object sender, RoutedEventArgs e)
        {
            
            error_ico.Visibility = Visibility.Hidden;
            error_text.Visibility = Visibility.Hidden ;
        }

        public void backData(string str)
        {
            // A reply longer than two characters can match neither "00" nor "02" below, so such a
            // reply only decodes into masterUser.
            if (str.Length > 2)
            {
                Login.masterUser = ascii2String(str);
            }
            switch (str)
            {
                case ("00"):
                    // The UI work is queued with BeginInvoke on the window's dispatcher, which
                    // lets backData be called from a thread other than the UI thread.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        error_ico.Visibility = Visibility.Visible;
                        error_text.Visibility = Visibility.Visible;

                    }));
                    break;
                case ("02"):
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        // On "02", the typed password, the stored masterUser and the id "02"
                        // become the current login. ResetDefault later checks this id.
                        Login.currentPassword = pws1.Password;
                        Login.currentUser = Login.masterUser;
                        Login.currentUserId = "02";
                        this.Close();
                    }));
                    break;
                default:

                    break;

            }
        }


        /// <summary>
        /// Reads pairs of hex digits as single bytes and stops at the first "00" pair. For example,
        /// "4142" gives "AB".
        /// </summary>
        private String ascii2String(String str)
        {
            StringBuilder sb = new StringBuilder();
            // Steps two characters at a time, so str needs an even length. An odd final character
            // makes Substring throw.
            for (int i = 0; i < str.Length; i += 2)
            {
                String hexPair = str.Substring(i, 2);
                if (hexPair.Equals("00"))
                {
                    break;
                }
                System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                // A pair of hex digits parses to 0 through 255, for example "41" to 65, so the
                // range check holds for any valid pair. A non-hex pair makes Convert throw.
                int intAsciiCode = Convert.ToInt16(hexPair, 16);
                if (intAsciiCode >= 0 && intAsciiCode <= 255)
                {
                    sb.Append(asciiEncoding.GetString(new byte[] { (byte)intAsciiCode }));
                }
            }
            return sb.ToString();
        }
        
    }
}
