namespace WpfMg2240.Controls{
  using System;
  using System.Windows;
  using System.Windows.Input;
  using WpfMg2240;
  using WpfMg2240.cls;
  using System.Windows.Controls;
  using WpfMg2240.Properties;
  
  
  public partial class ChangePassword : Window, IModifyUserInfo {
    
    private ModifyPassword modifyPassword;
    
    public ChangePassword() {
      this.InitializeComponent();
      // Registers this window as the receiver of device replies before the caller can set the
      // modifyPassword callback.
      MainWindow.setModifyUserInfo(this);
      // Once closed, this window no longer receives device replies.
      Closed += (sender, e) => MainWindow.setModifyUserInfo(null);
    }
    
    public void setModifyPassword(ModifyPassword modifyPassword) {
      this.modifyPassword = modifyPassword;
    }

    /// <summary>
    ///窗口鼠标移动事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    #region window_move
    private void window_move(object sender, MouseButtonEventArgs e) {
      if(e.LeftButton == MouseButtonState.Pressed) {
        DragMove();
      }
    }
    #endregion
    
    /// <summary>
    /// 窗口加载
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    #region Window_Loaded
    private void Window_Loaded(object sender, RoutedEventArgs e) {
      Keyboard.Focus(this.oldpws);
    }
    #endregion

    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void quit(object sender, RoutedEventArgs e) {
      this.Close();
    }
    
    /// <summary>
    /// 点击確認
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    #region bt_apply
    private void bt_apply(object sender, RoutedEventArgs e) {
      // The old-password check compares against Login.currentPassword in memory, not against the
      // device; a mismatch stops the apply here.
      if(!this.oldpws.Password.Equals(Login.currentPassword)) {
        this.error_ico.Visibility = Visibility.Visible;
        this.error_text.Visibility = Visibility.Visible;
        return;
      }
      
      // Only matching new entries reach the device; an empty new password passes when both boxes
      // are empty.
      if(!this.pws1.Password.Equals(this.pws2.Password)) {
        this.error_ico1.Visibility = Visibility.Visible;
        this.error_text1.Visibility = Visibility.Visible;
        return;
      }
      // The window stays open after sending; it closes only when the device answers "01" through
      // backData.
      this.modifyPassword(this.pws2.Password);
    }
    #endregion

    /// <summary>
    /// 重新获取焦点重置感叹号和提示
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    #region oldPwd_Focus
    private void oldPwd_Focus(object sender, RoutedEventArgs e) {
      this.error_ico.Visibility = Visibility.Hidden;
      this.error_text.Visibility = Visibility.Hidden;
    }
    #endregion

    #region newPwd_Focus
    private void newPwd_Focus(object sender, RoutedEventArgs e) {
      this.error_ico1.Visibility = Visibility.Hidden;
      this.error_text1.Visibility = Visibility.Hidden;
    }
    #endregion
    
    /// <summary>
    /// 设备返回数据处理
    /// </summary>
    /// <param name="str"></param>
    #region 返回数据
    void IModifyUserInfo.backData(string str) {
      // Device reply codes: "00" means rejected and shows the old-password error, "01" means
      // accepted and closes the window. Any other code is ignored.
      switch(str) {
        case "00":
          // The reply can arrive on a thread other than the UI thread, so both branches go
          // through the Dispatcher.
          Dispatcher.BeginInvoke(new Action(() => {
                this.error_ico.Visibility = Visibility.Visible;
                this.error_text.Visibility = Visibility.Visible;
              }));
          break;
        case "01":
          Dispatcher.BeginInvoke(new Action(() => {
                Login.currentPassword = this.pws2.Password;
                this.Close();
              }));
          break;
      }
    }
    #endregion
  }
}
