/*
 * Drives a thermal camera with a second visible-light stream from one view: play, pause, stop,
 * recording, snapshots and measurement-template editing. Preview and template transfers run on
 * worker tasks, and their continuations return to the UI thread to update the canvas and buttons.
 * Frame callbacks from the SDK are posted to the dispatcher, and the UI handlers draw the frame,
 * refresh debug text and feed the alarm state to the business manager. The measurement template
 * lives in a native 1 MiB buffer mirrored by _mtStruct, which is downloaded once, uploaded after
 * editing and reloaded onto the canvas. PresetInfo lazily supplies 255 numbered presets, and
 * PtzInfo is a bindable model of current and target pan, tilt and zoom.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using IRToolPro.ConfigDef;
using WpfSDK.BasicViews;
using IRToolPro.BusiDef;
using System.Windows.Threading;
using System.Collections.Concurrent;
using MVVM;

namespace IRToolPro.Views
{
    /// <summary>
    /// WardenView.xaml 的交互逻辑
    /// </summary>
    public partial class WardenView : UserControl, IDisposable, IBusiView
    {
        /// <summary>
        /// 0x100000 is 1,048,576 bytes: the size of the native template buffer and the capacity
        /// passed to the download.
        /// </summary>
        private const int ConstBufferSize = 0x100000;

        private readonly ConfigService _dcService;
        private readonly ClsHead _clsHead;
        private readonly ClsDevice _clsDevice;
        private readonly CoreDef.QuarerenWarden _device;   // 核心处理类
        private readonly WpfSDK.SDKDef.HKDevice _hkDevice;
        /// <summary>
        /// Allocated zeroed in the constructor; the download writes into it, the upload reads from
        /// it, and Dispose frees it.
        /// </summary>
        private readonly IntPtr _mtPtr;
        private readonly BusiManager _busiManager;
        private bool _isDisposed;
        private readonly PtzIR _ptzIR;

        // 状态
        private bool _isPlaying;
        private bool _isPaused;
        /// <summary>
        /// Set only after a successful download, so a failed download is retried on the next start.
        /// </summary>
        private bool _isMeasureInited;    // 测量是否已初始化
        /// <summary>
        /// Blocks a second start while the worker task is still running; both writes happen on the
        /// UI thread.
        /// </summary>
        private bool _isStarting;         // 预览是否正在启动
        private Task<int> _mtTask;        // 最近一次模板上传或下载

        // SDK结构体
        private WpfSDK.SDKDef.Ctl _ctl;
        private bool _savingStream;                // 是否正在录制stream流
        private string _savingStreamFilename;
        private bool _savingMp4;                   // 是否正在录制mp4视频
        private string _savingMp4Filename;
        private string _savingMp4FilenameVIS;
        /// <summary>
        /// Managed copy of the template: refreshed from _mtPtr after a download, and written back
        /// to _mtPtr after editing.
        /// </summary>
        private WpfSDK.SDKDef.MeasureTemplate _mtStruct;
        /// <summary>
        /// Only Head and Temp are filled, from the canvas, before the struct is passed to the
        /// configuration dialog.
        /// </summary>
        private WpfSDK.SDKDef.DataFrame _dataFrameStruct;
        private WpfSDK.SDKDef.strech_control _strechControl;
        private int _paletteType;

        // 帧函数的委托
        private Action<int, WpfSDK.SDKDef.DataFrame> _delFrameRecved_UI;
        private Action<int, WpfSDK.SDKDef.DataFrame> _visDelFrameRecved_UI;

        /// <summary>
        /// Idempotent: a second call does nothing. The template buffer is freed only after the latest
        /// template upload or download has finished, so it does not see a freed pointer.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
                // Stops the preview and any recording first, so nothing is left running when the
                // buffer is freed.
                btnStop_Click(null, null);
                // Detaches from the shared device configuration, which outlives this view.
                _clsDevice.PropertyChanged -= _clsDevice_PropertyChanged;
                if (_mtTask != null)
                {
                    // The continuation runs on the thread pool whether the transfer succeeded or
                    // failed.
                    _mtTask.ContinueWith(t => WpfSDK.SDKDef.Win32Helper.free(_mtPtr), TaskScheduler.Default);
                }
                else
                {
                    WpfSDK.SDKDef.Win32Helper.free(_mtPtr);
                }
            }
        }

        public WardenView()
        {
            InitializeComponent();

            // 设计阶段
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // Returns before allocating or subscribing, so Dispose in the designer would find
                // default fields.
                return;
            }

            // calloc zeroes the buffer, so the struct read from it on the next line starts as an
            // empty template.
            _mtPtr = WpfSDK.SDKDef.Win32Helper.calloc(1, ConstBufferSize);
            if (_mtPtr == IntPtr.Zero)
            {
                throw new Exception("no mem");
            }
            _mtStruct = (WpfSDK.SDKDef.MeasureTemplate)Marshal.PtrToStructure(_mtPtr, typeof(WpfSDK.SDKDef.MeasureTemplate));

            _dcService = App.Instance.configService;
            _clsHead = _dcService._clsHead;
            _clsDevice = _dcService._clsDevice;
            _device = new CoreDef.QuarerenWarden();
            _busiManager = App.Instance.busiManager;

            _delFrameRecved_UI = _funcFrameRecved_UI;
            _visDelFrameRecved_UI = _visFuncFrameRecved_UI;

            _hkDevice = _device.visHKDevice;
            cardPtzVIS.Content = new PtzVIS(_device);
            _ptzIR = new PtzIR(_device);
            cardPtzIR.Content = _ptzIR;

            _strechControl = _clsHead._bin.StrechControl;
            // Only the flags are overridden; the other stored stretch settings are kept.
            _strechControl.flags = WpfSDK.SDKDef.StrechControlFlags.SCF_All;  // 先把所有算法都打开
            _paletteType = _clsHead._bin.PaletteType;

            // With _isPlaying false, every button except play starts disabled.
            _setUI();

            // Applies the stored crop once; later changes arrive through the property handler.
            wardenCanvas.ChangeCrop(_clsDevice.VIS_CropX0, _clsDevice.VIS_CropY0, _clsDevice.VIS_CropX1, _clsDevice.VIS_CropY1);
            _clsDevice.PropertyChanged += _clsDevice_PropertyChanged;
        }

        private void _clsDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property whose name starts with VIS_Crop reapplies all four crop values
            // together.
            if (e.PropertyName.StartsWith("VIS_Crop"))
            {
                wardenCanvas.ChangeCrop(
                    _clsDevice.VIS_CropX0, 
                    _clsDevice.VIS_CropY0, 
                    _clsDevice.VIS_CropX1, 
                    _clsDevice.VIS_CropY1
                );
            }
        }

        private void _setUI()
        {
            // Play shows as checked only while playing and not paused.
            btnPlay.IsChecked = _isPlaying && !_isPaused;
            btnStop.IsEnabled = _isPlaying;
            btnManualFFC.IsEnabled = _isPlaying;
            btnEnableMouseMeasure.IsEnabled = _isPlaying;
            btnSaveJpg.IsEnabled = _isPlaying;
            btnSaveMp4.IsEnabled = _isPlaying;
            btnSaveStream.IsEnabled = _isPlaying;
            btnConfigMeasure.IsEnabled = _isPlaying;
            btnConfigImage.IsEnabled = _isPlaying;
            // Status texts are cleared on every state change, including stop.
            txtDebug.Text = "";
            txtEcho.Text = "";
        }

        /// <summary>
        /// 开始预览/暂停预览 
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // While playing, this button toggles pause rather than starting again; the UI flips
            // even if the device did not.
            if (_isPlaying)
            {
                _isPaused = !_isPaused;
                // PausePreview receives 1 to pause and 0 to resume.
                _device.PausePreview(_isPaused ? 1 : 0);
                btnPlay.IsChecked = _isPlaying && !_isPaused;
                return;
            }

            if (_isStarting)
            {
                return;
            }
            _isStarting = true;

            Task.Factory.StartNew(() =>
            {
                return _device.StartPreview(_clsDevice, _funcFrameRecved, _visFuncFrameRecved);
            }).ContinueWith(x =>
            {
                _isStarting = false;
                // Each stream is set up on its own when its handle is non-negative; the third
                // BeginUpdate argument is 0 for the IR stream and 1 for the visible stream.
                if (_device.PreviewHandle >= 0)
                {
                    wardenCanvas.BeginUpdate(_device.irDataWidth, _device.irDataHeight, 0);
                    // Reapplies the stretch settings and palette last chosen, so they survive
                    // stopping and restarting.
                    _device.SetImage(ref _strechControl, _paletteType);
                    wardenCanvas.ChangePalette(_paletteType);
                }
                if (_device.visPreviewHandle >= 0)
                {
                    wardenCanvas.BeginUpdate(_device.visDataWidth, _device.visDataHeight, 1);
                    initHKDevice();
                }
                // _isPlaying follows StartPreview's return value, where 0 means success.
                _isPlaying = (x.Result == 0);
                _setUI();
                // The template is downloaded from the device on each start until one download
                // succeeds; later starts reload the cached _mtStruct onto the freshly reset canvas.
                if (!_isMeasureInited)
                {
                    GetMeasureTemplate();
                }
                else
                {
                    wardenCanvas.Measure_LoadTemplate(ref _mtStruct);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 结束预览
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // Returns at once when nothing is playing, so the call from Dispose does nothing in
            // that case.
            if (!_isPlaying)
            {
                return;
            }

            // 为了安全，并且避免预览时非主要的函数被调用，先把DataFrame停掉，再做其他的，如HKStop
            wardenCanvas.EndUpdate();
            // The frame canvas is ended first so frames still queued on the dispatcher see the
            // reset canvas, then any recording is ended, then the visible camera logs out, then
            // the core preview stops.
            if (_savingStream)
            {
                // Calling the toggle handler while recording takes its stop branch, so recording
                // ends through the same path as the button.
                btnSaveStream_Click(null, null);
            }
            if (_savingMp4)
            {
                btnSaveMp4_Click(null, null);
            }
            _hkDevice.Logout();
            _device.StopPreview();
            
            _isPlaying = false;
            _isPaused = false;
            _setUI();
            // Resets the business manager once preview has stopped.
            _busiManager.ResetState();
        }

        private void btnManualFFC_Click(object sender, RoutedEventArgs e)
        {
            _ctl.Type = WpfSDK.SDKDef.CtlType.CtlType_ManualFFC;
            _device.SendControl(ref _ctl);
        }

        private void btnEnableMouseMeasure_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as off.
            if (btnEnableMouseMeasure.IsChecked == true)
            {
                wardenCanvas.EnableMouseMeasure = true;
            }
            else
            {
                wardenCanvas.EnableMouseMeasure = false;
            }
        }

        private void btnSaveJpg_Click(object sender, RoutedEventArgs e)
        {
            // 保存
            DateTime dt = DateTime.Now;
            // The file name is the DataManual folder plus a timestamp to the second; the visible
            // image uses the same stem with a V suffix, so two saves in the same second share
            // names.
            string filename = String.Format("{0}\\{1:yyyyMMdd_HHmmss}.jpg", WpfSDK.AppStatic.DataManual, dt);
            // The capture time is written into the device's header struct as UTC file time before
            // SaveIR reads that struct.
            _device._structFFH.captured_time = dt.ToFileTimeUtc();
            int r = wardenCanvas.SaveIR(filename, ref _device._structFFH);
            // Only the IR save result is echoed; the visible save result is not shown.
            txtEcho.Text = String.Format("{0}, {1}, {2}", LanguageManager.GetValue("SaveJpg"), filename, r);

            // 保存 visible
            filename = String.Format("{0}\\{1:yyyyMMdd_HHmmss}V.jpg", WpfSDK.AppStatic.DataManual, dt);
            r = wardenCanvas.SaveVIS(filename);
        }

        private void btnSaveStream_Click(object sender, RoutedEventArgs e)
        {
            if (_savingStream)
            {
                _device.EndSaveStream();

                btnSaveStream.IsChecked = false;
                _savingStream = false;
                txtEcho.Text = String.Format("{0}, {1}", LanguageManager.GetValue("SaveStreamEnd"), _savingStreamFilename);
                return;
            }

            DateTime dt = DateTime.Now;
            _savingStreamFilename = String.Format("{0}\\{1:yyyyMMdd_HHmmss}.stream", WpfSDK.AppStatic.DataManual, dt);
            // Only a result of 0 marks recording; otherwise the button stays unchecked and the
            // code is shown in the echo text.
            int r = _device.BeginSaveStream(_savingStreamFilename);
            if (r == 0)
            {
                btnSaveStream.IsChecked = true;
                _savingStream = true;
            }
            txtEcho.Text = String.Format("{0}, {1}, {2}", LanguageManager.GetValue("SaveStreamBegin"), _savingStreamFilename, r);
        }

        private void btnSaveMp4_Click(object sender, RoutedEventArgs e)
        {
            if (_savingMp4)
            {
                _device.EndSaveMp4();

                btnSaveMp4.IsChecked = false;
                _savingMp4 = false;
                txtEcho.Text = String.Format("{0}, {1}", LanguageManager.GetValue("SaveMp4End"), _savingMp4Filename);
                return;
            }

            DateTime dt = DateTime.Now;
            _savingMp4Filename = String.Format("{0}\\{1:yyyyMMdd_HHmmss}.mp4", WpfSDK.AppStatic.DataManual, dt);
            // The IR and visible recordings share one timestamp stem, and the visible file gets a
            // V suffix.
            _savingMp4FilenameVIS = String.Format("{0}\\{1:yyyyMMdd_HHmmss}V.mp4", WpfSDK.AppStatic.DataManual, dt);
            int r = _device.BeginSaveMp4(_savingMp4Filename, _savingMp4FilenameVIS);
            if (r == 0)
            {
                btnSaveMp4.IsChecked = true;
                _savingMp4 = true;
            }
            txtEcho.Text = String.Format("{0}, {1}, {2}", LanguageManager.GetValue("SaveMp4Begin"), _savingMp4Filename, r);
        }

        /// <summary>
        /// 配置测量
        /// </summary>
        private void btnConfigMeasure_Click(object sender, RoutedEventArgs e)
        {
            var canvas = wardenCanvas._D2D;
            // Without a current IR frame buffer on the canvas, the dialog is not opened.
            if (canvas.irPtrBfd == IntPtr.Zero)
            {
                return;
            }

            // The dialog receives the head and data pointers that the canvas holds for the last IR
            // frame.
            _dataFrameStruct.Head = canvas.irPtrDfh;
            _dataFrameStruct.Temp = canvas.irPtrDfd;

            ConfigMeasureView.Instance.ShowConfig(ref _dataFrameStruct, ref _mtStruct);
            if (ConfigMeasureView.Instance.IsSaved)
            {
                // The edited template is copied into _mtStruct and then marshalled into the native
                // buffer, so the upload sends the edited version.
                _mtStruct.Copy(ref ConfigMeasureView.Instance.CanvasData.StructCustom.mt);
                Marshal.StructureToPtr(_mtStruct, _mtPtr, false);

                SetMeasureTemplate();
            }
        }

        /// <summary>
        /// 获取测量模板
        /// </summary>
        private void GetMeasureTemplate()
        {
            (_mtTask = Task.Factory.StartNew(() =>
            {
                return DownloadMeasureTemplate();
            })).ContinueWith(x =>
            {
                OnMeasureTemplateDownloaded(x);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 设置测量模板
        /// </summary>
        private void SetMeasureTemplate()
        {
            (_mtTask = Task.Factory.StartNew(() =>
            {
                // Uploads a fixed length of 0xB38 bytes from the native buffer; the continuation
                // reloads _mtStruct on the canvas whatever the upload returned.
                return WpfSDK.SDKDef.QuarerenSDK.Quareren_UploadMem(_device.UserHandle, 0, _mtPtr, 0xB38);
            })).ContinueWith(x =>
            {
                wardenCanvas.Measure_LoadTemplate(ref _mtStruct);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void changeStrech(ref WpfSDK.SDKDef.strech_control strechControl, int paletteType)
        {
            // The values are stored so that the next preview start reapplies them.
            _strechControl = strechControl;
            _paletteType = paletteType;

            _device.SetImage(ref _strechControl, _paletteType);
            wardenCanvas.ChangePalette(_paletteType);
        }

        /// <summary>
        /// 配置图像
        /// </summary>
        private void btnConfigImage_Click(object sender, RoutedEventArgs e)
        {
            // 对比度亮度增益
            ChangeStrechView.Instance.ShowStrech(ref _strechControl, _paletteType, changeStrech);
        }

        /// <summary>
        /// IR帧回调
        /// </summary>
        private void _funcFrameRecved(int errorCode, ref WpfSDK.SDKDef.DataFrame dataFrame)
        {
            // The struct is boxed by value into the invoke arguments, but its pointers still refer
            // to buffers owned by the SDK.
            this.Dispatcher.BeginInvoke(_delFrameRecved_UI, errorCode, dataFrame);
        }

        private void _funcFrameRecved_UI(int errorCode, WpfSDK.SDKDef.DataFrame dataFrame)
        {
            // Frames queued before a stop are dropped once the preview handle is negative.
            if (_device.PreviewHandle < 0)
            {
                return;
            }
            DateTime dt = DateTime.Now;
            if (errorCode == 0)    // 正常帧
            {
                wardenCanvas.UpdateIR(ref dataFrame);
                UpdateDebug(ref dt, ref dataFrame);
                // The alarm state is fed on each normal IR frame.
                _busiManager.UpdateState(dt, wardenCanvas.IsAlarmed, this);
                return;
            }
            // 自动重连
            if (errorCode == -17)
            {
                txtEcho.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}, {1}", dt, LanguageManager.GetValue("AutoReconnectBegin"));
                return;
            }
            if (errorCode == -18)
            {
                txtEcho.Text += String.Format("\n{0:yyyy-MM-dd HH:mm:ss}, {1}", dt, LanguageManager.GetValue("AutoReconnectEnd"));
                return;
            }
        }

        private void _visFuncFrameRecved(int errorCode, ref WpfSDK.SDKDef.DataFrame dataFrame)
        {
            this.Dispatcher.BeginInvoke(_visDelFrameRecved_UI, errorCode, dataFrame);
        }

        private void _visFuncFrameRecved_UI(int errorCode, WpfSDK.SDKDef.DataFrame dataFrame)
        {
            if (_device.visPreviewHandle < 0)
            {
                return;
            }
            DateTime dt = DateTime.Now;
            if (errorCode == 0)    // 正常帧
            {
                // Visible frames only update the canvas; they do not feed the debug text or the
                // alarm state.
                wardenCanvas.UpdateVIS(ref dataFrame);
                return;
            }
            if (errorCode == -17)
            {
                txtEcho.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}, {1}, VIS", dt, LanguageManager.GetValue("AutoReconnectBegin"));
                return;
            }
            if (errorCode == -18)
            {
                txtEcho.Text += String.Format("\n{0:yyyy-MM-dd HH:mm:ss}, {1}, VIS", dt, LanguageManager.GetValue("AutoReconnectEnd"));
                return;
            }
        }

        /// <summary>
        /// The debug text is refreshed once every 50 IR frames.
        /// </summary>
        private const uint ConstDebug_UpdateInterval = 50;
        private DateTime _debugLastUpdate;
        private uint _debugUpdateCount;

        private void UpdateDebug(ref DateTime dt, ref WpfSDK.SDKDef.DataFrame dataFrame)
        {
            _debugUpdateCount++;

            if (_debugUpdateCount % ConstDebug_UpdateInterval == 0)
            {
                // The first interval is measured from the default DateTime, so the first FPS shown
                // is close to zero; afterwards, 50 frames over 2000 ms give 1000*50/2000 = 25 FPS.
                var dd = (dt - _debugLastUpdate).TotalMilliseconds;
                _debugLastUpdate = dt;

                double fps = 1000 * ConstDebug_UpdateInterval / dd;
                // Reads the Int32 at byte offset 20 of the frame head, divides it by 1000 and
                // shows it with one decimal as SHELL.
                double shell = Marshal.ReadInt32(dataFrame.Head + 20) / 1000.0;
                String s = String.Format("FPS:{0:F1}, SHELL:{1:F1}", fps, shell);

                txtDebug.Text = s;
            }
        }

        /// <summary>
        /// 初始化海康可见光摄像头
        /// </summary>
        private void initHKDevice()
        {
            // The PTZ card stays disabled until login and XPtzInit have both succeeded on the
            // worker task.
            cardPtzVIS.IsEnabled = false;
            Task.Factory.StartNew(() =>
            {
                bool r = _hkDevice.Login(_clsDevice.VIS_CameraIp, _clsDevice.VIS_Username, _clsDevice.VIS_Password);
                if (r)
                {
                    r = _hkDevice.XPtzInit();
                }
                return r;
            }).ContinueWith(x =>
            {
                cardPtzVIS.IsEnabled = x.Result;
                if (x.Result)
                {
                    // Called on the UI thread, and only after the visible camera is ready.
                    _ptzIR.yrh600cd_getVisLight();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 保存到报警目录
        /// </summary>
        public int SaveAlarm(DateTime dt)
        {
            // Names follow the manual snapshot scheme but use the DataAlarm folder and the given
            // time; the method returns the visible save result, while the echo shows the IR
            // result.
            string filename = String.Format("{0}\\{1:yyyyMMdd_HHmmss}.jpg", WpfSDK.AppStatic.DataAlarm, dt);
            _device._structFFH.captured_time = dt.ToFileTimeUtc();
            int r = wardenCanvas.SaveIR(filename, ref _device._structFFH);
            txtEcho.Text = LanguageManager.GetValue("Alarm") + String.Format(", {0}, {1}", filename, r);
            // 保存 visible
            filename = String.Format("{0}\\{1:yyyyMMdd_HHmmss}V.jpg", WpfSDK.AppStatic.DataAlarm, dt);
            return wardenCanvas.SaveVIS(filename);
        }

        private int DownloadMeasureTemplate()
        {
            var err = 0;
            var handle = _device.UserHandle;
            // bufLen passes the buffer capacity to the download by reference.
            int bufLen = ConstBufferSize;
            err = WpfSDK.SDKDef.QuarerenSDK.Quareren_DownloadMem(handle, 0, _mtPtr, ref bufLen);
            if (err == 0)
            {
                // Runs on the worker thread; on failure _mtStruct keeps its previous contents.
                _mtStruct = (WpfSDK.SDKDef.MeasureTemplate)Marshal.PtrToStructure(_mtPtr, typeof(WpfSDK.SDKDef.MeasureTemplate));
            }
            return err;
        }

        private void OnMeasureTemplateDownloaded(Task<int> x)
        {
            // Reading Result rethrows as an AggregateException if the download task faulted.
            if (x.Result == 0)
            {
                _isMeasureInited = true;
                wardenCanvas.Measure_LoadTemplate(ref _mtStruct);
            }
        }
    }

    /// <summary>
    /// Pairs a preset number with its display name.
    /// </summary>
    public class PresetInfo
    {
        public int PresetId { get; private set; }
        public string PresetName { get; set; }

        public PresetInfo(int id, string name)
        {
            this.PresetId = id;
            this.PresetName = name;
        }

        /// <summary>
        /// Presets are numbered 1 to 255.
        /// </summary>
        private const int ConstPresetCount = 255;
        private static PresetInfo[] __infos;
        public static PresetInfo[] Infos
        {
            get
            {
                // Built once, on first access; the names use the language text current at that
                // moment, e.g. index 0 holds id 1 with the PTZPreset text followed by "1".
                if (__infos == null)
                {
                    __infos = new PresetInfo[ConstPresetCount];
                    for (int i = 0; i < ConstPresetCount; i++)
                    {
                        int id = i + 1;
                        __infos[i] = new PresetInfo(id, LanguageManager.GetValue("PTZPreset") + String.Format("{0}", id));
                    }
                }
                return __infos;
            }
        }
    }

    /// <summary>
    /// Holds current and target pan, tilt and zoom values for binding.
    /// </summary>
    public class PtzInfo : MVVM.BaseModel
    {
        private int _curP;
        public int curP
        {
            get
            {
                return _curP;
            }
            set
            {
                // Raises a notification only when the value actually changes, so repeated equal
                // writes stay silent.
                if (value != this._curP)
                {
                    this._curP = value;
                    OnPropertyChanged("curP");
                }
            }
        }

        private int _curT;
        public int curT
        {
            get
            {
                return _curT;
            }
            set
            {
                if (value != this._curT)
                {
                    this._curT = value;
                    OnPropertyChanged("curT");
                }
            }
        }

        private int _curZ;
        public int curZ
        {
            get
            {
                return _curZ;
            }
            set
            {
                if (value != this._curZ)
                {
                    this._curZ = value;
                    OnPropertyChanged("curZ");
                }
            }
        }

        private int _toP;
        public int toP
        {
            get
            {
                return _toP;
            }
            set
            {
                if (value != this._toP)
                {
                    this._toP = value;
                    OnPropertyChanged("toP");
                }
            }
        }

        private int _toT;
        public int toT
        {
            get
            {
                return _toT;
            }
            set
            {
                if (value != this._toT)
                {
                    this._toT = value;
                    OnPropertyChanged("toT");
                }
            }
        }

        private int _toZ;
        public int toZ
        {
            get
            {
                return _toZ;
            }
            set
            {
                if (value != this._toZ)
                {
                    this._toZ = value;
                    OnPropertyChanged("toZ");
                }
            }
        }
    }
}
