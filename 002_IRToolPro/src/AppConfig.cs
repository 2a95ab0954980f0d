/*
 * Reads two integer switches from an optional JSON file beside the executable and exposes them as
 * static flags, where any nonzero value means on.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace IRToolPro
{
	/// <summary>
	/// Optional settings read from IRToolPro.json next to the executable.
	/// </summary>
	class AppConfig
	{
		private static AppConfig __instance;

		/// <summary>
		/// Valid only after Load, because __instance is null before it.
		/// </summary>
		public static bool __destrip { get { return __instance.destrip != 0; } }
		public static bool __denoise { get { return __instance.denoise != 0; } }

		public int destrip { get; set; }
		public int denoise { get; set; }

		public static void Load()
		{
			// A default instance with both switches zero stands when the file is missing or cannot
			// be read.
			__instance = new AppConfig();

			try
			{
				var path = AppStatic.Exe + "\\IRToolPro.json";

				if (File.Exists(path))
				{
					__instance = JsonConvert.DeserializeObject<AppConfig>(File.ReadAllText(path));
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
