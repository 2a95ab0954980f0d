/*
 * A single, lazily created dialog edits a denoise configuration in a property grid and reports
 * each edit through a callback. ShowConfig copies the caller's settings into the window's own
 * config object and then blocks in ShowDialog. Closing only hides the window. ForceClose sets the
 * flag, closes the window and drops the cached instance, so the next Instance access builds a
 * fresh one.
 */
using System.ComponentModel;

namespace WpfSDK.BasicViews
{
	/// <summary>
	/// ChangeDenoiseView.xaml 的交互逻辑
	/// </summary>
	public partial class ChangeDenoiseView
	{
		private static ChangeDenoiseView __instance;
		private bool _forceClose;
		private readonly IRDenoiseConfig _config;
		private Callback_ChangeDenoise _callback;

		public static ChangeDenoiseView Instance
		{
			get
			{
				if (__instance == null)
				{
					__instance = new ChangeDenoiseView
					{
						Title = MVVM.LanguageManager.GetValue("ConfigDenoise")
					};
				}
				return __instance;
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (!_forceClose)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnClosing(e);
		}

		public static void ForceClose()
		{
			if (__instance == null)
			{
				return;
			}
			__instance._forceClose = true;
			__instance.Close();
			__instance = null;
		}

		private ChangeDenoiseView()
		{
			MVVM.MaterialDesignWindow.RegisterCommands(this);
			InitializeComponent();
			_config = new IRDenoiseConfig();
			pgConfig.SelectedObject = _config;
		}

		private void _config_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_callback != null)
			{
				_callback.Invoke(_config);
			}
		}

		public void ShowConfig(IRDenoiseConfig config, Callback_ChangeDenoise callback)
		{
			// The handler is removed before the copy and added back after it, so it stays attached
			// exactly once however often ShowConfig runs.
			_config.PropertyChanged -= _config_PropertyChanged;
			_config.Bin2Cls(ref config._bin);
			_callback = callback;
			_config.PropertyChanged += _config_PropertyChanged;
			ShowDialog();
		}
	}
}
