using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// WaitingBox.xaml の相互作用ロジック
    /// </summary>
    public partial class WaitingBox : Window
    {
        private readonly Action _CallBack;
        public string Text
        {
            get { return txtMessage.Text; }
            set { txtMessage.Text = value; }
        }
        private WaitingBox(Action CallBack)
        {
            InitializeComponent();
            _CallBack = CallBack;
            // The callback starts only after the window has loaded. Delegate BeginInvoke runs it
            // on a thread-pool thread.
            this.Loaded += (sender, e) =>
            {
                _CallBack.BeginInvoke(OnComplete, null);
            };
        }

        private void OnComplete(IAsyncResult ar)
        {
            // OnComplete runs on that worker thread, so the close is marshalled back to the UI
            // thread. EndInvoke then rethrows there whatever the callback threw.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
                _CallBack.EndInvoke(ar);
            }));
        }


        public static void Show(Action callback, string mes = "There is a kind of happiness, called waiting...")
        {
            WaitingBox wb=new WaitingBox(callback);
            wb.Owner = ControlHelper.GetTopWindow();
            wb.Text = mes;
            // ShowDialog blocks the caller until the callback finishes and the box closes itself.
            wb.ShowDialog();
        }
    }
}
