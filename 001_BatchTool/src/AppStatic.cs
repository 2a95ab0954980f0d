/*
 * Extends WpfSDK.AppStatic with this tool's file paths and a guarded startup and shutdown
 * sequence. Each path property builds its string on first read and caches it. Init brings up the
 * language tables, SDKContext and HWCameraConfig in that order. Free releases the two in reverse
 * order and then saves the language choice.
 */
using System;

using WpfSDK;
using WpfSDK.SDKDef;
using MVVM;

namespace BatchTool
{
  class AppStatic : WpfSDK.AppStatic
  {
    #region AppName

    public const String ConstAppName = "BatchTool";

    #endregion

    #region AppFile
    static String _fileBin;

    public static String FileBin
    {
            get
      {
                if (_fileBin == null)
        {
                    // With Config equal to C:\cfg this yields C:\cfg\BatchTool.bin. Only the log
                    // path uses the Exe folder instead.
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

    static String _fileDb;

    public static String FileDb
    {
            get
      {
                if (_fileDb == null)
        {
                    _fileDb = String.Format(@"{0}\{1}.db", WpfSDK.AppStatic.Config, ConstAppName);
                }

                return _fileDb;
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

    static bool _isInited;

    #endregion

    /// <summary>
    /// Once initialisation has succeeded, further calls return at once. A nonzero return from
    /// either Init throws, and _isInited is set only after both succeed.
    /// </summary>
    public static void Init()
    {
      if (_isInited)
      {
        return;
      }

      Language.Load();
      
      int ret = SDKContext.Init();

      if (ret != 0)
      {
        throw new Exception("SDKContext.Init, error"); // impossible
      }

            ret = HWCameraConfig.Init();

            if (ret != 0)
            {
                throw new Exception("HWCameraConfig.Init, error"); // impossible
            }

            _isInited = true;
    }

    /// <summary>
    /// Does nothing unless Init completed. The hardware config is freed before the SDK context, the
    /// reverse of Init, and the language type is saved last.
    /// </summary>
    public static void Free()
    {
      if (_isInited == false)
      {
        return;
      }

            HWCameraConfig.Free();
            SDKContext.Free();

            Language.Save();

      _isInited = false;
    }
  }
}
