/*
 * Wraps one camera session of the native SDK through two integer handles, a login handle and a
 * preview handle, where -1 means not open. StartPreview logs in, reads the fix info, queries the
 * gear level and starts a preview whose frames arrive on _funcFrameRecved and are forwarded to the
 * caller's delegate. On success it also fills the stream header _ffh. Later commands first check
 * the handle they need and return -1 or do nothing when it is not open. StopPreview closes the
 * preview before logging out.
 */
using System;
using WpfSDK;
using WpfSDK.SDKDef;
using FixInfo = WpfSDK.SDKDef.FixInfo;
using CameraBasicInfo = WpfSDK.SDKDef.CameraBasicInfo;

namespace IRToolPro.CoreDef
{
    /// <summary>
    /// 摄像机
    /// </summary>
    public class QuarerenCamera
    {
        #region 属性
        /// <summary>获取/设置 登录句柄</summary>
        private int _userHandle;
        public int UserHandle => _userHandle;
        /// <summary>获取/设置 预览句柄</summary>
        private int _previewHandle;
        public int PreviewHandle => _previewHandle;
        /// <summary>登录的返回信息</summary>
        private QuarerenLoginInfo _loginInfo;
        /// <summary>预览的返回信息</summary>
        private QuarerenPreviewInfo _previewInfo;
        /// <summary>相机的基本信息</summary>
        private CameraBasicInfo _cameraBasicInfo;
        /// <summary>焦点信息</summary>
        private FixInfo _fixInfo;
        /// <summary>视频流文件的头</summary>
        internal frame_file_header _ffh;
        /// <summary>测温数据的宽度</summary>
        public ushort TempWidth => _cameraBasicInfo.DataWidth;
        /// <summary>测温数据的高度</summary>
        public ushort TempHeight => _cameraBasicInfo.DataHeight;
        /// <summary>出图的宽度</summary>
        public ushort VideoWidth => _previewInfo.OutputWidth;
        /// <summary>出图的高度</summary>
        public ushort VideoHeight => _previewInfo.OutputHeight;
        /// <summary>获取/设置 相机的型号</summary>
        public string SoftwareId => _cameraBasicInfo.SoftwareId;
        /// <summary>当前档位</summary>
        public int _gearLevel;
        public int GearLevel => _gearLevel;
        /// <summary>温度实时帧率</summary>
        public int TempFps
        {
            get
            {
                // Temperature frames arrive at DataFps divided by both ratios, using integer
                // division: 25 fps, DataRatio 1 and SendRatio 5 give 5. A zero product is treated
                // as 1 so the division cannot fail.
                int fps_max = _cameraBasicInfo.DataFps;
                int ratio = _cameraBasicInfo.DataRatio * _cameraBasicInfo.SendRatio;
                if (ratio == 0)
                {
                    ratio = 1;
                }
                return fps_max / ratio;
            }
        }
        /// <summary>视频的帧率</summary>
        public int VideoFps
        {
            get
            {
                // Same as TempFps, but only DataRatio divides the rate, e.g. 25 / 2 = 12; a zero
                // ratio yields DataFps itself.
                int fps_max = _cameraBasicInfo.DataFps;
                int ratio = _cameraBasicInfo.DataRatio;
                if (ratio == 0)
                {
                    ratio = 1;
                }
                return fps_max / ratio;
            }
        }
        #endregion

        /// <summary>构造</summary>
        public QuarerenCamera()
        {
            // -1 marks both handles as closed, and the methods below check them before calling the
            // SDK.
            _userHandle = -1;
            _previewHandle = -1;

            /* 回调 */
            _previewCallback = new QuarerenPreviewCallback(_funcFrameRecved);
            // The delegate is kept in a field as well as in the preview info so it stays reachable
            // for as long as native code may call it.
            _previewInfo.CustomCallback = _previewCallback;
        }

