/*
 * Holds the app name and version strings and routes log calls to two named log4net loggers, one
 * for UI events and errors and one for device messages.
 */
using log4net;

namespace BatchTool.ResourceDef
{
	class Loc
	{
		/// <summary>
		/// Guard matches window titles against this prefix.
		/// </summary>
		public const string AppName = "BatchTool";
		public const string AppVersion = "1.6.0.0831";
		public const string AppName2 = AppName + " v" + AppVersion;
	}
}

namespace BatchTool.ResourceDef
{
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

		public static void Info(string format, params object[] args)
		{
			_uiLogger.InfoFormat(format, args);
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
