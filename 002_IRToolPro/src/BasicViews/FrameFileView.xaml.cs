/*
 * Shows one saved temperature frame file in a reusable dialog. The user can re-render it with
 * another palette, stretch, destripe or denoise setting, annotate it on the canvas, export its
 * temperatures as text and save it back. A native playback handle created in the constructor holds
 * the open file. ShowFile opens the file, reads its cover block and custom data into _canvasData,
 * applies the stored stretch and palette, reads frame 0 and loads the canvas before the window is
 * shown modally. Each setting change follows the same order: push the setting to the playback
 * handle, read frame 0 again into _structDataFrame, then refresh tempCanvas from _canvasData.
 */
using IRToolPro.BusiDef;
using MVVM;
using MVVM.Helpers;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WpfSDK;
using WpfSDK.BasicViews;
using WpfSDK.FileDef;
using WpfSDK.SDKDef;
using WpfSDK.TempCanvasDef;
using IRDestripConfig = WpfSDK.IRDestripConfig;
using IRDenoiseConfig = WpfSDK.IRDenoiseConfig;

namespace IRToolPro.BasicViews
{
    /// <summary>
    /// FrameFileView.xaml 的交互逻辑
    /// </summary>
    public partial class FrameFileView : Window, IDisposable
    {
        #region 属性/字段/构造和初始化
        /// <summary>单例</summary>
        public static FrameFileView Instance
        {
            get
            {
                // Built lazily on first access. If the constructor throws because the playback
                // handle could not be created, the assignment never happens, __instance stays null
                // and the next access tries again.
                if (__instance == null)
                {
                    __instance = new FrameFileView();
                    // Owned by the shell window, so it stays in front of it.
                    __instance.Owner = App.Instance.ShellView;
                }
                return __instance;
            }
        }
        private static FrameFileView __instance;
        /// <summary>是否强行关闭</summary>
        private bool _forceClose;

        /// <summary>关闭事件</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Unless ForceClose set the flag, any close request is cancelled and the window is
            // only hidden, so the singleton and its playback handle survive for the next ShowFile.
            if (_forceClose == false)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnClosing(e);
        }
        /// <summary>强行关闭</summary>
        public static void ForceClose()
        {
            if (__instance == null)
            {
                return;
            }
            // The flag must be set before Close so OnClosing lets the close go through; clearing
            // the static afterwards makes the next Instance access build a fresh window with a new
            // playback handle.
            __instance._forceClose = true;
            __instance.Close();
            __instance = null;
        }
        #endregion

        #region IDisposable
        /// <summary>释放资源</summary>
        public void Dispose()
        {
            // Releases the native playback handle created in the constructor; after this the
            // window can no longer open or render files.
            QuarerenPlayback.QuarerenPlayback_Free(ref _ptrPlayback);
        }
        #endregion

        #region 字段
        /// <summary>画板数据</summary>
        private TempCanvasData _canvasData = new TempCanvasData();
        /// <summary>去条纹配置数据</summary>
        private IRDestripConfig _destripConfig = new IRDestripConfig();
        /// <summary>DENOISE 配置数据</summary>
        private IRDenoiseConfig _denoiseConfig = new IRDenoiseConfig();
        /// <summary>读取温度数据的指针</summary>
        private IntPtr _ptrPlayback = IntPtr.Zero;
        /// <summary>配置流文件</summary>
        private TempFrameFile _structTFF;
        /// <summary>读取文件的数据</summary>
        private DataFrame _structDataFrame;
        /// <summary>温度文件信息</summary>
        private TempFileInfo _tfi;
        #endregion
        /// <summary>构造和初始化</summary>
        private FrameFileView()
        {
            this.RegisterCommands();
            InitializeComponent();
            // Every other method passes this handle to the playback API, so failing to create it
            // aborts construction instead of leaving a window that cannot render anything.
            _ptrPlayback = QuarerenPlayback.QuarerenPlayback_Create();
            if (_ptrPlayback == IntPtr.Zero)
            {
                throw new Exception("QuarerenPlayback_Create, fail");
            }
            /* 处理色表 */
            ListCollectionView lcvPalette = new ListCollectionView(SDKContext.Palettes.ToList());
            cmbPalette.ItemsSource = lcvPalette;
            cmbPalette.SelectedIndex = 5;

            // All five tool buttons share one handler, which reads the tool name from each
            // button's Tag.
            btnMouse.PreviewMouseDown += btnTool_PreviewMouseDown;
            btnSelect.PreviewMouseDown += btnTool_PreviewMouseDown;
            btnPoint.PreviewMouseDown += btnTool_PreviewMouseDown;
            btnPolyline.PreviewMouseDown += btnTool_PreviewMouseDown;
            btnPolygon.PreviewMouseDown += btnTool_PreviewMouseDown;

            // Whenever the canvas selection changes, the selected measurement item is shown in the
            // property grid.
            tempCanvas.callbackSelectedItemChanged = changeItem;
            
            // Hidden rather than collapsed when disabled in AppConfig, so the buttons keep their
            // space in the layout.
            btnConfigDestrip.Visibility = AppConfig.__destrip ? Visibility.Visible : Visibility.Hidden;
            btnConfigDenoise.Visibility = AppConfig.__denoise ? Visibility.Visible : Visibility.Hidden;
        }


