/*
 * Drives a thermal camera preview inside a WPF control. It starts, pauses and stops the stream,
 * and hands each SDK frame callback to the UI thread, where the canvas, chart, FPS readout and
 * alarm state are updated. It also offers JPG, MP4 and CSV saves, focus and gear control, and
 * editing of the camera's measurement template. Template work runs on background tasks that share
 * one native buffer and _mtStruct. Each such task raises _mtPending before it starts, and its UI
 * continuation calls _mtRelease, so the buffer outlives Dispose until the last task ends. Button
 * states follow _isPlaying through _setUI, and initGear refreshes the gear list after play and
 * stop.
 */
using IRToolPro.BusiDef;
using IRToolPro.ConfigDef;
using IRToolPro.CoreDef;
using IRToolPro.VideoCanvasDef;
using MVVM;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WpfSDK;
using SDKDef = WpfSDK.SDKDef;

namespace IRToolPro.Views
{
	public partial class VideoView : UserControl, IDisposable, IBusiView
	{
		private const int ConstBufferSize = 1048576;

		private readonly ConfigService _dcService;

		private readonly ClsDevice _clsDevice;

		private readonly QuarerenCamera _camera;

		private readonly IntPtr _mtPtr;

		/// <summary>
		/// Count of template tasks started whose UI continuation has not yet run. It is raised
		/// before each task starts and lowered in _mtRelease, and both happen on the UI thread.
		/// </summary>
		private int _mtPending;

		private readonly BusiManager _busiManager;

		private bool _isDisposed;

		private bool _isPlaying;

		private bool _isPaused;

		private bool _isMeasureInited;

		private bool _savingMp4;

		private string _savingMp4Filename;

		private bool _savingTxt;

		private string _savingTxtFilename;

		private SDKDef.MeasureTemplate _mtStruct;

		private SDKDef.TempFrameFile _tffStruct;

		private SDKDef.DataFrame _dataFrameStruct;

		private Action<int, SDKDef.DataFrame> _delFrameRecved_UI;

		private SDKDef.Ctl _ctl;

		private SDKDef.CtlX _ctlx;

		/// <summary>
		/// Time of the last manual focus press. Together with _mf_lastDelta it grows the focus step
		/// while presses in one direction follow each other within 1000 ms.
		/// </summary>
		private DateTime _mf_lastFocus;

		private int _mf_lastDelta;

		private const int _mf_DeltaStep = 3;

		private const int _mf_DeltaMax = 1000;

		private const double _mf_AccMs = 1000.0;

		/// <summary>
		/// FPS window start as file-time ticks (100 ns units). _fpsTestInterval is the number of
		/// frame intervals per window and is set to the camera's frame rate on play.
		/// </summary>
		private long _fpsTestTime;

		private int _fpsTestCount;

		private int _fpsTestInterval = 1;

		public void Dispose()
		{
			if (!_isDisposed)
			{
				_isDisposed = true;
				// Stops the stream and ends any CSV or MP4 save; the native buffer is freed here,
				// or by the last template task that still uses it.
				btnStop_Click(null, null);
				// When template tasks are still pending, the last one to call _mtRelease frees the
				// buffer instead.
				if (_mtPending == 0)
				{
					SDKDef.Win32Helper.free(_mtPtr);
				}
			}
		}

		public VideoView()
		{
			InitializeComponent();
			// In the designer the constructor returns before any service, camera or native buffer
			// is set up.
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}
			_dcService = App.Instance.configService;
			_clsDevice = _dcService._clsDevice;
			_camera = new QuarerenCamera();
			_busiManager = App.Instance.busiManager;
			// One zeroed 1 MiB native buffer is shared by every template download and upload; it
			// is freed once the view is disposed and no template task still uses it.
			_mtPtr = SDKDef.Win32Helper.calloc(1u, ConstBufferSize);
			if (_mtPtr == IntPtr.Zero)
			{
				throw new Exception("no mem");
			}
			_mtStruct = SDKDef.MeasureTemplate.Create();
			lvChart.ItemsSource = videoCanvas._chartItemList;
			// The delegate is cached so each frame's Dispatcher.BeginInvoke reuses one instance.
			_delFrameRecved_UI = _funcFrameRecved_UI;
			_setUI();
		}

