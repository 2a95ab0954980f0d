/*
 * Starts the WPF application as a single lazily created instance. The constructor sets the default
 * font family and size for text, merges the shared resource dictionary, and hooks error logging
 * and exit cleanup. DoMain then loads the JSON config, creates the config service and the shell
 * window, and runs the message loop. App_Exit disposes the service that DoMain created, so DoMain
 * must run before the application exits.
 */
using System;
using System.Windows;

using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls;

using WpfSDK;
using MVVM;
using BatchTool.ResourceDef;
using BatchTool.CoreDef;
using BatchTool.ConfigDef;

namespace BatchTool
{
  class App : Application
  {
    static App __instance;
    ShellView _shellView;

    public ShellView ShellView { get { return _shellView; } }

    public int DiscoverFlags;

    /// <summary>
    /// Created on first access. WPF allows only one Application per AppDomain, and OverrideMetadata
    /// throws if the same type is overridden twice, so callers must go through this property.
    /// </summary>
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

            // The font is picked once, from the language type current at construction, so
            // LanguageManager must already know the language when Instance is first read.
            if (LanguageManager.LanguageType == ELanguage.Chinese)
            {
                ff = new FontFamily("楷体");
            }
            else
            {
                ff = new FontFamily("Times New Roman");
            }

            TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(ff));
            TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(ff));

            double fontSize = 14.0;

            TextElement.FontSizeProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(fontSize));
            TextBlock.FontSizeProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(fontSize));

            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new Uri("ResourceDef/common.xaml", UriKind.Relative);
            Resources.MergedDictionaries.Add(rd);

            ShutdownMode = ShutdownMode.OnMainWindowClose;

            DispatcherUnhandledException += App_DispatcherUnhandledException;
            Exit += App_Exit;
        }

    /// <summary>
    /// Only logs the message. e.Handled is left unset, so WPF still treats the exception as
    /// unhandled.
    /// </summary>
    void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
      LogUtil.Error(e.Exception.Message);
    }

        void App_Exit(object sender, ExitEventArgs e)
        {
            Core.configService.Dispose();
        }

    public void DoMain()
    {
            // Must run first, because AppConfig.__isInternal dereferences the instance that Load
            // creates.
            AppConfig.Load();

            Core.configService = new ConfigService();

            _shellView = new ShellView();

      Run(_shellView);
    }
  }
}
