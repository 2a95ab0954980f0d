/*
 * Plays back a recorded temperature stream file in a single shared window. ShowFile loads the file
 * into a QuarerenStream, sets the slider range, frame-rate choices and mp4 conversion settings,
 * then shows the window modally. Stream callbacks are re-posted through the Dispatcher, so the
 * slider and tempCanvas are updated on the UI thread. The play, pause, stop, stretch, destripe,
 * denoise, measure template and JPG/CSV capture buttons forward to the stream or canvas, and
 * StreamUtil converts the file to mp4 and reports its progress. Closing only hides the window;
 * ForceClose really closes it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IRToolPro.Views;
using MVVM;
using MVVM.Helpers;
using WpfSDK;
using WpfSDK.BasicViews;
using WpfSDK.FileDef;
using WpfSDK.SDKDef;
using IRDestripConfig = WpfSDK.IRDestripConfig;
using IRDenoiseConfig = WpfSDK.IRDenoiseConfig;

namespace IRToolPro.BasicViews {
	/// <summary>
	/// StreamFileView.xaml 的交互逻辑
	/// </summary>
	public partial class StreamFileView : Window, IDisposable {
		/// <summary>
		/// Null until Instance is first read, and null again after ForceClose.
		/// </summary>
		private static StreamFileView __instance;

		/// <summary>
		/// The window is created lazily and owned by the shell view, so WPF keeps it above that
		/// window.
		/// </summary>
		public static StreamFileView Instance {
			get {
				if (__instance==null) {
					__instance=new StreamFileView { Owner=App.Instance.ShellView };
				}
				return __instance;
			}
		}

		/// <summary>
		/// Set only by ForceClose; while it is false, closing hides the window instead.
		/// </summary>
		private bool _forceClose;

		/// <summary>
		/// ShowFile hooks the fps handler every time it runs, so unhooking it here keeps it from
		/// being attached twice. Playback and any mp4 conversion are stopped before the window is
		/// hidden or closed.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e) {
			this.cmbStreamFpsInfo.SelectionChanged-=this.cmbStreamFpsInfo_SelectionChanged;
			if (this._isPlaying) {
				this.btnStop_Click(null, null);
			}
			if (this._streamUtil.IsWorking) {
				this._streamUtil.StopWork();
			}
			if (!this._forceClose) {
				e.Cancel=true;
				this.Hide();
			}
			base.OnClosing(e);
		}

		/// <summary>
		/// Really closes the window, then disposes the stream; the instance is cleared so the next
		/// Instance call builds a fresh one.
		/// </summary>
		public static void ForceClose() {
			if (__instance==null) {
				return;
			}
			__instance._forceClose=true;
			__instance.Close();
			__instance._stream.Dispose();
			__instance=null;
		}

		/// <summary>
		/// Size of the zeroed native buffer that holds the measure template (1 MiB).
		/// </summary>
		private const int ConstBufferSize=1024*1024;

		private readonly CoreDef.QuarerenStream _stream;
		/// <summary>
		/// Native copy of the measure template; _mtStruct is its managed mirror and is written back
		/// here after each saved edit.
		/// </summary>
		private readonly IntPtr _mtPtr;
		private MeasureTemplate _mtStruct;
		private readonly CoreDef.StreamUtil _streamUtil;
		private bool _isDisposed;
		private bool _isPlaying;
		private bool _isPaused;
		private bool _savingTxt;
		private string _savingTxtFilename;
		private bool _isSliderDragStarted;
		private readonly Action<int, DataFrame> _delFrameRecved_UI;
		private DataFrameHeader _dfh;
		private int _paletteType; // 调色板类型，前2位0：间接，1：灰度，2：表面温度。后2位0：直接，1：全局，2：帧。
		private strech_control _strechControl;
		private DataFrame _dataFrameStruct;
		private ObservableCollection<StreamFpsInfo> _fpsInfo;
		private TempFileInfo _tff;
		private readonly CoreDef.StreamUtilInfo _streamUtilInfo;
		private readonly Action<int, int> _delFrameConverted_UI;

		/// <summary>
		/// InitializeComponent must run before the named controls are used. The buffer comes from
		/// calloc, and the initial _mtStruct is read from that buffer.
		/// </summary>
		private StreamFileView() {
			MaterialDesignWindow.RegisterCommands(this);
			this.InitializeComponent();
			this._mtPtr=Win32Helper.calloc(1, (uint)ConstBufferSize);
			if (this._mtPtr==IntPtr.Zero) {
				throw new Exception("no mem");
			}
			this._mtStruct=(MeasureTemplate)Marshal.PtrToStructure(this._mtPtr, typeof(MeasureTemplate));
			// 流视频
			this._stream=new CoreDef.QuarerenStream();
			// _funcFrameRecved only forwards frames to the dispatcher; the UI handler does the
			// actual work.
			this._stream.FrameRecved=this._funcFrameRecved;
			this._delFrameRecved_UI=this._funcFrameRecved_UI;
			// 工具
			this._streamUtil=new CoreDef.StreamUtil();
			this._delFrameConverted_UI=this._funcFrameConverted_UI;
			this._streamUtilInfo=new CoreDef.StreamUtilInfo();
			this._streamUtilInfo.FrameConverted=this._funcFrameConverted;
			this.pgUtil.SelectedObject=this._streamUtilInfo;
			// 卡片列表
			this.lvChart.ItemsSource=this.tempCanvas._chartItemList;
			// 其他
			this.slider.ValueChanged+=this.slider_ValueChanged;
			this._fpsInfo=new ObservableCollection<StreamFpsInfo>();
			// ---
			this._setUI();
			// Hidden keeps the layout space for buttons turned off in AppConfig.
			this.btnConfigDestrip.Visibility=AppConfig.__destrip ? Visibility.Visible : Visibility.Hidden;
			this.btnConfigDenoise.Visibility=AppConfig.__denoise ? Visibility.Visible : Visibility.Hidden;
		}

		/// <summary>
		/// The flag makes a second call do nothing; otherwise it stops playback and frees the
		/// native template buffer.
		/// </summary>
		public void Dispose() {
			if (!this._isDisposed) {
				this._isDisposed=true;
				this.Stop();
				Win32Helper.free(this._mtPtr);
			}
		}

		/// <summary>
		/// Button states come from the two flags; the play toggle shows as checked only while
		/// playing and not paused.
		/// </summary>
		private void _setUI() {
			this.btnPlay.IsChecked=this._isPlaying&&!this._isPaused;
			this.btnStop.IsEnabled=this._isPlaying;
			this.btnEnableMouseMeasure.IsEnabled=this._isPlaying;
			this.btnSaveJpg.IsEnabled=this._isPlaying;
			this.btnSaveTxt.IsEnabled=this._isPlaying;
			this.txtEcho.Text="";
		}

		/// <summary>
		/// Playback counts as started only if StartPlay and the canvas BeginUpdate both return 0.
		/// Later presses toggle pause, passing 1 to pause and 0 to resume.
		/// </summary>
		private void btnPlay_Click(object sender, RoutedEventArgs e) {
			if (!this._isPlaying) { // 非播放 》》 播放
				int ret=this._stream.StartPlay();
				if (ret==0) {
					ret=this.tempCanvas.BeginUpdate(this._stream.DataWidth, this._stream.DataHeight, this.chartX.sciChart);
				}
				this._isPlaying=ret==0;
				this._isPaused=false;
				this._setUI();
			} else { // 播放 》》 暂停或继续播放
				this._isPaused=!this._isPaused;
				this._stream.SetPause(this._isPaused ? 1 : 0);
				this._setUI();
			}
		}

		/// <summary>
		/// Ending playback also ends any CSV recording, because btnSaveTxt_Click toggles the
		/// recording off while _savingTxt is set.
		/// </summary>
		private void Stop() {
			this.tempCanvas.EndUpdate();
			this._stream.StopPlay();
			this._isPlaying=false;
			this._isPaused=false;
			this._setUI();
			if (this._savingTxt) {
				this.btnSaveTxt_Click(null, null);
			}
		}

		/// <summary>
		/// Does nothing when not playing, so both OnClosing and the button can call it.
		/// </summary>
		private void btnStop_Click(object sender, RoutedEventArgs e) {
			if (!this._isPlaying) {
				return;
			}
			this.Stop();
		}

		private void btnSaveJpg_Click(object sender, RoutedEventArgs e) {
			DateTime time=DateTime.Now;
			string str=string.Format(@"{0}\{1:yyyyMMdd_HHmmss}.jpg", AppStatic.DataManual, time);
			// The file header's captured time is set as a UTC file time before the canvas writes
			// the JPG; the result code is echoed.
			this._stream._ffh.captured_time=time.ToFileTimeUtc();
			int ret=this.tempCanvas.SaveFile(str, ref this._stream._ffh);
			this.txtEcho.Text=string.Format("{0}, {1}, {2}", LanguageManager.GetValue("SaveJpg"), str, ret);
		}

		/// <summary>
		/// Works as a toggle. Recording is marked active only when ChartBeginSave returns 0, but
		/// the result code is echoed either way.
		/// </summary>
		private void btnSaveTxt_Click(object sender, RoutedEventArgs e) {
			if (this._savingTxt) { // 保存中 》》 停止保存
				this.tempCanvas.ChartEndSave();
				this.btnSaveTxt.IsChecked=false;
				this._savingTxt=false;
				this.txtEcho.Text=string.Format("{0}, {1}", LanguageManager.GetValue("SaveTxtEnd"), this._savingTxtFilename);
			} else { // 非保存中 》》 开始保存
				DateTime time=DateTime.Now;
				this._savingTxtFilename=string.Format(@"{0}\{1:yyyyMMdd_HHmmss}.csv", AppStatic.DataManual, time);
				int ret=this.tempCanvas.ChartBeginSave(ref time, this._savingTxtFilename);
				if (ret==0) {
					this.btnSaveTxt.IsChecked=true;
					this._savingTxt=true;
				}
				this.txtEcho.Text=string.Format("{0}, {1}, {2}", LanguageManager.GetValue("SaveTxtBegin"), this._savingTxtFilename, ret);
			}
		}

		private void slider_DragStarted(object sender, DragStartedEventArgs e) {
			this._isSliderDragStarted=true;
		}

		/// <summary>
		/// Convert.ToInt32 rounds to the nearest value, with ties going to even: a value of 12.5
		/// seeks to frame 12, and 13.5 to frame 14.
		/// </summary>
		private void slider_DragCompleted(object sender, DragCompletedEventArgs e) {
			int frameIndex=Convert.ToInt32(this.slider.Value);
			this._stream.SetCur(frameIndex);
			this._isSliderDragStarted=false;
		}

		/// <summary>
		/// During playback the frame handler itself sets slider.Value, which raises this event;
		/// seeking only while paused keeps those writes from moving the stream.
		/// </summary>
		private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
			if (!this._isPaused) {
				return; // 暂停时才响应
			}
			int frameIndex=Convert.ToInt32(e.NewValue);
			this._stream.SetCur(frameIndex);
		}

		private void cmbStreamFpsInfo_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			StreamFpsInfo fi=this.cmbStreamFpsInfo.SelectedItem as StreamFpsInfo;
			this._stream.SetFps(fi.Fps);
		}

		/// <summary>
		/// A ref parameter cannot be passed through BeginInvoke, so the frame goes as a plain
		/// argument and the UI overload restores the ref form.
		/// </summary>
		private void _funcFrameRecved(int errorCode, ref DataFrame dataFrame) {
			this.Dispatcher.BeginInvoke(this._delFrameRecved_UI, errorCode, dataFrame);
		}

		private void _funcFrameRecved_UI(int errorCode, DataFrame dataFrame) {
			this._funcFrameRecved_UI(errorCode, ref dataFrame);
		}

		/// <summary>
		/// The first int, which the stream callback passes as errorCode, is used here as the frame
		/// index for the slider and text.
		/// </summary>
		private void _funcFrameRecved_UI(int frameIndex, ref DataFrame dataFrame) {
			this._dfh=(DataFrameHeader)Marshal.PtrToStructure(dataFrame.Head, typeof(DataFrameHeader));
			// The header timestamp is shifted by the stream's _timeDelta, then read as a file time
			// in local time.
			DateTime time=DateTime.FromFileTime(this._dfh.Timestamp+this._stream._timeDelta);
			// While the slider is being dragged it is left alone, so the user's drag is not
			// overwritten.
			if (!this._isSliderDragStarted) {
				this.slider.Value=frameIndex;
				this.txtFrameIndex.Text=frameIndex.ToString();
			}
			this.tempCanvas.UpdateData(ref time, ref dataFrame, true);
		}

		/// <summary>
		/// Called back by ChangeStrechView. The new settings go to both the stream and the canvas,
		/// then are cached so the next dialog opens with them.
		/// </summary>
		private void changeStrech(ref strech_control strechControl, int paletteType) {
			this._stream.SetImage(paletteType, ref strechControl);
			this.tempCanvas.ChangeImage(paletteType, ref strechControl);
			this._strechControl=strechControl;
			this._paletteType=paletteType;
		}

		private void btnConfigImage_Click(object sender, RoutedEventArgs e) {
			this._stream.GetImage(ref this._strechControl, ref this._paletteType);
			ChangeStrechView.Instance.ShowStrech(ref this._strechControl, this._paletteType, this.changeStrech);
		}

		private IRDestripConfig _destripConfig=new IRDestripConfig();

		private void changeDestrip(IRDestripConfig config) {
			this._stream.ConfigDestrip(ref config._bin, 1);
		}

		private void btnConfigDestrip_Click(object sender, RoutedEventArgs e) {
			// The 0 call fills _destripConfig from the stream before the dialog opens;
			// changeDestrip passes 1 with the edited values.
			this._stream.ConfigDestrip(ref this._destripConfig._bin, 0);
			ChangeDestripView.Instance.ShowConfig(this._destripConfig, this.changeDestrip);
		}

		private IRDenoiseConfig _denoiseConfig=new IRDenoiseConfig();

		private void changeDenoise(IRDenoiseConfig config) {
			this._stream.ConfigDenoise(ref config._bin, 1);
		}

		private void btnConfigDenoise_Click(object sender, RoutedEventArgs e) {
			// Same pattern as destripe: 0 fills the config before the dialog opens, and
			// changeDenoise sends it back with 1.
			this._stream.ConfigDenoise(ref this._denoiseConfig._bin, 0);
			ChangeDenoiseView.Instance.ShowConfig(this._denoiseConfig, this.changeDenoise);
		}

		private void btnEnableMouseMeasure_Click(object sender, RoutedEventArgs e) {
			if (this.btnEnableMouseMeasure.IsChecked==true) {
				this.tempCanvas.EnableMouseMeasure=true;
			} else {
				this.tempCanvas.EnableMouseMeasure=false;
			}
		}

		/// <summary>
		/// Does nothing while the canvas's PtrBfd is zero. Otherwise the dialog gets a frame built
		/// from the canvas's header and temperature pointers.
		/// </summary>
		private void btnConfigMeasure_Click(object sender, RoutedEventArgs e) {
			var d2d=this.tempCanvas._D2D;
			if (d2d.PtrBfd==IntPtr.Zero) {
				return;
			}
			this._dataFrameStruct.Head=d2d.PtrDfh;
			this._dataFrameStruct.Temp=d2d.PtrDfd;
			Views.ConfigMeasureView.Instance.ShowConfig(ref this._dataFrameStruct, ref this._mtStruct);
			// A saved template is copied into _mtStruct, written into the native buffer (false
			// means the old contents are not freed first), and then loaded into the canvas.
			if (Views.ConfigMeasureView.Instance.IsSaved) {
				this._mtStruct.Copy(ref Views.ConfigMeasureView.Instance.CanvasData.StructCustom.mt);
				Marshal.StructureToPtr(this._mtStruct, this._mtPtr, false);
				this.SetMeasureTemplate();
			}
		}

		private void SetMeasureTemplate() {
			this.tempCanvas.Measure_LoadTemplate(ref this._mtStruct);
		}

		/// <summary>
		/// If LoadFile returns a negative value, the method returns silently without showing the
		/// window. With 100 frames, the slider and the conversion range both span 0 to 99.
		/// </summary>
		public void ShowFile(TempFileInfo tff) {
			int ret=this._stream.LoadFile(tff.Filename);
			if (ret<0) {
				return;
			}
			this.slider.Minimum=0;
			this.slider.Maximum=(int)this._stream._sfh.frame_count-1;
			this.txtFrameCount.Text=this._stream._sfh.frame_count.ToString();
			this._isPlaying=false;
			this._isPaused=false;
			this._setUI();
			this._streamUtilInfo.File_Stream=tff.Filename;
			this._streamUtilInfo.FpsNum=this._stream._sfh.fps_num;
			this._streamUtilInfo.FpsDen=this._stream._sfh.fps_den;
			this._streamUtilInfo.FrameBegin=0;
			this._streamUtilInfo.FrameEnd=(int)this._stream._sfh.frame_count-1;
			this.txtEcho.Text="";
			this.txtUtil.Text="";
			this._tff=tff;

			this._fpsInfo.Clear();
			// The file's own rate leads the list when the denominator is positive; for example,
			// 25/1 becomes "25.0Hz". The preset rates follow it.
			if (this._streamUtilInfo.FpsDen>0) {
				double n=this._streamUtilInfo.FpsNum;
				double d=this._streamUtilInfo.FpsDen;
				double v=n/d;
				this._fpsInfo.Add(new StreamFpsInfo(string.Format("{0:F1}Hz", v), v));
			}
			StreamFpsInfo.Infos.ForEach(x => this._fpsInfo.Add(x));
			this.cmbStreamFpsInfo.ItemsSource=this._fpsInfo;
			this.cmbStreamFpsInfo.SelectedIndex=0;
			// The handler is attached after SelectedIndex is set, so the initial selection does
			// not call SetFps.
			this.cmbStreamFpsInfo.SelectionChanged+=this.cmbStreamFpsInfo_SelectionChanged;
			this.Title=string.Format("{0}, {1}", LanguageManager.GetValue("StreamFileView"), tff.FilenameShort);
			this.ShowDialog();
		}

		/// <summary>
		/// Called by StreamUtil and re-posted to the UI thread.
		/// </summary>
		private void _funcFrameConverted(int errorCode, int frameIndex) {
			this.Dispatcher.BeginInvoke(this._delFrameConverted_UI, errorCode, frameIndex);
		}

		private void _funcFrameConverted_UI(int errorCode, int frameIndex) {
			// Code 0 reports the frame just converted; any other code is treated as the end of
			// conversion and re-enables the button.
			if (errorCode==0) {
				this.txtUtil.Text=frameIndex.ToString();
			} else {
				this.txtEcho.Text+=LanguageManager.GetValue("SaveMp4End");
				this.btnUtil.IsEnabled=true;
			}
		}

		private void btnUtil_Click(object sender, RoutedEventArgs e) {
			if (this._streamUtil.IsWorking) {
				return;
			}
			// The suggested name is the stream's short name plus ".mp4"; a null result means the
			// dialog was cancelled.
			string name=this._tff.FilenameShort+".mp4";
			name=DialogHelper.SaveFileDialog(name, ".mp4", "mp4(*.mp4)|*.mp4");
			if (name==null) {
				return;
			}
			this._streamUtilInfo.File_Mp4=name;
			// The current stretch and palette are copied so the video matches the display, and the
			// button is disabled only if StartWork returns 0.
			this._stream.GetImage(ref this._streamUtilInfo.StrechControl, ref this._streamUtilInfo.PaletteType);
			if (this._streamUtil.StartWork(this._streamUtilInfo)==0) {
				this.txtEcho.Text=string.Format("{0}, {1}\n", LanguageManager.GetValue("SaveMp4Begin"), this._streamUtilInfo.File_Mp4);
				this.btnUtil.IsEnabled=false;
			}
		}
	}
}
