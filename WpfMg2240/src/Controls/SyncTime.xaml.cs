/*
 * A modal dialog for editing a weekday and an HH:MM time. It is seeded from
 * cls.SyncData.DeviceTime when it loads and again whenever schedulerDialog raises mSyncDate. While
 * the time box has focus it holds raw digits: focusing empties it and remembers the previous hour
 * and minute, and the minus keys delete digits. Losing focus or pressing Return turns the digits
 * back into HH:MM. Confirming a valid time passes a string to the getTime callback, stores the
 * weekday, raises mUpdatetime with a hex frame and closes with result true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
namespace WpfMg2240.Controls
{
	/// <summary>
	/// SyncTime.xaml 的交互逻辑
	/// </summary>
	public partial class SyncTime : Window
	{
		public delegate void UpdateTime(string str);
		public static event UpdateTime mUpdatetime;
		public bool result { get; set; }

		private getTime mGetTime;
		private List<Weekdays> weekdays;
		/// <summary>
		/// The hour and minute shown before focus emptied the box; -1 means there is no remembered
		/// time.
		/// </summary>
		private int oldLo = -1, oldHi = -1;
		private string str;
		/// <summary>
		/// Counts the minus-key deletions left. clearText sets it to 3, so four presses act, and
		/// the fourth (at 0) also forgets oldHi and oldLo.
		/// </summary>
		private int flag = 3;
		private SyncTime(getTime mtime)
		{
			mGetTime = mtime;

			// DeviceTime[1] and [2] are shown as hour and minute, and DeviceTime[0] selects the
			// weekday.
			Loaded += (sender, e) =>
			{
				time.Text = string.Format("{0:00}:{1:00}", cls.SyncData.DeviceTime[1], cls.SyncData.DeviceTime[2]);
				week.SelectedIndex = cls.SyncData.DeviceTime[0];
			};

			weekdays = new List<Weekdays>();
			InitializeComponent();

			time.GotFocus += clearText;
			time.LostFocus += confirmText;
			time.KeyDown += onKeyDown;
			time.PreviewTextInput += textInputNum;
		
			// The event is static, so the handler is removed on Closed; otherwise a closed dialog
			// would keep getting updates.
			schedulerDialog.mSyncDate += F_UpdateTime;
			Closed += (sender, e) => schedulerDialog.mSyncDate -= F_UpdateTime;

		}
		/// <summary>
		/// Blocks in ShowDialog until the window closes, then returns result. Only update sets it
		/// to true, and only after a valid time.
		/// </summary>
		public static bool Show(getTime mt)
		{
			SyncTime sc = new SyncTime(mt);
			sc.Owner = cls.ControlHandler.getTopWindow(); ;
			sc.ShowDialog();
			return sc.result;
		}
		
		private void update(object sender, RoutedEventArgs e)
		{
			// The box still holds raw digits while it has focus, so they are formatted first.
			if (!time.Text.Contains(":"))
			{
				confirmText(sender, e);
			}

			string[] s = time.Text.Split(':');
			int week = this.week.SelectedIndex;
			if (s.Length == 2 && isNumber(s[0]) && isNumber(s[1]))
			{
				// Example: week 3 at 07:45 with the clock at second 9 gives "9917" + "03072D09" +
				// "55".
				if ((Convert.ToInt32(s[0]) < 24) && (Convert.ToInt32(s[1]) < 60))
				{
					// Passed on only for a valid time: two decimal digits of week then the digits
					// of the text, so week 3 and "07:45" give "030745".
					mGetTime(string.Format("{0:D02}", week) + time.Text.Replace(":", ""));
					WpfMg2240.cls.SyncData.DeviceTime[0] = (byte) week;
					string str = "9917" + string.Format("{0:X02}{1:X02}{2:X02}{3:X02}",
						week, Convert.ToInt32(s[0]), Convert.ToInt32(s[1]), DateTime.Now.Second) + "55";
					mUpdatetime(str);
					this.Close();
				}
				else
				{
					return;
				}
			}
			else
			{
				return;
			}
			result = true;
		}
		private void cancel(object sender, RoutedEventArgs e)
		{
			result = false;
			this.Close();
		}
		public List<Weekdays> getWeekDays
		{
			get
			{
				// Filled on a read while the list is empty, with Sunday as 0 through Saturday as
				// 6.
				if (weekdays == null || weekdays.Count == 0)
				{
					weekdays.Add(new Weekdays("Sunday", 0));
					weekdays.Add(new Weekdays("Monday", 1));
					weekdays.Add(new Weekdays("Tuesday", 2));
					weekdays.Add(new Weekdays("Wednesday", 3));
					weekdays.Add(new Weekdays("Thursday", 4));
					weekdays.Add(new Weekdays("Friday", 5));
					weekdays.Add(new Weekdays("Saturday", 6));
				}
				return weekdays;
			}
			set
			{
				weekdays = value;
			}
		}
		
		public void F_UpdateTime(string str)
		{
			// Queued on the text box's dispatcher, so mSyncDate may be raised from any thread.
			time.Dispatcher.BeginInvoke((Action)(() =>
			{
				time.Text = string.Format("{0:00}:{1:00}", cls.SyncData.DeviceTime[1], cls.SyncData.DeviceTime[2]);
				week.SelectedIndex = cls.SyncData.DeviceTime[0];
			}));
		}

		/// <summary>
		/// "--:--" means there is no time to keep. Otherwise the HH:MM parts are kept in oldHi and
		/// oldLo before the box is emptied for fresh typing.
		/// </summary>
		private void clearText(object sender, RoutedEventArgs e)
		{
			TextBox tb = (TextBox)sender;
			if (tb.Text.Equals("--:--"))
			{
				tb.Text = "";
				oldHi = -1;
				oldLo = -1;
			}
			else
			{
				string str = tb.Text;
				string[] s = str.Split(':');
				str = str.Replace(":", "");
				tb.Text = str;
				if (s.Length == 2)
				{
					if (isNumber(s[0]))
					{
						oldHi = Convert.ToInt16(s[0]);
					}
					if (isNumber(s[1]))
					{
						oldLo = Convert.ToInt16(s[1]);
					}
				}
				tb.Text = "";
			}
			flag = 3;
		}

		private void confirmText(object sender, RoutedEventArgs e)
		{
			str = null;
			string s = time.Text.Replace(":", "");
			int SetHour = -1, SetMinute = -1;
			// Leaving the box empty restores the remembered time, or "--:--" if there is none.
			if (s.Equals(""))
			{
				if (oldHi == -1 || oldLo == -1)
				{
					time.Text = "--:--";
				}
				else
				{
					time.Text = string.Format("{0:D2}:{1:D2}", oldHi, oldLo);
				}
			}
			else
			{
				if (isNumber(s) && s.Length <= 4)
				{
					// The digits are read as follows: "5" becomes 00:05, "75" becomes 07:05, "945"
					// becomes 09:45, and "2599" is capped to 23:59.
					switch (s.Length)
					{
						case 1:
							SetHour = 0;
							SetMinute = Convert.ToInt32(s.Substring(0, 1));
							time.Text = string.Format("{0:D2}:{1:D2}", SetHour, SetMinute);
							break;
						case 2:
							SetHour = Convert.ToInt32(s.Substring(0, 1));
							SetMinute = Convert.ToInt32(s.Substring(1, 1));
							time.Text = string.Format("{0:D2}:{1:D2}", SetHour, SetMinute);
							break;
						case 3:
							SetHour = Convert.ToInt32(s.Substring(0, 1));
							SetMinute = Convert.ToInt32(s.Substring(1, 2));
							if (SetMinute > 59)
							{
								SetMinute = 59;
							}
							time.Text = string.Format("{0:D2}:{1:D2}", SetHour, SetMinute);
							break;
						case 4:
							SetHour = Convert.ToInt32(s.Substring(0, 2));
							SetMinute = Convert.ToInt32(s.Substring(2, 2));

							if (SetHour > 23)
							{
								SetHour = 23;
							}
							if (SetMinute > 59)
							{
								SetMinute = 59;
							}
							time.Text = string.Format("{0:D2}:{1:D2}", SetHour, SetMinute);
							break;
						default:
							break;
					}
				}
				else
				{
					// Input with non-digits or more than four digits is shown as "--:--".
					time.Text = "--:--";
				}
			}
		}

		private bool isNumber(string str)
		{
			if (string.IsNullOrEmpty(str)) { return false; }
			foreach (char cTmp in str)
			{
				if (!char.IsDigit(cTmp)) { return false; } //利用 char 结构中的 IsDigit 静态方法
			}
			return true;
		}

		private void onKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				// Backspace is swallowed; only the minus keys delete.
				case Key.Back:
					e.Handled = true;
					break;
				case Key.Subtract:
				case Key.OemMinus:
					if (oldHi == -1 || oldLo == -1)
					{
						((TextBox)sender).Text = "";
						e.Handled = true;
						break;
					}
					if (flag > -1)
					{
						str = time.Text;
						if (str == null || str.Equals(""))
						{
							// On the first press the box is empty, so the remembered time is
							// rebuilt as four digits, e.g. "0745", and loses its last digit.
							str = string.Format("{0:D2}{1:D2}", oldHi, oldLo);
						}
						str = str.Remove(str.Length - 1, 1);
						time.Text = str;
						time.SelectionStart = str.Length;
						if (flag == 0)
						{
							oldHi = -1;
							oldLo = -1;
							str = null;
						}
						flag--;
						e.Handled = true;
					}
					break;
				// Return formats the digits as losing focus would.
				case Key.Return:
					if (!time.Text.Contains(":"))
					{
						confirmText(sender, e);
					}
					break;
			}
		}
		private void textInputNum(object sender, TextCompositionEventArgs e)
		{
			// Only digit input reaches the box; any other text is marked handled and dropped.
			if (isNumber(e.Text))
			{
				e.Handled = false;
			}
			else
			{
				e.Handled = true;
			}
		}

	}
}
