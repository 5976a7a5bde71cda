/*
 * Code-behind for a resource dictionary. Its click handlers open a help PDF or forward minimize
 * and close clicks to static events, which windows using the dictionary subscribe to.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace WpfMg2240.cls
{
    public partial class DicEvent : ResourceDictionary
    {
        /// <summary>
        /// The getter always returns Hidden, and the setter only overwrites its own parameter, so
        /// assignments have no effect.
        /// </summary>
        public Visibility IsZero { 
            get {
                return Visibility.Hidden;
            }
            set {
                value = IsZero;
            }
        }

        public WindowState WindowState { get; private set; }

        public void help_click(object sender, RoutedEventArgs args) {
            // help.pdf is a relative path, so it is resolved against the process's current
            // directory.
            Process.Start("help.pdf");
        }

        public void min_click(object sender, RoutedEventArgs args) {
            if (min != null) {
                min(sender, args);
            }
        }

        public void close_click(object sender, RoutedEventArgs args)
        {
            if (close != null)
            {
                close(sender, args);
            };
        }

        public delegate void buttonEvent(object sender, RoutedEventArgs args);

        /// <summary>
        /// The events are static, so each subscriber receives clicks from every element bound to
        /// these handlers; sender tells which one was clicked.
        /// </summary>
        public static event buttonEvent min;
        public static event buttonEvent close;
    }
}