		private void _setUI()
		{
			// The play button shows checked only while streaming and not paused. Both text lines
			// are cleared on every state change.
			btnPlay.IsChecked = _isPlaying && !_isPaused;
			btnStop.IsEnabled = _isPlaying;
			btnManualFFC.IsEnabled = _isPlaying;
			btnSaveJpg.IsEnabled = _isPlaying;
			btnSaveMp4.IsEnabled = _isPlaying;
			btnSaveTxt.IsEnabled = _isPlaying;
			btnConfigMeasure.IsEnabled = _isPlaying;
			btnFocusAuto.IsEnabled = _isPlaying;
			btnFocusNear.IsEnabled = _isPlaying;
			btnFocusFar.IsEnabled = _isPlaying;
			btnXF.IsEnabled = _isPlaying;

			cmbGearLevel.IsEnabled = _isPlaying;
			txtDebug.Text = "";
			txtEcho.Text = "";
		}

		private void btnPlay_Click(object sender, RoutedEventArgs e)
		{
			int iPause;
			if (_isPlaying)
			{
				// While playing, a click only toggles pause and returns, skipping _setUI and the
				// template load.
				_isPaused = !_isPaused;
				iPause = (_isPaused ? 1 : 0);
				_camera.PausePreview(iPause);
				btnPlay.IsChecked = _isPlaying && !_isPaused;
				return;
			}
			else
			{
				int iErr = _camera.StartPreview(_clsDevice.IR_CameraIp, 3, _funcFrameRecved);
				if (iErr == 0)
				{
					videoCanvas.BeginUpdate(_camera.TempWidth, _camera.TempHeight, _camera.VideoWidth, _camera.VideoHeight, chartX.sciChart);
					_fpsTestInterval = _camera.VideoFps;
				}
				// If StartPreview fails, _isPlaying stays false, but the UI refresh, gear refresh
				// and template step below still run.
				_isPlaying = iErr == 0;
			}
			_setUI();
			initGear();
			// The template is downloaded from the camera on each play until a download succeeds;
			// later plays reload the cached _mtStruct into the canvas.
			if (!_isMeasureInited)
			{
				GetMeasureTemplate();
			}
			else
			{
				videoCanvas.Measure_LoadTemplate(ref _mtStruct);
			}
		}

		private void btnStop_Click(object sender, RoutedEventArgs e)
		{
			if (_isPlaying)
			{
				// An open MP4 save is ended while the preview is still running.
				if (_savingMp4)
				{
					btnSaveMp4_Click(null, null);
				}
				videoCanvas.EndUpdate();
				_camera.StopPreview();
				_isPlaying = false;
				_isPaused = false;
				_setUI();
				initGear();
				// Ends an open CSV chart save when the stream stops; an MP4 save is ended above,
				// before the preview stops.
				if (_savingTxt)
				{
					btnSaveTxt_Click(null, null);
				}
				_busiManager.ResetState();
			}
		}

		private void btnManualFFC_Click(object sender, RoutedEventArgs e)
		{
			_camera.ManualFFC();
		}

