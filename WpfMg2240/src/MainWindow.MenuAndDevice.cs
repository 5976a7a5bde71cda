/*
 * Partial MainWindow code that handles the menu buttons, loads and saves .ASPMG settings files,
 * and talks to the device over a serial port. Every outgoing command is a hex string built from a
 * two-character command code, a payload and a closing "55". addComm opens the port on a worker
 * thread and subscribes receiveData. receiveData dispatches each reply on its first two
 * characters: it fills SyncData, mfileData and the Login fields, and it queues UI updates through
 * the Dispatcher. serialComm is the shared connection, and every send first checks it for null, so
 * all device actions become no-ops while it is unset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using WpfMg2240.cls;
using System.Windows.Media.Animation;
using System.Threading;
using Microsoft.Win32;
using WpfMg2240.Controls;

namespace WpfMg2240
{
    /// <summary>
    /// MainWindow.xaml 的互动逻辑
    /// </summary>
    public partial class MainWindow : Window, IMasterLogin
    {
        #region 导出配置文件或者模式使用模式文件， 发送配置文件到设备
        /// <summary>
        /// Carries out the settings-file action chosen by flag. 1 only shows the file name on the
        /// five "active" labels. 2 loads the file, applies it to the UI and pushes it to the
        /// device. 3 saves the current settings. 0 and any other value do nothing.
        /// </summary>
        private void loadOrSaveIni(byte flag, string path)
        {


            switch (flag)
            {
                case 0: break;

                case 1:
                    {
                        // Keeps the text after the last backslash. With no backslash, LastIndexOf
                        // gives -1, so the whole string is kept.
                        string fileName = path.Substring(path.LastIndexOf("\\") + 1);
                        // The check is case-sensitive, so a name ending in ".aspmg" keeps its
                        // extension on the labels.
                        if (fileName.EndsWith(".ASPMG"))
                        {
                            fileName = fileName.Substring(0, fileName.LastIndexOf(".ASPMG"));
                        }

                        active_mix.Content = fileName;
                        active_mic.Content = fileName;
                        active_aux.Content = fileName;
                        active_ampA.Content = fileName;
                        active_ampB.Content = fileName;

                        break;
                    }
                case 2:
                    {
                        // The four readers all parse the same file into the ReadIniData singleton
                        // before syncAll pushes the loaded values into the controls.
                        ReadIniData.getReadIniDataInstance().getIniData(path);
                        ReadIniData.getReadIniDataInstance().getIniSData(path);
                        ReadIniData.getReadIniDataInstance().getShortIniData(path);
                        ReadIniData.getReadIniDataInstance().getSwitch(path);

                        syncAll();
                        //日期信息没发送
                        String fileName = path.Substring(path.LastIndexOf("\\") + 1);
                        if (fileName.EndsWith(".ASPMG"))
                        {
                            fileName = fileName.Substring(0, fileName.LastIndexOf(".ASPMG"));
                        }

                        active_mix.Content = fileName;
                        active_mic.Content = fileName;
                        active_aux.Content = fileName;
                        active_ampA.Content = fileName;
                        active_ampB.Content = fileName;
                        //设备名称需要截断）
                        if (fileName.Length > 32)
                        {
                            fileName = fileName.Substring(0, 29) + "...";
                        }
                        // The name is sent as hex digits, two per byte, which is why its length is
                        // halved below.
                        string name = string2HexStr(fileName);
                        if (serialComm != null)
                        {
                            // Nothing is sent when syncAll left the sync builder empty, so the
                            // device's name is also left unchanged then.
                            if (!getSyncDataStringBuilder().ToString().Equals(""))
                            {
                                // Name packet: "91", a one-byte length, the name bytes, then "55".
                                // For example, 10 hex digits give a length byte of "05".
                                serialComm.sendData("91" + string.Format("{0:X02}", name.Length / 2) + name + "55", true);
                                // The length field counts the sync data in bytes plus 5, in four
                                // hex digits. For example, 200 hex characters give 100 + 5 = 105,
                                // written "0069".
                                string setStr = "97" + string.Format("{0:X04}", getSyncDataStringBuilder().ToString().Length / 2 + 5) + "0A00" + getSyncDataStringBuilder().ToString();
                                serialComm.sendData(setStr, true);
                            }

                        }

                        break;
                    }
                case 3:
                    {
                        // A path with no dot, or with its only dot at the very start, gets
                        // ".orvale" appended. A dot anywhere else, including in a folder name,
                        // counts as an extension.
                        if (path.LastIndexOf(".") <= 0)
                        {
                            path += ".orvale";
                        }

                        saveSetToIniFile(path);
                        break;
                    }
                default: break;
            }
        }
        #endregion

        #region 启动调度窗口
        /// <summary>
        /// Sends "94000055" and waits about a second through WaitingBox. It then opens the
        /// scheduler dialog for amplifier A, which can send commands through sendSchedulerData and
        /// report a file name back through loadFileName.
        /// </summary>
        private void show_Scheduler(object sender, RoutedEventArgs e)
        {
            String sendStr = "94000055";
            if (serialComm != null)
                serialComm.sendData(sendStr, true);
            WaitingBox.Show(() => { System.Threading.Thread.Sleep(1000); }, "");
            schedulerDialog.showChangeFileName(loadFileName);
            // serialComm and mfileData are passed by ref, so the dialog works on this window's
            // fields rather than on copies of the references.
            schedulerDialog.Show(sendSchedulerData, "ampA", ref serialComm, ref mfileData);
        }
        /// <summary>
        /// Scheduler callback: only relabels the "active" labels with the given path's file name,
        /// without loading the file.
        /// </summary>
        private void loadFileName(String str)
        {
            loadOrSaveIni(1, str);
        }
        /// <summary>
        /// Scheduler callback that forwards a ready-made command string. A null string or a missing
        /// port drops it silently.
        /// </summary>
        private void sendSchedulerData(String str)
        {
            if (serialComm != null)
                if (str != null)
                    serialComm.sendData(str, true);
        }
        #endregion
        #region 窗口化菜单区 最小化
        /// <summary>
        /// 窗口化菜单区 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void min_fun(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        #endregion
        #region 窗口化菜单区 关闭
        /// <summary>
        /// Asks through Quit which way to close. OK falls through to unhooking the events and
        /// shutting down. CANCEL closes this window first and then also shuts down. Escape returns
        /// with the window still open.
        /// </summary>
        private void close_fun(object sender, RoutedEventArgs args)
        {
            WindowDialog.ButtonStyle b = Quit.Show(serialComm, ref mfileData);

            // tm is turned off before the choice is examined; a later "95" keep-alive in
            // receiveData switches it back on.
            tm.Enabled = false;
            switch (b)
            {
                case WindowDialog.ButtonStyle.OK:
                    break;

                case WindowDialog.ButtonStyle.CANCEL: { this.Close(); break; }

                case WindowDialog.ButtonStyle.Escape: { return; }
            }
            //close main window event

            SyncTime.mUpdatetime -= new SyncTime.UpdateTime(SyncDateTime);

            if (serialComm != null && serialComm.receiveString.GetInvocationList().Length != 0)
            {
                serialComm.receiveString -= new SerialComm.receiveData(receiveData);
            }
            // Shutdown ends the whole application, not only this window.
            Application.Current.Shutdown();
        }


        #endregion
        #region 菜单区 设置按钮
        /// <summary>
        /// Keeps the clicked check box in bt_setting so that settingPopup_Closed can uncheck it
        /// when the popup closes by itself; the popup follows the box's checked state.
        /// </summary>
        private void setting_fun(object sender, RoutedEventArgs e)
        {
            bt_setting = (CheckBox)sender;
            if ((bool)((CheckBox)sender).IsChecked)
            {
                this.settingPopup.IsOpen = true;
            }
            else
            {
                this.settingPopup.IsOpen = false;
            }
        }
        #endregion
        #region 启动ampB 调度窗口
        /// <summary>
        /// 启动ampB 调度窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void show_Scheduler_ampB(object sender, RoutedEventArgs e)
        {
            String sendStr = "94000055";
            if (serialComm != null)
                serialComm.sendData(sendStr, true);
            WaitingBox.Show(() => { System.Threading.Thread.Sleep(1000); }, "");

            schedulerDialog.showChangeFileName(loadFileName);
            schedulerDialog.Show(sendSchedulerData, "ampB", ref serialComm, ref mfileData);
        }
        #endregion
        #region 菜单栏设置
        /// <summary>
        /// Each menu button's Tag string picks the action. Cases "2", "3", "4", "6" and "7" need a
        /// connected device and show a message otherwise. Case "5" runs with or without a
        /// connection.
        /// </summary>
        private void setting_menu(object sender, RoutedEventArgs e)
        {
            string number = ((Button)sender).Tag.ToString();
            switch (number)
            {
                case "0":
                    //ini 入口
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.RestoreDirectory = false;
                    dlg.Filter = "ASPMG file|*.ASPMG";

                    // ShowDialog returns a nullable bool, so comparing with true treats both
                    // cancel and null as "not chosen".
                    if (true == dlg.ShowDialog())
                    {
                        loadOrSaveIni(2, dlg.FileName);
                    }
                    break;
                case "1":
                    //ini 出口
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "ASPMG file|*.ASPMG";
                    saveFileDialog.RestoreDirectory = false;

                    if (true == saveFileDialog.ShowDialog())
                    {
                        // The name is sent only when connected, but the file is written in either
                        // case.
                        if (serialComm != null)
                        {
                            String str = saveFileDialog.FileName;
                            str = str.Substring(str.LastIndexOf("\\") + 1);
                            // Drops the last six characters, the length of ".ASPMG", so this
                            // relies on the chosen name ending in a six-character extension.
                            str = str.Substring(0, str.Length - 6);
                            str = string2HexStr(str);
                            serialComm.sendData("91" + string.Format("{0:X02}", str.Length / 2) + str + "55", true);//发送名称
                        }
                        saveSetToIniFile(saveFileDialog.FileName);

                    }

                    break;
                case "2":
                    if (serialComm == null)
                    {
                        CMessageBox.Show(CMessageBox.DialogStyle.OK, "Dont not connect device,Please connect device.");
                        break;
                    }
                    ChangeUserName changeUserName = new ChangeUserName();
                    // Called back with the new user name, which goes out as an "88" command; the
                    // "96 88" reply is then passed to mModifyUserInfo in receiveData.
                    changeUserName.setModifyUserName((user) =>
                    {
                        if (serialComm != null)
                            serialComm.sendData("8800" + Login.char2Ascii(user) + "55", true);
                    });

                    changeUserName.ShowDialog();

                    break;
                case "3":
                    if (serialComm == null)
                    {
                        CMessageBox.Show(CMessageBox.DialogStyle.OK, "Dont not connect device,Please connect device.");
                        break;
                    }
                    // Export and Import subscribe to the download progress before FileDialog
                    // starts the download of the device's slots.
                    Export export = new Export(ref mfileData);
                    new Controls.FileDialog(0);
                    export.ShowDialog();
                    break;
                case "4":
                    if (serialComm == null)
                    {
                        CMessageBox.Show(CMessageBox.DialogStyle.OK, "Dont not connect device,Please connect device.");
                        break;
                    }
                    // The uploadFile delegate lets the Import dialog hand files back to
                    // uploadFileToDevice in this window.
                    Import import = new Import(ref mfileData);
                    import.uploadFile = uploadFileToDevice;
                    new Controls.FileDialog(0);
                    import.ShowDialog();
                    break;

                case "5":
                    //调用设备中创建者默认密码
                    ResetDefault resetDefault = new ResetDefault(0);

                    // applySet is hooked only while the modal dialog is open and is unhooked right
                    // after ShowDialog returns. This keeps a later ResetDefault from firing on an
                    // old handler.
                    resetDefault.applySet += new ResetDefault.ApplySet(resetDefault_applySet);
                    // The new password is sent as an "87" command and kept in
                    // Login.currentPassword only when a port is open; the "93" handler later sends
                    // that value in its "89" login string.
                    resetDefault.setResetDefaultPassword((pws) =>
                    {
                        Thread.Sleep(200);
                        if (serialComm != null)
                        {
                            serialComm.sendData("8700" + Login.char2Ascii(pws) + "55", true);
                            Login.currentPassword = pws;
                        }
                    });
                    resetDefault.ShowDialog();
                    resetDefault.applySet -= new ResetDefault.ApplySet(resetDefault_applySet);
                    break;
                case "6":
                    //修改密码
                    if (serialComm == null)
                    {
                        CMessageBox.Show(CMessageBox.DialogStyle.OK, "Dont not connect device,Please connect device.");
                        break;
                    }
                    ChangePassword changePassword = new ChangePassword();
                    // Same "87" command as the reset path, but Login.currentPassword is not
                    // updated here.
                    changePassword.setModifyPassword((pws) =>
                    {
                        if (serialComm != null)
                            serialComm.sendData("8700" + Login.char2Ascii(pws) + "55", true);
                    });
                    changePassword.ShowDialog();
                    break;
                case "7":
                    //切换用户
                    if (serialComm == null)
                    {
                        CMessageBox.Show(CMessageBox.DialogStyle.OK, "Dont not connect device,Please connect device.");
                        break;
                    }
                    MasterLogin masterLogin = new MasterLogin();
                    // This window receives the login result through its IMasterLogin
                    // implementation.
                    masterLogin.setMasterLogListener(this);
                    masterLogin.Owner = ControlHandler.getTopWindow();
                    masterLogin.ShowDialog();
                    break;

            }
        }
        #endregion

        /// <summary>
        /// Handler for ResetDefault.applySet. It loads default_file_admin.ASPMG from the files
        /// folder under the process's current directory, applies it like loading a file, and pushes
        /// it to the device. It then shows factoryFileName on the labels.
        /// </summary>
        void resetDefault_applySet()
        {
            String defaultFilePath = System.Environment.CurrentDirectory + @"\files\" + "default_file_admin.ASPMG";
            if (defaultFilePath != null)
            {
                ReadIniData.getReadIniDataInstance().getIniData(defaultFilePath);
                ReadIniData.getReadIniDataInstance().getIniSData(defaultFilePath);
                ReadIniData.getReadIniDataInstance().getShortIniData(defaultFilePath);
                ReadIniData.getReadIniDataInstance().getSwitch(defaultFilePath);

                syncAll();
                if (serialComm != null)
                {
                    if (!getSyncDataStringBuilder().ToString().Equals(""))
                    {
                        // A fixed name packet with the same "91" prefix and "55" ending as the one
                        // built in loadOrSaveIni.
                        serialComm.sendData("9119466163746F72792044656661756C742046696C652056312E3255", true);//发送名称
                        String setStr = "97" + string.Format("{0:X04}", getSyncDataStringBuilder().ToString().Length / 2 + 5) + "0A00" + getSyncDataStringBuilder().ToString();
                        serialComm.sendData(setStr, true);
                    }
                }
                // The labels take factoryFileName, not the name of the file read above.
                deviceFileName = factoryFileName;
                active_mix.Content = deviceFileName;
                active_mic.Content = deviceFileName;
                active_aux.Content = deviceFileName;
                active_ampA.Content = deviceFileName;
                active_ampB.Content = deviceFileName;
            }
        }
        #region 窗口化菜单区 移动窗口
        private void window_move(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is held down, so other buttons are
            // ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        #endregion


        #region 连接或者断开设备
        /// <summary>
        /// Opens the port at 115200 baud on a new thread, so the one-second wait for the "93" reply
        /// does not block the UI. serialOpen is set by receiveData when that reply arrives.
        /// </summary>
        public void addComm(String portName)
        {

            SerialComm comm = new SerialComm();
            Thread thread = new Thread(() =>
            {
                comm.openSerial(portName, 115200);
                comm.receiveString += new SerialComm.receiveData(receiveData);//新消息过来时，触发事件
                // The port is stored after subscribing to received data and before the "93"
                // request. This way the reply handler finds serialComm set and can answer on it.
                serialComm = comm;
                comm.sendData("930055", true);//发送指令，表示已连接

                System.Threading.Thread.Sleep(1000);
                // serialOpen becomes true only when a "93" reply arrives. With no reply within one
                // second, the port is closed again and the window stays offline.
                if (!serialOpen)
                {
                    comm.closeSerial();
                    serialComm = null;
                }

            });
            thread.Start();
        }

        /// <summary>
        /// Closes the port only when portName matches the connected port, so removal of another
        /// port has no effect.
        /// </summary>
        public void removeComm(String portName)
        {
            if (serialComm != null)
                if (portName.Equals(serialComm.commName))
                {
                    serialComm.closeSerial();//关闭端口
                    // The LEDs are cleared synchronously. The disconnect UI update is queued, and
                    // serialComm is cleared right after.
                    this.Dispatcher.Invoke(new Action(closeLeds));
                    this.Dispatcher.BeginInvoke(new Action(disconnectDevice));
                    serialComm = null;
                    // Stops the timer; a new connection turns it back on when the next "95"
                    // keep-alive arrives.
                    tm.Enabled = false;
                }
        }

        #endregion
        #region 新消息处理
        /// <summary>
        /// 收到设备发送的数据
        /// </summary>
        /// <param name="data"></param>
        private void receiveData(String data)
        {
            if (data.Equals(""))
                return;

            syncFlag = 1;//有数据返回表示设备已处于连接状态

            // Any incoming message dismisses the close-device info box while it is showing.
            if (CloseDevice.isShowing)
            {
                if (closeInfoBox != null)
                    closeInfoBox();
            }

            switch (data.Substring(0, 2))
            {
                case "93":
                    {
                        //版本号
                        Login.deviceVer = data.Substring(14, 4);
                        Login.deviceDate = data.Substring(18, 6);
                        serialOpen = true;

                        this.Dispatcher.BeginInvoke(new Action(UpdateVer));

                        //连接成功后发送一串命令给保持连接
                        string str = "89" + Login.char2Ascii(Login.currentUser) + Login.char2Ascii(Login.currentPassword) + "55";

                        if (serialComm != null)
                        {
                            serialComm.sendData(str, true);
                            Thread.Sleep(100);
                            serialComm.sendData("960055", true);
                        }
                    }
                    break;
                case "95":
                    {
                        //保持连接
                        if (!tm.Enabled)
                        {
                            // The timer runs only while keep-alives arrive; removeComm and
                            // close_fun switch it off.
                            tm.Enabled = true;
                        }
                        // A 28-character keep-alive is "95", 22 LED digits and 4 more characters;
                        // only the 22 digits go to ledState, on the UI thread.
                        if (data.Length == 28)
                        {
                            this.Dispatcher.Invoke(new UpdateUiDelegate(ledState), data.Substring(2, 22));
                        }

                        // Each keep-alive is answered with "95000055".
                        if (serialComm != null)
                            serialComm.sendData("95000055", true);
                    }
                    break;
                case "96":
                    {
                        // The sub-code below is read from characters 2–3, so shorter messages are
                        // dropped.
                        if (data.Length < 5)
                        {
                            return;
                        }
                        switch (data.Substring(2, 2))
                        {
                            case "96":
                                {
                                    if (data.Substring(0, 4).Equals("9696"))
                                    {
                                        //获取音量值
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
                                        string name = data.Substring(2070);
                                        // At the name section, characters 2–3 are a hex byte count
                                        // and the name starts at character 4; a count of "03"
                                        // takes 6 hex digits.
                                        name = name.Substring(4, Convert.ToInt16(name.Substring(2, 2), 16) * 2);

                                        if (name.Length > 0)
                                        {
                                            deviceFileName = hexStr2Ascii(name);
                                        }

                                        // Invoke, not BeginInvoke, so the controls are refreshed
                                        // before "9700050055" is sent below.
                                        this.Dispatcher.Invoke(new Action(dataLedsOn));
                                        this.Dispatcher.Invoke(new Action(syncAll));

                                    }
                                    //发送下一个指令，表示可以继续发送数据
                                    if (serialComm != null)
                                        serialComm.sendData("9700050055", true);
                                }
                                break;
                            case "89":
                                {
                                    //返回登录成功
                                    if (mModifyUserInfo != null)
                                        mModifyUserInfo.backData(data.Substring(6, 2));
                                }
                                break;
                            case "88":
                                {
                                    //返回密码修改成功
                                    if (mModifyUserInfo != null)
                                        mModifyUserInfo.backData(data.Substring(6, 2));
                                }
                                break;
                            case "87":
                                {
                                    //返回重置密码成功
                                    if (mModifyUserInfo != null)
                                        mModifyUserInfo.backData(data.Substring(6, 2));
                                }
                                break;
                        }

                    }
                    break;
                case "97":
                    {
                        //接收文件
                        System.Console.WriteLine("97===============" + (Convert.ToByte(data.Substring(6, 2))).ToString());
                        // "00" at characters 8–9 ends the transfer: the slot index is reset and
                        // the progress callback gets 100.
                        if (data.Substring(8, 2).Equals("00"))
                        {
                            //不需要继续发送，可进行下一步操作
                            fileDownloadIndex = 0;
                            if (progressBar != null)
                                progressBar(100);
                        }
                        else
                        {
                            //有数据返回，保存相应的数据
                            if (fileDownloadIndex < 10)
                            {
                                DownLoadFiles.getInstance().saveSystemFiles(data, ref mfileData[fileDownloadIndex]);
                                fileDownloadIndex++;
                                // Ten slots: each one that arrives is a tenth of the download.
                                if (progressBar != null)
                                    progressBar(fileDownloadIndex * 10);

                                if (fileDownloadIndex < 10)
                                {
                                    if (serialComm != null)
                                    {
                                        // Asks for the next slot. The index is below 10 here, so
                                        // it is one digit; after slot 2 is stored the request is
                                        // "9700050355".
                                        serialComm.sendData("9700050" + fileDownloadIndex + "55", true);
                                        System.Console.WriteLine("sendData================9700050" + fileDownloadIndex + "55");//发送下一条信息
                                    }
                                }
                                else
                                {
                                    //结束
                                    fileDownloadIndex = 0;
                                }
                            }
                        }
                    }
                    break;
                case "99":
                    {
                        // Characters 2–3 equal to "17" make it a time message, passed to mTimeSync
                        // before the length checks below.
                        if (data.Substring(2, 2).Equals("17"))
                        {
                            if (mTimeSync != null)
                                mTimeSync.updateTime(data);
                        }

                        // Otherwise the message is a run of 12-character records. Characters 4–5
                        // of each give the volume channel, 0–5, and 6–7 its value, both hex. A
                        // 24-character message holds two records, the second read from characters
                        // 16–19. Channels above 5 are skipped.
                        if (data.Length % 12 == 0)
                        {
                            for (int i = 0; i < (data.Length / 12); i++)
                            {
                                switch (Convert.ToByte(data.Substring(i * 12 + 4, 2), 16))
                                {
                                    case 0: SyncData.Volume[0] = Convert.ToByte(data.Substring(i * 12 + 6, 2), 16); break;
                                    case 1: SyncData.Volume[1] = Convert.ToByte(data.Substring(i * 12 + 6, 2), 16); break;
                                    case 2: SyncData.Volume[2] = Convert.ToByte(data.Substring(i * 12 + 6, 2), 16); break;
                                    case 3: SyncData.Volume[3] = Convert.ToByte(data.Substring(i * 12 + 6, 2), 16); break;
                                    case 4:
                                        SyncData.Volume[4] = Convert.ToByte(data.Substring(i * 12 + 6, 2), 16);
                                        // Channels 4 and 5 also queue a refresh of the matching
                                        // masking panel.
                                        this.Dispatcher.BeginInvoke(new Action(updateMaskingA));
                                        break;
                                    case 5:
                                        SyncData.Volume[5] = Convert.ToByte(data.Substring(i * 12 + 6, 2), 16);
                                        this.Dispatcher.BeginInvoke(new Action(updateMaskingB));
                                        break;
                                };

                            }
                            // Runs once after all records are stored, and synchronously, so the
                            // controls reflect every volume in the message.
                            this.Dispatcher.Invoke(new Action(syncAll));
                        }
                        else if (data.Length == 14 && data.Substring(2, 2).Equals("17"))
                        {

                            SyncData.DeviceTime[0] = Convert.ToByte(data.Substring(4, 2), 16);
                            SyncData.DeviceTime[1] = Convert.ToByte(data.Substring(6, 2), 16);
                            SyncData.DeviceTime[2] = Convert.ToByte(data.Substring(8, 2), 16);
                            SyncData.DeviceTime[3] = Convert.ToByte(data.Substring(10, 2), 16);
                        }
                    }
                    break;
                case "85":
                    {
                        //返回用户创建成功
                        if (mModifyUserInfo != null)
                            mModifyUserInfo.backData(data.Substring(4, 32));
                    }
                    break;
                case "86":
                    {
                        // The "86" reply is passed on whole, head included.
                        if (mModifyUserInfo != null)
                            mModifyUserInfo.backData(data);
                    }
                    break;

            }

        }
        #endregion

        #region 更新指示灯
        /// <summary>
        /// Sets the status LEDs from 11 two-digit fields, read as decimal numbers; a string of any
        /// other length changes nothing. Most check boxes have three states: true is lit, false is
        /// off, and null is the indeterminate look. Each field maps its values onto these states as
        /// shown.
        /// </summary>
        private void ledState(String str)
        {
            int[] arryState = new int[11];
            if (str.Length == 22)
            {
                for (int i = 0; i < 11; i++)
                {
                    arryState[i] = Convert.ToInt32(str.Substring(i * 2, 2));
                    switch (i)
                    {
                        case 0:
                            // For the mic and aux fields, 1 lights the LED, 0 turns it off, and
                            // any other value gives the indeterminate state.
                            if (arryState[i] == 1)
                            {
                                mix_mic_line_led.IsChecked = true;
                                mic_input_signal_led.IsChecked = true;
                            }
                            else if (arryState[i] == 0)
                            {
                                mix_mic_line_led.IsChecked = false;
                                mic_input_signal_led.IsChecked = false;
                            }
                            else
                            {
                                mix_mic_line_led.IsChecked = null;
                                mic_input_signal_led.IsChecked = null;
                            }

                            break;
                        case 1:
                            if (arryState[i] == 1)
                            {
                                mix_aux_led.IsChecked = true;
                                aux_input_signal_led.IsChecked = true;
                            }
                            else if (arryState[i] == 0)
                            {
                                mix_aux_led.IsChecked = false;
                                aux_input_signal_led.IsChecked = false;
                            }
                            else
                            {
                                mix_aux_led.IsChecked = null;
                                aux_input_signal_led.IsChecked = null;
                            }
                            break;
                        case 2:
                            // For the masking fields, only 1 lights the LED; every other value
                            // turns it off.
                            if (arryState[i] == 1)
                            {
                                mix_maskingA_green_led.IsChecked = true;
                                maskingA_masking_action_led.IsChecked = true;
                            }
                            else
                            {
                                mix_maskingA_green_led.IsChecked = false;
                                maskingA_masking_action_led.IsChecked = false;
                            }

                            break;
                        case 3:
                            if (arryState[i] == 1)
                            {
                                mix_maskingB_green_led.IsChecked = true;
                                maskingB_masking_action_led.IsChecked = true;
                            }
                            else
                            {
                                mix_maskingB_green_led.IsChecked = false;
                                maskingB_masking_action_led.IsChecked = false;
                            }
                            break;
                        case 4:
                            // For master A and B, 2 gives the indeterminate state rather than off.
                            if (arryState[i] == 1)
                            {
                                mix_masterA_led.IsChecked = true;
                            }
                            else if (arryState[i] == 2)
                            {
                                mix_masterA_led.IsChecked = null;
                            }
                            else
                            {
                                mix_masterA_led.IsChecked = false;
                            }

                            break;
                        case 5:
                            if (arryState[i] == 1)
                            {
                                mix_masterB_led.IsChecked = true;
                            }
                            else if (arryState[i] == 2)
                            {
                                mix_masterB_led.IsChecked = null;
                            }
                            else
                            {
                                mix_masterB_led.IsChecked = false;
                            }
                            break;
                        case 6:
                            if (arryState[i] == 1)
                            {
                                mix_output_green_led.IsChecked = true;
                            }
                            else
                            {
                                mix_output_green_led.IsChecked = false;
                            }
                            break;
                        case 7:
                            if (arryState[i] == 1)
                            {
                                mix_maskingA_Orange_led.IsChecked = true;
                                maskingA_maskingA_Orange_led.IsChecked = true;
                            }
                            else
                            {
                                mix_maskingA_Orange_led.IsChecked = false;
                                maskingA_maskingA_Orange_led.IsChecked = false;
                            }
                            break;
                        case 8:
                            if (arryState[i] == 1)
                            {
                                mix_maskingB_Orange_led.IsChecked = true;
                                maskingB_maskingB_Orange_led.IsChecked = true;
                            }
                            else
                            {
                                mix_maskingB_Orange_led.IsChecked = false;
                                maskingB_maskingB_Orange_led.IsChecked = false;
                            }
                            break;
                        case 9:
                            //scheduler
                            if (arryState[i] == 1)
                            {
                                schedulerA.IsChecked = true;
                                maskingA_scheduler_led.IsChecked = true;
                                schedulerB.IsChecked = false;
                                maskingB_scheduler_led.IsChecked = false;
                            }
                            else if (arryState[i] == 2)
                            {
                                schedulerA.IsChecked = false;
                                maskingA_scheduler_led.IsChecked = false;
                                schedulerB.IsChecked = true;
                                maskingB_scheduler_led.IsChecked = true;
                            }
                            else if (arryState[i] == 3)
                            {
                                schedulerA.IsChecked = true;
                                maskingA_scheduler_led.IsChecked = true;
                                schedulerB.IsChecked = true;
                                maskingB_scheduler_led.IsChecked = true;
                            }
                            else
                            {
                                schedulerA.IsChecked = false;
                                maskingA_scheduler_led.IsChecked = false;
                                schedulerB.IsChecked = false;
                                maskingB_scheduler_led.IsChecked = false;
                            }
                            break;
                        case 10:
                            //dataLed
                            if (arryState[i] == 1)
                            {
                                dataLedsOn();//开发数据相关的指示灯
                            }
                            else
                            {
                                dataLedsOff();//关闭数据相关的指示灯
                            }
                            break;
                    }

                }

            }
        }
        #endregion

        #region 更新完成关闭弹出框
        /// <summary>
        /// Unchecks the button that opened the popup; bt_setting is the box stored by setting_fun.
        /// </summary>
        private void settingPopup_Closed(object sender, EventArgs e)
        {

            this.bt_setting.IsChecked = false;
        }
        #endregion

        /// <summary>
        /// Builds head + value in two hex digits + reserve in two hex digits + "55"; value 10 with
        /// reserve 0 gives head + "0A0055".
        /// </summary>
        private String getValueData(String head, int dataValue, int reserve)
        {
            return head + string.Format("{0:X02}", dataValue) +
                                    string.Format("{0:X02}", reserve) + "55";
        }

        /// <summary>
        /// Maps a frequency string such as "500" or "2.5k" to a step index. The steps are 5 Hz from
        /// 20 Hz, 20 Hz from 500 Hz (index 96), 50 Hz from 2.5 kHz (index 196) and 100 Hz from 7
        /// kHz (index 286). The ranges join up: 500 Hz gives 96 on either formula, and 7k on the
        /// middle formula gives 90 + 196 = 286.
        /// </summary>
        private int FqConvert(String fq)
        {
            int result = -1;
            // InputFc also accepts a lower-case "k", so both forms take the kHz path.
            fq = fq.ToUpper();
            // IndexOf must be above 0, so a "K" needs at least one digit before it to take the kHz
            // path.
            if (fq.IndexOf("K") > 0)
            {
                double d = Convert.ToDouble(fq.Substring(0, fq.IndexOf("K")));
                if (d > 7 && d <= 15)
                {
                    // For example, "8k" gives (8000 - 7000) / 100 + 286 = 296.
                    result = (int)(((d * 1000) - 7000) / 100) + 286;
                }
                else if (d < 2.5)
                {
                    // For example, "1k" gives (1000 - 500) / 20 + 96 = 121.
                    result = (int)(((d * 1000) - 500) / 20) + 96;
                }
                else
                {
                    // The range 2.5–7 kHz lands here, and 7 kHz itself too, since the branch above
                    // needs more than 7; "2.5k" gives 0 + 196 = 196.
                    result = (int)(((d * 1000) - 2500) / 50) + 196;
                }
            }
            else
            {
                // Plain Hz values, whole or fractional, are cut to whole Hz. Below 500 the step is
                // 5 Hz from 20; for example, "100" gives (100 - 20) / 5 = 16. From 500 the step is
                // 20 Hz from index 96; for example, "500" gives 96.
                if ((int)Convert.ToDouble(fq) < 500)
                {
                    result = ((int)Convert.ToDouble(fq) - 20) / 5;
                }
                else
                {
                    result = ((int)Convert.ToDouble(fq) - 500) / 20 + 96;
                }

            }

            return result;

        }
        /// <summary>
        /// Builds head + gain in two hex digits + frequency index in four hex digits + "55". A
        /// centre of "1k" maps to index 121, sent as "0079".
        /// </summary>
        private String getEQData(String head, int dataValue, String fc)
        {
            int fcConvert = FqConvert(fc);

            String str = head + string.Format("{0:X02}", dataValue) + string.Format("{0:X04}", fcConvert) + "55";
            System.Console.WriteLine("str===" + str);
            return str;
        }

        /// <summary>
        /// Builds head + value in four hex digits + flag as given + "55"; value 300 gives "012C".
        /// </summary>
        private String getHLpass(String head, int data, String flag)
        {
            return head + string.Format("{0:X04}", data) + flag + "55";
        }
    }




}
