/*
 * Sends one local .ASPMG file into one device slot. The constructor lists local files and
 * subscribes to MainWindow's progress event. At 100, progress lists device slots from startIndex
 * through 9, and startIndex depends on Login.currentUserId. PC_Click and Mg_Click each allow only
 * one ticked item. Import_Click reads the chosen file into the matching _filedata entry, passes it
 * to the uploadFile delegate and refreshes both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using System.Collections.ObjectModel;
using WpfMg2240.mode;
using WpfMg2240.cls;
using System.Windows.Controls.Primitives;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// Import.xaml 的交互逻辑
    /// </summary>
    public partial class Import : Window
    {
        /// <summary>
        /// Arguments are the slot's position in _filedata, that entry, and the local file name.
        /// </summary>
        public delegate void UploadToDevice(int index, ref fileData mfileData, string fileName);
        /// <summary>
        /// The window's creator must assign this before Import_Click runs; invoking an unassigned
        /// delegate throws NullReferenceException.
        /// </summary>
        public UploadToDevice uploadFile;
        ObservableCollection<BaseFile> mfileNameList = new ObservableCollection<BaseFile>();
        ObservableCollection<FileNameData> fn = new ObservableCollection<FileNameData>();
        string filesPath = Environment.CurrentDirectory + "\\files\\";
        fileData[] _filedata;
        /// <summary>
        /// Names of ticked local files; PC_Click keeps at most one.
        /// </summary>
        List<string> tempFileName = new List<string>();
        /// <summary>
        /// Positions in fn of ticked device entries; Mg_Click keeps at most one.
        /// </summary>
        List<int> fileIndex = new List<int>();
        fileData currentFileData;
        /// <summary>
        /// Offset between positions in fn and positions in _filedata; progress sets it.
        /// </summary>
        int startIndex=5;
        public Import(ref fileData[] mfileData)
        {
            InitializeComponent();

            // Fills the local list the same way loadLocalfile does.
            DirectoryInfo dir = new DirectoryInfo(this.filesPath);
            this.mfileNameList.Clear();
            foreach (FileInfo item in dir.GetFiles("*.ASPMG"))
            {
                BaseFile baseFile = new BaseFile();
                baseFile.FileName = item.Name.Substring(0, item.Name.LastIndexOf("."));
                this.mfileNameList.Add(baseFile);
            }
            // The static event subscription is removed when the window closes.
            MainWindow.progressBar += new MainWindow.UpdateProgressBar(this.progressUI);
            Closed += (sender, e) => MainWindow.progressBar -= this.progressUI;
            this._filedata = mfileData;
        }

        private void progress(int prog)
        {
            if (this.progressBar.Value < 100)
            {
                this.progressBar.Value = prog;
                if (prog == 100)
                {
                    //主卡为master
                    startIndex = 5;
                    // User id "02" lists all ten slots, 0 to 9; any other id lists only slots 5 to
                    // 9.
                    if ("02".Equals(Login.currentUserId))
                    {
                        startIndex = 0;
                    }
                        for (int i = startIndex; i < 10; i++)
                        {
                            FileNameData fd = new FileNameData();
                            fd.FileName = _filedata[i].fileName;
                            // Stores the position in fn: record index 7 with startIndex 5 becomes
                            // 2. This assumes a record's index equals its array position.
                            fd.fileIndex = _filedata[i].index-startIndex;
                            fd.isSelected = false;
                            fn.Add(fd);

                        }
                        mg2240.ItemsSource = fn;
                        pc.ItemsSource = mfileNameList;
                }

            }
        }
        private delegate void updateProgressUi(int progress);
        /// <summary>
        /// Runs progress on the bar's dispatcher thread and waits for it to finish.
        /// </summary>
        private void progressUI(int prog)
        {
            this.progressBar.Dispatcher.Invoke(
                new updateProgressUi(progress), prog);
        }
        private void onKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    this.Close();
                    break;
                default:
                    break;
            }
        }
        private void window_move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// pc 文件发送到设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            // Exactly one local file and exactly one device slot must be ticked.
            if (this.tempFileName.Count !=1)
            {
                CMessageBox.Show(CMessageBox.DialogStyle.OK,"Select local file error,\n\r please make sure the only select a file. "); return;
            }
           
            if (this.fileIndex.Count!=1)
            {
                CMessageBox.Show(CMessageBox.DialogStyle.OK, "Select device file error,\n\r please make sure the only select a file. "); return; 
            }

            
            // Rebuilds the same folder path as filesPath, so the two must match.
            string filePath = Environment.CurrentDirectory + "\\files\\" + this.tempFileName[0] + ".ASPMG";
            // The target slot is the fn position plus startIndex, for example 2 + 5 = 7. Four
            // readers fill that one entry from the file before it is uploaded.
            ReadIniData.getReadIniDataInstance().getFileData(ref _filedata[fileIndex[0] + startIndex], filePath);
            ReadIniData.getReadIniDataInstance().getFileSData(ref _filedata[fileIndex[0] + startIndex], filePath);
            ReadIniData.getReadIniDataInstance().getFileSwitch(ref _filedata[fileIndex[0] + startIndex], filePath);
            ReadIniData.getReadIniDataInstance().getShortFileData(ref _filedata[fileIndex[0] + startIndex], filePath);
            uploadFile(fileIndex[0] + startIndex, ref _filedata[fileIndex[0] + startIndex], this.tempFileName[0]);

            fn[fileIndex[0]].FileName = tempFileName[0];
            //修改显示内容
            fn.RemoveAt(fileIndex[0]);
            // Removing the row and inserting a new one at the same position makes the bound list
            // show the new name, unticked.
            fn.Insert(fileIndex[0], new FileNameData() { fileIndex=this.fileIndex[0],FileName=this.tempFileName[0],isSelected=false});
            // Both selections are cleared so the next choice starts from nothing.
            tempFileName.Clear();
            fileIndex.Clear();
            loadLocalfile();
        }
        private void loadLocalfile()
        {
            DirectoryInfo dir = new DirectoryInfo(this.filesPath);
            this.mfileNameList.Clear();
            foreach (FileInfo item in dir.GetFiles("*.ASPMG"))
            {
                BaseFile baseFile = new BaseFile();
                baseFile.FileName = item.Name.Substring(0, item.Name.LastIndexOf("."));
                this.mfileNameList.Add(baseFile);
            }
        }
        private void quit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 上位机文件进行选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PC_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox's Content text serves as the file name.
            if (((CheckBox)sender).IsChecked.Value)
            {
                // Only the first tick is accepted.
                if (tempFileName.Count == 0)
                {
                    if (!tempFileName.Contains(((CheckBox)sender).Content.ToString()))
                        tempFileName.Add(((CheckBox)sender).Content.ToString());
                }
                else
                {
                    // A second tick is refused and the box unticked again, so the screen matches
                    // tempFileName.
                    CMessageBox.Show(CMessageBox.DialogStyle.OKCANCEL, "Please select only one file .");
                    ((CheckBox)sender).IsChecked = false;
                    return;
                }
            }
            else 
            {
                // Unticking drops the name so another file can be chosen.
                if (tempFileName.Contains(((CheckBox)sender).Content.ToString()))
                    tempFileName.Remove(((CheckBox)sender).Content.ToString());

            }
        }
        private void Mg_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.Value)
            {
                // The Tag is the entry's position in fn.
                fn[Convert.ToInt32(((CheckBox)sender).Tag)].isSelected = true;

                // Only one device slot may be held at a time; a second tick is refused and
                // unticked.
                if (fileIndex.Count == 0)
                {
                    if (!fileIndex.Contains(Convert.ToInt32(((CheckBox)sender).Tag)))
                        fileIndex.Add(Convert.ToInt32(((CheckBox)sender).Tag));
                }
                else
                {
                    CMessageBox.Show(CMessageBox.DialogStyle.OK, "只能选择一个文件进行操作");
                    ((CheckBox)sender).IsChecked = false;
                    return;
                }
            }
            else
            {
                // Unticking clears the flag and frees the slot choice.
                fn[Convert.ToInt32(((CheckBox)sender).Tag)].isSelected = false;
                if (fileIndex.Contains(Convert.ToInt32(((CheckBox)sender).Tag)))
                    fileIndex.Remove(Convert.ToInt32(((CheckBox)sender).Tag));
            }
        }

    }
}
