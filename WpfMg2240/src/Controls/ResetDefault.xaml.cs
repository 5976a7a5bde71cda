/*
 * Confirms a reset to defaults. Apply raises applySet and, if the reset-password box is checked,
 * passes "admin" to the ResetDefaultPassword delegate, then closes the window. Both must be set
 * before Apply is clicked. On load the password option is hidden for user id "02", the id that
 * MasterLogin records on a master login.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfMg2240.cls;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// ResetDefault.xaml 的交互逻辑
    /// </summary>
    public partial class ResetDefault : Window
    {
        byte flag;
        static ResetDefault rd;


        private ResetDefaultPassword resetDefaultPassword;
       public delegate void ApplySet();
       public event ApplySet applySet;


        public ResetDefault(byte flag)
        {
            InitializeComponent();

        }
        public void setResetDefaultPassword(ResetDefaultPassword rePassword)
        {
            resetDefaultPassword = rePassword;
        }
   
        private void win_close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btApply(object sender, RoutedEventArgs e)
        {
                // Raised without a null check, so at least one handler must be subscribed.
                applySet();
                resetPwd();
                Close();

        }

        private void resetPwd()
        {
            if (resetPassword.IsChecked.Value)
            {
                resetDefaultPassword("admin");
            }

        }
        private void onLoad(object sender, RoutedEventArgs e)
        {
            if(Login.currentUserId!=null&&Login.currentUserId.Equals("02"))
            {
                resetPassword.Visibility = Visibility.Hidden;
            }
        }
       
    }


}
