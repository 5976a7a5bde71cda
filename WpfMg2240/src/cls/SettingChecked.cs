/*
 * Code-behind for a resource dictionary: setting_check re-raises a click on the static
 * settingCheck event, so listeners subscribe without the dictionary instance; nothing happens when
 * none are attached.
 */
using System.Windows;

namespace WpfMg2240.cls
{
    public partial class SettingChecked : ResourceDictionary
    {
        public delegate void buttonEvent(object sender, RoutedEventArgs args);
        public static event buttonEvent settingCheck;
        public void setting_check(object sender, RoutedEventArgs args)
        {
            settingCheck?.Invoke(sender, args);
        }
    }
}
