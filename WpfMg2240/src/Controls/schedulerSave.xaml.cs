using System.Windows;

namespace WpfMg2240.Controls
{
	public partial class schedulerSave : Window
	{
		/// <summary>
		/// Yes only opens the popup; its save buttons close the window.
		/// </summary>
		public static event opFunction save2computer;
		public static event opFunction save2device;

		public static event NoSave cancel;

		private static schedulerSave sch;
		private schedulerSave(string msg)
		{
			InitializeComponent();
			message.Content = msg;
			// Clearing sch however the window closes (its title bar's × too) makes the next show
			// build a fresh window; a closed WPF window cannot be shown again.
			Closed += (sender, e) => sch = null;

			Yes.Click += (sender, e) =>
			{
				this.save_Device.IsOpen = true;
			};
			No.Click += (sender, e) =>
			{
				closeWindow(true);
			};

			saveFile.Click += (sender, e) =>
			{
				if (save2computer != null)
				{
					save2computer();
				}
				closeWindow(false);
			};
			deviceStore.Click += (sender, e) =>
			{
				save2device();
				closeWindow(false);
			};
		}
		
		public static schedulerSave show(string msg= "Save Configuration?")
		{
			if (sch == null)
			{
				sch = new schedulerSave(msg);
			}
			
			sch.Owner = ControlHelper.GetTopWindow();
			sch.ShowDialog();
			return sch;
		}
		
		private void closeWindow(bool s)
		{
			this.Close();
			cancel(s);
		}
		
	}
}
