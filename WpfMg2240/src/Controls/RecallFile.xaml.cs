/*
 * Lets the user pick a stored preset and loads it into the live settings. The constructor fills
 * the combo box from the preset array and sets a hint that depends on whether any preset has a
 * name. Recall copies the chosen preset's fields into SyncData's static arrays, passes the
 * preset's name to the UpdateActiveName callback, sets button to OK and closes. Cancel passes null
 * instead. Show runs the window modally and returns button, which stays CANCEL unless a recall
 * completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WpfMg2240.cls;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// RecallFile.xaml 的交互逻辑
    /// </summary>
    public partial class RecallFile : Window
    {
        public delegate void FileTitle(String fileName);
        public FileTitle UpdateActiveName;
        WpfMg2240.cls.fileData[] _mfileData;

        public WindowDialog.ButtonStyle button = WindowDialog.ButtonStyle.CANCEL;

        /// <summary>
        /// Both Recall and Cancel invoke CallBack without a null check, so it must not be null.
        /// </summary>
        private RecallFile(FileTitle CallBack, ref fileData[] mfileData)
        {
            InitializeComponent();
            this._mfileData = mfileData;
            UpdateActiveName = CallBack;
            addItem();
            // An empty list means no preset had a name.
            if (file_name.Items.IsEmpty)
            {
        
                hit.Content ="Failed to get device data.";
            }
            else
            {
                  hit.Content ="Please select in the list.";
            }

        }
        public static WindowDialog.ButtonStyle Show(FileTitle CallBack, ref WpfMg2240.cls.fileData[] mfileData)
        {
            RecallFile rf = new RecallFile(CallBack, ref mfileData);
            rf.Owner = ControlHandler.getTopWindow();
            rf.ShowDialog();
            return rf.button;

        }
        private void Recall_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, the click does nothing and the window stays open.
            if (file_name.SelectedIndex < 0)
            {
                return;
            }
            // Tag holds the array index, which differs from the list position once unnamed presets
            // are skipped. With names [A, null, C], picking C (position 1) reads _mfileData[2].
            int index = (int)((ComboBoxItem)file_name.SelectedItem).Tag;
            // Most copies take their length from the SyncData destination, so the preset array
            // must be at least that long or Copy throws.
            Array.Copy(_mfileData[index].ampa_dbs, SyncData.AmpaDb, SyncData.AmpaDb.Length);
            Array.Copy(_mfileData[index].ampa_hours, SyncData.AmpaHours, SyncData.AmpaMins.Length);
            Array.Copy(_mfileData[index].ampa_mins, SyncData.AmpaMins, SyncData.AmpaMins.Length);
            // The single-value fields replace the SyncData arrays with new one-element arrays
            // instead of copying into them.
            SyncData.AmpaSwitch = new  Byte[] { _mfileData[index].ampa_switch };
            Array.Copy(_mfileData[index].ampb_dbs, SyncData.AmpbDb, SyncData.AmpbDb.Length);
            Array.Copy(_mfileData[index].ampb_hours, SyncData.AmpbHours, SyncData.AmpbHours.Length);
            Array.Copy(_mfileData[index].ampb_mins, SyncData.AmpbMins, SyncData.AmpbMins.Length);
            SyncData.AmpbSwitch = new Byte[] { _mfileData[index].ampb_switch};
            Array.Copy(_mfileData[index].control, SyncData.Control, SyncData.Control.Length);
            Array.Copy(_mfileData[index].hipass, SyncData.Hipass, SyncData.Hipass.Length);
            Array.Copy(_mfileData[index].lowpass, SyncData.Lowpass, SyncData.Lowpass.Length);
            Array.Copy(_mfileData[index].masterA_eq, SyncData.MaskingEqA, SyncData.MaskingEqA.Length);
            Array.Copy(_mfileData[index].masterB_eq, SyncData.MaskingEqB, SyncData.MaskingEqB.Length);
            Array.Copy(_mfileData[index].mic_aux_eq, SyncData.MicAuxEqDb, SyncData.MicAuxEqDb.Length);
            Array.Copy(_mfileData[index].mic_aux_eqfq, SyncData.MicAuxEqFq, SyncData.MicAuxEqFq.Length);
            SyncData.Notch = new UInt16[] { _mfileData[index].notch};
            Array.Copy(_mfileData[index].privacy, SyncData.Privacy, SyncData.Privacy.Length);
            Array.Copy(_mfileData[index].sens_limit, SyncData.SensLimiter, SyncData.SensLimiter.Length);
            Array.Copy(_mfileData[index].volumes, SyncData.Volume, SyncData.Volume.Length);
            Array.Copy(_mfileData[index].hiPassFlag, SyncData.HiPassFlag, SyncData.HiPassFlag.Length);
            Array.Copy(_mfileData[index].lowPassFlag, SyncData.LowPassFlag, SyncData.LowPassFlag.Length);
            Array.Copy(_mfileData[index].notchFlag, SyncData.NotchFlag, SyncData.NotchFlag.Length);

            UpdateActiveName(_mfileData[index].fileName);
            button = WindowDialog.ButtonStyle.OK;
            this.Close();
        }

        private void Recall_cancel(object sender, RoutedEventArgs e)
        {
            // Cancel passes null rather than a name and leaves button at CANCEL.
            UpdateActiveName(null);
            this.Close();
        }

        private void loadCommbox()
        {
            file_name.Dispatcher.BeginInvoke(new Action(addItem));
        }

        /// <summary>
        /// Presets with a null fileName are skipped; each row keeps its array index in Tag.
        /// </summary>
        private void addItem()
        {
            file_name.Items.Clear();
            for (int i = 0; i < _mfileData.Length; i++)
            {
                if (_mfileData[i].fileName != null)
                {
                    file_name.Items.Add(new ComboBoxItem { Content = _mfileData[i].fileName, Tag = i });
                }
            }
        }

        private void ListSelect(object sender, SelectionChangedEventArgs e)
        {
            // The hint shows only while nothing is selected.
            if (((ComboBox)sender).SelectedIndex < 0)
            {
                hit.Visibility = Visibility.Visible;
            }
            else
            {
                hit.Visibility = Visibility.Hidden;
            }
        }
    }
}
