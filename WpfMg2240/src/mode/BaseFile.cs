namespace WpfMg2240.mode {
    
    
    /// <summary>
    /// A settings file as the file lists show it: its name without the extension.
    /// </summary>
    internal class BaseFile {
        public string FileName {
            get;
            set;
        }
    }
}
