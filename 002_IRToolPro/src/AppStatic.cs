/*
 * Builds the app's file paths from the base class folders on first use and caches them, and starts
 * and stops the shared layers. Init loads languages, starts the SDK context and the HK library,
 * and creates the data folders; Free stops them in reverse order and saves the language choice.
 * The _isInited flag turns repeated calls into no-ops.
 */
using System;
using System.IO;
using WpfSDK;

namespace IRToolPro
{
	/// <summary>
	/// App-wide file paths and one-time SDK start-up and shutdown.
	/// </summary>
	class AppStatic : WpfSDK.AppStatic
	{
		public const String ConstAppName = "IRToolPro";

		static String _fileBin;

		public static String FileBin
		{
			get
			{
				if (_fileBin == null)
				{
					// For example, with Config set to C:\cfg the file is C:\cfg\IRToolPro.bin.
					_fileBin = String.Format(@"{0}\{1}.bin", WpfSDK.AppStatic.Config, ConstAppName);
				}
				return _fileBin;
			}
		}

		static String _fileLog;

		public static String FileLog
		{
			get
			{
				if (_fileLog == null)
				{
					_fileLog = String.Format(@"{0}\{1}.log", WpfSDK.AppStatic.Exe, ConstAppName);
				}
				return _fileLog;
			}
		}

		static String _fileAlarmAudio;

		public static String FileAlarmAudio
		{
			get
			{
				if (_fileAlarmAudio == null)
				{
					_fileAlarmAudio = WpfSDK.AppStatic.Config + @"\alarm.wav";
				}
				return _fileAlarmAudio;
			}
		}

		/// <summary>
		/// Display rate cap in frames per second; ConfigService sets it from the save settings.
		/// </summary>
		public static uint DisplayFpsMax { get; set; } = 100;

		static bool _isInited;

		public static void Init()
		{
			if (_isInited)
			{
				return;
			}

			// Languages come first because Load registers the models' CTD callbacks.
			Language.Load();

			int ret = SDKContext.Init();
			if (ret != 0)
			{
				// Throwing leaves _isInited false, so a later Init reruns every step.
				throw new Exception("SDKContext.Init, error");
			}

			ret = InitLibHK(Exe);
			if (ret != 0)
			{
				throw new Exception("InitLibHK, error");
			}

			Directory.CreateDirectory(Config);
			Directory.CreateDirectory(DataManual);
			Directory.CreateDirectory(DataAlarm);

			_isInited = true;
		}

		public static void Free()
		{
			if (_isInited == false)
			{
				return;
			}

			// Shuts down in the reverse order of Init.
			FreeLibHK();
			SDKContext.Free();

			Language.Save();

			_isInited = false;
		}
	}
}
