/*
 * Asks what to do before quitting and reports the choice as a WindowDialog.ButtonStyle. Show opens
 * the window modally over the top window and returns button, which stays OK unless Escape or No
 * sets it. Yes only opens a popup next to the clicked button. The popup's two choices either send
 * the file name to the device and save to a chosen file, or send a store command and open the
 * device-store dialog on the preset array.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using WpfMg2240.cls;
using System.Windows.Controls.Primitives;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// Quit.xaml 的交互逻辑
    /// </summary>
    public partial class Quit : Window
    {
        public WindowDialog.ButtonStyle button { get; set; }

        SerialComm serialComm;
        WpfMg2240.cls.fileData[] _mfileData;
        SaveFileToDeviceStore mSaveFileToDeviceStore;
        /// <summary>
        /// The preset array reference is kept so that the device-store dialog can work on it.
        /// </summary>
        private Quit(SerialComm serialComm, ref WpfMg2240.cls.fileData[] mfileData)
        {
            InitializeComponent();
            button = WindowDialog.ButtonStyle.OK;
            this.serialComm = serialComm;
            _mfileData = mfileData;
            mSaveFileToDeviceStore = new SaveFileToDeviceStore();
            Yes.Click += new RoutedEventHandler(Save);
            No.Click += new RoutedEventHandler(Cancel);
            fileSave.Click += new RoutedEventHandler(SaveFile);
            store.Click += new RoutedEventHandler(DeviceStore);
            this.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (Key.Escape == e.Key)
                {
                    button = WindowDialog.ButtonStyle.Escape;
                    Close();
                }
            };
        }
        public static WindowDialog.ButtonStyle Show(SerialComm serialComm, ref WpfMg2240.cls.fileData[] mfileData)
        {
            Quit quit = new Quit(serialComm, ref mfileData);
            quit.Owner = ControlHandler.getTopWindow();
            quit.ShowDialog();
            return quit.button;
        }

        private void Save(object sender, RoutedEventArgs e)
        {
            // The popup is anchored to whichever button raised Click.
            save_Device.PlacementTarget = (Button)sender;
            save_Device.IsOpen = true;
        }
        private void Cancel(object sender, RoutedEventArgs e)
        {
            button = WindowDialog.ButtonStyle.CANCEL;
            Close();

        }
        private void SaveFile(object sender, RoutedEventArgs e)
        {
                 SaveFileDialog sf = new SaveFileDialog();
                 sf.Filter = "ASPMG file|*.ASPMG";
                 sf.RestoreDirectory = false;
                 if (sf.ShowDialog() == true)
                 {
                     String path = sf.FileName;
                     // Only the file name is kept. The directory and an upper-case .ASPMG suffix
                     // are removed, and EndsWith here is case-sensitive.
                     path = path.Substring(path.LastIndexOf("\\") + 1);
                     if (path.EndsWith(".ASPMG"))
                     {
                         path = path.Substring(0, path.LastIndexOf(".ASPMG"));
                     }
                     path = MainWindow.string2HexStr(path);
                     // Frames the hex name as 91, a two-digit hex byte count, the name, then 55. A
                     // name whose hex form has 8 digits gives the count 04.
                     path = "91" + String.Format("{0:X02}", path.Length / 2) + path + "55";


                     if (serialComm != null)
                     {
                         serialComm.sendData(path, true);
                     }
                     // The local file is written whether or not a serial link exists.
                     WriteHomniFile.WriteFile(sf.FileName);
                     WaitingBox.Show(new Action(() =>
                     {
                         System.Threading.Thread.Sleep(1000);
                     }), "There is a kind of happiness, called waiting...");
                     this.Close();
                 }
        }
        private void DeviceStore(object sender, RoutedEventArgs e)
        {
            if (serialComm != null)
            {
                // The store command is sent first. The waiting box then runs a three-second sleep
                // before the store dialog opens.
                serialComm.sendData("9700050055", true); 
            }
            WaitingBox.Show(new Action(() =>
            {
                System.Threading.Thread.Sleep(3000);

            }), "There is a kind of happiness, called waiting...");
            // Cancelling the store dialog keeps the quit window open. Any other result closes it,
            // with button still OK.
            if (WindowDialog.Show(mSaveFileToDeviceStore.SaveToDevice, ref serialComm, ref _mfileData) == WindowDialog.ButtonStyle.CANCEL)
            {
                return;
            }
            this.Close();
        }
    }
}
