/*
 * Hosts a single reusable modal window in which a measurement template is edited over one thermal
 * data frame. ShowConfig loads the frame into a native playback handle that is created once per
 * window. It renders the frame with the RainBow palette, copies the template into the shared
 * canvas data and blocks in ShowDialog. Palette and stretch changes each call SetImage, re-read
 * frame 0 and tell the canvas to redraw. Save writes the canvas back into the same canvas data and
 * sets IsSaved, which the caller can read after ShowDialog returns.
 */
namespace IRToolPro.Views
{
    using MVVM;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using WpfSDK;
    using WpfSDK.BasicViews;
    using WpfSDK.SDKDef;
    using WpfSDK.TempCanvasDef;

    public partial class ConfigMeasureView : Window, IDisposable
    {
        /// <summary>
        /// The lazily created shared window; it is reset to null only by ForceClose.
        /// </summary>
        private static ConfigMeasureView __instance;
        /// <summary>
        /// When false, closing only hides the window so it can be shown again.
        /// </summary>
        private bool _forceClose;
        private bool _isDisposed;
        /// <summary>
        /// Native playback handle created in the constructor and freed by Dispose.
        /// </summary>
        private IntPtr _ptrPlayback;
        private readonly TempCanvasData _canvasData;
        private bool _isSaved;
        /// <summary>
        /// Working copy of the caller's frame; ReadFrame refills it after each image setting
        /// change.
        /// </summary>
        private DataFrame _dataFrameStruct;

        public static ConfigMeasureView Instance
        {
            get
            {
                // The first access builds the window and sets its owner, so the shell window must
                // already exist by then.
                if (__instance == null)
                {
                    __instance = new ConfigMeasureView();
                    __instance.Owner = App.Instance.ShellView;
                }
                return __instance;
            }
        }

        /// <summary>
        /// The user's close only hides the window and keeps its native handle and canvas state for
        /// the next ShowConfig; only ForceClose really closes it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_forceClose == false)
            {
                e.Cancel = true;
                this.Hide();
            }
            base.OnClosing(e);
        }

