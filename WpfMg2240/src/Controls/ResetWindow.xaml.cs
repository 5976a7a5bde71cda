/*
 * Asks a yes/no question and reports the answer through the confirm event. Show only constructs
 * the window, so the caller must subscribe to confirm and then display it. Yes raises confirm with
 * 0x01 and No with 0x00, each together with the windowType given at creation, and then the window
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WpfMg2240.cls;
namespace WpfMg2240.Controls
{
    /// <summary>
    /// ResetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ResetWindow : Window
    {
        private byte windowType;
        public delegate void YesNO(byte buttonType,byte windowType);
        public event YesNO confirm;
        private ResetWindow(byte windowType,String msgStr)
        {
            InitializeComponent();
            this.windowType = windowType;
            msg.Content = msgStr;
            yes.Click+=new RoutedEventHandler(Yes_Click);
            no.Click+=new RoutedEventHandler(No_Click);

        }
        
        public static ResetWindow Show(byte windowType, String msgStr="Are you sure reset?")
        {
            return new ResetWindow(windowType,msgStr);
        }
        private void Yes_Click(object sender, RoutedEventArgs e)
        {

            // confirm is raised without a null check, so clicking with no subscriber throws.
            confirm(0x01,windowType);
            this.Close();
        }
        private void No_Click(object sender, RoutedEventArgs e)
        {
            confirm(0x00,windowType);
            this.Close();
        }
    }
}
