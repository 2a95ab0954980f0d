using log4net;

namespace IRToolPro.ResourceDef
{
	/// <summary>
	/// App name used in the main window title.
	/// </summary>
	class Loc
	{
		public const string AppName = AppStatic.ConstAppName;
	}

	/// <summary>
	/// Routes log calls to two named log4net loggers: UI events and errors, and device messages.
	/// </summary>
	internal static class LogUtil
	{
		private static readonly ILog _uiLogger = log4net.LogManager.GetLogger("uiLogger");
		private static readonly ILog _deviceLogger = log4net.LogManager.GetLogger("deviceLogger");

		/// <summary>
		/// Sends both loggers to AppStatic.FileLog; called first thing at start.
		/// </summary>
		public static void Init()
		{
			var layout = new log4net.Layout.PatternLayout("%date [%thread] %-5level %logger - %message%newline");
			layout.ActivateOptions();
			var appender = new log4net.Appender.FileAppender { File = AppStatic.FileLog, AppendToFile = true, Encoding = System.Text.Encoding.UTF8, Layout = layout };
			appender.ActivateOptions();
			log4net.Config.BasicConfigurator.Configure(appender);
		}

		public static void Error(string format, params object[] args)
		{
			_uiLogger.ErrorFormat(format, args);
		}

		public static void DeviceInfo(string format, params object[] args)
		{
			_deviceLogger.InfoFormat(format, args);
		}
	}
}
