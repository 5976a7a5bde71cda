/*
 * Modal file-slot dialog. It lists the named entries of the fileData array in a combo box. On
 * save, it passes the typed name and the chosen slot index to the saveFile callback and sends the
 * returned frame over the serial link. Slots below index 4 are greyed out, and unless
 * Login.currentUserId is "02", choosing one resets the selection and shows the hint. Show blocks
 * until the window closes and returns buttons, which is OK only after a save and CANCEL otherwise,
 * including a close without either button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WpfMg2240.cls;

namespace WpfMg2240.Controls
{
    public partial class WindowDialog : Window
    {
        /// <summary>
        /// Holds the caller's array reference, so addItem and the save checks see the caller's
        /// entries.
        /// </summary>
        private fileData[] _mfileData;
        private SerialComm _serialComm;

        /// <summary>
        /// Takes the file name and slot index and returns the frame to send; on cancel it gets null
        /// and -1.
        /// </summary>
        public delegate string SaveFile(string fileName, int index);
        public event SaveFile saveFile;
        public ButtonStyle buttons { get; set; } = ButtonStyle.CANCEL;
        public enum ButtonStyle : int
        {
            OK,
            CANCEL,
            Escape
        }
        private int winFlag=-1;
        List<String> systemFile = new List<String>();
        private WindowDialog(SaveFile CallBack, ref SerialComm serialComm, ref fileData[] mfileData)
        {
            _mfileData = mfileData;
            _serialComm = serialComm;
            this.saveFile = CallBack;
            InitializeComponent();
            // The list is filled during construction so that it is ready before ShowDialog.
            this.addItem();
        }

        public static ButtonStyle Show(SaveFile CallBack, ref SerialComm serialComm, ref fileData[] mfileData)
        {
            
            WindowDialog winDialog = new WindowDialog(CallBack, ref serialComm, ref mfileData);
            winDialog.Owner = ControlHandler.getTopWindow();
            winDialog.ShowDialog();
            return winDialog.buttons;
        }

        #region イベントハンドラ
        private void onKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void windowMove(object sender, MouseButtonEventArgs e)
        {
           if (e.LeftButton == MouseButtonState.Pressed)
            {
                 this.DragMove();
            }
        }

        private void file_read_save(object sender, RoutedEventArgs e)
        {           
            // The typed name comes from the TextBox named file_name inside the combo box's
            // template, not from the selected row.
            String str = (file_name.Template.FindName("file_name", file_name) as TextBox).Text;
            if (file_name.SelectedIndex < 0)
            {
                CMessageBox.Show(CMessageBox.DialogStyle.OK, "Please select file in list.");
                return;
            }

            if (str.Equals(""))
            {
                CMessageBox.Show(CMessageBox.DialogStyle.OK, "Please input file name.");
                return;
            }
            // A null name in slot 0 is taken to mean that no device is connected.
            if (_mfileData[0].fileName==null)
            {
                CMessageBox.Show(CMessageBox.DialogStyle.OK, "Not connected devices, cannot be save.");
                return;
            }
            // The slot comes from the Tag set in addItem, because null slots are left out of the
            // list. For example, if slot 2 is null, the third row holds slot 3.
            string sendStr=saveFile(str,(int)((Label)this.file_name.SelectedItem).Tag);
           
            // With no serial link, the callback still runs and the dialog still closes with OK.
            if (_serialComm != null)
            {
                _serialComm.sendData(sendStr, true);
            }
            buttons = ButtonStyle.OK;
            System.Threading.Thread.Sleep(100);
            this.Close();
            return;
        }

        private void file_cancel(object sender, RoutedEventArgs e)
        {
            buttons = ButtonStyle.CANCEL;
            // Tells the callback about the cancel with a null name and slot -1.
            this.saveFile(null, -1);
            this.Close();
        }
        #endregion
        #region ファイルリスト表示

        /// <summary>
        /// Rebuilds the list on the combo box's dispatcher, for callers that are not on the UI
        /// thread.
        /// </summary>
        private void loadCommbox()
        {
            this.file_name.Dispatcher.BeginInvoke(
                                     new Action(() => this.addItem()));
        }

        private void addItem()
        {
            // Clearing first makes each call rebuild the list from the array's current contents.
            this.file_name.Items.Clear();
            for (int i = 0; i < _mfileData.Length; i++)
            {
                Label lab = new Label();
                lab.Content = _mfileData[i].fileName;
                lab.Tag = i;

                if (i < 4 && !"02".Equals(Login.currentUserId))
                {
                    lab.Foreground = new SolidColorBrush(Color.FromRgb(221, 221, 221));
                }

                // Slots with a null name are skipped; each row keeps its slot index in Tag.
                if (_mfileData[i].fileName != null)
                {
                    this.file_name.Items.Add(lab);
                }
            }
        }
        #endregion

        private void dialogResult(CMessageBox.DialogResult result)
        {
            switch (result)
            {
                case CMessageBox.DialogResult.OK:
                    break;
            }
        }

        private void file_name_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection, or a row that is not a Label, gives -1. That is below 4, so for a user
            // other than "02" even a deselection shows the hint.
            int slot = ((ComboBox)sender).SelectedItem is Label lab ? (int)lab.Tag : -1;
            if (slot<4 && !"02".Equals(Login.currentUserId))
            {
                ((ComboBox)sender).SelectedIndex = -1;
                hit.Visibility = System.Windows.Visibility.Visible;
            }

            // The hint is hidden for an allowed choice; after a reset to -1 it stays visible.
            if (((ComboBox)sender).SelectedIndex != -1)
            {
                hit.Visibility = System.Windows.Visibility.Hidden;
            }
        }


    }
}