		private void btnSaveJpg_Click(object sender, RoutedEventArgs e)
		{
			DateTime now = DateTime.Now;
			string filename = $"{AppStatic.DataManual}\\{now:yyyyMMdd_HHmmss}.jpg";
			// The snapshot (save type 4) runs on a worker thread. The continuation shows
			// BeginSave's return code on the UI thread.
			Task.Factory.StartNew(() => _camera.BeginSave(filename, 4)).ContinueWith(delegate (Task<int> x)
			{
				txtEcho.Text = $"{LanguageManager.GetValue("SaveJpg")}, {filename}, {x.Result}";
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void btnSaveMp4_Click(object sender, RoutedEventArgs e)
		{
			// A second click ends the recording. The stored file name lets the end message name
			// the file.
			if (_savingMp4)
			{
				_camera.EndSave(3);
				btnSaveMp4.IsChecked = false;
				_savingMp4 = false;
				txtEcho.Text = $"{LanguageManager.GetValue("SaveMp4End")}, {_savingMp4Filename}";
				return;
			}
			DateTime now = DateTime.Now;
			_savingMp4Filename = $"{AppStatic.DataManual}\\{now:yyyyMMdd_HHmmss}.mp4";
			int iErr = _camera.BeginSave(_savingMp4Filename, 3);
			// On a nonzero code the button stays unchecked and no save is open, though the message
			// still shows the name and code.
			if (iErr == 0)
			{
				btnSaveMp4.IsChecked = true;
				_savingMp4 = true;
			}
			txtEcho.Text = $"{LanguageManager.GetValue("SaveMp4Begin")}, {_savingMp4Filename}, {iErr}";
		}

		private void btnSaveTxt_Click(object sender, RoutedEventArgs e)
		{
			// The chart CSV save toggles the same way as the MP4 save, but goes through the canvas
			// instead of the camera.
			if (_savingTxt)
			{
				videoCanvas.ChartEndSave();
				btnSaveTxt.IsChecked = false;
				_savingTxt = false;
				txtEcho.Text = $"{LanguageManager.GetValue("SaveTxtEnd")}, {_savingTxtFilename}";
				return;
			}
			DateTime now = DateTime.Now;
			_savingTxtFilename = $"{AppStatic.DataManual}\\{now:yyyyMMdd_HHmmss}.csv";
			int iErr = videoCanvas.ChartBeginSave(ref now, _savingTxtFilename);
			if (iErr == 0)
			{
				btnSaveTxt.IsChecked = true;
				_savingTxt = true;
			}
			txtEcho.Text = $"{LanguageManager.GetValue("SaveTxtBegin")}, {_savingTxtFilename}, {iErr}";
		}

		private void btnConfigMeasure_Click(object sender, RoutedEventArgs e)
		{
			// The button stays disabled until the continuation re-enables it, so only one
			// configuration session runs at a time. After Dispose it stays disabled.
			btnConfigMeasure.IsEnabled = false;
			_mtPending++;
			Task.Factory.StartNew(() => _func_AlertConfigMeasure()).ContinueWith(delegate (Task<int> x)
			{
				if (_mtRelease())
				{
					return;
				}
				if (x.Result == 0)
				{
					// The frame captured by _func_AlertConfigMeasure is packed into
					// _dataFrameStruct so the dialog can show it.
					_dataFrameStruct.Head = _tffStruct.dfh;
					_dataFrameStruct.Temp = _tffStruct.dfd;
					ConfigMeasureView.Instance.ShowConfig(ref _dataFrameStruct, ref _mtStruct);
					if (ConfigMeasureView.Instance.IsSaved)
					{
						// Only a saved edit is kept: it is marshalled into the shared buffer and
						// then uploaded to the camera.
						_mtStruct.Copy(ref ConfigMeasureView.Instance.CanvasData.StructCustom.mt);
						Marshal.StructureToPtr(_mtStruct, _mtPtr, fDeleteOld: false);
						SetMeasureTemplate();
					}
				}
				btnConfigMeasure.IsEnabled = true;
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private int _func_AlertConfigMeasure()
		{
			int iUser = _camera.UserHandle;
			// Runs on a worker thread. It captures the current frame into _tffStruct, then
			// downloads the template into the buffer, with iSize giving the buffer's capacity. The
			// UI reads the results only in the continuation.
			int iErr = SDKDef.QuarerenSDK.Quareren_SaveFrameToMem(iUser, ref _tffStruct);
			if (iErr == 0)
			{
				int iSize = ConstBufferSize;
				iErr = SDKDef.QuarerenSDK.Quareren_DownloadMem(iUser, 0, _mtPtr, ref iSize);
				if (iErr == 0)
				{
					_mtStruct = (SDKDef.MeasureTemplate)Marshal.PtrToStructure(_mtPtr, typeof(SDKDef.MeasureTemplate));
				}
			}
			return iErr;
		}

		private void GetMeasureTemplate()
		{
			_mtPending++;
			Task.Factory.StartNew(() => _func_GetMeasureTemplate()).ContinueWith(delegate (Task<int> x)
			{
				if (_mtRelease())
				{
					return;
				}
				if (x.Result == 0)
				{
					// Set only on a successful download, so a failed one is retried on the next
					// play.
					_isMeasureInited = true;
					videoCanvas.Measure_LoadTemplate(ref _mtStruct);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private int _func_GetMeasureTemplate()
		{
			int iUser = _camera.UserHandle;
			int iSize = ConstBufferSize;
			int iErr = SDKDef.QuarerenSDK.Quareren_DownloadMem(iUser, 0, _mtPtr, ref iSize);
			if (iErr == 0)
			{
				_mtStruct = (SDKDef.MeasureTemplate)Marshal.PtrToStructure(_mtPtr, typeof(SDKDef.MeasureTemplate));
			}
			return iErr;
		}

		private void SetMeasureTemplate()
		{
			_mtPending++;
			// Uploads a fixed 2872 bytes from the start of the buffer, which was filled from
			// _mtStruct just before. The canvas reloads the template only if the upload returns 0.
			Task.Factory.StartNew(() => SDKDef.QuarerenSDK.Quareren_UploadMem(_camera.UserHandle, 0, _mtPtr, 2872)).ContinueWith(delegate (Task<int> x)
			{
				if (_mtRelease())
				{
					return;
				}
				if (x.Result == 0)
				{
					videoCanvas.Measure_LoadTemplate(ref _mtStruct);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Returns true once the view is disposed, so continuations skip UI work. The call that
		/// brings the count to zero after Dispose frees the buffer.
		/// </summary>
		private bool _mtRelease()
		{
			_mtPending--;
			if (_isDisposed && _mtPending == 0)
			{
				SDKDef.Win32Helper.free(_mtPtr);
			}
			return _isDisposed;
		}

		private void _funcFrameRecved(int errorCode, ref SDKDef.DataFrame dataFrame)
		{
			// Called on the SDK's thread. The frame struct is passed by value to the dispatcher,
			// so the ref parameter is not used after the callback returns.
			Dispatcher.BeginInvoke(_delFrameRecved_UI, errorCode, dataFrame);
		}

		private void _funcFrameRecved_UI(int errorCode, SDKDef.DataFrame dataFrame)
		{
			DateTime now = DateTime.Now;
			if (errorCode == 0)
			{
				_funcFrameRecved_UI(ref now, ref dataFrame);
			}
			else if (errorCode == -17)
			{
				txtEcho.Text = $"{now:yyyy-MM-dd HH:mm:ss}, {LanguageManager.GetValue("AutoReconnectBegin")}";
			}
			else if (errorCode == -18)
			{
				txtEcho.Text += $"\n{now:yyyy-MM-dd HH:mm:ss}, {LanguageManager.GetValue("AutoReconnectEnd")}";
			}
		}

		private void _funcFrameRecved_UI(ref DateTime dt, ref SDKDef.DataFrame dataFrame)
		{
			// Frames are drawn only while the preview handle is non-negative.
			if (_camera.PreviewHandle >= 0)
			{
				videoCanvas.UpdateData(ref dt, ref dataFrame, updateChart: true);
				UpdateDebug(ref dt, ref dataFrame);
				_busiManager.UpdateState(dt, videoCanvas.IsAlarmed, this);
			}
		}

		private void IR_MfFocusFar()
		{
			DateTime now = DateTime.Now;
			// Example: three Far presses, each within 1 s of the last, send 1, 4, 7. A Near press
			// or a gap of 1 s or more restarts at 1. The step is capped at 1000.
			if ((now - _mf_lastFocus).TotalMilliseconds < 1000.0)
			{
				if (_mf_lastDelta > 0)
				{
					_mf_lastDelta = Math.Min(_mf_lastDelta + 3, 1000);
				}
				else
				{
					_mf_lastDelta = 1;
				}
			}
			else
			{
				_mf_lastDelta = 1;
			}
			_mf_lastFocus = now;
			_ctl.Type = SDKDef.CtlType.CtlType_FocusManual;
			_ctl.FocusDelta = (short)_mf_lastDelta;
			_camera.SendControl(ref _ctl);
		}

		private void IR_MfFocusNear()
		{
			DateTime now = DateTime.Now;
			if ((now - _mf_lastFocus).TotalMilliseconds < 1000.0)
			{
				if (_mf_lastDelta < 0)
				{
					// Mirrors Far: -1, -4, …, -997, then -1000, which is the lower cap.
					_mf_lastDelta = ((_mf_lastDelta <= -997) ? (-1000) : (_mf_lastDelta - 3));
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
			_mf_lastFocus = now;
			_ctl.Type = SDKDef.CtlType.CtlType_FocusManual;
			_ctl.FocusDelta = (short)_mf_lastDelta;
			_camera.SendControl(ref _ctl);
		}

		private void IR_AfFocus()
		{
			int width = _camera.TempWidth;
			int height = _camera.TempHeight;
			_ctlx.Type = SDKDef.CtlXType.CtlXType_AutoFocus;
			// The focus rectangle is the central half of the temperature image. For a 384×288
			// image it covers x 96–288 and y 72–216.
			_ctlx.FocusRect.xmin = (ushort)(width / 4);
			_ctlx.FocusRect.xmax = (ushort)(width * 3 / 4);
			_ctlx.FocusRect.ymin = (ushort)(height / 4);
			_ctlx.FocusRect.ymax = (ushort)(height * 3 / 4);
			btnFocusAuto.IsEnabled = false;
			btnFocusNear.IsEnabled = false;
			btnFocusFar.IsEnabled = false;
			videoCanvas.FocusSetRect(ref _ctlx.FocusRect);
			videoCanvas.FocusShow = true;
			// Focus buttons stay disabled and the rectangle stays shown until the autofocus
			// control returns on the worker thread.
			Task.Factory.StartNew(() => _camera.SendControlX(ref _ctlx)).ContinueWith(delegate
			{
				videoCanvas.FocusShow = false;
				btnFocusAuto.IsEnabled = true;
				btnFocusNear.IsEnabled = true;
				btnFocusFar.IsEnabled = true;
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

		private void cmbGearLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			GearSceneInfo gsi = cmbGearLevel.SelectedItem as GearSceneInfo;
			if (gsi != null)
			{
				int data = gsi.Data;
				_ctlx.Type = SDKDef.CtlXType.CtlXType_SetGear;
				_ctlx.GearLevel = data;
				_camera.SendControlX(ref _ctlx);
			}
		}

		private void initGear()
		{
			bool supported = false;
			// The handler is detached so that filling the list and selecting the camera's current
			// level do not send a SetGear control back to the camera.
			cmbGearLevel.SelectionChanged -= cmbGearLevel_SelectionChanged;
			cmbGearLevel.ItemsSource = GearSceneInfo.GetInfos(_camera.SoftwareId, ref supported);
			cmbGearLevel.SelectedIndex = _camera.GearLevel;
			cmbGearLevel.SelectionChanged += cmbGearLevel_SelectionChanged;
			// The gear list is usable only when the camera's software reports support and the
			// stream is running.
			cmbGearLevel.IsEnabled = supported && _isPlaying;
		}

		private void btnXF_Click(object sender, RoutedEventArgs e)
		{
			ConfigXFView.Instance.ShowConfig(_camera);
		}

		private void UpdateDebug(ref DateTime dt, ref SDKDef.DataFrame dataFrame)
		{
			// The first frame starts a window. The window closes on the frame where the
			// pre-increment count reaches the interval, which spans _fpsTestInterval frame
			// intervals. Example: interval 25 over 10,000,000 ticks gives fps = 1e7 × 25 / 1e7 =
			// 25.0.
			if (_fpsTestCount == 0)
			{
				_fpsTestTime = dt.ToFileTime();
				_fpsTestCount = 1;
			}
			else if (_fpsTestCount++ >= _fpsTestInterval)
			{
				long endTime = dt.ToFileTime();
				double fps = 1.0E7 * (double)_fpsTestInterval / (double)(endTime - _fpsTestTime);
				_fpsTestCount = 0;
				// Reads an int32 at byte offset 8 of the frame's H264 block. The value is divided
				// by 1000 and shown as SHELL with one decimal.
				double decodeTime = Marshal.ReadInt32(dataFrame.H264 + 8) / 1000.0;
				string msg = $"FPS:{fps:F1}, SHELL:{decodeTime:F1}";
				txtDebug.Text = msg;
			}
		}

		public int SaveAlarm(DateTime dt)
		{
			// The alarm snapshot goes to the alarm folder and is named from the alarm time. It
			// uses the same save type as the manual JPG.
			string filename = $"{AppStatic.DataAlarm}\\{dt:yyyyMMdd_HHmmss}.jpg";
			Task.Factory.StartNew(() => _camera.BeginSave(filename, 4)).ContinueWith(delegate (Task<int> x)
			{
				txtEcho.Text = $"{LanguageManager.GetValue("Alarm")}, {filename}, {x.Result}";
			}, TaskScheduler.FromCurrentSynchronizationContext());
			// Returns at once without waiting for the save. The save's result appears later in
			// txtEcho.
			return 0;
		}
	}
}