        #region 处理
        /// <summary>修改当前的选中的Item</summary>
        private void changeItem(object item)
        {
            pgMeasure.SelectedObject = item;
        }

        /// <summary>选择工具</summary>
        private void btnTool_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Tag must hold the exact, case-sensitive name of a ToolType member, otherwise
            // Enum.Parse throws.
            ToolType canvasType = (ToolType)Enum.Parse(typeof(ToolType), (sender as System.Windows.Controls.RadioButton).Tag as string);
            tempCanvas.Tool = canvasType;
            // Marking the press handled stops it from routing further once the canvas tool has
            // been switched.
            e.Handled = true;
        }

        /// <summary>修改色表</summary>
        private void cmbPalette_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var item = cmbPalette.SelectedItem as InfraredPalette;
            // Skips a null selection and a repeat of the current palette, avoiding a needless
            // re-read of the frame.
            if (item == null || _canvasData.StructCustom.palette == item.Type)
            {
                return;
            }
            // Stretch flags are cleared before the struct is sent with the new palette. The
            // palette is stored in _canvasData before the native calls, so if ReadFrame fails the
            // canvas data already holds the new palette while the picture is not redrawn.
            _canvasData.StructCustom.sc.flags = (StrechControlFlags)0;
            _canvasData.StructCustom.palette = item.Type;
            QuarerenPlayback.QuarerenPlayback_SetImage(_ptrPlayback, ref _canvasData.StructCustom.sc,
                ref _canvasData.StructCustom.palette);
            // Frame 0 is read again so the playback layer regenerates the bitmap with the new
            // palette; the canvas is then refreshed with the Bmp_Palette flag.
            int ret = QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, 0, ref _structDataFrame);
            if (ret < 0)
            {
                return;
            }
            tempCanvas.ChangeData(_canvasData, TempCanvasDataFlags.Bmp_Palette);
        }

        /// <summary>修改伸展参数</summary>
        private void btnChangeStrech_Click(object sender, RoutedEventArgs e)
        {
            // Pulls the stretch and palette currently applied in the playback handle into
            // _canvasData so the dialog opens with live values, and passes changeStrech as the
            // callback for the user's edit.
            QuarerenPlayback.QuarerenPlayback_GetImage(_ptrPlayback, ref _canvasData.StructCustom.sc,
                ref _canvasData.StructCustom.palette);
            ChangeStrechView.Instance.ShowStrech(ref _canvasData.StructCustom.sc, _canvasData.StructCustom.palette, changeStrech);
        }
        /// <summary>修改伸展</summary>
        private void changeStrech(ref strech_control sc, int paletteType)
        {
            // Unlike the palette handler, _canvasData is updated only after ReadFrame succeeds. A
            // failed read leaves the stored stretch and palette unchanged even though SetImage has
            // already been called.
            QuarerenPlayback.QuarerenPlayback_SetImage(_ptrPlayback, ref sc, ref paletteType);
            int ret = QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, 0, ref _structDataFrame);
            if (ret < 0)
            {
                return;
            }
            _canvasData.StructCustom.sc = sc;
            _canvasData.StructCustom.palette = paletteType;
            tempCanvas.ChangeData(_canvasData, TempCanvasDataFlags.Bmp_Palette);
        }

        /// <summary>修改去条纹</summary>
        private void btnChangeDestrip_Click(object sender, RoutedEventArgs e)
        {
            // The config buffer is passed with mode 0 before the dialog opens, while changeDestrip
            // passes the edited buffer with mode 1.
            QuarerenPlayback.QuarerenPlayback_ConfigDestrip(_ptrPlayback, ref _destripConfig._bin, 0);
            ChangeDestripView.Instance.ShowConfig(_destripConfig, changeDestrip);
        }
        /// <summary>修改去条纹</summary>
        private void changeDestrip(IRDestripConfig config)
        {
            // A failed configuration or frame read returns without redrawing. _canvasData itself
            // is not changed; only the frame bitmap is regenerated before the refresh.
            int ret = QuarerenPlayback.QuarerenPlayback_ConfigDestrip(_ptrPlayback, ref config._bin, 1);
            if (ret < 0)
            {
                return;
            }
            ret = QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, 0, ref _structDataFrame);
            if (ret < 0)
            {
                return;
            }
            tempCanvas.ChangeData(_canvasData, TempCanvasDataFlags.Bmp_Palette);
        }

        /// <summary>修改降噪</summary>
        private void btnChangeDenoise_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as destripe: mode 0 on _denoiseConfig before showing the dialog, mode 1
            // with the edited config in changeDenoise, then a re-read of frame 0 and a canvas
            // refresh.
            QuarerenPlayback.QuarerenPlayback_ConfigDenoise(_ptrPlayback, ref _denoiseConfig._bin, 0);
            ChangeDenoiseView.Instance.ShowConfig(_denoiseConfig, changeDenoise);
        }
        /// <summary>修改降噪</summary>
        private void changeDenoise(IRDenoiseConfig config)
        {
            int ret = QuarerenPlayback.QuarerenPlayback_ConfigDenoise(_ptrPlayback, ref config._bin, 1);
            if (ret < 0)
            {
                return;
            }
            ret = QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, 0, ref _structDataFrame);
            if (ret < 0)
            {
                return;
            }
            tempCanvas.ChangeData(_canvasData, TempCanvasDataFlags.Bmp_Palette);
        }
        #endregion

        #region 保存相关
        /// <summary>保存</summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves back under the name of the file opened by ShowFile, apart from the extension
            // change SaveFile applies to .bmp and .png names.
            SaveFile(_tfi.Filename);
        }
        /// <summary>保存并关闭</summary>
        private void btnSaveAndClose_Click(object sender, RoutedEventArgs e)
        {
            // Close runs whatever SaveFile returns and, since _forceClose is false, only hides the
            // window.
            SaveFile(_tfi.Filename);
            Close();
        }
        /// <summary>关闭</summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>导出TEXT文件</summary>
        private void btnExportText_Click(object sender, RoutedEventArgs e)
        {
            // The suggested name is the short file name plus .txt; a null from the dialog means
            // the user cancelled.
            string exportFilename = _tfi.FilenameShort + ".txt";
            exportFilename = DialogHelper.SaveFileDialog(exportFilename, ".txt", "text(*.txt)|*.txt");
            if (exportFilename == null)
            {
                return;
            }
            // Exports the header and temperature buffers of the frame last read into
            // _structDataFrame, which is frame 0 as rendered with the latest settings.
            QuarerenSDK.Quareren_ExportText(_structDataFrame.Head, _structDataFrame.Temp, exportFilename);
        }
        /// <summary>转换一帧文件，并保存到指定文件</summary>
        private int SaveFile(string filename)
        {
            // Names ending in .bmp or .png get their last four characters replaced with .jpg, e.g.
            // "a.png" (length 5) keeps "a" and becomes "a.jpg". The check is case-sensitive, so
            // ".PNG" stays as it is.
            if (filename.EndsWith(".bmp") || filename.EndsWith(".png"))
            {
                int index = filename.Length;
                filename = filename.Substring(0, index - 4) + ".jpg";
            }
            /* 配置 */
            _canvasData.CoverImageSize = SDKContext.Const_CoverImageSizeMax;
            // The cover is rendered at the maximum cover size into a local copy of the current
            // cover bitmap. The canvas annotations are then written into _canvasData before
            // WriteCustom serialises them into the custom block.
            WriteableBitmap wbCover = _tfi.wbCover;
            tempCanvas.SaveCoverImage(_canvasData, ref wbCover);
            tempCanvas.SaveData(_canvasData);

            /* 修改完成后再次保存 */
            _canvasData.WriteCustom();
            // The cover size chosen above is copied into _structTFF, which is passed to the
            // playback handle together with the target name.
            _structTFF.coverImageSize = _canvasData.CoverImageSize;
            int ret = QuarerenPlayback.QuarerenPlayback_SaveFile(_ptrPlayback, ref _structTFF, filename);
            // The file info's cover bitmap is replaced only on a zero return, so a failed save
            // keeps the old thumbnail; the raw code goes back to the caller.
            if (ret == 0)
            {
                _tfi.wbCover = wbCover; // 应用修改
            }
            return ret;
        }
        #endregion

        #region 外部函数
        /// <summary>显示文件</summary>
        public void ShowFile(TempFileInfo tfi)
        {
            // Each failed step returns without showing the window, and _tfi keeps pointing at the
            // previously shown file.
            int ret = QuarerenPlayback.QuarerenPlayback_OpenFile(_ptrPlayback, tfi.Filename, tfi.Filetype);
            if(ret < 0)
            {
                return;
            }
            // Reads the cover block whose cover image and custom data pointers are handed to
            // _canvasData; ReadCustom then decodes the stored stretch, palette and canvas items.
            ret = QuarerenPlayback.QuarerenPlayback_ReadCover(_ptrPlayback, ref _structTFF);
            if(ret < 0)
            {
                return;
            }
            
            /* 读取自定义数据 */
            _canvasData.PtrCoverImage = _structTFF.coverImage;
            _canvasData.PtrCustom = _structTFF.custom;
            _canvasData.ReadCustom();

            /* 设置伸展参数 */
            QuarerenPlayback.QuarerenPlayback_SetImage(_ptrPlayback, ref _canvasData.StructCustom.sc, ref _canvasData.StructCustom.palette);

            // The stored stretch and palette are applied before frame 0 is read, so the first
            // bitmap already uses the saved look.
            ret = QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, 0, ref _structDataFrame);
            if(ret < 0)
            {
                return;
            }
            // The canvas keeps raw pointers into the frame buffers plus a managed copy of the
            // header marshalled from the head pointer.
            _canvasData.PtrDfh = _structDataFrame.Head;
            _canvasData.PtrDfd = _structDataFrame.Temp;
            _canvasData.PtrBfd = _structDataFrame.Bmp;
            _canvasData.Dfh = (DataFrameHeader)Marshal.PtrToStructure(_structDataFrame.Head, typeof(DataFrameHeader));
            if (ret < 0)
            {
                return;
            }
            ret = tempCanvas.LoadData(_canvasData);
            if(ret < 0)
            {
                return;
            }
            cmbPalette.SelectionChanged -= cmbPalette_SelectionChanged;
            // SelectedIndex is taken directly from the palette number, so SDKContext.Palettes must
            // be ordered by palette value. The handler is detached meanwhile so this sync does not
            // trigger a re-render.
            cmbPalette.SelectedIndex = _canvasData.StructCustom.palette;
            cmbPalette.SelectionChanged += cmbPalette_SelectionChanged;
            // The file info is stored only after loading succeeded; save and export use its names.
            _tfi = tfi;
            pgFile.SelectedObject = tfi;
            Title = string.Format("{0}, {1}", MVVM.LanguageManager.GetValue("FrameFileView"), tfi.FilenameShort);
            // ShowDialog blocks the caller while the window is shown modally.
            this.ShowDialog();
        }
        #endregion
    }
}
