/*
 * Single settings window whose property grid edits the same _clsHead object the shell reads.
 * Manual address changes therefore apply at the next discovery.
 */
using Newtonsoft.Json;
using MVVM;
using System.Windows;
using BatchTool.ConfigDef;

namespace BatchTool.ViewDef
{
	/// <summary>
	/// ConfigSystemView.xaml 的互動邏輯
	/// </summary>
	public partial class ConfigSystemView : Window
	{
		private static ConfigSystemView __instance;
		private bool _forceClose;

		public static ConfigSystemView Instance
		{
			get
			{
				if (null == __instance)
				{
					__instance = new ConfigSystemView();
					__instance.Owner = App.Instance.ShellView;
				}
				return __instance;
			}
		}

		/// <summary>
		/// Closing only hides the window, which keeps the single instance alive, until ForceClose
		/// sets the flag.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (!_forceClose)
			{
				e.Cancel = true;
				this.Hide();
			}
			base.OnClosing(e);
		}

		public static void ForceClose()
		{
			if (null == __instance)
			{
				return;
			}
			__instance._forceClose = true;
			__instance.Close();
			// Cleared so that the next Instance access builds a fresh window.
			__instance = null;
		}

		private ConfigSystemView()
		{
			MaterialDesignWindow.RegisterCommands(this);
			this.InitializeComponent();
			this.pg.SelectedObject = CoreDef.Core.configService._clsHead;
		}

		public void ShowConfig()
		{
			this.ShowDialog();
		}
	}
}
