/*
 * Modal progress dialog for a download or upload. The constructor's flag picks the mode: 0 is
 * download, 1 is upload with the upload image and "Uploading" label, and 2 is a third mode. The
 * mode goes into winFlag and the button's Tag. The constructor subscribes to
 * MainWindow.progressBar and then blocks in ShowDialog. Percent values from that event are posted
 * through updateProgressbar to showProgress on the UI thread. In mode 0 the start button raises
 * the static upDownButton with windowOpen, and unloading the window raises it with windowClose, so
 * upDownButton must be assigned before either happens.
 */
namespace WpfMg2240.Controls{
  using System;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Controls;
  using System.Windows.Media.Imaging;
  using System.Windows.Media;
  using Microsoft.Win32;
  
  
  public partial class FileDialog : Window {
    
    /// <summary>
    /// Static, so one handler serves every FileDialog instance.
    /// </summary>
    public static btEvent upDownButton;
    
    /// <summary>
    /// Stays -1 for a flag outside 0–2, in which case fileWindow_Click does nothing.
    /// </summary>
    private int winFlag = -1;
    
    private System.Windows.Forms.Timer tm;
    
    public FileDialog(int flag) {
      this.InitializeComponent();
      // The subscription is removed when the window closes, by Cancel, Escape or otherwise.
      MainWindow.progressBar += new MainWindow.UpdateProgressBar(this.updateProgressbar);
      Closed += (sender, e) => MainWindow.progressBar -= this.updateProgressbar;
      switch(flag) {
        case 0:
          winFlag = 0;
          this.downLoad_upload.Tag = 0;
          break;
        case 1:
          winFlag = 1;
          this.downLoad_upload.Tag = 1;
          string basePath = Environment.CurrentDirectory;
          this.downLoad_upload.Background = new ImageBrush {
            ImageSource = new BitmapImage(new Uri(basePath + "\\images\\Upload.png"))
          };
          this.downLoad_upload.Content = "Uploading";
          break;
        case 2:
          winFlag = 2;
          this.downLoad_upload.Tag = 2;
          break;
      }
      this.progress.Value = 0;
      // The label is the button text followed by the percent, for example "Uploading 0%".
      this.progress.DataContext = this.downLoad_upload.Content + " " + this.progress.Value + "%";
      // ShowDialog runs inside the constructor, so new FileDialog(...) returns only after the
      // window has closed.
      this.ShowDialog();
    }
    
    /// <summary>
    /// 键盘事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    #region 键盘事件
    private void onKeyDown(object sender, KeyEventArgs e) {
      if(e.Key == Key.Escape) {
        this.Close();
      }
    }
    #endregion

    /// <summary>
    ///窗口鼠标移动事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void window_move(object sender, MouseButtonEventArgs e) {
      if(e.LeftButton == MouseButtonState.Pressed) {
        this.DragMove();
      }
    }
    #region fileWindow_Click 打开文件
    private void fileWindow_Click(object sender, RoutedEventArgs e) {
      switch(winFlag) {
        case 0:
          SaveFileDialog saveFileDialog = new SaveFileDialog();
          saveFileDialog.Filter = "INI文件|*.ini|TXT文档|*.txt";
          if(saveFileDialog.ShowDialog() == true) {
            string selePath = Environment.CurrentDirectory + "\\files" + saveFileDialog.FileName.Substring(saveFileDialog.FileName.LastIndexOf("\\"));
          }
          break;
        case 1:
          OpenFileDialog openFileDialog = new OpenFileDialog();
          string filesPath = Environment.CurrentDirectory + "\\files";
          openFileDialog.InitialDirectory = filesPath;
          openFileDialog.Filter = "INI文件|*.ini|TXT文档|*.txt";
          if(openFileDialog.ShowDialog() == true) {
          }
          break;
      }
    }
    #endregion

    #region 进度条
    private void showProgress(int prog) {
      // At exactly 100 both buttons are re-enabled. For example, updates of 40 then 100 give
      // labels ending "40%" and then "100%", with the buttons enabled after the second one.
      if((this.progress.Value <= 100)) {
        if(prog == 100) {
          this.downLoad_upload.IsEnabled = true;
          this.downLoad_cancel.IsEnabled = true;
        }
        this.progress.Value = prog;
        this.progress.DataContext = this.downLoad_upload.Content + " " + this.progress.Value + "%";
      }
    }
    
    private void updateProgressbar(int val) {
      // The event can fire on a non-UI thread, so the update is posted to the progress bar's
      // dispatcher instead of touching the control directly.
      this.progress.Dispatcher.BeginInvoke(new updateProgress(showProgress), new object[] {
                val});
    }
    #endregion

    /// <summary>
    ///  upload download 按钮事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    #region downLoad_upload
    private void downLoad_upload_Click(object sender, RoutedEventArgs e) {
      // Tag holds the mode set in the constructor. Only download (0) acts; it disables both
      // buttons until showProgress receives 100.
      switch(Convert.ToInt32(((Button)sender).Tag)) {
        case 0:
          upDownButton(sender, e, DialogState.windowOpen);
          this.downLoad_upload.IsEnabled = false;
          this.downLoad_cancel.IsEnabled = false;
          break;
        case 1:
        case 2:
          break;
      }
    }
    #endregion

    /// <summary>
    ///  upload download 窗口 unload事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    #region window_unload
    private void window_Unload(object sender, RoutedEventArgs e) {
      FileDialog.upDownButton(sender, e, DialogState.windowClose);
    }
    #endregion

    #region downLoad_upload_cancel
    private void downLoad_upload_cancel_Click(object sender, RoutedEventArgs e) {
      // The Closed handler also removes this subscription. Removing a handler that is no longer
      // subscribed has no effect, so running both is harmless.
      MainWindow.progressBar -= new MainWindow.UpdateProgressBar(this.updateProgressbar);
      this.Close();
    }
    #endregion
    
    /// <summary>
    /// Tells the upDownButton handler whether the dialog's transfer is starting or the dialog is
    /// going away.
    /// </summary>
    public enum DialogState {
            
            windowOpen = 0,
            
            windowClose = 1,
        }
        
        public delegate void btEvent(object send, RoutedEventArgs e, DialogState state);
        
        private delegate void updateProgress(int value);
    }
}
