using System.Windows;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// Shown by ScanPort when no port answered: tells the user so, then opens the main window
    /// without a port.
    /// </summary>
    public partial class ConnectInfo : Window
    {
        public ConnectInfo()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = new MainWindow(null);
            mw.Show();
            this.Close();
        }
    }
}
