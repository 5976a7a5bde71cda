/*
 * Pairs a weekday's display name with an integer value, both set by the constructor and kept as
 * public settable properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfMg2240.Controls
{
    public class Weekdays
    {

        public string weekdayName
        {
            set;
            get;
        }

        public int weekdayValue
        {
            set;
            get;
        }

        public Weekdays(string name, int value)
        {
            this.weekdayName = name;
            this.weekdayValue = value;

        }
       
    }
}
