/*
 * Connects the app to a camera SDK and its playback and H.264 encoding libraries, and gives the UI
 * models to bind to. ChartItem wraps a chart line series and its data series so that visibility,
 * name and color can be bound and raise change notices. QuarerenStream opens a recorded stream
 * file and pushes its frames on a worker thread to the FrameRecved delegate, with pause, seek and
 * speed set through shared flags and fields. StreamUtil re-encodes a frame range of such a file to
 * an MP4 on its own thread, taking its settings from a StreamUtilInfo. QuarerenWarden logs in to a
 * device and runs the IR preview through the SDK and the VIS preview over RTSP, sending each frame
 * to the caller's delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;

using MVVM;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

using IRToolPro.ConfigDef;
using IRToolPro.ResourceDef;

namespace IRToolPro.CoreDef
{
    /// <summary>
    /// Bindable view of one chart line: each property reads and writes the SciChart objects
    /// directly, so the chart and the bound UI share a single state.
    /// </summary>
    public class ChartItem : BaseModel
    {
        /// <summary>
        /// Drawing side of the line; IsVisible and Color live here.
        /// </summary>
        internal Abt.Controls.SciChart.Visuals.RenderableSeries.FastLineRenderableSeries _series;
        /// <summary>
        /// Data side of the line; Name and Current come from here.
        /// </summary>
        Abt.Controls.SciChart.Model.DataSeries.XyDataSeries<DateTime, float> _dataSeries;

        public const int ConstFifoSize = 400;

        /// <summary>
        /// Sixteen fixed colors, filled once by the static constructor and handed out by
        /// InitColors.
        /// </summary>
        public static readonly System.Windows.Media.Color[] Colors;

        static ChartItem()
        {
            Colors = new System.Windows.Media.Color[16];
            Colors[0x00] = System.Windows.Media.Color.FromRgb(0xFF, 0x00, 0x00);
            Colors[0x01] = System.Windows.Media.Color.FromRgb(0x00, 0xFF, 0x00);
            Colors[0x02] = System.Windows.Media.Color.FromRgb(0x00, 0x00, 0xFF);
            Colors[0x03] = System.Windows.Media.Color.FromRgb(0xFF, 0xFF, 0x00);
            Colors[0x04] = System.Windows.Media.Color.FromRgb(0xDA, 0x70, 0xA6);
            Colors[0x05] = System.Windows.Media.Color.FromRgb(0x00, 0xBF, 0xFF);
            Colors[0x06] = System.Windows.Media.Color.FromRgb(0xFF, 0x00, 0xFF);
            Colors[0x07] = System.Windows.Media.Color.FromRgb(0x80, 0x00, 0x80);
            Colors[0x08] = System.Windows.Media.Color.FromRgb(0xFF, 0xD7, 0x00);
            Colors[0x09] = System.Windows.Media.Color.FromRgb(0x00, 0xFF, 0xFF);
            Colors[0x0A] = System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x80);
            Colors[0x0B] = System.Windows.Media.Color.FromRgb(0xF5, 0xDE, 0xB3);
            Colors[0x0C] = System.Windows.Media.Color.FromRgb(0x00, 0x80, 0x00);
            Colors[0x0D] = System.Windows.Media.Color.FromRgb(0x66, 0xCD, 0xAA);
            Colors[0x0E] = System.Windows.Media.Color.FromRgb(0xB8, 0x86, 0x0B);
            Colors[0x0F] = System.Windows.Media.Color.FromRgb(0x80, 0x80, 0x00);
        }

        /// <summary>
        /// Gives each item a color by its list position, wrapping after 16: item 17 gets Colors[17
        /// &amp; 0x0F], which is Colors[1].
        /// </summary>
        public static void InitColors(IList<ChartItem> itemList)
        {
            for (int i = 0, c = itemList.Count; i < c; i++)
            {
                itemList[i].Color = Colors[i & 0x0F];
            }
        }

        /// <summary>
        /// Each setter below raises a change notice only when the value really changes, so setting
        /// the same value twice notifies once.
        /// </summary>
        public bool IsVisible
        {
            get { return _series.IsVisible; }
            set
            {
                if (value != _series.IsVisible)
                {
                    _series.IsVisible = value;
                    this.OnPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// The name is kept on the data series, not on the renderable series.
        /// </summary>
        public string Name
        {
            get { return _dataSeries.SeriesName; }
            set
            {
                if (value != _dataSeries.SeriesName)
                {
                    _dataSeries.SeriesName = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        public System.Windows.Media.Color Color
        {
            get { return _series.SeriesColor; }
            set
            {
                if (value != _series.SeriesColor)
                {
                    _series.SeriesColor = value;
                    this.OnPropertyChanged("Color");
                }
            }
        }

        /// <summary>
        /// Latest Y value in the data series, or 0 when the series has no points yet.
        /// </summary>
        public float Current
        {
            get
            {
                int num = _dataSeries.Count;
                float cur = 0.0f;
                if (num > 0)
                {
                    cur = _dataSeries.YValues[num - 1];
                }
                return cur;
            }
        }

        public ChartItem(Abt.Controls.SciChart.Visuals.RenderableSeries.FastLineRenderableSeries series, Abt.Controls.SciChart.Model.DataSeries.XyDataSeries<DateTime, float> dataSeries)
        {
            _series = series;
            _dataSeries = dataSeries;
        }

        /// <summary>
        /// If the series' DataSeries is not an XyDataSeries&lt;DateTime, float&gt;, the `as` cast
        /// gives null and Name and Current will throw when used.
        /// </summary>
        public ChartItem(Abt.Controls.SciChart.Visuals.RenderableSeries.FastLineRenderableSeries series)
        {
            _series = series;
            _dataSeries = series.DataSeries as Abt.Controls.SciChart.Model.DataSeries.XyDataSeries<DateTime, float>;
        }
    }

    /// <summary>
    /// Plays a recorded stream file. LoadFile must succeed before StartPlay; after that SetFps,
    /// SetCur, SetPause and SetImage work only while playing, and StopPlay or Dispose ends the
    /// worker thread.
    /// </summary>
    public class QuarerenStream : IDisposable
    {
        /// <summary>
        /// Called on the worker thread with the frame index and the frame just read; it is called
        /// for every frame read while playback is not paused.
        /// </summary>
        public DEL_FrameRecved FrameRecved;
        /// <summary>
        /// Native playback handle created in the constructor and freed in Dispose.
        /// </summary>
        IntPtr _ptrPlayback;

        bool _isDisposed;

        /// <summary>
        /// Bit flags: PreLoaded after a good LoadFile, Playing while the worker runs, Paused to
        /// stop reading frames, SeekStream to ask the worker to jump to _seekFrameIndex.
        /// </summary>
        enum QuarerenStreamFlags
        {
            PreLoaded = 1,
            Playing = 2,
            Paused = 4,
            SeekStream = 8,
        }

        QuarerenStreamFlags _flags;
        /// <summary>
        /// Guards the read-modify-write changes to _flags made from the caller's thread and from
        /// the worker.
        /// </summary>
        readonly object _flagsLock = new object();
        WpfSDK.SDKDef.TempFrameFile _tff;
        internal
        WpfSDK.SDKDef.frame_file_header _ffh;
        internal
        WpfSDK.SDKDef.stream_file_header _sfh;

        /// <summary>
        /// Capture time from the file header minus the timestamp of frame 0, set by LoadFile.
        /// </summary>
        internal
        long _timeDelta;

        /// <summary>
        /// The worker waits _streamSleepCount sleeps of _streamSleepStep milliseconds between
        /// frames, so the frame interval is about their product.
        /// </summary>
        int _streamSleepStep;
        int _streamSleepCount;
        /// <summary>
        /// Total frames in the file; the worker wraps its index with this count.
        /// </summary>
        int _streamFrameCount;
        int _streamFrameIndex;
        /// <summary>
        /// Target index written by SetCur and taken over by the worker when it sees SeekStream.
        /// </summary>
        int _seekFrameIndex;
        System.Threading.Thread _thdPlay;

        /// <summary>
        /// Buffer the native reader fills; the handler gets _dataFrameCopy, assigned from it each
        /// frame.
        /// </summary>
        WpfSDK.SDKDef.DataFrame _dataFrame;
        WpfSDK.SDKDef.DataFrame _dataFrameCopy;
        WpfSDK.SDKDef.DataFrameHeader _dataFrameHead;

        /// <summary>
        /// Throws if the native playback object cannot be created, so a constructed instance always
        /// has a non-zero handle.
        /// </summary>
        public QuarerenStream()
        {
            _ptrPlayback = WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_Create();
            if (_ptrPlayback == IntPtr.Zero)
            {
                throw new Exception("QuarerenPlayback_Create, failed");
            }
        }

        /// <summary>
        /// Stops playback first so the worker thread is no longer using the handle when it is
        /// freed.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                StopPlay();
                WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_Free(ref _ptrPlayback);
                _isDisposed = true;
            }
        }

        public UInt16 DataWidth
        {
            get { return _sfh.width; }
        }

        public UInt16 DataHeight
        {
            get { return _sfh.height; }
        }

        /// <summary>
        /// Worker thread body. It runs until Playing is cleared or a read fails; a pending seek is
        /// taken before the read, even while paused, so one frame at the new position is delivered.
        /// </summary>
        void workLoop(object ctx)
        {
            int ret;
            _streamFrameIndex = 0;
            _seekFrameIndex = 0;
            int i;
            while (_flags.HasFlag(QuarerenStreamFlags.Playing))
            {
                // While paused and not seeking no frame is read, but the sleep below still runs,
                // so the loop checks its flags about once per frame interval.
                if (_flags.HasFlag(QuarerenStreamFlags.Paused) == false || _flags.HasFlag(QuarerenStreamFlags.SeekStream))
                {
                    if (_flags.HasFlag(QuarerenStreamFlags.SeekStream))
                    {
                        _streamFrameIndex = _seekFrameIndex;
                        lock (_flagsLock)
                        {
                            _flags &= ~QuarerenStreamFlags.SeekStream;
                        }
                    }
                    // A negative result ends the loop; the flags are left as they are.
                    ret = WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_ReadFrame(
                        _ptrPlayback, _streamFrameIndex, ref _dataFrame);
                    if (ret < 0) break;
                    if (FrameRecved != null)
                    {
                        _dataFrameCopy = _dataFrame;
                        FrameRecved.Invoke(_streamFrameIndex, ref _dataFrameCopy);
                    }
                    // Wraps to frame 0 after the last frame, so playback repeats: with 300 frames,
                    // index 299 is followed by 0.
                    _streamFrameIndex = (_streamFrameIndex + 1) % _streamFrameCount;
                }
                for (i = 0; i < _streamSleepCount; i++)
                {
                    System.Threading.Thread.Sleep(_streamSleepStep);
                }
            }
        }

        /// <summary>
        /// Returns -1 while playing, the OpenFile result if it is negative, -2 after closing the
        /// file if the cover or frame 0 cannot be read, and 0 on success.
        /// </summary>
        public int LoadFile(string filename)
        {
            if (_flags.HasFlag(QuarerenStreamFlags.Playing))
            {
                return -1;
            }
            var ret = WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_OpenFile(_ptrPlayback, filename, 2);
            if (ret < 0)
            {
                return ret;
            }
            // The cover gives the file header, and frame 0 gives the first timestamp; both are
            // needed before the fields below can be set.
            ret = WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_ReadCover(_ptrPlayback, ref _tff);
            if (ret >= 0)
            {
                ret = WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, 0, ref _dataFrame);
                if (ret >= 0)
                {
                    _sfh = Marshal.PtrToStructure<WpfSDK.SDKDef.stream_file_header>(_tff.ffh);

                    _dataFrameHead = Marshal.PtrToStructure<WpfSDK.SDKDef.DataFrameHeader>(_dataFrame.Head);
                    _timeDelta = _sfh.captured_time - _dataFrameHead.Timestamp;
                    _streamFrameCount = (int)_sfh.frame_count;
                    // This value is a frame interval in milliseconds, not a rate; it stays 1000
                    // when fps_num is 0.
                    int fps = 1000;
                    if (_sfh.fps_num != 0)
                    {
                        // For fps_num 25 and fps_den 1 this gives 1000 * 1 / 25 = 40 ms.
                        fps = 1000 * _sfh.fps_den / _sfh.fps_num;
                    }
                    // Intervals from 1 to 100 ms are slept in one step; anything else is slept in
                    // 1 ms steps. 40 ms gives step 40 and count 1; 200 ms (5 fps) gives step 1 and
                    // count 200.
                    if (fps <= 100 && fps >= 1)
                    {
                        _streamSleepStep = fps;
                    }
                    else
                    {
                        _streamSleepStep = 1;
                    }
                    // The step chosen here stays fixed for the file; SetFps changes only the
                    // count.
                    _streamSleepCount = fps / _streamSleepStep;
                    _ffh.camera_id = _sfh.camera_id;
                    _ffh.fix_info = _sfh.fix_info;
                    _ffh.width = _sfh.width;
                    _ffh.height = _sfh.height;
                    // Replaces every flag, so a new file starts unpaused and with no pending seek.
                    _flags = QuarerenStreamFlags.PreLoaded;
                    return 0;
                }
            }
            // Reached only when the file opened but the cover or frame 0 could not be read.
            WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_CloseFile(_ptrPlayback);
            return -2;
        }
        /// <summary>
        /// Returns -1 unless a file is loaded and not already playing; otherwise sets Playing and
        /// starts the worker thread.
        /// </summary>
        public int StartPlay()
        {
            if (!_flags.HasFlag(QuarerenStreamFlags.PreLoaded) || _flags.HasFlag(QuarerenStreamFlags.Playing))
            {
                return -1;
            }
            _flags = QuarerenStreamFlags.PreLoaded | QuarerenStreamFlags.Playing;
            _thdPlay = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(workLoop));
            _thdPlay.Start();
            return 0;
        }

        /// <summary>
        /// Clearing Playing makes workLoop leave its loop, and Join waits for it; calling this from
        /// the FrameRecved handler would join the worker thread to itself.
        /// </summary>
        public void StopPlay()
        {
            if (!_flags.HasFlag(QuarerenStreamFlags.Playing))
            {
                return;
            }
            lock (_flagsLock)
            {
                // PreLoaded is kept, so StartPlay can run again without a new LoadFile.
                _flags = QuarerenStreamFlags.PreLoaded;
            }
            _thdPlay.Join();
        }

        /// <summary>
        /// Applies display settings to the playing file; the control flags are forced to SCF_Frame
        /// before the call, changing the caller's struct as well.
        /// </summary>
        public void SetImage(int paletteType, ref WpfSDK.SDKDef.strech_control strechControl)
        {
            if (!_flags.HasFlag(QuarerenStreamFlags.Playing))
            {
                return;
            }
            strechControl.flags = WpfSDK.SDKDef.StrechControlFlags.SCF_Frame;
            WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_SetImage(_ptrPlayback, ref strechControl, ref paletteType);
        }

        /// <summary>
        /// Unlike SetImage this does not check the flags and goes straight to the native handle.
        /// </summary>
        public void GetImage(ref WpfSDK.SDKDef.strech_control _strechControl, ref int paletteType)
        {
            WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_GetImage(_ptrPlayback, ref _strechControl, ref paletteType);
        }
        public int ConfigDestrip(ref WpfSDK.SDKDef.IRDestripConfig bin, int get_set)
        {
            return WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_ConfigDestrip(_ptrPlayback, ref bin, get_set);
        }
        public int ConfigDenoise(ref WpfSDK.SDKDef.IRDenoiseConfig bin, int get_set)
        {
            return WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_ConfigDenoise(_ptrPlayback, ref bin, get_set);
        }
        /// <summary>
        /// Takes frames per second from 0.1 to 1000 and ignores other values. At 25 fps the
        /// interval is 40 ms; with a step of 40 the count becomes 1, and at 50 fps it is 20 / 40 =
        /// 0, so the worker does not sleep at all.
        /// </summary>
        public void SetFps(double fps)
        {
            if (!_flags.HasFlag(QuarerenStreamFlags.Playing))
            {
                return;
            }
            if (fps > 1000 || fps < 0.1)
            {
                return;
            }
            // fps now holds the frame interval in milliseconds.
            fps = 1000 / fps;
            _streamSleepCount = (int)fps / _streamSleepStep;
        }
        /// <summary>
        /// The index is stored first and the flag set afterwards, so the worker never sees
        /// SeekStream without the new target.
        /// </summary>
        public void SetCur(int frameIndex)
        {
            if (!_flags.HasFlag(QuarerenStreamFlags.Playing))
            {
                return;
            }
            _seekFrameIndex = frameIndex;
            lock (_flagsLock)
            {
                _flags |= QuarerenStreamFlags.SeekStream;
            }
        }

        /// <summary>
        /// A value of 1 pauses; any other value resumes.
        /// </summary>
        public void SetPause(int pause)
        {
            if (!_flags.HasFlag(QuarerenStreamFlags.Playing))
            {
                return;
            }
            lock (_flagsLock)
            {
                if (1 == pause)
                {
                    _flags |= QuarerenStreamFlags.Paused;
                }
                else
                {
                    _flags &= ~QuarerenStreamFlags.Paused;
                }
            }
        }
    }

    /// <summary>
    /// Converts frames FrameBegin..FrameEnd of a stream file into an MP4 on a worker thread,
    /// reporting each frame and the end through the FrameConverted delegate.
    /// </summary>
    public class StreamUtil : IDisposable
    {
        IntPtr _ptrPlayback;
        /// <summary>
        /// Native H.264 encoder and muxer handle, created with the playback handle in the
        /// constructor.
        /// </summary>
        IntPtr _ff_enc;
        WpfSDK.SDKDef.H264Info _ff_info;
       
        bool _isDisposed;
        /// <summary>
        /// Set by StartWork and cleared by the worker when it ends or by StopWork to ask it to
        /// stop; IsWorking reads it.
        /// </summary>
        bool _isWorking;
        public bool IsWorking { get { return _isWorking; } }

        DEL_FrameConverted _frameConverted;
        System.Threading.Thread _thdWork;

        WpfSDK.SDKDef.DataFrame _dataFrame;

        /// <summary>
        /// Inclusive frame range copied from StreamUtilInfo when work starts.
        /// </summary>
        int _frameStart, _frameEnd;

        WpfSDK.SDKDef.TempFrameFile _structTFF;
        WpfSDK.SDKDef.stream_file_header _structSFH;


        /// <summary>
        /// Throws if either native object cannot be created.
        /// </summary>
        public StreamUtil()
        {
            _ptrPlayback = WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_Create();
            _ff_enc = WpfSDK.SDKDef.QuarerenFfmpeg.H264Enc_Open();
            if (_ptrPlayback == IntPtr.Zero || _ff_enc == IntPtr.Zero)
            {
                throw new Exception("QuarerenPlayback_Create, H264Enc_Open, error");
            }
        }

        public void Dispose()
        {
            if (!_isDisposed)
            {
                // The worker is stopped before the handles it uses are freed.
                StopWork();
                _isDisposed = true;
                WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_Free(ref _ptrPlayback);
                WpfSDK.SDKDef.QuarerenFfmpeg.H264Enc_Close(ref _ff_enc);
            }
        }

        /// <summary>
        /// Reads, encodes and muxes one frame at a time. FrameConverted gets (0, index) after each
        /// frame, then (1, next index) once the muxer is closed; for the range 0..9 that is ten (0,
        /// i) calls and then (1, 10).
        /// </summary>
        private void _work_loop(object ctx)
        {
            int ret;
            int i;
            i = _frameStart;

            IntPtr frame = IntPtr.Zero;
            int size = 0;
            while (_isWorking)
            {
                // FrameEnd is included in the range.
                if (i > _frameEnd) { break; }
                ret = WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, i, ref _dataFrame);
                if (0 <= ret)
                {
                    ret = WpfSDK.SDKDef.QuarerenFfmpeg.H264Enc_EncFrame(
                        _ff_enc,
                        _dataFrame.Bmp,
                        ref frame,
                        ref size);
                }
                if (0 <= ret)
                {
                    ret = WpfSDK.SDKDef.QuarerenFfmpeg.H264Enc_MuxFrame(_ff_enc, frame, size);
                }
                // The first failure in read, encode or mux stops the loop; the file is still
                // closed below.
                if (0 > ret) { break; }
                _frameConverted(0, i);
                i++;
            }
            // Runs whether the loop ended normally, on error or through StopWork.
            ret = WpfSDK.SDKDef.QuarerenFfmpeg.H264Enc_MuxEnd(_ff_enc);
            _frameConverted(1, i);
            _isWorking = false;
        }

        /// <summary>
        /// Opens the file, picks the output rate, configures the encoder, starts the MP4, applies
        /// the display settings and starts the worker. It returns the first negative native result,
        /// or 0 once the thread is started.
        /// </summary>
        public int StartWork(StreamUtilInfo info)
        {
            int ret = WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_OpenFile(_ptrPlayback, info.File_Stream, 2);
            if (0 > ret) { return ret; }
            ret = WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_ReadCover(_ptrPlayback, ref _structTFF);
            if (0 > ret) { return ret; }

            // The stream header is read from the pointer given in the cover.
            _structSFH = (WpfSDK.SDKDef.stream_file_header)Marshal.PtrToStructure(_structTFF.ffh, typeof(WpfSDK.SDKDef.stream_file_header));

            _frameStart = info.FrameBegin;
            _frameEnd = info.FrameEnd;

            // Rate is num / den frames per second.
            int num = (int)_structSFH.fps_num;
            int den = (int)_structSFH.fps_den;
            int rat = (int)_structSFH.record_ratio;

            // A rate from the caller wins only when both of its parts are positive; otherwise the
            // file's rate is used, with den multiplied by record_ratio when that is positive.
            if (info.FpsDen > 0 && info.FpsNum > 0)
            {
                den = info.FpsDen;
                num = info.FpsNum;
            }
            else if (rat > 0)
            {
                // For a 25/1 file with record_ratio 2 this gives 25/2, that is 12.5 fps.
                den *= rat;
            }

            // Values out of range fall back to defaults: num outside 1..1000 becomes 10, and den
            // outside 1..16 becomes 1, so a record_ratio of 20 on a 25/1 file gives 25/1 again.
            if (num < 1 || num > 1000)
            {
                num = 10;
            }
            if (den < 1 || den > 16)
            {
                den = 1;
            }

            _ff_info.width = _structSFH.width;
            _ff_info.height = _structSFH.height;
            _ff_info.fpsNum = (ushort)num;
            _ff_info.fpsDen = (ushort)den;
            // The muxer is started only when SetConfig returns exactly 0.
            ret = WpfSDK.SDKDef.QuarerenFfmpeg.H264Enc_SetConfig(_ff_enc, ref _ff_info);
            if (0 == ret)
            {
                ret = WpfSDK.SDKDef.QuarerenFfmpeg.H264Enc_MuxBegin(_ff_enc, info.File_Mp4);
            }
            if (0 > ret){ return ret; }
            // SCF_All here, where live playback uses SCF_Frame; the caller's info.StrechControl is
            // changed too.
            info.StrechControl.flags = WpfSDK.SDKDef.StrechControlFlags.SCF_All;
            WpfSDK.SDKDef.QuarerenPlayback.QuarerenPlayback_SetImage(_ptrPlayback, ref info.StrechControl, ref info.PaletteType);

            _frameConverted = info.FrameConverted;

            // Set before the thread starts so the worker's loop sees it on its first check.
            _isWorking = true;
            _thdWork = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(_work_loop));
            _thdWork.Start();

            return 0;
        }

        /// <summary>
        /// Does nothing when idle; otherwise clears the flag and waits for the worker to close the
        /// MP4 and finish.
        /// </summary>
        public void StopWork()
        {
            if (!_isWorking) { return; }
            _isWorking = false;
            _thdWork.Join();
        }
    }

    /// <summary>
    /// Settings for one StreamUtil conversion; the four properties are meant for a property grid,
    /// and the public fields are set from code.
    /// </summary>
    public class StreamUtilInfo : BaseModel
    {
        ushort  _fpsNum;
        ushort  _fpsDen;
        int     _frameBegin;
        int     _frameEnd;

        public ushort FpsNum
        {
            get { return _fpsNum; }
            set
            {
                if (value >= 0 && value != _fpsNum)
                {
                    _fpsNum = value;
                    OnPropertyChanged("FpsNum");
                }
            }
        }

        public ushort FpsDen
        {
            get { return _fpsDen; }
            set
            {
                if (value >= 0 && value != _fpsDen)
                {
                    _fpsDen = value;
                    OnPropertyChanged("FpsDen");
                }
            }
        }

        /// <summary>
        /// FrameBegin must stay below FrameEnd, and invalid values are dropped with no notice. To
        /// move the range from 0..1 to 100..200, set FrameEnd to 200 first and then FrameBegin to
        /// 100; the other order rejects 100 because it is not below 1.
        /// </summary>
        public int FrameBegin
        {
            get { return _frameBegin; }
            set
            {
                if (value >= 0 && value < _frameEnd)
                {
                    _frameBegin = value;
                    OnPropertyChanged("FrameBegin");
                }
            }
        }

        public int FrameEnd
        {
            get { return _frameEnd; }
            set
            {
                if (value >= 0 && value > _frameBegin)
                {
                    _frameEnd = value;
                    OnPropertyChanged("FrameEnd");
                }
            }
        }

        //--------------------------------------------------

        public int PaletteType;
        /// <summary>
        /// Passed by ref into the native SetImage call, which is why it is a field and not a
        /// property.
        /// </summary>
        public WpfSDK.SDKDef.strech_control StrechControl;
        public string File_Stream;
        public string File_Mp4;
        /// <summary>
        /// Delegate that StreamUtil calls from its worker thread for progress and completion.
        /// </summary>
        public DEL_FrameConverted FrameConverted;

        /// <summary>
        /// Defaults to 50/1 fps and the range 0..1.
        /// </summary>
        public StreamUtilInfo()
        {
            _fpsNum = 50;
            _fpsDen = 1;
            _frameBegin = 0;
            _frameEnd = 1;
        }

        //--------------------------------------------------

        public static void CTD() // Change Type Descriptor
        {
            // Gives the four grid properties their order 0 to 3 and a display name looked up by
            // the same key, then registers them with XTypeDescriptor for this type.
            var t1 = typeof(StreamUtilInfo);

            var ctd = new Dictionary<string, Attribute[]>();

            var keys = new string[] { "FpsNum", "FpsDen", "FrameBegin", "FrameEnd" };
            var vals = new string[keys.Length];
            LanguageManager.GetValues(keys, vals);
            // The bound 3 matches the four keys above; adding a key means changing it too.
            for (int i = 0; i <= 3; i++)
            {
                var key = keys[i];
                var val = vals[i];
                ctd.Add(key, new List<Attribute>() {
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(val)}.ToArray());
            }

            XTypeDescriptor.SetCTD(t1, ctd, null);
        }
    }


    /// <summary>
    /// Owns the device session: an SDK login and IR preview, a separate RTSP preview for VIS,
    /// control and PTZ commands, serial data and recording. A handle of -1 means that part is not
    /// running.
    /// </summary>
    public class QuarerenWarden
    {
        /// <summary>
        /// Login handle from Quareren_Login; most commands return -1 while it is negative.
        /// </summary>
        int _userHandle;
        int _previewHandle;

        WpfSDK.SDKDef.QuarerenLoginInfo _loginInfo;
        WpfSDK.SDKDef.QuarerenPreviewInfo _previewInfo;
        WpfSDK.SDKDef.CameraBasicInfo _basicInfo;
        WpfSDK.SDKDef.FixInfo _fixInfo;
        internal
        WpfSDK.SDKDef.frame_file_header _structFFH;
        /// <summary>
        /// Never assigned, so it keeps its default value and is what handlers get when a frame
        /// reports an error.
        /// </summary>
        WpfSDK.SDKDef.DataFrame _dataFrameZero;

        /// <summary>
        /// Handler set by StartPreview for IR frames.
        /// </summary>
        DEL_FrameRecved _irFrameRecved;

        public int UserHandle => _userHandle;
        public int PreviewHandle => _previewHandle;

        public UInt16 irDataWidth => _basicInfo.DataWidth;
        public UInt16 irDataHeight => _basicInfo.DataHeight;

        /// <summary>
        /// SDK frame callback for the IR preview. On error the handler still gets a call, with the
        /// error code and _dataFrameZero in place of the SDK's frame.
        /// </summary>
        void funcPreviewCallback(int errorCode, ref WpfSDK.SDKDef.DataFrame dataFrame, IntPtr customData)
        {
            if (_irFrameRecved != null)
            {
                if (0 == errorCode)
                {
                    _irFrameRecved(errorCode, ref dataFrame);
                }
                else
                {
                    _irFrameRecved(errorCode, ref _dataFrameZero);
                }
            }
        }

        /// <summary>
        /// Any running IR preview is stopped first. Returns -1 if login fails, and -2 after logging
        /// out if fix info or preview start fails.
        /// </summary>
        int startPreview(ClsDevice clsDevice)
        {
            if (_previewHandle >= 0)
            {
                stopPreview();
            }

            _loginInfo.CameraAddr = clsDevice.IR_CameraIp;
            _loginInfo.Username = "";
            _loginInfo.Password = "";

            // Also fills _basicInfo, which gives the width, height and camera id used below and by
            // irDataWidth and irDataHeight.
            _userHandle = WpfSDK.SDKDef.QuarerenSDK.Quareren_Login(ref _loginInfo, ref _basicInfo);
            if (_userHandle < 0)
            {
                return -1;
            }

            // _structFFH is filled from the device data only when fix info is read.
            if (WpfSDK.SDKDef.QuarerenSDK.Quareren_GetFixInfo(_userHandle, ref _fixInfo) >= 0)
            {
                _structFFH.camera_id = _basicInfo.CameraId;
                _structFFH.width = _basicInfo.DataWidth;
                _structFFH.height = _basicInfo.DataHeight;
                _structFFH.fix_info = _fixInfo;

                // SetImage checks for this DataType, so it only acts on a preview started here.
                _previewInfo.DataType = 2;
                _previewHandle = WpfSDK.SDKDef.QuarerenSDK.Quareren_StartPreview(_userHandle, ref _previewInfo);
                if (_previewHandle >= 0)
                {
                    return 0;
                }

            }
            WpfSDK.SDKDef.QuarerenSDK.Quareren_Logout(_userHandle);
            _userHandle = -1;
            return -2;
        }

        /// <summary>
        /// Stops the preview before logging out, and resets each handle to -1 so later calls see no
        /// session.
        /// </summary>
        void stopPreview()
        {
            if (_previewHandle >= 0)
            {
                WpfSDK.SDKDef.QuarerenSDK.Quareren_StopPreview(_previewHandle);
                _previewHandle = -1;
                // Clearing DataType turns SetImage off until the next start.
                _previewInfo.DataType = 0;
            }
            if (_userHandle >= 0)
            {
                WpfSDK.SDKDef.QuarerenSDK.Quareren_Logout(_userHandle);
                _userHandle = -1;
            }
        }

        void pausePreview(int pause)
        {
            if (_previewHandle < 0) { return; }
            WpfSDK.SDKDef.QuarerenSDK.Quareren_PausePreview(_previewHandle, pause);
        }

        /// <summary>
        /// Returns -1 with no preview, else the SDK result; the filetype codes are chosen by the
        /// public save methods.
        /// </summary>
        int beginSave(string filename, int filetype)
        {
            if (_previewHandle < 0) { return -1; }
            return WpfSDK.SDKDef.QuarerenSDK.Quareren_BeginSave(_previewHandle, filename, filetype);
        }

        void endSave(int filetype)
        {
            if (_previewHandle < 0) { return; }
            WpfSDK.SDKDef.QuarerenSDK.Quareren_EndSave(_previewHandle, filetype);
        }

        //-------------------------------------------------------------------------------
        // 变量 visLight

        int _visPreviewHandle;

        /// <summary>
        /// RTSP address and transport for the VIS preview, filled in visStartPreview.
        /// </summary>
        WpfSDK.SDKDef.QuarerenRtspInfo _visRtspInfo;
        WpfSDK.SDKDef.QuarerenPreviewInfo _visPreviewInfo;

        public int visPreviewHandle => _visPreviewHandle;
        public UInt16 visDataWidth => _visPreviewInfo.OutputWidth;
        public UInt16 visDataHeight => _visPreviewInfo.OutputHeight;

        /// <summary>
        /// Created in the constructor and exposed through visHKDevice.
        /// </summary>
        WpfSDK.SDKDef.HKDevice _visHKDevice;
        public WpfSDK.SDKDef.HKDevice visHKDevice { get { return _visHKDevice; } }

        DEL_FrameRecved _visFrameRecved;

        /// <summary>
        /// Same as funcPreviewCallback but for the VIS preview and its handler.
        /// </summary>
        void visFuncPreviewCallback(int errorCode, ref WpfSDK.SDKDef.DataFrame dataFrame, IntPtr customData)
        {
            if (_visFrameRecved != null)
            {
                if (0 == errorCode)
                {
                    _visFrameRecved(errorCode, ref dataFrame);
                }
                else
                {
                    _visFrameRecved(errorCode, ref _dataFrameZero);
                }
            }
        }

        /// <summary>
        /// Builds an RTSP URL from the device settings and starts the VIS preview; returns 0 on
        /// success and -1 otherwise. The IR login is not needed here.
        /// </summary>
        int visStartPreview(ClsDevice clsDevice)
        {
            if (_visPreviewHandle >= 0)
            {
                visStopPreview();
            }

            string rtspFormat = @"rtsp://{0}:{1}@{2}" + (clsDevice.VIS_RtspSuffix ?? "").Replace("{", "{{").Replace("}", "}}");

            // A known format type replaces the default, and with it the suffix; placeholders are 0
            // for username, 1 for password and 2 for the IP.
            switch (clsDevice.VIS_RtspFormat)
            {
                case RtspFormatType.HK_Main:
                    rtspFormat = @"rtsp://{0}:{1}@{2}/h264/ch1/main/av_stream";
                    break;
                case RtspFormatType.DH_Main:
                    rtspFormat = @"rtsp://{0}:{1}@{2}/cam/realmonitor?channel=1&subtype=0";
                    break;
                case RtspFormatType.AB_Main:
                    rtspFormat = @"rtsp://{0}:{1}@{2}/type=0&id=0";
                    break;
                case RtspFormatType.XM_Main:
                    // This form puts the credentials in the path, not before the host.
                    rtspFormat = @"rtsp://{2}/user={0}&password={1}&channel=1&stream=0.sdp?real_stream";
                    break;

                default:
                    break;
            }

            // A formatting error is only logged, and the preview is still tried with whatever Url
            // the struct holds.
            try
            {
                _visRtspInfo.TransMode = (byte)clsDevice.VIS_RtspTrans;
                _visRtspInfo.Url = string.Format(rtspFormat, clsDevice.VIS_Username, clsDevice.VIS_Password, clsDevice.VIS_CameraIp);
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message);
            }

            // The frame size is read back from _visPreviewInfo through visDataWidth and
            // visDataHeight.
            _visPreviewInfo.DataType = 4;
            _visPreviewHandle = WpfSDK.SDKDef.QuarerenSDK.Quareren_StartPreviewRtsp(ref _visRtspInfo, ref _visPreviewInfo);

            if (_visPreviewHandle >= 0)
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Unlike stopPreview there is no logout, as the VIS stream has no login.
        /// </summary>
        void visStopPreview()
        {
            if (_visPreviewHandle >= 0)
            {
                WpfSDK.SDKDef.QuarerenSDK.Quareren_StopPreview(_visPreviewHandle);
                _visPreviewHandle = -1;
            }
        }

        void visPausePreview(int pause)
        {
            if (_visPreviewHandle < 0) { return; }
            WpfSDK.SDKDef.QuarerenSDK.Quareren_PausePreview(_visPreviewHandle, pause);
        }

        /// <summary>
        /// Same as beginSave but for the VIS preview handle.
        /// </summary>
        int visBeginSave(string filename, int filetype)
        {
            if (_visPreviewHandle < 0) { return -1; }
            return WpfSDK.SDKDef.QuarerenSDK.Quareren_BeginSave(_visPreviewHandle, filename, filetype);
        }

        void visEndSave(int filetype)
        {
            if (_visPreviewHandle < 0) { return; }
            WpfSDK.SDKDef.QuarerenSDK.Quareren_EndSave(_visPreviewHandle, filetype);
        }
        //-------------------------------------------------------------------------------
        // 变量 CtlX

        WpfSDK.SDKDef.CtlX _ctlx;

        /// <summary>
        /// Buffer for serial data sent to the device; its 31-byte array is made once and reused.
        /// </summary>
        WpfSDK.SDKDef.xxxserialportdata _spd;

        /// <summary>
        /// Both handles start at -1, and each SDK callback is put into its preview info here,
        /// before any preview starts.
        /// </summary>
        public QuarerenWarden()
        {
            _userHandle = -1;
            _previewHandle = -1;
            _previewInfo.CustomCallback = funcPreviewCallback;

            _visHKDevice = new WpfSDK.SDKDef.HKDevice();
            _visPreviewHandle = -1;
            _visPreviewInfo.CustomCallback = visFuncPreviewCallback;

            _spd = new WpfSDK.SDKDef.xxxserialportdata();
            _spd.data = new byte[31];
        }

        /// <summary>
        /// Starts both streams, infrared first. The larger of the two results is returned, so 0
        /// when either stream started.
        /// </summary>
        public int StartPreview(ClsDevice clsDevice, DEL_FrameRecved irFrameRecved, DEL_FrameRecved visFrameRecved)
        {
            _irFrameRecved = irFrameRecved;
            int ret, tmp;
            ret = startPreview(clsDevice);
            // The VIS stream is tried even when the IR start failed.
            _visFrameRecved = visFrameRecved;
            tmp = visStartPreview(clsDevice);
            return ret < tmp ? tmp : ret;
        }

        /// <summary>
        /// Stops IR, including logout, then VIS; each part is skipped if it is not running.
        /// </summary>
        public void StopPreview()
        {
            stopPreview();
            visStopPreview();
        }

        /// <summary>
        /// Pauses or resumes both previews with the same value; each is skipped if it is not
        /// running.
        /// </summary>
        public void PausePreview(int pause)
        {
            pausePreview(pause);
            visPausePreview(pause);
        }

        /// <summary>
        /// Returns -1 when not logged in, else the SDK result.
        /// </summary>
        public int SendControl(ref WpfSDK.SDKDef.Ctl ctl)
        {
            if (_userHandle < 0)
            {
                return -1;
            }
            return WpfSDK.SDKDef.QuarerenSDK.Quareren_SendControl(_userHandle, ref ctl);
        }

        public int SendControlX(ref WpfSDK.SDKDef.CtlX ctlx)
        {
            if (_userHandle < 0)
            {
                return -1;
            }
            return WpfSDK.SDKDef.QuarerenSDK.Quareren_SendControlX(_userHandle, ref ctlx);
        }

        /// <summary>
        /// Works only while the IR preview started by startPreview is running; otherwise the call
        /// is dropped.
        /// </summary>
        public void SetImage(ref WpfSDK.SDKDef.strech_control strechControl, int paletteType)
        {
            if (_previewHandle < 0 || _previewInfo.DataType != 2)
            {
                return;
            }
            WpfSDK.SDKDef.QuarerenSDK.Quareren_PreviewSetImage(_previewHandle, ref strechControl, paletteType);
        }

        /// <summary>
        /// Fills the shared _ctlx with a PTZ command and sends it; returns -1 when not logged in.
        /// </summary>
        public int PtzControl(WpfSDK.SDKDef.ePtzAction act, byte arg)
        {
            if (_userHandle < 0)
            {
                return -1;
            }
            _ctlx.Type = WpfSDK.SDKDef.CtlXType.CtlXType_ExecutePtz;
            _ctlx.PtzCmd.act = (byte)act;
            _ctlx.PtzCmd.arg = arg;
            return WpfSDK.SDKDef.QuarerenSDK.Quareren_SendControlX(_userHandle, ref _ctlx);
        }

        public int PtzControl_Stop(WpfSDK.SDKDef.ePtzAction act, byte arg)
        {
            // Sends Stop with argument 255, whatever values are passed in.
            return PtzControl(WpfSDK.SDKDef.ePtzAction.Stop, 255);
        }

        //--------------------------------------------------------------------------

        public int yrh600ef_setVisLight(byte bri)
        {
            if (_userHandle < 0)
            {
                return -1;
            }

            // Writes a 7-byte frame into the 31-byte buffer, and size tells the SDK how many bytes
            // to send.
            _spd.size = 7;
            var d = _spd.data;
            d[0] = 0xFF;
            d[1] = 0x01;
            d[2] = 0x00;
            d[3] = 0xA0;
            d[4] = 0x00;
            d[5] = bri;
            // Last byte is the low byte of the sum of bytes 1 to 5: for bri 0x80 the sum is 0x01 +
            // 0xA0 + 0x80 = 0x121, so the byte is 0x21.
            d[6] = (byte)((d[1] + d[2] + d[3] + d[4] + d[5]) & 0xFF);

            return WpfSDK.SDKDef.QuarerenSDK.Quareren_WriteSerialPortData(_userHandle, ref _spd);
        }

        //--------------------------------------------------------------------------

        public int SaveJpg(string fnIR, string fnVIS)
        {
            if (_userHandle < 0)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Needs a login. The VIS save is started first and its result discarded, so the return
        /// value shows only the IR save result.
        /// </summary>
        public int BeginSaveMp4(string fnIR, string fnVIS)
        {
            if (_userHandle < 0)
            {
                return -1;
            }

            visBeginSave(fnVIS, 3);

            // Returns -1 if the IR preview is not running even though the login is.
            return beginSave(fnIR, 3);
        }

        /// <summary>
        /// Ends both saves; each part does nothing if its preview is not running.
        /// </summary>
        public void EndSaveMp4()
        {
            visEndSave(3);

            endSave(3);
        }

        /// <summary>
        /// Saves only the IR stream, with filetype 2 here where the MP4 save uses 3; needs a
        /// running IR preview.
        /// </summary>
        public int BeginSaveStream(string fnIR)
        {
            if (_previewHandle < 0)
            {
                return -1;
            }

            // The file can be opened later by QuarerenStream or StreamUtil through
            // QuarerenPlayback_OpenFile.
            return beginSave(fnIR, 2);
        }

        public void EndSaveStream()
        {
            if (_previewHandle < 0) return;

            endSave(2);
        }
    }
}
