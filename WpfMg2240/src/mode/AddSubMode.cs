/*
 * Commands for a button's left mouse down and up, each of which only shows a fixed message box.
 */
namespace WpfMg2240.mode {
    using System.Windows.Input;
    using Microsoft.Practices.Prism.Commands;
    
    
    internal class AddSubMode {
        /// <summary>
        /// Each read of the property builds a new DelegateCommand, so two reads never return the
        /// same object.
        /// </summary>
        public ICommand MouseLeftDownCommand {
            get {
                return new DelegateCommand<System.Windows.Controls.Button>(delegate (System.Windows.Controls.Button button) {
                            System.Windows.MessageBox.Show("dddd");
                        });
            }
        }

        public ICommand MouseLeftUpCommand {
            get {
                return new DelegateCommand<System.Windows.Controls.Button>(delegate (System.Windows.Controls.Button button) {
                            System.Windows.MessageBox.Show("fffff");
                        });
            }
        }
    }
}
