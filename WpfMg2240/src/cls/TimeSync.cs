/*
 * Forwards a time string from updateTime to every handler of the static mTimeSync event; does
 * nothing when none is attached.
 */
namespace WpfMg2240.cls
{
    public delegate void SyncTimeMu(string data);
    class TimeSync
    {
        public static event SyncTimeMu mTimeSync;
        public void updateTime(string str)
        {
            if (mTimeSync != null)
            {
                mTimeSync(str);
            }
        }
    }
}
