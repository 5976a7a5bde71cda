using System.Windows;

namespace WpfMg2240
{
    /// <summary>
    /// The start: opens the port scan window (StartupUri) with the title-bar and settings styles
    /// merged into the application resources.
    /// </summary>
    public partial class App : Application
    {
    }
}
