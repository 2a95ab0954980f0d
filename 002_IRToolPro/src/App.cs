/*
 * Sets up the WPF application: default fonts by language, shared resources, shutdown mode and
 * event handlers. Instance creates App on first access; DoMain then loads AppConfig, builds the
 * settings service, the business manager and the main window, and blocks in Run until shutdown.
 * The window's Closing handler closes the singleton dialogs while it still stands, and the Exit
 * handler saves the settings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MVVM;
using IRToolPro.BusiDef;
using IRToolPro.ConfigDef;
using IRToolPro.ResourceDef;

namespace IRToolPro
{
	/// <summary>
	/// Application singleton holding the settings service, the alarm manager and the main window.
	/// </summary>
	class App : Application
	{
		static App __instance;
		ShellView _shellView;

		public ShellView ShellView { get { return _shellView; } }

		public ConfigService configService;
		public BusiManager busiManager;

		static public App Instance
		{
			get
			{
				if (__instance == null)
				{
					__instance = new App();
				}
				return __instance;
			}
		}

		App()
		{
			FontFamily ff;
			if (LanguageManager.LanguageType == ELanguage.Chinese)
			{
				ff = new FontFamily("楷体");
			}
			else
			{
				ff = new FontFamily("Times New Roman");
			}
			// Overriding default metadata makes this font the default for all text elements and
			// text blocks; OverrideMetadata may only be done once per type, and the single
			// constructor call keeps to that.
			TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(ff));
			TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(ff));

			double fontSize = 14.0;
			TextElement.FontSizeProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(fontSize));
			TextBlock.FontSizeProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(fontSize));

			ResourceDictionary rd = new ResourceDictionary();
			rd.Source = new Uri("ResourceDef/common.xaml", UriKind.Relative);
			Resources.MergedDictionaries.Add(rd);

			// The process ends when ShellView closes, even if other windows are still open.
			ShutdownMode = ShutdownMode.OnMainWindowClose;

			DispatcherUnhandledException += App_DispatcherUnhandledException;
			Exit += App_Exit;
		}

		void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			// Only the message is logged; Handled is left unset.
			LogUtil.Error(e.Exception.Message);
		}

		/// <summary>
		/// The singleton dialogs are owned by the main window, so they are closed while it still stands.
		/// </summary>
		void ShellView_Closing(object sender, CancelEventArgs e)
		{
			Views.ConfigSystemView.ForceClose();
			Views.ConfigMeasureView.ForceClose();
			Views.ConfigXFView.ForceClose();
			BasicViews.FrameFileView.ForceClose();
			BasicViews.StreamFileView.ForceClose();
		}

		void App_Exit(object sender, ExitEventArgs e)
		{
			configService.SaveConfig();
		}

		public void DoMain()
		{
			// Loaded first in DoMain so that later code can read AppConfig's flags.
			AppConfig.Load();

			configService = new ConfigService();
			busiManager = new BusiManager();

			_shellView = new ShellView();
			_shellView.Closing += ShellView_Closing;

			// Blocks until the application shuts down; Exit saves the settings before it returns.
			Run(_shellView);
		}
	}
}
