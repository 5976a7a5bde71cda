/*
 * Copies device settings records into local .ASPMG INI files in the "files" folder under the
 * current directory. The constructor lists the local files and subscribes to MainWindow's progress
 * event. When a report reaches 100, progress lists the first ten device records. The user ticks
 * entries, and Import_Click passes each ticked record to saveToFile, asking first when a local
 * file of that name already exists. saveToFile writes nineteen settings, each under its own
 * section with the key "data", converting each value through the DownLoadFiles singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using System.Collections.ObjectModel;

using WpfMg2240.mode;
using WpfMg2240.cls;
using System.Windows.Media.Animation;

namespace WpfMg2240.Controls
{
    /// <summary>
    /// Export.xaml 的交互逻辑
    /// </summary>
    public partial class Export : Window
    {
        /// <summary>
        /// Names of local .ASPMG files, without the extension, shown in the pc list; loadLocalfile
        /// rebuilds it from disk.
        /// </summary>
        ObservableCollection<BaseFile> mfileNameList = new ObservableCollection<BaseFile>();
        /// <summary>
        /// Device entries shown in the mg2240 list. CheckBox_Click uses a checkbox's Tag as a
        /// position in this collection, and Import_Click reads each entry's isSelected flag.
        /// </summary>
        ObservableCollection<FileNameData> fn = new ObservableCollection<FileNameData>();
        /// <summary>
        /// saveToFile builds the same folder path again by itself, so the two must be changed
        /// together.
        /// </summary>
        string filesPath = Environment.CurrentDirectory + "\\files\\";
        fileData[] _filedata;
        fileData currentFileData;
        /// <summary>
        /// Plain list of local file names that Import_Click checks to detect an existing file;
        /// loadLocalfile keeps it in step with mfileNameList.
        /// </summary>
        List<string> fname = new List<string>();
        /// <summary>
        /// The array reference is stored, so progress sees entries filled in after the window
        /// opens; it needs at least ten entries by the time progress reaches 100.
        /// </summary>
        public Export(ref fileData[] mfileData)
        {
            InitializeComponent();
            loadLocalfile();
            // MainWindow.progressBar is a static event, so the Closed handler removes this
            // window's handler; otherwise a closed window would keep receiving reports.
            MainWindow.progressBar += new MainWindow.UpdateProgressBar(this.progressUI);
            Closed += (sender, e) => MainWindow.progressBar -= this.progressUI;
            this._filedata = mfileData;
        }

        private void progress(int prog)
        {
            // Once the bar reaches 100, later reports are ignored, which keeps fn from being
            // filled a second time.
            if (this.progressBar.Value < 100)
            {
                this.progressBar.Value = prog;
                if (prog == 100)
                {
                    // Lists the first ten device records, array positions 0 to 9.
                    for (int i = 0; i < 10; i++)
                    {
                        FileNameData fd = new FileNameData();
                        fd.FileName = _filedata[i].fileName;
                        // Import_Click uses fileIndex to pick from _filedata, so each record's
                        // index is taken to equal its array position.
                        fd.fileIndex = _filedata[i].index;
                        fd.isSelected = false;
                        fn.Add(fd);

                    }
                    mg2240.ItemsSource = fn;
                    pc.ItemsSource = mfileNameList;
                }

            }
        }
        private delegate void updateAdd(BaseFile f);
        private delegate void updateProgressUi(int progress);
        /// <summary>
        /// Dispatcher.Invoke runs progress on the thread that owns the bar and waits until it
        /// finishes, so reports can come from any thread.
        /// </summary>
        private void progressUI(int prog)
        {
            this.progressBar.Dispatcher.Invoke(
                new updateProgressUi(progress), prog);
        }
        /// <summary>
        /// Esc closes the window.
        /// </summary>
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
        /// <summary>
        /// Dragging with the left button moves the borderless window.
        /// </summary>
        private void window_move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        private void quit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// checkbox 单选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The Tag holds the entry's position in fn; both branches copy the tick state into
            // isSelected for Import_Click.
            if (((CheckBox)sender).IsChecked.Value)
            {
                fn[Convert.ToInt32(((CheckBox)sender).Tag)].isSelected = true;
                return;
            }
            else
            {
                fn[Convert.ToInt32(((CheckBox)sender).Tag)].isSelected = false;
            }
        }
        /// <summary>
        /// 设备文件上传到pc
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            // An empty list means the device list was never filled; this check also keeps the
            // division below from dividing by zero.
            if (fn.Count == 0)
            {
                CMessageBox.Show(CMessageBox.DialogStyle.OK, "Failed to load the file  ."); return;
            }
            // Integer step per entry: ten entries give 10, so the bar ends at 100; three entries
            // would give 33 and end at 99.
            int nc = 100 / fn.Count;

            int n = 0;
            int m = 0;
            foreach (FileNameData fd in fn)
            {
                n++;
                if (fd.isSelected)
                {
                    m++;
                    // fname holds the names found by the last loadLocalfile.
                    if (fname.Contains(fd.FileName))
                    {
                        CMessageBox.DialogResult result = CMessageBox.Show(CMessageBox.DialogStyle.OKCANCEL, fd.FileName + ".ASPMG File exists, overwrite? ");
                        // On OK the chosen record is written over the existing file; on Cancel it
                        // is skipped.
                        this.currentFileData = this._filedata[fd.fileIndex];
                        if (result == CMessageBox.DialogResult.OK)
                            saveToFile(ref currentFileData);
                    }
                    else
                    {

                        // After a new file is written the local lists are reloaded, so fname
                        // includes it and a later ticked entry with the same name triggers the
                        // overwrite prompt.
                        saveToFile(ref _filedata[fd.fileIndex]);
                        if (mfileNameList != null)
                        {
                            loadLocalfile();
                        }
                    }

                }
                // The bar advances for every entry, ticked or not.
                progressBar.Value = n * nc;
            }
            // m counts ticked entries, so zero means nothing was chosen.
            if (m == 0)
            {
                CMessageBox.Show(CMessageBox.DialogStyle.OK, "You don't choose file  .");
            }
        }
        /// <summary>
        /// 保存到pc
        /// </summary>
        /// <param name="f"></param>
        private void saveToFile(ref fileData f)
        {
            // The file name is the record's fileName plus ".ASPMG" in the same folder
            // loadLocalfile reads.
            string fileName = Environment.CurrentDirectory + "\\files\\" + f.fileName + ".ASPMG";
            // Each setting goes to its own section under the key "data". Each value passes through
            // a DownLoadFiles getter before being written as text.
            OperationIni.writeIni("Volume", "data", DownLoadFiles.getInstance().getVolume(f.volumes).ToString(), fileName);
            OperationIni.writeIni("Prvacy", "data", DownLoadFiles.getInstance().getPrivacy(f.privacy).ToString(), fileName);
            OperationIni.writeIni("MicAuxEqDb", "data", DownLoadFiles.getInstance().getMicAuxEqDb(f.mic_aux_eq).ToString(), fileName);
            OperationIni.writeIni("MicAuxEqFq", "data", DownLoadFiles.getInstance().getMicAuxEqFq(f.mic_aux_eqfq).ToString(), fileName);
            OperationIni.writeIni("MaskingEqA", "data", DownLoadFiles.getInstance().getMasterEq(f.masterA_eq).ToString(), fileName);
            OperationIni.writeIni("MaskingEqB", "data", DownLoadFiles.getInstance().getMasterEq(f.masterB_eq).ToString(), fileName);
            OperationIni.writeIni("Hipass", "data", DownLoadFiles.getInstance().getHipass(f.hipass).ToString(), fileName);
            OperationIni.writeIni("Lowpass", "data", DownLoadFiles.getInstance().getLowPass(f.lowpass).ToString(), fileName);
            OperationIni.writeIni("Control", "data", DownLoadFiles.getInstance().getControls(f.control).ToString(), fileName);
            OperationIni.writeIni("SensLimiter", "data", DownLoadFiles.getInstance().getSensLimit(f.sens_limit).ToString(), fileName);
            OperationIni.writeIni("Notch", "data", DownLoadFiles.getInstance().getNotch(f.notch).ToString(), fileName);
            OperationIni.writeIni("AmpaSwich", "data", DownLoadFiles.getInstance().getAmpSwitch(f.ampa_switch).ToString(), fileName);
            OperationIni.writeIni("AmpaHours", "data", DownLoadFiles.getInstance().getAmpHours(f.ampa_hours).ToString(), fileName);
            OperationIni.writeIni("AmpaMins", "data", DownLoadFiles.getInstance().getAmpMins(f.ampa_mins).ToString(), fileName);
            OperationIni.writeIni("AmpaDb", "data", DownLoadFiles.getInstance().getAmpDbs(f.ampa_dbs).ToString(), fileName);
            OperationIni.writeIni("AmpbSwich", "data", DownLoadFiles.getInstance().getAmpSwitch(f.ampb_switch).ToString(), fileName);
            OperationIni.writeIni("AmpbHours", "data", DownLoadFiles.getInstance().getAmpHours(f.ampb_hours).ToString(), fileName);
            OperationIni.writeIni("AmpbMins", "data", DownLoadFiles.getInstance().getAmpMins(f.ampb_mins).ToString(), fileName);
            OperationIni.writeIni("AmpbDb", "data", DownLoadFiles.getInstance().getAmpDbs(f.ampb_dbs).ToString(), fileName);

        }
        private void loadLocalfile()
        {
            // Both lists are cleared first, so reloading never duplicates names.
            DirectoryInfo dir = new DirectoryInfo(this.filesPath);
            this.mfileNameList.Clear();
            this.fname.Clear();
            foreach (FileInfo item in dir.GetFiles("*.ASPMG"))
            {
                BaseFile baseFile = new BaseFile();
                // Cuts at the last dot: "a.b.ASPMG" becomes "a.b". The *.ASPMG filter guarantees a
                // dot.
                baseFile.FileName = item.Name.Substring(0, item.Name.LastIndexOf("."));
                fname.Add(baseFile.FileName);
                this.mfileNameList.Add(baseFile);
            }
        }
        /// <summary>
        /// Depth-first search collecting the descendants of type T; a child that matches is added
        /// and its own children are not searched.
        /// </summary>
        private List<T> FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            try
            {
                List<T> childList = new List<T>();

                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                    if (child != null && child is T)
                    {
                        childList.Add((T)child);
                    }
                    else
                    {
                        // A child that is not a T is searched recursively.
                        List<T> temp = FindVisualChild<T>(child);

                        // The recursive call returns null when it caught an exception, so only
                        // real lists are merged.
                        if (temp != null)
                        {
                            childList.AddRange(temp);
                        }

                    }
                }
                return childList;
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user, and the method returns null instead of a
                // list.
                MessageBox.Show(ex.Message);
                return null;
            }
        }
    }
}
