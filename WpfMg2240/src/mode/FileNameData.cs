/*
 * Plain data holders: FileNameData adds an index and a selection flag to BaseFile.
 */
namespace WpfMg2240.mode {
    
    
    internal class FileNameData : BaseFile {
        public int fileIndex {
            get;
            set;
        }
        
        public bool isSelected {
            get;
            set;
        }
    }
    
    /// <summary>
    /// ResetEQ bundles a command string with the EQ text boxes, sliders and checkboxes it applies
    /// to.
    /// </summary>
    internal class ResetEQ {
        public string command { get; set; }
        
        public System.Windows.Controls.TextBox[] hlpf { get; set; }
        
        public System.Windows.Controls.Slider[] controlsSlider { get; set; }
        
        public System.Windows.Controls.CheckBox[] hlSwitch { get; set; }
    }
}
