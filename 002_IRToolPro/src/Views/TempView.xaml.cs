/*
 * Runs a live thermal camera preview in a WPF control: it starts, pauses and stops the SDK preview
 * and toggles stream, MP4 and CSV recordings. It also takes snapshots, and drives manual focus,
 * auto focus and gear level. The SDK frame callback measures frame rate, thins frames out and
 * hands them to the UI thread, which draws them on tempCanvas, updates alarm state and rolls
 * stream files over. _isPlaying and _isPaused decide which buttons _setUI enables. The measure
 * template is held both in _mtStruct and in the native buffer _mtPtr, and background tasks copy it
 * to and from the device. Dispose stops the preview, then frees that buffer only after the last
 * template task ends.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IRToolPro.ConfigDef;
using IRToolPro.CoreDef;
using IRToolPro.ResourceDef;
using MVVM;
using WpfSDK;
using WpfSDK.BasicViews;
using WpfSDK.SDKDef;

namespace IRToolPro.Views
{
    public partial class TempView : UserControl, IDisposable, BusiDef.IBusiView
    {
        public void Dispose()
        {
            // A second or later call does nothing, so the native buffer is freed at most once.
            if (!_isDisposed)
            {
                _isDisposed = true;
                // Stop the preview first, so no SDK callback can still touch the buffer; it is
                // freed once the latest template transfer has finished.
                btnStop_Click(null, null);
                if (_mtTask != null)
                {
                    // The continuation runs whether the task succeeded or failed, and on a pool
                    // thread, so Dispose does not block the UI while a transfer is still running.
                    _mtTask.ContinueWith(t => Win32Helper.free(_mtPtr), TaskScheduler.Default);
                }
                else
                {
                    Win32Helper.free(_mtPtr);
                }
            }
        }

        #region 成员

        /// <summary>
        /// How many frames pass between two FPS samples. Play sets it to the camera frame rate,
        /// giving about one sample per second.
        /// </summary>
        private uint _fpsTestInterval = 1;
        /// <summary>
        /// The UI is sent only every _updateDiv-th frame. Example: at 25 fps with DisplayFpsMax 10,
        /// the callback computes (25+9)/10 = 3, so every third frame is drawn.
        /// </summary>
        private uint _updateDiv = 1; // in frames FPS / (AppStatic.DisplayFpsMax)
        //
        private const int ConstBufferSize = 1048576;
        private readonly ConfigService _dcService;
        private readonly ClsHead _clsHead;
        private readonly ClsDevice _clsDevice;
        private readonly ClsSave _clsSave;
        private readonly QuarerenCamera _camera;
        private readonly BusiDef.BusiManager _busiManager;
        /// <summary>
        /// Native buffer of ConstBufferSize bytes that template downloads write into and uploads
        /// read from. It is allocated in the constructor and released in Dispose.
        /// </summary>
        private readonly IntPtr _mtPtr;
        private bool _isDisposed; // 销毁过的对象是不能再用的
        private bool _isPlaying;
        private bool _isPaused;
        private bool _isMeasureInited;
        private Task<int> _mtTask;        // latest template upload or download
        private bool _savingStream; // 保持开始后的设备数据,每VnsSeconds保存一次文件
        private string _savingStream_filename;
        private DateTime _savingStream_start;
        private TimeSpan _savingStream_delta;
        private bool _savingMp4; // 采集录像
        private string _savingMp4Filename;
        private bool _savingTxt; // 保存点表
        private string _savingTxtFilename;
        /// <summary>
        /// Managed copy of the template. It is parsed from _mtPtr after a download, and written
        /// into _mtPtr before an upload, so the two stay in step.
        /// </summary>
        private MeasureTemplate _mtStruct;
        private DataFrame _dataFrameStruct;
        private strech_control _strechControl;
        private int _paletteType;
        //
        private double _fps; // not accurate
        private long _fpsTestTime; // variable-set long is atomic
        private uint _updateCount;
        //
        private Action<int, DateTime, DataFrame> _delFrameRecved_UI;
        // mf
        private WpfSDK.SDKDef.Ctl _ctl;
        private WpfSDK.SDKDef.CtlX _ctlx;
        private DateTime _mf_lastFocus;
        /// <summary>
        /// Signed step of the last manual focus command: positive from IR_MfFocusFar, negative from
        /// IR_MfFocusNear.
        /// </summary>
        private int _mf_lastDelta;
        private const int _mf_DeltaStep = 3;
        private const int _mf_DeltaMax = 1000;
        /// <summary>
        /// Also used as the divisor for the SHELL value in the frame callback, besides being the
        /// 1000 ms window for focus acceleration.
        /// </summary>
        private const double _mf_AccMs = 1000d;
        #endregion

        #region 构造
        public TempView()
        {
            this.InitializeComponent();
            _dcService = App.Instance.configService;
            _clsHead = _dcService._clsHead;
            _clsDevice = _dcService._clsDevice;
            _clsSave = _dcService._clsSave;
            _camera = new QuarerenCamera();
            _busiManager = App.Instance.busiManager;
            _mtPtr = Win32Helper.calloc(1, ConstBufferSize); // SDK internal limit
            if (_mtPtr == IntPtr.Zero)
            {
                // Failing here means no later code ever passes a zero pointer to the SDK or to
                // free.
                throw new Exception("no mem");
            }
            _mtStruct = (MeasureTemplate)Marshal.PtrToStructure(_mtPtr, typeof(MeasureTemplate));
            //
            _delFrameRecved_UI = _funcFrameRecved_UI;
            //
            lvChart.ItemsSource = tempCanvas._chartItemList;
            // The view keeps its own stretch settings and palette, starting from the
            // configuration, and applies them to camera and canvas each time play starts.
            _strechControl = _clsHead._bin.StrechControl;
            _strechControl.flags = StrechControlFlags.SCF_All;
            _paletteType = _clsHead._bin.PaletteType;
            //
            _setUI();
        }
        #endregion

        #region 界面
        /// <summary>
        /// Every button that needs a running preview follows _isPlaying. initGear later sets the
        /// gear combo box again, because it also depends on whether the camera supports gears.
        /// </summary>
        private void _setUI()
        {
            btnPlay.IsChecked = _isPlaying && !_isPaused;
            btnStop.IsEnabled = _isPlaying;
            btnManualFFC.IsEnabled = _isPlaying;
            btnEnableMouseMeasure.IsEnabled = _isPlaying;
            btnSaveJpg.IsEnabled = _isPlaying;
            btnSaveMp4.IsEnabled = _isPlaying;
            btnSaveTxt.IsEnabled = _isPlaying;
            btnSaveStream.IsEnabled = _isPlaying;
            btnConfigMeasure.IsEnabled = _isPlaying;
            btnConfigImage.IsEnabled = _isPlaying;
            btnFocusAuto.IsEnabled = _isPlaying;
            btnFocusNear.IsEnabled = _isPlaying;
            btnFocusFar.IsEnabled = _isPlaying;
            btnEnableMask.IsEnabled = _isPlaying;
            btnXF.IsEnabled = _isPlaying;
            cmbGearLevel.IsEnabled = _isPlaying;
            //
            txtDebug.Text = "";
            txtEcho.Text = "";
        }
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // While playing, the button only toggles pause, and the camera is told 1 to pause and
            // 0 to resume.
            if (_isPlaying)
            {
                _isPaused = !_isPaused;
                _camera.PausePreview(_isPaused ? 1 : 0);
                btnPlay.IsChecked = _isPlaying && !_isPaused;
                return;
            }
            else
            {
                // A return of 0 means the preview started. Only then are the image settings
                // pushed, canvas updates begun and the FPS counters reset.
                int ret = _camera.StartPreview(_clsDevice.IR_CameraIp, 2, _funcFrameRecved);
                if (ret == 0)
                {
                    _camera.SetImage(_paletteType, ref _strechControl);
                    tempCanvas.ChangeImage(_paletteType, ref _strechControl);
                    tempCanvas.BeginUpdate(_camera.TempWidth, _camera.TempHeight, chartX.sciChart);
                    _fpsTestTime = 0;
                    _fpsTestInterval = (uint)_camera.TempFps;
                    _updateCount = 0;
                }
                // initGear runs after _setUI so that the gear box ends up enabled only when gears
                // are supported and the preview is running.
                _isPlaying = ret == 0;
                _setUI();
                // gear
                initGear();
            }
            //
            if(!_isMeasureInited)
            {
                GetMeasureTemplate();
            }
            else
            {
                tempCanvas.Measure_LoadTemplate(ref _mtStruct);
            }
        }
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // Stopping an idle view does nothing, so Dispose can call this at any time.
            if (!_isPlaying)
            {
                return;
            }
            tempCanvas.EndUpdate();
            // Open recordings are ended while the preview still runs.
            if (_savingStream)
            {
                btnSaveStream_Click(null, null);
            }
            if (_savingMp4)
            {
                btnSaveMp4_Click(null, null);
            }
            // The CSV point table is closed only after the preview stops; it goes through the
            // canvas rather than the camera.
            _camera.StopPreview();
            _isPlaying = false;
            _isPaused = false;
            _setUI();
            // gear
            initGear();
            //
            if (_savingTxt)
            {
                btnSaveTxt_Click(null, null);
            }
            _busiManager.ResetState();
            btnEnableMask.IsChecked = false;
        }
        private void btnManualFFC_Click(object sender, RoutedEventArgs e)
        {
            _camera.ManualFFC();
        }
        private void btnEnableMouseMeasure_Click(object sender, RoutedEventArgs e)
        {
            if (btnEnableMouseMeasure.IsChecked == true)
            {
                tempCanvas.EnableMouseMeasure = true;
            }
            else
            {
                tempCanvas.EnableMouseMeasure = false;
            }
        }
        private void btnSaveJpg_Click(object sender, RoutedEventArgs e)
        {
            DateTime dt = DateTime.Now;
            string filename = string.Format(@"{0}\{1:yyyyMMdd_HHmmss}.jpg", AppStatic.DataManual, dt);
            // The header's capture time is set as a UTC file time just before saving, so the JPG
            // carries the click time that also forms its file name.
            _camera._ffh.captured_time = dt.ToFileTimeUtc();
            int ret = tempCanvas.SaveFile(filename, ref _camera._ffh);
            txtEcho.Text = string.Format("{0}, {1}, {2}", LanguageManager.GetValue("SaveJpg"), filename, ret);
        }
        private void btnSaveStream_Click(object sender, RoutedEventArgs e)
        {
            // One button both starts and stops the recording. btnStop_Click calls it with null
            // arguments to close an open stream.
            if (_savingStream)
            {
                _camera.EndSave(2);
                btnSaveStream.IsChecked = false;
                _savingStream = false;
                txtEcho.Text = string.Format("{0}, {1}", LanguageManager.GetValue("SaveStreamEnd"), _savingStream_filename);
            }
            else
            {
                DateTime dt = DateTime.Now;
                _savingStream_filename = string.Format(@"{0}\{1:yyyyMMdd_HHmmss}.stream", AppStatic.DataManual, dt);
                int ret = _camera.BeginSaveStream(_savingStream_filename, _clsSave.StreamFile_SampleInterval);
                // Saving is marked active only when the SDK returns 0. Otherwise the button stays
                // unchecked and the echo shows the error code.
                if (ret == 0)
                {
                    btnSaveStream.IsChecked = true;
                    _savingStream = true;
                    _savingStream_start = dt;
                    // The frame handler starts a new file once this period has passed. Example:
                    // StreamFile_Mins 10 gives a new .stream file about every 10 minutes.
                    _savingStream_delta = TimeSpan.FromMinutes(_clsSave.StreamFile_Mins);
                }
                txtEcho.Text = string.Format("{0}, {1}, {2}", LanguageManager.GetValue("SaveStreamBegin"), _savingStream_filename, ret);
            }
        }
        private void btnSaveMp4_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle pattern as the stream recording, but the file has no rollover and lasts
            // until stopped.
            if (_savingMp4)
            {
                _camera.EndSave(3);
                btnSaveMp4.IsChecked = false;
                _savingMp4 = false;
                txtEcho.Text = string.Format("{0}, {1}", LanguageManager.GetValue("SaveMp4End"), _savingMp4Filename);
            }
            else
            {
                DateTime dt = DateTime.Now;
                _savingMp4Filename = string.Format(@"{0}\{1:yyyyMMdd_HHmmss}.mp4", AppStatic.DataManual, dt);
                int ret = _camera.BeginSave(_savingMp4Filename, 3);
                if (ret == 0)
                {
                    btnSaveMp4.IsChecked = true;
                    _savingMp4 = true;
                }
                txtEcho.Text = string.Format("{0}, {1}, {2}", LanguageManager.GetValue("SaveMp4Begin"), _savingMp4Filename, ret);
            }
        }
        private void btnSaveTxt_Click(object sender, RoutedEventArgs e)
        {
            // The CSV point table is written by the canvas, not the camera, so it also works
            // through the chart's save calls.
            if (_savingTxt)
            {
                tempCanvas.ChartEndSave();
                btnSaveTxt.IsChecked = false;
                _savingTxt = false;
                txtEcho.Text = string.Format("{0}, {1}", LanguageManager.GetValue("SaveTxtEnd"), _savingTxtFilename);
            }
            else
            {
                DateTime dt = DateTime.Now;
                _savingTxtFilename = string.Format(@"{0}\{1:yyyyMMdd_HHmmss}.csv", AppStatic.DataManual, dt);
                int ret = tempCanvas.ChartBeginSave(ref dt, _savingTxtFilename);
                if (ret == 0)
                {
                    btnSaveTxt.IsChecked = true;
                    _savingTxt = true;
                }
                txtEcho.Text = string.Format("{0}, {1}, {2}", LanguageManager.GetValue("SaveTxtBegin"), _savingTxtFilename, ret);
            }
        }
        private void btnEnableMask_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as off.
            bool b = (btnEnableMask.IsChecked == true);
            _camera.EnableMask(b ? 1: 0);
        }
        private void btnConfigMeasure_Click(object sender, RoutedEventArgs e)
        {
            TempCanvasDef.TempCanvasD2D d2d = tempCanvas._D2D;
            // If the canvas has not allocated its frame data yet, no frame can be shown in the
            // dialog, so nothing happens.
            if (d2d.PtrBfd == IntPtr.Zero) // not inited
            {
                return;
            }
            //
            _dataFrameStruct.Head = d2d.PtrDfh;
            _dataFrameStruct.Temp = d2d.PtrDfd;
            //
            ConfigMeasureView.Instance.ShowConfig(ref _dataFrameStruct, ref _mtStruct);
            if (ConfigMeasureView.Instance.IsSaved)
            {
                _mtStruct.Copy(ref ConfigMeasureView.Instance.CanvasData.StructCustom.mt);
                // The edited template must be written into the native buffer before the upload,
                // because SetMeasureTemplate sends the buffer, not the struct.
                Marshal.StructureToPtr(_mtStruct, _mtPtr, false);
                SetMeasureTemplate();
            }
        }
        private void GetMeasureTemplate()
        {
            (_mtTask = Task.Factory.StartNew<int>(() =>
            {
                int p = _camera.UserHandle;
                // size is passed by ref, with the full buffer length as the space available.
                int size = ConstBufferSize;
                int x = QuarerenSDK.Quareren_DownloadMem(p, (int)xxxcameramem.measure, _mtPtr, ref size);
                // The struct is parsed only when the download returns 0, so a failed call leaves
                // the previous template in place.
                if(x == 0)
                {
                    _mtStruct = (MeasureTemplate)Marshal.PtrToStructure(_mtPtr, typeof(MeasureTemplate));
                }
                return x;
            })).ContinueWith((x) =>
            {
                if (x.Result == 0)
                {
                    // Only a successful download marks the template as loaded. After a failure the
                    // next play tries to download again.
                    _isMeasureInited = true;
                    tempCanvas.Measure_LoadTemplate(ref _mtStruct);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        private void SetMeasureTemplate()
        {
            (_mtTask = Task.Factory.StartNew<int>(() =>
            {
                return QuarerenSDK.Quareren_UploadMem(_camera.UserHandle, (int)xxxcameramem.measure, _mtPtr, 2872);
            })).ContinueWith((x) =>
            {
                // The canvas reloads the cached template whatever the upload returned.
                tempCanvas.Measure_LoadTemplate(ref _mtStruct);
                return;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        #endregion


        #region 图像
        /// <summary>
        /// Passed to ChangeStrechView as the apply callback. It keeps the new settings for the next
        /// play and applies them to both camera and canvas at once.
        /// </summary>
        private void changeStrech(ref strech_control strechControl, int paletteType)
        {
            _strechControl = strechControl;
            _paletteType = paletteType;
            _camera.SetImage(_paletteType, ref _strechControl);
            tempCanvas.ChangeImage(_paletteType, ref _strechControl);
        }
        private void btnConfigImage_Click(object sender, RoutedEventArgs e)
        {
            ChangeStrechView.Instance.ShowStrech(ref _strechControl, _paletteType, changeStrech);
        }
        #endregion

        #region 数据
        /********程序运行过程中，SDK会回调此函数来传送数据，应用程序只需在此函数内编写代码处理回调的数据，无需主动查询。********/
        private void _funcFrameRecved(int errorCode, ref DataFrame dataFrame)
        {
            // The time is taken on arrival, so FPS samples and the UI handler both use when the
            // frame came in, not when it was drawn.
            var dt = DateTime.Now;
            if (errorCode == 0)
            {
                // Only frames with error code 0 advance _updateCount. Every _fpsTestInterval-th
                // such frame takes an FPS sample.
                if (_updateCount++ % _fpsTestInterval == 0) // fps test
                {
                    long fileTime = dt.ToFileTime();
                    // The first sample after play only records a time, because _fpsTestTime was
                    // reset to 0.
                    if (0 < _fpsTestTime)
                    {
                        double tickCnt = TimeSpan.TicksPerSecond * _fpsTestInterval;
                        // File times and TimeSpan ticks are both 100 ns units. Example: with an
                        // interval of 25 and 10,000,000 ticks between samples,
                        // 25×10,000,000/10,000,000 gives 25 fps.
                        _fps = tickCnt / (fileTime - _fpsTestTime);
                        //
                        uint displayFpsMax = AppStatic.DisplayFpsMax;
                        // Rounds up: 30 fps with a maximum of 10 gives (30+9)/10 = 3.
                        _updateDiv = ((uint)(_fps + displayFpsMax - 1)) / displayFpsMax;
                        //
                        double shellMs = Marshal.ReadInt32(dataFrame.Head + 20) / _mf_AccMs;
                        string str = string.Format("FPS:{0:F1}, SHELL:{1:F1}", _fps, shellMs);
                        // This callback comes from the SDK, so the text is posted to the
                        // dispatcher instead of set directly.
                        this.Dispatcher.BeginInvoke(new Action<string>((x) =>
                        {
                            txtDebug.Text = x;
                        }), str);
                    }
                    _fpsTestTime = fileTime;
                }
            }
            // Error frames do not advance _updateCount. They are forwarded always when _updateDiv
            // is 1 or less, otherwise only when the count is on a multiple of _updateDiv.
            if (_updateDiv <= 1 || _updateCount % _updateDiv == 0)
            {
                this.Dispatcher.BeginInvoke(_delFrameRecved_UI, errorCode, dt, dataFrame);
            }
        }

        private void _funcFrameRecved_UI(int errorCode, DateTime dt, DataFrame dataFrame)
        {
            // Frames still queued on the dispatcher are dropped while PreviewHandle is negative.
            if (_camera.PreviewHandle < 0)
            {
                return;
            }
            if (errorCode == 0)
            {
                tempCanvas.UpdateData(ref dt, ref dataFrame, true);
                // Alarm state is updated from the canvas after it has processed this frame, and
                // the view passes itself so the manager can call back into it.
                _busiManager.UpdateState(dt, tempCanvas.IsAlarmed, this);
                // save stream
                if(_savingStream)
                {
                    // Example: with a 10 minute period and a start at 12:00:00, the first frame
                    // after 12:10:00 closes the file and opens one named after that frame's time.
                    if (dt - _savingStream_start > _savingStream_delta)
                    {
                        _camera.EndSave(2);
                        _savingStream_filename = string.Format(@"{0}\{1:yyyyMMdd_HHmmss}.stream", AppStatic.DataManual, dt);
                        int ret = _camera.BeginSaveStream(_savingStream_filename, _clsSave.StreamFile_SampleInterval);
                        if (ret == 0)
                        {
                            // The start time moves only on success, so a failed rollover is tried
                            // again on the next frame.
                            _savingStream_start = dt;
                        }
                        LogUtil.DeviceInfo($"new stream, ret {ret}");
                    }
                }
            }
            else
            {
                if (errorCode == -17)
                {
                    // Code -17 replaces the echo text with the reconnect-begin message, and -18
                    // appends the reconnect-end message on a new line, so both stay visible.
                    txtEcho.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}, {1}", dt, LanguageManager.GetValue("AutoReconnectBegin"));
                }
                else if (errorCode == -18)
                {
                    txtEcho.Text += string.Format("\n{0:yyyy-MM-dd HH:mm:ss}, {1}", dt, LanguageManager.GetValue("AutoReconnectEnd"));
                }
            }
        }
        #endregion

        #region 图表
        private void btnChartRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the cached template into the canvas without contacting the device.
            tempCanvas.Measure_LoadTemplate(ref _mtStruct);
        }
        #endregion

        #region 镜头-焦距
        private void IR_MfFocusFar()
        {
            var dt = DateTime.Now;
            // _mf_lastFocus is shared by both directions. A press within 1000 ms of the last one
            // in the same direction speeds up; anything else restarts at +1.
            if ((dt - _mf_lastFocus).TotalMilliseconds < _mf_AccMs)
            {
                if (_mf_lastDelta > 0)
                {
                    // Example: fast repeated presses send 1, 4, 7, 10 and so on, capped at 1000.
                    _mf_lastDelta = Math.Min(_mf_lastDelta + _mf_DeltaStep, _mf_DeltaMax);
                }
                else
                {
                    _mf_lastDelta = +1;
                }
            }
            else
            {
                _mf_lastDelta = +1;
            }
            _mf_lastFocus = dt;
            _ctl.Type = CtlType.CtlType_FocusManual;
            // The step is bounded by ±1000, so it fits the short field.
            _ctl.FocusDelta = (short)_mf_lastDelta;
            _camera.SendControl(ref _ctl);
        }
        private void IR_MfFocusNear()
        {
            var dt = DateTime.Now;
            if ((dt - _mf_lastFocus).TotalMilliseconds < _mf_AccMs)
            {
                if (_mf_lastDelta < 0)
                {
                    // Mirrors the far direction: -1, -4, -7 and so on, down to -1000.
                    _mf_lastDelta = Math.Max(_mf_lastDelta - _mf_DeltaStep, -_mf_DeltaMax);
                }
                else
                {
                    _mf_lastDelta = -1;
                }
            }
            else
            {
                _mf_lastDelta = -1;
            }
            _mf_lastFocus = dt;
            _ctl.Type = CtlType.CtlType_FocusManual;
            _ctl.FocusDelta = (short)_mf_lastDelta;
            _camera.SendControl(ref _ctl);
        }
        private void IR_AfFocus()
        {
            int w = _camera.TempWidth;
            int h = _camera.TempHeight;
            _ctlx.Type = CtlXType.CtlXType_AutoFocus;
            // The auto focus window is the centre half of the frame. Example: 640×480 gives x 160
            // to 480 and y 120 to 360.
            _ctlx.FocusRect.xmin = (UInt16)(w / 4);
            _ctlx.FocusRect.xmax = (UInt16)(w * 3 / 4);
            _ctlx.FocusRect.ymin = (UInt16)(h / 4);
            _ctlx.FocusRect.ymax = (UInt16)(h * 3 / 4);
            //
            btnFocusAuto.IsEnabled = false;
            btnFocusNear.IsEnabled = false;
            btnFocusFar.IsEnabled = false;
            tempCanvas.FocusSetRect(ref _ctlx.FocusRect);
            tempCanvas.FocusShow = true;
            Task.Factory.StartNew<int>(() =>
            {
                return _camera.SendControlX(ref _ctlx);
            }).ContinueWith((x) =>
            {
                tempCanvas.FocusShow = false;
                btnFocusAuto.IsEnabled = true;
                btnFocusNear.IsEnabled = true;
                btnFocusFar.IsEnabled = true;
                return;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void btnFocusFar_Click(object sender, RoutedEventArgs e)
        {
            IR_MfFocusFar();
        }

        private void btnFocusNear_Click(object sender, RoutedEventArgs e)
        {
            IR_MfFocusNear();
        }

        private void btnFocusAuto_Click(object sender, RoutedEventArgs e)
        {
            IR_AfFocus();
        }
        #endregion

        #region 镜头-放大倍数
        private void cmbGearLevel_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var code = cmbGearLevel.SelectedItem as GearSceneInfo;
            // A null selection, such as while the list is being replaced, sends no command.
            if (code is null)
            {
                return;
            }
            int gearLevel = code.Data;
            //
            _ctlx.Type = CtlXType.CtlXType_SetGear;
            _ctlx.GearLevel = gearLevel;
            _camera.SendControlX(ref _ctlx);
        }
        private void initGear()
        {
            bool supported = false;
            // The handler is detached while the list and index are reset, so filling the box from
            // the camera does not send a gear command back to it.
            cmbGearLevel.SelectionChanged -= cmbGearLevel_SelectionChanged;
            cmbGearLevel.ItemsSource = GearSceneInfo.GetInfos(_camera.SoftwareId, ref supported);
            // The selected index comes straight from the camera's current gear level.
            cmbGearLevel.SelectedIndex = _camera.GearLevel;
            cmbGearLevel.SelectionChanged += cmbGearLevel_SelectionChanged;
            cmbGearLevel.IsEnabled = supported && _isPlaying;
        }
        #endregion
        #region 扩展功能
        private void btnXF_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the camera object itself and sends its own settings through it.
            ConfigXFView.Instance.ShowConfig(_camera);
        }
        #endregion

        #region BusiView of Alarm
        /// <summary>
        /// Saves a snapshot like btnSaveJpg_Click, but under the alarm folder, and names it and
        /// stamps its capture time with the given time. Returns the canvas save result.
        /// </summary>
        public int SaveAlarm(DateTime dt)
        {
            string filename = string.Format(@"{0}\{1:yyyyMMdd_HHmmss}.jpg", AppStatic.DataAlarm, dt);
            _camera._ffh.captured_time = dt.ToFileTimeUtc();
            int ret = tempCanvas.SaveFile(filename, ref _camera._ffh);
            txtEcho.Text = LanguageManager.GetValue("AlarmJpg") + string.Format(", {0}, {1}", filename, ret);
            return ret;
        }
        #endregion



    }

}