        /// <summary>预览回调</summary>
        private QuarerenPreviewCallback _previewCallback;
        /// <summary>一帧完成的回调</summary>
        private void _funcFrameRecved(int errorCode, ref DataFrame dataFrame, IntPtr customData)
        {
            // Frames are dropped when no receiver is set. On a non-zero error code the receiver
            // gets the default-initialised _dataFrameZero instead of the native frame, along with
            // the error code.
            if (_frameRecved != null)
            {
                if (errorCode == 0)
                {
                    _frameRecved(errorCode, ref dataFrame);
                }
                else
                {
                    _frameRecved(errorCode, ref _dataFrameZero);
                }
            }
        }
        /// <summary>空白数据帧</summary>
        private DataFrame _dataFrameZero;
        /// <summary>帧回调</summary>
        private DEL_FrameRecved _frameRecved;

        #region 启动/停止预览
        /// <summary>开始预览，当登录成功是表示相机正常工作</summary>
        public int StartPreview(string deviceIp, int dataType, DEL_FrameRecved frameRecved)
        {
            // A running preview is stopped first, which also logs out, so each call starts with a
            // fresh login.
            if (_previewHandle >= 0)
            {
                StopPreview();
            }
            _loginInfo.CameraAddr = deviceIp;

            // A negative login result is the SDK's error code and is returned unchanged. The
            // camera basic info filled here drives the size and frame rate properties.
            _userHandle = QuarerenSDK.Quareren_Login(ref _loginInfo, ref _cameraBasicInfo);
            if (_userHandle < 0)
            {
                return _userHandle;
            }
            int ret = QuarerenSDK.Quareren_GetFixInfo(_userHandle, ref _fixInfo);
            if (ret >= 0)
            {
                // A failed gear query does not stop the start; _gearLevel just keeps its previous
                // value. _ctlx is shared with PtzControl, so its Type is set here each time.
                _ctlx.Type = CtlXType.CtlXType_GetGear;
                ret = QuarerenSDK.Quareren_SendControlX(_userHandle, ref _ctlx);
                if (ret == 0)
                {
                    _gearLevel = _ctlx.GearLevel;
                }
                // The receiver is set before the preview starts so the first callback already
                // finds it.
                _frameRecved = frameRecved;
                _previewInfo.DataType = dataType;
                // A negative preview handle becomes the return code and falls through to the
                // logout below.
                _previewHandle = QuarerenSDK.Quareren_StartPreview(_userHandle, ref _previewInfo);
                if (_previewHandle < 0)
                {
                    ret = _previewHandle;
                }
                else
                {
                    // The stream header gets this session's camera id, fix info and temperature
                    // data size.
                    _ffh.camera_id = _cameraBasicInfo.CameraId;
                    _ffh.fix_info = _fixInfo;
                    _ffh.width = _cameraBasicInfo.DataWidth;
                    _ffh.height = _cameraBasicInfo.DataHeight;
                    return 0;
                }
            }
            // Reached when reading fix info or starting preview fails; it undoes the login.
            // _userHandle is reset to -1 here.
            QuarerenSDK.Quareren_Logout(_userHandle);
            _userHandle = -1;
            return ret;
        }
        /// <summary>停止预览</summary>
        public void StopPreview()
        {
            // The preview is stopped and the receiver cleared before the login it belongs to is
            // closed.
            if (_previewHandle >= 0)
            {
                QuarerenSDK.Quareren_StopPreview(_previewHandle);
                _previewHandle = -1;
                _frameRecved = null;
            }
            if (_userHandle >= 0)
            {
                QuarerenSDK.Quareren_Logout(_userHandle);
                _userHandle = -1;
            }
        }
        #endregion

        #region 预览时可以做的事情
        /// <summary>暂停预览</summary>
        /// <param name="pause">0 继续(恢复),1 暂停</param>
        public void PausePreview(int pause)
        {
            // pause is passed straight to the SDK; nothing happens without an open preview.
            if (_previewHandle < 0)
            {
                return;
            }
            QuarerenSDK.Quareren_PausePreview(_previewHandle, pause);
        }

