/*
 * About dialog that shows the software and firmware versions with their dates. The firmware line
 * defaults to 0.0 with today's date and is replaced when Login.deviceVer is set. In that case the
 * first hex pair of the version becomes the major number and the second becomes a minor number
 * padded to two digits. Login.deviceDate supplies the firmware date. Show opens the dialog modally
 * over the foreground window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfMg2240.cls;
namespace WpfMg2240.Controls
{
    /// <summary>
    /// Version.xaml の相互作用ロジック
    /// </summary>
    public partial class Version : Window
    {
        private Version()
        {
            InitializeComponent();
            String fwVersion = "F/W ver.0.0";
            DateTime dt = DateTime.Now;
            String releaseDate = "Release Date:"+String.Format("{0:D02}/{1:D02}/{2:D02}", dt.Month, dt.Day, dt.Year);

            if (Login.deviceVer != null)
            {
                string dec = "00";
                // Minors below 10 get a leading zero. For example, "0105" shows "F/W ver.1.05" and
                // "010C" shows "1.12".
                if (System.Convert.ToInt32(Login.deviceVer.Substring(2, 2), 16) < 10)
                {
                    dec = "0" + System.Convert.ToInt32(Login.deviceVer.Substring(2, 2), 16);
                }
                else 
                {
                    dec = "" + System.Convert.ToInt32(Login.deviceVer.Substring(2, 2), 16);
                }
                fwVersion = "F/W ver."+System.Convert.ToInt32(Login.deviceVer.Substring(0, 2), 16)+"."+dec;
                // deviceDate is read as two-digit year, month and day pairs and shown as
                // month/day/20 followed by the year.
                releaseDate = "Release Date:" + Login.deviceDate.Substring(2, 2) + "/" + Login.deviceDate.Substring(4, 2) + "/20" + Login.deviceDate.Substring(0, 2);
            }
            Software.Content = "Software:" + MainWindow.softwareVersion;
            date.Content = "Release date:"+ MainWindow.date;
            this.Firmware.Content = fwVersion;
            this.FWdate.Content = releaseDate;
        }

        public static void Show()
        {
            Version vs = new Version();
            vs.Owner = ControlHandler.getTopWindow();
            vs.ShowDialog();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
