/*
 * Shows a modal message dialog and reports which button closed it. Show runs on the application
 * dispatcher through the synchronous Invoke, builds the window from the message and style, blocks
 * in ShowDialog, and then reads the Result that a click handler stored just before closing. The
 * constructor only keeps the message and style in fields. They reach the controls when the window
 * loads, where the style decides which buttons stay visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfMg2240.cls;


namespace WpfMg2240.Controls
{
    /// <summary>
    /// CMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class CMessageBox : Window
    {
	    /// <summary>
	    /// Result holds one of these values after the window closes. If the window is closed
	    /// without a button, it stays at the default, OK.
	    /// </summary>
	    public enum DialogResult{OK = 0,Cancel,NO}
	    public enum DialogStyle{OK = 0,OKCANCEL = 1,YESNOCANCEL = 2}
	    private string message;//対话框表示メッセージ
	    //对话框按钮执行结果
	    public DialogResult Result{get;set;}//对话框处理结果
	    private DialogStyle btCount;
	    
	    /// <summary>
	    /// Private, so dialogs are created only through Show.
	    /// </summary>
	    private CMessageBox(string msg,DialogStyle buttonCount)
	    {
		    InitializeComponent ();
		     message = msg;
		    btCount = buttonCount;
	    }
	    private void Ok1_Click (object sender, RoutedEventArgs e)
	    {
		    //OK
		    Result = DialogResult.OK;
            this.Close();
	    }
	    private void Ok2_Click (object sender, RoutedEventArgs e)
	    {
		    //Cancel
		    Result = DialogResult.Cancel;
		    Close ();
	    }
	    private void Window_Close(object sender,RoutedEventArgs e)
	    {
	    	//NO
		    Result = DialogResult.NO;
		    Close ();
	    }
	    public static DialogResult Show (DialogStyle dialogStyle, string msg="unkown error")
	    {
		    // res starts at the zero value, OK, and is overwritten only after ShowDialog returns
		    // inside the dispatcher call.
		    DialogResult res = new DialogResult ();
	    	App.Current.Dispatcher.Invoke(new Action(() => {
                CMessageBox box = new CMessageBox(msg, dialogStyle);
                box.Owner = ControlHandler.getTopWindow();
                // When no top window is found, the dialog has no owner to center on, so it is
                // centered on the screen instead.
                if (box.Owner == null)
                {
                    box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                box.ShowDialog();
                res = box.Result;
			}));
            return res;
	    }
    	
	    private void Window_Load(object sender, RoutedEventArgs e)
	    {
		    msg.Content = message;
		    // OK collapses YES and NO and relabels CANCEL as "OK", leaving a single button.
		    // OKCANCEL hides CANCEL but keeps its layout space. YESNOCANCEL changes nothing.
		    switch (btCount)
		    {
		    case DialogStyle.OK:
            	YES.Visibility = Visibility.Collapsed;
			    NO.Visibility  =  Visibility.Collapsed ;
			    CANCEL.Content = "OK";
			    break;
		    case DialogStyle.OKCANCEL:
			    CANCEL.Visibility = Visibility.Hidden;
			    break;
		    default:
			    break;
            }
	    }
    }
}
