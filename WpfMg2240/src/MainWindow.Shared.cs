/*
 * Shared members of MainWindow: static version and device strings, plus the delegate types the
 * dialogs use for progress updates, download completion, closing the info box, device disconnect
 * and UI text updates.
 */
namespace WpfMg2240{
  using System.IO;
  using System.Windows;
  using System.Windows.Controls;
  using DeviceList;
  using MisaNix;
  using WpfMg2240.cls;
  using Microsoft.Win32;
  using WpfMg2240.mode;
  using WpfMg2240.Controls;
  using System.Drawing.Imaging;
  using WpfMg2240.Properties;
  using Microsoft.Practices.Prism;
  
  
  
  public partial class MainWindow : Window, IMasterLogin {
    
    public static string softwareVersion = "v4.05";
    
    public static string date = "03/16/2019";
    
    public static string devVer = "";
    
    public static string deviceFileName = factoryFileName;
    /// <summary>
    /// FileDialog subscribes with this type and receives a percentage, where 100 means finished.
    /// </summary>
    public delegate void UpdateProgressBar(int progress);
    
    public delegate void DownLoadComplete();
    public delegate void CloseInfoBox();
    
    /// <summary>
    /// The int flag matches CloseDevice's: 1 means USB disconnect, and any other value means the
    /// device stopped.
    /// </summary>
    private delegate void DisconnectDevice(int flag);
    
    private delegate void UpdateUiDelegate(string str);
  }
}
