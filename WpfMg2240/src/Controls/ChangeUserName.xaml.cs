/*
 * Dialog for changing the login name. On apply, it checks the old name against Login.currentUser
 * and checks that the two new entries match, then hands the new name to the modifyUserName
 * callback. The device's answer comes back through backData: "01" stores the name in
 * Login.currentUser and in user.dll, and "00" shows the old-name error. MainWindow routes replies
 * to this window from construction until it closes. setModifyUserName must be called before apply
 * is clicked.
 */
namespace WpfMg2240.Controls{
  using System;
  using System.Windows;
  using System.Windows.Input;
  using WpfMg2240;
  using WpfMg2240.cls;
  using System.Windows.Controls;
  using WpfMg2240.Properties;
  
  
  public partial class ChangeUserName : Window, IModifyUserInfo {
    
    private ModifyUserName modifyUserName;
    
    public ChangeUserName() {
      // Registering before InitializeComponent makes this window the reply receiver before any of
      // its controls exist.
      MainWindow.setModifyUserInfo(this);
      this.InitializeComponent();
      // Once closed, this window no longer receives device replies.
      Closed += (sender, e) => MainWindow.setModifyUserInfo(null);
    }
    
    public void setModifyUserName(ModifyUserName modifyUserName) {
      this.modifyUserName = modifyUserName;
    }
    #region bt_apply
    private void bt_apply(object sender, RoutedEventArgs e) {
      string iniPath = Environment.CurrentDirectory + "\\user.dll";
      OperationIni.readIni(Login.sessionStr, "user", iniPath);
      // The old name is typed into a password box and must equal Login.currentUser exactly,
      // character for character; otherwise the first error pair shows and nothing is sent.
      if(!this.oldUserName.Password.Equals(Login.currentUser)) {
        this.error_ico.Visibility = Visibility.Visible;
        this.error_text.Visibility = Visibility.Visible;
        return;
      }
      
      // Both new-name entries must be identical, for example "abc" and "abc"; "abc" and "abd" show
      // the second error pair.
      if(!this.newUserName1.Password.Equals(this.newUserName2.Password)) {
        this.error_ico1.Visibility = Visibility.Visible;
        this.error_text1.Visibility = Visibility.Visible;
        return;
      }
      // The new name is written to the file only when the device answers "01".
      this.modifyUserName(this.newUserName2.Password);
    }
    #endregion

    private void quit(object sender, RoutedEventArgs e) {
      this.Close();
    }
    
    /// <summary>
    ///窗口鼠标移动事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    #region window_move
    private void window_move(object sender, MouseButtonEventArgs e) {
      if(e.LeftButton == MouseButtonState.Pressed) {
        this.DragMove();
      }
    }
    #endregion
    
    private void Window_Loaded(object sender, RoutedEventArgs e) {
      Keyboard.Focus(this.oldUserName);
    }
    
    private void oldUserName_Focus(object sender, RoutedEventArgs e) {
      error_ico.Visibility = Visibility.Hidden;
      error_text.Visibility = Visibility.Hidden;
    }
    
    private void newUserName_Focus(object sender, RoutedEventArgs e) {
      error_ico1.Visibility = Visibility.Hidden;
      error_text1.Visibility = Visibility.Hidden;
    }
    
    /// <summary>
    /// 设备返回数据处理
    /// </summary>
    /// <param name="str"></param>
    #region 返回数据
    public void backData(string str) {
      // Any reply other than "00" or "01" is ignored, and the window stays open.
      switch(str) {
        case "00":
          Dispatcher.BeginInvoke(new Action(() => {
                this.error_ico.Visibility = Visibility.Visible;
                this.error_text.Visibility = Visibility.Visible;
              }));
          break;
        case "01":
          Dispatcher.BeginInvoke(new Action(() => {
                // newUserName2 is read only when the reply is handled, so the stored name is
                // whatever that box holds at that moment.
                Login.currentUser = this.newUserName2.Password;
                OperationIni.writeIni(Login.sessionStr, "user", this.newUserName2.Password, Environment.CurrentDirectory + "\\user.dll");
                this.Close();
              }));
          break;
      }
    }
    #endregion
  }
}