        public static void ForceClose()
        {
            if (__instance == null)
                return;
            __instance._forceClose = true;
            __instance.Close();
            // The next Instance access builds a new window, including a new native handle.
            __instance = null;
        }
        public void Dispose()
        {
            // The guard frees the native handle at most once, however often Dispose is called.
            if (!_isDisposed)
            {
                _isDisposed = true;
                QuarerenPlayback.QuarerenPlayback_Free(ref _ptrPlayback);
            }
        }
        public TempCanvasData CanvasData
        {
            get { return _canvasData; }
        }
        private ConfigMeasureView()
        {
            MaterialDesignWindow.RegisterCommands(this);
            InitializeComponent();

            _ptrPlayback = QuarerenPlayback.QuarerenPlayback_Create();
            // A zero handle aborts construction, so Instance throws and leaves the stored instance
            // null.
            if (_ptrPlayback == IntPtr.Zero)
                throw new Exception("QuarerenPlayback_Create, fail");
            _canvasData = new TempCanvasData();

            var lcvPalettes = new System.Windows.Data.ListCollectionView(SDKContext.Palettes.ToList());
            cmbPalette.ItemsSource = lcvPalettes;
            // The palette enum value is used as a list index, so the palette list order must match
            // the enum values.
            cmbPalette.SelectedIndex = (int)xxxpalette.RainBow;

            // All tool buttons share one handler, which reads each button's Tag string as a
            // ToolType name.
            this.btnMouse.PreviewMouseDown += btnTool_PreviewMouseDown;
            this.btnSelect.PreviewMouseDown += btnTool_PreviewMouseDown;
            this.btnPoint.PreviewMouseDown += btnTool_PreviewMouseDown;
            this.btnPolyline.PreviewMouseDown += btnTool_PreviewMouseDown;
            this.btnPolygon.PreviewMouseDown += btnTool_PreviewMouseDown;
            this.btnShield.PreviewMouseDown += btnTool_PreviewMouseDown;
            this.pgMeasure.SelectedObject = tempCanvas.SelectedItem;

            tempCanvas.callbackSelectedItemChanged = selectedItemChanged;
        }
        private void selectedItemChanged(object item)
        {
            this.pgMeasure.SelectedObject = item;
        }
        private void btnTool_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Enum.Parse throws if a button's Tag is not exactly a ToolType name.
            ToolType tool = (ToolType)Enum.Parse(typeof(ToolType), ((sender as RadioButton).Tag as string));
            this.tempCanvas.Tool = tool;
            // Marks the press handled so routing does not carry it any further.
            e.Handled = true;
        }
        private void cmbPalette_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InfraredPalette palette = cmbPalette.SelectedItem as InfraredPalette;
            // Nothing is done when there is no selection or the palette is already in use, which
            // avoids needless native calls.
            if (palette == null || _canvasData.StructCustom.palette == palette.Type)
                return;

            // Clears every stretch flag before the new palette is applied.
            _canvasData.StructCustom.sc.flags = (StrechControlFlags)0;
            _canvasData.StructCustom.palette = palette.Type;
            QuarerenPlayback.QuarerenPlayback_SetImage(_ptrPlayback, ref _canvasData.StructCustom.sc, ref _canvasData.StructCustom.palette);

            // Frame 0 is re-rendered with the new settings; on failure the canvas keeps its old
            // image.
            int err = QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, 0, ref _dataFrameStruct);
            if (err < 0)
                return;

            tempCanvas.ChangeData(_canvasData, TempCanvasDataFlags.Bmp_Palette);
        }
        private void btnChangeStrech_Click(object sender, RoutedEventArgs e)
        {
            // Fetches the current native stretch and palette first, so the editor opens with the
            // values in use.
            QuarerenPlayback.QuarerenPlayback_GetImage(_ptrPlayback, ref _canvasData.StructCustom.sc, ref _canvasData.StructCustom.palette);
            ChangeStrechView.Instance.ShowStrech(ref _canvasData.StructCustom.sc, _canvasData.StructCustom.palette, changeStrech);
        }
        /// <summary>
        /// Callback from the stretch editor, which passes its settings by ref. They are stored in
        /// canvas data only after the frame re-renders, so a failed read leaves the stored settings
        /// unchanged.
        /// </summary>
        private void changeStrech(ref strech_control sc, int paletteType)
        {
            QuarerenPlayback.QuarerenPlayback_SetImage(_ptrPlayback, ref sc, ref paletteType);

            int err = QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, 0, ref _dataFrameStruct);
            if (err < 0)
                return;
            _canvasData.StructCustom.sc = sc;
            _canvasData.StructCustom.palette = paletteType;
            tempCanvas.ChangeData(_canvasData, TempCanvasDataFlags.Bmp_Palette);
        }
        private void btnSaveAndClose_Click(object sender, RoutedEventArgs e)
        {
            SaveConfig();
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Writes the canvas edits into the shared canvas data; the caller sees them through
        /// CanvasData.
        /// </summary>
        private void SaveConfig()
        {
            tempCanvas.SaveData(_canvasData);
            _isSaved = true;
        }
        public bool IsSaved
        {
            get { return _isSaved; }
        }
        public void ShowConfig(ref DataFrame dataFrame, ref MeasureTemplate mt)
        {
            // Cleared first so that an early return or a plain close reports nothing saved.
            _isSaved = false;
            _dataFrameStruct = dataFrame;

            // Any native failure returns before ShowDialog, so the window never appears and
            // IsSaved stays false.
            int err = QuarerenPlayback.QuarerenPlayback_OpenMem(_ptrPlayback, _dataFrameStruct.Head, _dataFrameStruct.Temp);
            if (err < 0)
                return;
            QuarerenPlayback.QuarerenPlayback_GetImage(_ptrPlayback, ref _canvasData.StructCustom.sc, ref _canvasData.StructCustom.palette);
            // The palette is forced to RainBow whatever the frame held, then applied and rendered.
            _canvasData.StructCustom.palette = (int)xxxpalette.RainBow;
            QuarerenPlayback.QuarerenPlayback_SetImage(_ptrPlayback, ref _canvasData.StructCustom.sc, ref _canvasData.StructCustom.palette);
            err = QuarerenPlayback.QuarerenPlayback_ReadFrame(_ptrPlayback, 0, ref _dataFrameStruct);
            if (err < 0)
                return;

            // The canvas uses the frame's native header, temperature and bitmap pointers directly.
            _canvasData.PtrDfh = _dataFrameStruct.Head;
            _canvasData.PtrDfd = _dataFrameStruct.Temp;
            _canvasData.PtrBfd = _dataFrameStruct.Bmp;
            // Copies the native header into a managed structure.
            _canvasData.Dfh = (DataFrameHeader)Marshal.PtrToStructure(_dataFrameStruct.Head, typeof(DataFrameHeader));

            _canvasData.StructCustom.palette = (int)xxxpalette.RainBow;
            _canvasData.StructCustom.mt.Copy(ref mt);

            // Clears the property grid so it shows no item from a previous session while the new
            // data loads.
            this.pgMeasure.SelectedObject = null;
            err = tempCanvas.LoadData(_canvasData);
            if (err < 0)
                return;
            // Detaches the handler while syncing the combo box, so this sync triggers no SetImage
            // or ReadFrame.
            cmbPalette.SelectionChanged -= cmbPalette_SelectionChanged;
            cmbPalette.SelectedIndex = _canvasData.StructCustom.palette;
            cmbPalette.SelectionChanged += cmbPalette_SelectionChanged;

            tempCanvas.Tool = ToolType.Mouse;
            this.Title = string.Format(LanguageManager.GetValue("ConfigMeasure"));
            // Blocks until the window is hidden by a close or by Save and Close.
            this.ShowDialog();
            return;
        }
    }
}
