/*
 * Finds the application's folders and loads and starts the native camera SDK. Each folder property
 * builds its path on first read and keeps it in a static field. Config, DataManual, DataAlarm and
 * Data are all subfolders of Exe. InitLibHK loads the two native libraries and calls NET_DVR_Init;
 * FreeLibHK calls NET_DVR_Cleanup and pairs with it.
 */
using System;
using System.IO;
using System.Reflection;
using WpfSDK.HKDef;
using WpfSDK.SDKDef;

namespace WpfSDK
{
    public class AppStatic
    {

        private static string _exe;
        public static string Exe
        {
	        get { 
                if (_exe == null)
                {
                    // Taken from the entry assembly's location rather than the working directory,
                    // so the paths stay the same however the process was started.
                    _exe = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                }
                return _exe; 
	        }
        }

        private static string _config;
        public static string Config
        {
            get {
                if (_config == null)
                {
                    // Joined with a backslash, e.g. an Exe of C:\App gives C:\App\Config.
                    _config = Exe + @"\Config";
                }
                return _config;
            }
        }

        private static string _dataManual;
        public static string DataManual
        {
            get {
                if (_dataManual == null)
                {
                    _dataManual = Exe + @"\DataManual";
                }
                return _dataManual;
            }
        }

        private static string _dataAlarm;
        public static string DataAlarm
        {
            get {
                if (_dataAlarm == null)
                {
                    _dataAlarm = Exe + @"\DataAlarm";
                }
                return _dataAlarm;
            }
        }

        private static string _data;
        public static string Data
        {
            get {
                if (_data == null)
                {
                    _data = Exe + @"\Data";
                }
                return _data;
            }
        }

        /// <summary>
        /// Returns 0 on success, and -1 if either library fails to load or NET_DVR_Init returns
        /// false. The file names start with a forward slash, so libDir is expected without a
        /// trailing separator.
        /// </summary>
        public static int InitLibHK(string libDir)
        {
            string[] libFiles = {
                                    @"/HCCore.dll",
                                    @"/HCNetSDK.dll"
            };

            for (int i = 0; i < libFiles.Length; i++)
            {
                // The loop stops at the first failure; a library already loaded in an earlier pass
                // stays loaded.
                IntPtr ret = Win32Helper.LoadLibrary(libDir + libFiles[i]);
                if (IntPtr.Zero == ret)
                {
                    return -1;
                }
            }
            bool ret1 = HKSDK.NET_DVR_Init();
            if (!ret1)
            {
                return -1;
            }
            return 0;
        }

        public static void FreeLibHK()
        {
            HKSDK.NET_DVR_Cleanup();
        }

    }
}
