namespace WpfMg2240.Controls{
  using System;
  using System.Windows;
  
  /// <summary>
  /// CloseDevice.xaml 的交互逻辑
  /// </summary>
  public partial class CloseDevice : Window {
    
    /// <summary>
    /// True while the single dialog is visible; it is cleared by the OK button, the ×, or by
    /// MainWindow.closeInfoBox.
    /// </summary>
    public static bool isShowing = false;
    
    private static CloseDevice mCloseDevice;
    
    private static bool isCreate = false;
    
    private static int flag;
    
    private CloseDevice() {
      this.InitializeComponent();
      // Subscribed once, because the constructor runs only for the first instance.
      MainWindow.closeInfoBox += sclose;
      // The title bar's × hides the window as OK does, so the single instance can be shown again.
      this.Closing += (sender, e) => { e.Cancel = true; close(sender, null); };
    }
    public static CloseDevice getInstance(int f) {
      // Storing the flag before the visibility check lets a second call change the message shown
      // in an already open dialog.
      flag = f;
      if(mCloseDevice == null) {
        mCloseDevice = new CloseDevice();
      }
      // When already showing, the text is only updated through the Dispatcher; ShowDialog is not
      // called again on a window that is open.
      if(isShowing) {
        isShowing = true;
        mCloseDevice.Dispatcher.BeginInvoke(new System.Action(messageInfo));
      }else {
        isShowing = true;
        messageInfo();
        // ShowDialog blocks until the window is hidden, so getInstance returns only after the
        // dialog is dismissed in this branch.
        mCloseDevice.ShowDialog();
      }
      return mCloseDevice;
    }
    #region 关闭窗口
    private void close(object sender, RoutedEventArgs e){
      if(isShowing) {
        this.Hide();
        isShowing = false;
      }
    }
    #endregion

    #region 给外部调用的关闭窗口
    private void sclose() {
      if(isShowing) {
        // Hide goes through the Dispatcher because closeInfoBox can be raised on a non-UI thread.
        this.Dispatcher.BeginInvoke((Action)(this.Hide));
        isShowing = false;
      }
    }
    #endregion

    #region 消息显示
    private static void messageInfo() {
      if(flag == 1) {
        mCloseDevice.msg.Content = "USB disconnect,\n\r please insert the USB again.";
      }else {
        mCloseDevice.msg.Content = "Device is closed or stop working.\n\rPlease restart deivce or restart the software.";
      }
    }
    #endregion
  }
}
