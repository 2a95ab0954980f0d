/*
 * Holds the optional settings from BatchTool.json next to the executable. Load must run before
 * __isInternal is read.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using WpfSDK;

namespace BatchTool
{
    class AppConfig
    {
        private static AppConfig __instance;

        public static bool __isInternal { get { return __instance.isInternal != 0; } }

        public int isInternal { get; set; }

        public AppConfig()
        {
            isInternal = 0;
        }

        /// <summary>
        /// Starts from defaults (isInternal 0) and replaces them only when the file exists and
        /// parses; any exception is swallowed. For example, {"isInternal": 1} makes __isInternal
        /// true.
        /// </summary>
        public static void Load()
        {
            __instance = new AppConfig();

            try
            {
                var path = AppStatic.Exe + "\\BatchTool.json";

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
