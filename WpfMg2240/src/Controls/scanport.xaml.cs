/*
 * Looks at the system's "Ports" devices for one whose description starts with "USB Serial Port",
 * then probes each serial port name from CommWatch on a background thread. The thread sends
 * "930055" at 115200 baud and waits for a reply. A reply runs receiveCommString, which sets
 * deviceFlag and may parse version, date or bulk settings data from the reply. Progress is passed
 * to the UI through the progress bar's dispatcher. When progress reaches 100, the window opens
 * Login with the port that answered, or falls back to an offline login, and then closes itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MisaNix;
using WpfMg2240.cls;
using DeviceList;
using System.Threading;
using System.Text;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// Interaction logic for scanport.xaml
    /// </summary>
    public partial class ScanPort : Window
    {
        private SerialComm scomm;
        private SerialComm currentComm;
        Thread t;

        private bool deviceFlag;
        private bool driverInstallFlag;

        public ScanPort()
        {
            InitializeComponent();
            StringBuilder devDesc = new StringBuilder();
            StringBuilder devClass = new StringBuilder();
            StringBuilder devMfg = new StringBuilder();
            StringBuilder devLocInfo = new StringBuilder();
            uint iDev = 0;

            DeviceInfo.EnumerateDevices(0, "Ports", devDesc, devClass, devMfg, devLocInfo);

            // Entries are read by index until a description comes back empty. Indices 0 to 10 are
            // checked; the entry fetched for index 11 is never examined, and the loop ends early
            // at the first USB serial port.
            while (!devDesc.ToString().Equals("") & iDev <= 10)
            {
                iDev++;

                if (devDesc.ToString().StartsWith("USB Serial Port"))
                {
                    driverInstallFlag = true;
                    break;
                }
                else
                    devDesc.Clear();

                 DeviceInfo.EnumerateDevices(iDev, "Ports", devDesc, devClass, devMfg, devLocInfo);
            }

            if (!driverInstallFlag)
            {
                CMessageBox.Show(CMessageBox.DialogStyle.OK, "There is no connected device or no drive installed.");
            }

            

            MisaNix.CommWatch commWatch = new MisaNix.CommWatch(this);

            string[] commNames = commWatch.GetSerialLstTbl();

            if (commNames.Length == 0)
            {
                // With no ports, progress jumps straight to 100, which leads to the offline login.
                // The thread below then runs no iterations.
                progressBar.Dispatcher.BeginInvoke(new UpdateProgress(updateProgressUI), 100);
            }

            t = new Thread(() =>
            {
                for (int i = 0; i < commNames.Length; i++)
                {
                    if (!deviceFlag)
                    {
                        if (scomm != null && scomm.getComm.IsOpen)
                        {
                            scomm.closeSerial();
                        }
                        // Ports are probed only until one answers. After that, the remaining
                        // iterations only advance the progress bar.
                        sendComm(commNames[i], "930055");
                    }
                    
                    // Gives the probed device two seconds to reply before deviceFlag is checked.
                    Thread.Sleep(2000);

                    if (!deviceFlag)
                    {
                        scomm.closeSerial();
                    }
                    else
                    {
                        // Keeps the port that answered. Later iterations reassign the same scomm,
                        // because no new port is opened once deviceFlag is set.
                        currentComm = scomm;
                    }
                    // With three ports, progress is reported as about 33.3, then 66.7, then
                    // exactly 100 after the last port. Only that last value triggers the window
                    // change.
                    progressBar.Dispatcher.BeginInvoke(new UpdateProgress(updateProgressUI), ((float)(i + 1) / commNames.Length) * 100);
                }
            });
            t.Start();
        }

        private void sendComm(string commName, string str)
        {
            // Each call replaces scomm. The receive handler is attached only if the port opened,
            // so a port that fails to open can never set deviceFlag.
            scomm = new SerialComm();
            if (scomm.openSerial(commName, 115200))
            {
                scomm.receiveString += new SerialComm.receiveData(this.receiveCommString);
                scomm.sendData(str, true);
            }
        }

        delegate void UpdateProgress(float data);
        private void updateProgressUI(float data)
        {
            progressBar.Value = data;

            // The float is truncated, so only a value of 100 or more switches windows.
            if ((int)data == 100)
            {
                if (deviceFlag)
                {
                    Login lw = new Login(ref currentComm);
                    lw.Show();
                }
                else
                {
                    offlineLogin();
                }
                this.Close();
            }
        }

        private void offlineLogin()
        {
            // The default file is resolved against the process's current directory, not the
            // executable's location.
            string defaultFilePath = System.Environment.CurrentDirectory + "\\" + "files" + "\\" +  "default_file_admin.ASPMG";
            ReadIniData.getReadIniDataInstance().getIniData(defaultFilePath);
            ReadIniData.getReadIniDataInstance().getIniSData(defaultFilePath);
            ReadIniData.getReadIniDataInstance().getShortIniData(defaultFilePath);
            ConnectInfo cw = new ConnectInfo();
            cw.Show();
        }


        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            // Detaches the receive handler when the window closes, so the port opened for probing
            // no longer calls into this window.
            if (scomm != null && scomm.receiveString != null && scomm.receiveString.GetInvocationList().Length > 0)
            {
                scomm.receiveString -= this.receiveCommString;
            }
        }

        private void receiveCommString(string data)
        {
            deviceFlag = true;

            // Removes repeated subscriptions of this handler until only one remains on scomm.
            while(scomm.receiveString.GetInvocationList().Length>1)
            {
                scomm.receiveString -= this.receiveCommString;
            }

            // A 26-character "93" reply carries the version in characters 14 to 17 and a
            // six-character date in characters 18 to 23.
            if (data.Substring(0, 2).Equals("93") && data.Length == 26)
            {
                Login.deviceVer = data.Substring(14, 4);
                Login.deviceDate = data.Substring(18, 6);
            }
            else if (data.Substring(0, 4).Equals("9696"))
            {
                // Each settings section is read from a fixed character offset in the "9696" reply,
                // from 12 through 1610.
                SyncData.getSyncDataInstance().getVolume(data.Substring(12));
                SyncData.getSyncDataInstance().getPrivacy(data.Substring(132));
                SyncData.getSyncDataInstance().getMicAuxEqDb(data.Substring(156));
                SyncData.getSyncDataInstance().getMaskingAEq(data.Substring(296));
                SyncData.getSyncDataInstance().getMaskingBEq(data.Substring(576));
                SyncData.getSyncDataInstance().getHiPass(data.Substring(856));
                SyncData.getSyncDataInstance().getLowPass(data.Substring(912));
                SyncData.getSyncDataInstance().getControl(data.Substring(968));
                SyncData.getSyncDataInstance().getSenslimiter(data.Substring(1088));
                SyncData.getSyncDataInstance().getNotch(data.Substring(1136));
                SyncData.getSyncDataInstance().getSchedulerA(data.Substring(1150));
                SyncData.getSyncDataInstance().getSchedulerB(data.Substring(1610));

                String sFileName = data.Substring(2070);
                // Drops four leading and two trailing characters from the tail that starts at
                // offset 2070. For example, a 10-character tail leaves four hex characters, which
                // are converted to two ASCII characters.
                sFileName = sFileName.Substring(4, sFileName.Length - 6);

                if (sFileName.Length > 0)
                {
                    MainWindow.deviceFileName = MainWindow.hexStr2Ascii(sFileName);
                }
                else
                {
                    MainWindow.deviceFileName = "Factory Default File";
                }
                deviceFlag = true;
            }

            // A부 프로그램 에서 오는 명령 처리 모듈
            else if (data.Substring(0, 2).Equals("89"))
            {
                // The two characters after "89" are parsed as a decimal command number. None of
                // the three recognised numbers has an action yet.
                switch (Convert.ToInt16(data.Substring(2, 2))) // 명령 구분 - 2byte
                {
                    case 0: // 에러 확인
                        break;

                    case 1: // 정보보기
                        break;

                    case 2: // 설정
                        break;
                }
            }
        }
    }
}