        /// <summary>开始录像或者拍照</summary>
        /// <param name="filename">文件名</param>
        /// <param name="filetype">0,相机原始(bin),1 ，红外视频(bmp)，2 红外帧(bmp)，4 JPEG</param>
        public int BeginSave(string filename, int filetype)
        {
            if (_previewHandle < 0)
            {
                return -1;
            }
            int ret;
            // The jpgx type is taken as a single snapshot through the login handle with a fixed
            // argument of 1. Every other type starts a recording on the preview handle, which
            // EndSave ends.
            if ((int)xxxmediafile.jpgx == filetype)
            {
                ret = QuarerenSDK.Quareren_SaveFrame(_userHandle, filename, 1);
            }
            else
            {
                ret = QuarerenSDK.Quareren_BeginSave(_previewHandle, filename, filetype);
            }
            return ret;
        }
        /// <summary>开始录制视频混合数据流</summary>
        /// <param name="filename">文件名</param>
        /// <param name="timeDelta">自动分段的时间（秒）</param>
        public int BeginSaveStream(string filename, int timeDelta)
        {
            if (_previewHandle < 0)
            {
                return -1;
            }
            // timeDelta, in seconds, is passed through for automatic segmenting.
            return QuarerenSDK.Quareren_BeginSaveStream(_previewHandle, filename, timeDelta);
        }
        /// <summary>结束录制视频</summary>
        /// <param name="filetype">YS_FileType</param>
        public void EndSave(int filetype)
        {
            if (_previewHandle < 0)
            {
                return;
            }
            QuarerenSDK.Quareren_EndSave(_previewHandle, filetype);
        }
        #endregion

        #region 发送控制数据
        /// <summary>发送控制数据</summary>
        private Ctl _ctl;
        /// <summary>发送控制数据</summary>
        private CtlX _ctlx;

        /// <summary>手动快门</summary>
        public int ManualFFC()
        {
            if (_userHandle < 0)
            {
                return -7; // YSDK_ORDER
            }
            // Uses the shared _ctl struct, setting only its Type before sending.
            _ctl.Type = CtlType.CtlType_ManualFFC;
            return QuarerenSDK.Quareren_SendControl(_userHandle, ref _ctl);
        }
        #endregion

        #region
        public void SetImage(int paletteType, ref strech_control strechControl)
        {
            // Applies only while a temperature-data preview is running; otherwise the call does
            // nothing.
            if (_previewHandle < 0 || _previewInfo.DataType != (int)xxxdatatype.temp)
            {
                return;
            }
            // All stretch flags are forced on, and because the struct is passed by ref the
            // caller's copy changes too.
            strechControl.flags = StrechControlFlags.SCF_All;
            QuarerenSDK.Quareren_PreviewSetImage(_previewHandle, ref strechControl, paletteType);
        }

        /// <summary>
        /// SendControl, SendControlX and WriteSPD are pass-throughs that need a login and return -1
        /// without one.
        /// </summary>
        public int SendControl(ref Ctl ctl)
        {
            if (_userHandle < 0)
            {
                return -1;
            }
            return QuarerenSDK.Quareren_SendControl(_userHandle, ref ctl);
        }
        public int SendControlX(ref CtlX ctlx)
        {
            if (_userHandle < 0)
            {
                return -1;
            }
            return QuarerenSDK.Quareren_SendControlX(_userHandle, ref ctlx);
        }

        public int WriteSPD(ref xxxserialportdata spd)
        {
            if (_userHandle < 0)
            {
                return -1;
            }
            return QuarerenSDK.Quareren_WriteSerialPortData(_userHandle, ref spd);
        }

        public int EnableMask(int enable)
        {
            // Returns -1 unless a temperature-data preview is running; enable is passed through
            // unchanged.
            if (_previewHandle < 0 || _previewInfo.DataType != (int)xxxdatatype.temp)
            {
                return -1;
            }
            return QuarerenSDK.Quareren_PreviewEnableMask(_previewHandle, enable);
        }
        #endregion

        #region 转台
        /// <summary>云台</summary>
        public int PtzControl(ePtzAction act, byte arg)
        {
            if (_userHandle < 0)
            {
                return -1;
            }
            // Reuses the shared _ctlx, overwriting whatever the gear query left in it.
            _ctlx.Type = CtlXType.CtlXType_ExecutePtz;
            _ctlx.PtzCmd.act = (byte)act;
            _ctlx.PtzCmd.arg = (byte)arg;
            return QuarerenSDK.Quareren_SendControlX(_userHandle, ref _ctlx);
        }

        public int PtzControl_Stop(ePtzAction act, byte arg)
        {
            // The arguments are ignored; stopping always sends the Stop action with 255.
            return PtzControl(ePtzAction.Stop, 255);
        }
        #endregion
    }
}
