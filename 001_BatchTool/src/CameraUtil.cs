/*
 * Runs one camera operation per call against a device addressed by IP. Each public method logs in
 * through QuarerenSDK, performs its get, set, upload or control calls, logs out, and reports the
 * result through Echo. Echo posts funcEcho to _dispatcher, which sets opError on the DeviceInfo
 * and turns the error into a localized opMsg, so the UI sees results asynchronously. The login,
 * basic-info, network, FPA and control structs and the native buffer are static and shared; each
 * call overwrites them, and Login refills _xxxBasicInfo for later steps to read.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using BatchTool.ResourceDef;
using MVVM;
using WpfSDK;
using WpfSDK.SDKDef;

namespace BatchTool
{
    public static class CameraUtil
    {
        /// <summary>
        /// Exactly eight hex digits, anchored at both ends. ChangeCore tests it against the decimal
        /// text of the requested id.
        /// </summary>
        const String AutoId_Pattern = "^([0-9A-Fa-f]{8})$";

        /// <summary>
        /// Echo posts every result through it, so it must be set to the UI thread's dispatcher
        /// before any operation runs.
        /// </summary>
        public static Dispatcher _dispatcher;

        /// <summary>
        /// Each operation overwrites CameraAddr with the target IP before logging in; no other
        /// field of it is set in this class.
        /// </summary>
        static QuarerenLoginInfo _xxxLoginInfo;

        /// <summary>
        /// Refilled by every Quareren_Login call. ChangeCore edits and writes it back,
        /// UploadFile_Bin and StoreFactory read its SoftwareId, and ExportInfo prints it.
        /// </summary>
        static WpfSDK.SDKDef.CameraBasicInfo _xxxBasicInfo;

        static WpfSDK.SDKDef.FPAInfo _xxxFPAInfo;
        static WpfSDK.SDKDef.FPAInfoHK160 _xxxFPAInfoHK;
        static WpfSDK.SDKDef.CameraNetworkInfo _xxxNetworkInfo;

        /// <summary>
        /// Control structs reused by every call. Only Type, plus Time for SetTime, is assigned
        /// before each send.
        /// </summary>
        static Ctl _ctl;
        static CtlX _ctlx;

        /// <summary>
        /// funcEcho is stored once as a delegate, so each Echo posts the same instance to the
        /// dispatcher.
        /// </summary>
        static Action<DeviceInfo, OperateError> _actEcho;

        /// <summary>
        /// 1048576 bytes, which is 1 MiB: the capacity of _buffer, used by the GB28181 download and
        /// upload.
        /// </summary>
        const int ConstBufferSize = 1048576;
        static IntPtr _buffer;

        /// <summary>
        /// Runs before the first use of the class. It caches the echo delegate and allocates the
        /// native buffer once for the process.
        /// </summary>
        static CameraUtil()
        {
            _actEcho = funcEcho;
            _buffer = Win32Helper.calloc(1, ConstBufferSize);
        }

        /// <summary>
        /// Runs on the dispatcher thread. It stores the error on the device, then maps it to a
        /// language key. StoreFactory_NotSupport reuses the StoreFactory key, Upload_InvalidFile
        /// uses InvalidFile, and an unlisted value such as ConfigIP gets an empty key. opMsg
        /// becomes the localized Success text, or the error text and Fail text joined by a comma
        /// and space.
        /// </summary>
        static void funcEcho(DeviceInfo device, OperateError error)
        {
            String errSdk = "";

            switch(error)
            {
                case OperateError.None:                                     { errSdk = "Success"; }                         break;
                case OperateError.InvalidCameraId:                          { errSdk = "InvalidCameraId"; }                 break;
                case OperateError.Login:                                    { errSdk = "Login"; }                           break;
                case OperateError.SetCameraBasicInfo:                       { errSdk = "SetCameraBasicInfo"; }              break;
                case OperateError.SetNetworkInfo:                           { errSdk = "SetNetworkInfo"; }                  break;
                case OperateError.StoreFactory:                             { errSdk = "StoreFactory"; }                    break;
                case OperateError.StoreFactory_NotSupport:                  { errSdk = "StoreFactory"; }                    break;
                case OperateError.RestoreFactory:                           { errSdk = "RestoreFactory"; }                  break;
                case OperateError.Upload:                                   { errSdk = "Upload"; }                          break;
                case OperateError.Upload_InvalidFile:                       { errSdk = "InvalidFile"; }                     break;
                case OperateError.GetTime:                                  { errSdk = "GetTime"; }                         break;
                case OperateError.SetTime:                                  { errSdk = "SetTime"; }                         break;
                case OperateError.GetPluginInfo:                            { errSdk = "GetPluginInfo"; }                   break;
                case OperateError.SetPluginInfo:                            { errSdk = "SetPluginInfo"; }                   break;
                case OperateError.GetGB28181:                               { errSdk = "GetGB28181"; }                      break;
                case OperateError.SetGB28181:                               { errSdk = "SetGB28181"; }                      break;
                default:                                                    { errSdk = ""; }                                break;
            }

            device.opError = error;

            if (error == OperateError.None)
            {
                device.opMsg = String.Format("{0}", LanguageManager.GetValue("Success"));
            }
            else
            {
          // Both keys are resolved in one call. The format below reads vals[0] as the error text
          // and vals[1] as the Fail text.
          String[] keys = new[] {errSdk, "Fail"};
          String[] vals = new String[keys.Length];
                LanguageManager.GetValues(keys, vals);

                device.opMsg = String.Format("{0}, {1}", vals[0], vals[1]);
            }
        }

    // echo device info in uithread
        static void Echo(DeviceInfo device, OperateError error)
        {
            // Returns immediately. The DeviceInfo is updated later on the dispatcher's thread, so
            // its property-change notifications are raised there.
            _dispatcher.BeginInvoke(_actEcho, device, error);
        }

        /// <summary>
        /// Clears only opMsg before a batch; opError keeps its last value until the next Echo for
        /// that device.
        /// </summary>
        public static void InitEcho(List<DeviceInfo> list)
        {
            foreach (DeviceInfo dev in list)
            {
                dev.opMsg = "";
            }
        }

        /// <summary>
        /// Needs no login, because the request goes through the discovery call. A negative return
        /// is reported as ConfigIP.
        /// </summary>
        public static void ChangeIP(DeviceInfo device, ref ConfigIPReq req)
        {
            OperateError error = OperateError.None;

            int ret = QuarerenSDK.Quareren_DiscoverConfigIP(ref req);

            if (ret < 0)
            {
                error = OperateError.ConfigIP;
            }

            Echo(device, error);
        }

        /// <summary>
        /// After login, EnableAutoId decides whether the camera id, ratios and MAC are rewritten,
        /// or only the ratios. The first failing step sets the reported error and skips the rest.
        /// </summary>
        public static void ChangeCore(DeviceInfo device, CoreInfo coreInfo, int id)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                // A non-negative Login return is the session handle that every later call and
                // Logout use.
                int loginHandle = ret;

                if(coreInfo.EnableAutoId)
                {
                    String beforeId = _xxxBasicInfo.CameraId;
                    // id is printed in decimal, so only values with exactly eight digits pass. For
                    // example, 12345678 passes, while 1234567 or any negative id gives
                    // InvalidCameraId without changing the camera.
                    String cameraId = id.ToString();

                    if(cameraId.Length != 8 || !Regex.IsMatch(cameraId, AutoId_Pattern))
                    {
                        error = OperateError.InvalidCameraId;
                    }
                    else
                    {
                        // Keeps everything before the last eight characters of the current id and
                        // puts the new digits there, so the id length is unchanged. beforeId needs
                        // at least eight characters.
                        _xxxBasicInfo.CameraId = beforeId.Substring(0, beforeId.Length - 8) + cameraId;

                        _xxxBasicInfo.DataRatio = (ushort)coreInfo.DataRatio;
                        _xxxBasicInfo.SendRatio = (ushort)coreInfo.SendRatio;

                        ret = QuarerenSDK.Quareren_SetCameraBasicInfo(loginHandle, ref _xxxBasicInfo);

                        if(ret < 0)
                        {
                            error = OperateError.SetCameraBasicInfo;
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine($"setBasicInfo, {beforeId}->{_xxxBasicInfo.CameraId}");

                            // The network info is read back first, so only the MAC bytes written
                            // below differ from the camera's values. A failed read is also
                            // reported as SetNetworkInfo.
                            ret = QuarerenSDK.Quareren_GetCameraNetworkInfo(loginHandle, ref _xxxNetworkInfo);

                            if (ret < 0)
                            {
                                error = OperateError.SetNetworkInfo;
                            }
                            else
                            {
                                // MAC bytes 2 to 5 take the id's hex pairs in order: 12345678
                                // gives 0x12, 0x34, 0x56 and 0x78. Bytes 0 and 1 keep the values
                                // that were read.
                                for (int i = 2; i < 6; ++i)
                                {
                                    _xxxNetworkInfo.MacAddr[i] = Convert.ToByte(cameraId.Substring((i - 2) * 2, 2), 16);
                                }

                                ret = QuarerenSDK.Quareren_SetCameraNetworkInfo(loginHandle, ref _xxxNetworkInfo);

                                if (ret < 0)
                                {
                                    error = OperateError.SetNetworkInfo;
                                }
                            }
                        }
                    }
                }
                else
                {
                    _xxxBasicInfo.DataRatio = (ushort)coreInfo.DataRatio;
                    _xxxBasicInfo.SendRatio = (ushort)coreInfo.SendRatio;

                    ret = QuarerenSDK.Quareren_SetCameraBasicInfo(loginHandle, ref _xxxBasicInfo);

                    if (ret < 0)
                    {
                        error = OperateError.SetCameraBasicInfo;
                    }
                }

                // Reached on every path after a successful login, so the session is closed even
                // when a later step failed.
                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);
        }

        /// <summary>
        /// Builds dir\Id.ext from the file type. For example, dir C:\cal, Id ABC12345 and type cali
        /// give C:\cal\ABC12345.cali. A type not listed here returns null.
        /// </summary>
        static String fileGetName(DeviceInfo device, String dir, int ft)
        {
            String fnFormat = null;

            if (ft == (int)xxxcamerafile.cali)
            {
                fnFormat = @"{0}\{1}.cali";
            }
            else if(ft == (int)xxxcamerafile.cali2)
            {
                fnFormat = @"{0}\{1}.cali2";
            }
            else if (ft == (int)xxxcamerafile.cali3)
            {
                fnFormat = @"{0}\{1}.cali3";
            }
            else if (ft == (int)xxxcamerafile.c2m)
            {
                fnFormat = @"{0}\{1}.c2m";
            }
            else if (ft == (int)xxxcamerafile.c2m2)
            {
                fnFormat = @"{0}\{1}.c2m2";
            }
            else if (ft == (int)xxxcamerafile.cust)
            {
                fnFormat = @"{0}\{1}.cust";
            }
            else if (ft == (int)xxxcamerafile.cust2)
            {
                fnFormat = @"{0}\{1}.cust2";
            }
            else if(ft == (int)xxxcamerafile.gaowen)
            {
                fnFormat = @"{0}\{1}.gaowen";
            }

            if (fnFormat != null)
            {
                fnFormat = String.Format(fnFormat, dir, device.Id);
            }

            return fnFormat;
        }

        /// <summary>
        /// Validates calibration and c2m files against the device id through QuarerenAlg, where 0
        /// means valid. gaowen files are accepted without a check, and a type with no case leaves
        /// ret at -1 and fails.
        /// </summary>
        static bool fileCheck(DeviceInfo device, String fn, int ft)
        {
            Int32 ret = -1;

            String deviceId = device.Id;

            switch (ft)
            {
                case (int)xxxcamerafile.cali:
                case (int)xxxcamerafile.cali2:
                case (int)xxxcamerafile.cali3:
                    {
                        ret = QuarerenAlg.Cali_CheckFile(fn, deviceId);
                    }
                    break;

                case (int)xxxcamerafile.c2m:
                case (int)xxxcamerafile.c2m2:
                    {
                        if (deviceId.StartsWith("X384A")) // 两个id打头的设备
                        {
                            ret = QuarerenAlg.C2m_CheckFile(fn, deviceId);

                            if (ret != 0)
                            {
                                // If the first check fails, it is retried with the first five
                                // characters replaced by X384D, so X384A0012 becomes X384D0012.
                                // The file passes if either id matches.
                                String wide_deviceId = "X384D" + deviceId.Substring(5);
                                ret = QuarerenAlg.C2m_CheckFile(fn, wide_deviceId);
                            }
                        }
                        else
                        {
                            ret = QuarerenAlg.C2m_CheckFile(fn, deviceId);
                        }
                    }
                    break;

                case (int)xxxcamerafile.gaowen:
                    {
                        ret = 0;
                    }
                    break;
            }

            return (ret == 0);
        }

        /// <summary>
        /// Compares the five characters after the last backslash in fn with the first five of
        /// softwareId. Names starting with IRAPP pass for any camera. For example,
        /// C:\fw\ABCDE01.bin passes only when softwareId starts with ABCDE. Both strings need at
        /// least five characters at those positions.
        /// </summary>
        static bool fileCheckBin(String softwareId, String fn)
        {
            String filePrefix = fn.Substring(fn.LastIndexOf('\\') + 1, 5); // TM6HS
            String softwarePrefix = softwareId.Substring(0, 5); // TM6HS

            bool isOk = false;

            if (filePrefix.StartsWith("IRAPP"))
            {
                isOk = true;
            }
            else
            {
                isOk = (filePrefix == softwarePrefix);
            }

            return isOk;
        }

        /// <summary>
        /// A mismatched firmware file is rejected after login but before any transfer, as
        /// Upload_InvalidFile. An accepted file is sent with type bin.
        /// </summary>
        public static void UploadFile_Bin(DeviceInfo device, String fn)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                if (!fileCheckBin(_xxxBasicInfo.SoftwareId, fn))
                {
                    error = OperateError.Upload_InvalidFile;
                }
                else
                {
                    ret = QuarerenSDK.Quareren_UploadFile(loginHandle, fn, (int)xxxcamerafile.bin);

                    if (ret < 0)
                    {
                        error = OperateError.Upload;
                    }
                }
                
                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);
        }

        /// <summary>
        /// The file path comes from dir, device.Id and ft, so the file must be named after the
        /// camera id. A null name or a failed content check ends in Upload_InvalidFile, and nothing
        /// is sent.
        /// </summary>
        public static void UploadFile_XXX(DeviceInfo device, String dir, int ft)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                String fn = fileGetName(device, dir, ft);

                if (fn == null)
                {
                    error = OperateError.Upload_InvalidFile;
                }
                else
                {
                    if (!fileCheck(device, fn, ft))
                    {
                        error = OperateError.Upload_InvalidFile;
                    }
                    else
                    {
                        ret = QuarerenSDK.Quareren_UploadFile(loginHandle, fn, ft);

                        if (ret < 0)
                        {
                            error = OperateError.Upload;
                        }
                    }
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);
        }

        /// <summary>
        /// Only cameras whose SoftwareId contains SWX get the control. Others report
        /// StoreFactory_NotSupport, and nothing is sent.
        /// </summary>
        public static void StoreFactory(DeviceInfo device)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                if (!_xxxBasicInfo.SoftwareId.Contains("SWX"))
                {
                    error = OperateError.StoreFactory_NotSupport;
                }
                else
                {
                    _ctl.Type = CtlType.CtlType_StoreFactory;
                    ret = QuarerenSDK.Quareren_SendControl(loginHandle, ref _ctl);

                    if (ret < 0)
                    {
                        error = OperateError.StoreFactory;
                    }
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);
        }

        /// <summary>
        /// Sends the restore control to any camera that logs in; there is no software-id check as
        /// in StoreFactory.
        /// </summary>
        public static void RestoreFactory(DeviceInfo device)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                _ctl.Type = CtlType.CtlType_RestoreFactory;
                ret = QuarerenSDK.Quareren_SendControl(loginHandle, ref _ctl);

                if (ret < 0)
                {
                    error = OperateError.RestoreFactory;
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);
        }

        /// <summary>
        /// Returns the basic info followed by each section selected in exportInfo, in the fixed
        /// order FPA, FPA2, FPA3, FPA HK, network, and a final newline. A section that cannot be
        /// read adds only its label and a newline. If login fails the result is just XXX. Echo
        /// reports None either way, so the device shows Success.
        /// </summary>
        public static String ExportInfo(DeviceInfo device, ExportInfo exportInfo)
        {
            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            String info = "XXX";

            if (ret >= 0)
            {
                int loginHandle = ret;

                info = _xxxBasicInfo.ToString();

                // fpa
                if (exportInfo.FPAInfo)
                {
                    // Indexes 0, 1 and 2 are passed for the FPAInfo, FPAInfo2 and FPAInfo3
                    // sections, each reading into the same _xxxFPAInfo.
                    ret = QuarerenSDK.Quareren_GetFPAInfo(loginHandle, ref _xxxFPAInfo, 0);

                    // Only 0 counts as success here, whereas the other methods treat only negative
                    // returns as failure.
                    if (ret == 0)
                    {
                        info += $"FPAInfo: {_xxxFPAInfo}";
                    }
                    else
                    {
                        info += "FPAInfo\n";
                    }
                }

                // fpa2
                if (exportInfo.FPAInfo2)
                {
                    ret = QuarerenSDK.Quareren_GetFPAInfo(loginHandle, ref _xxxFPAInfo, 1);

                    if (ret == 0)
                    {
                        info += $"FPAInfo2: {_xxxFPAInfo}";
                    }
                    else
                    {
                        info += "FPAInfo2\n";
                    }
                }

                // fpa3
                if (exportInfo.FPAInfo3)
                {
                    ret = QuarerenSDK.Quareren_GetFPAInfo(loginHandle, ref _xxxFPAInfo, 2);

                    if (ret == 0)
                    {
                        info += $"FPAInfo3: {_xxxFPAInfo}";
                    }
                    else
                    {
                        info += "FPAInfo3\n";
                    }
                }

                // fpahk
                if (exportInfo.FPAInfo_HK)
                {
                    ret = QuarerenSDK.Quareren_GetFPAInfoHK160(loginHandle, ref _xxxFPAInfoHK);

                    if (ret == 0)
                    {
                        info += $"FPAInfoHK: {_xxxFPAInfoHK}";
                    }
                    else
                    {
                        info += "FPAInfoHK\n";
                    }
                }

                // cni
                if (exportInfo.CameraNetworkInfo)
                {
                    ret = QuarerenSDK.Quareren_GetCameraNetworkInfo(loginHandle, ref _xxxNetworkInfo);

                    if (ret == 0)
                    {
                        info += $"NetworkInfo: {_xxxNetworkInfo}";
                    }
                    else
                    {
                        info += "NetworkInfo\n";
                    }
                }

                info += "\n";

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, OperateError.None);

            return info;
        }

        /// <summary>
        /// dt is written only on success; on any failure it keeps the caller's value. The error is
        /// both echoed and returned.
        /// </summary>
        public static OperateError GetTime(DeviceInfo device, ref xxxdatetime dt)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                _ctlx.Type = CtlXType.CtlXType_GetTime;

                ret = QuarerenSDK.Quareren_SendControlX(loginHandle, ref _ctlx);

                if (ret < 0)
                {
                    error = OperateError.GetTime;
                }
                else
                {
                    dt = _ctlx.Time;
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);

            return error;
        }

        /// <summary>
        /// dt is copied into the control struct before sending; the method does not change it.
        /// </summary>
        public static OperateError SetTime(DeviceInfo device, ref xxxdatetime dt)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                _ctlx.Type = CtlXType.CtlXType_SetTime;
                _ctlx.Time = dt;

                ret = QuarerenSDK.Quareren_SendControlX(loginHandle, ref _ctlx);

                if (ret < 0)
                {
                    error = OperateError.SetTime;
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);

            return error;
        }

        /// <summary>
        /// Sends the NTP sync control. A failure is reported as SetTime, so it shows the same
        /// message as a manual set.
        /// </summary>
        public static OperateError SetTimeNTP(DeviceInfo device)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                _ctlx.Type = CtlXType.CtlXType_SyncNTP;

                ret = QuarerenSDK.Quareren_SendControlX(loginHandle, ref _ctlx);

                if (ret < 0)
                {
                    error = OperateError.SetTime;
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);

            return error;
        }

        /// <summary>
        /// info goes straight to the SDK call, which fills it by reference.
        /// </summary>
        public static OperateError GetPluginInfo(DeviceInfo device, ref WpfSDK.SDKDef.CameraPluginInfo info)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                ret = QuarerenSDK.Quareren_GetCameraPluginInfo(loginHandle, ref info);

                if (ret < 0)
                {
                    error = OperateError.GetPluginInfo;
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);

            return error;
        }

        public static OperateError SetPluginInfo(DeviceInfo device, ref WpfSDK.SDKDef.CameraPluginInfo info)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                ret = QuarerenSDK.Quareren_SetCameraPluginInfo(loginHandle, ref info);

                if (ret < 0)
                {
                    error = OperateError.SetPluginInfo;
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);

            return error;
        }

        /// <summary>
        /// Downloads the GB28181 memory block into the shared native buffer. info parses it with
        /// Mem2Bin only when the download succeeds.
        /// </summary>
        public static OperateError GetGB28181(DeviceInfo device, GB28181Info info)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                int memType = (int)xxxcameramem.gb28181;
                // size starts at BinGB28181.ConstSize and is passed by ref, so the SDK call can
                // change it. The block must fit in the 1 MiB buffer.
                int size = BinGB28181.ConstSize;

                ret = QuarerenSDK.Quareren_DownloadMem(loginHandle, memType, _buffer, ref size);

                if (ret < 0)
                {
                    error = OperateError.GetGB28181;
                }
                else
                {
                    info.Mem2Bin(_buffer);
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);

            return error;
        }

        /// <summary>
        /// After login, info is serialized into the shared buffer with Bin2Mem, and exactly
        /// BinGB28181.ConstSize bytes are uploaded.
        /// </summary>
        public static OperateError SetGB28181(DeviceInfo device, GB28181Info info)
        {
            OperateError error = OperateError.None;

            _xxxLoginInfo.CameraAddr = device.Ip;

            int ret = QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);

            if (ret < 0)
            {
                error = OperateError.Login;
            }
            else
            {
                int loginHandle = ret;

                int memType = (int)xxxcameramem.gb28181;
                int size = BinGB28181.ConstSize;

                info.Bin2Mem(_buffer);
                ret = QuarerenSDK.Quareren_UploadMem(loginHandle, memType, _buffer, size);

                if (ret < 0)
                {
                    error = OperateError.SetGB28181;
                }

                QuarerenSDK.Quareren_Logout(loginHandle);
            }

            Echo(device, error);

            return error;
        }
    }
}
