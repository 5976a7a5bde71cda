/*
 * One dB choice: its label, its device value and a selection value.
 */
namespace WpfMg2240.cls
{
    public class Db
    {
        public string name { get; set; }
        public int value { get; set; }
        public int selectValue { set; get; }
    }
}
