/*
 * Shows an infrared image and a visible-light image side by side on one canvas and lets the user
 * draw measurement and shield overlays on the infrared side. WardenCanvas routes mouse input to
 * the tool chosen by the Tool property and keeps each overlay in its own visual collection and in
 * typed lists. Frames arrive through BeginUpdate, then UpdateIR or UpdateVIS; EndUpdate clears the
 * state and mouse input is ignored until the next BeginUpdate. WardenCanvasD2D holds the fixed
 * layout, the bitmaps, the frame pointers and the scale factors, converts between data and display
 * coordinates, and owns the unmanaged buffer that SaveIR and SaveVIS fill. WardenCanvasData moves
 * a settings struct to and from an unmanaged block.
 */
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfSDK.SDKDef;

namespace WpfSDK.WardenCanvasDef
{
    public class WardenCanvas : System.Windows.Controls.Canvas
    {
        /// <summary>
        /// Indexed by the ToolType value cast to int; ten slots, of which the constructor fills
        /// nine, so unfilled slots stay null and the mouse handlers test for that.
        /// </summary>
        private ToolBase[] _tools;
        public ToolType Tool
        {
            get
            {
                return (ToolType)GetValue(ToolProperty);
            }
            set
            {
                // Only indexes 0 to 9, the array length, are accepted, and anything else is
                // silently ignored. Values set through a binding or SetValue go straight to the
                // property system and skip both this check and the cursor change.
                int index = (int)value;
                if (index >= 0 && index < 10)
                {
                    SetValue(ToolProperty, value);
                    _tools[index].SetCursor(this);
                }
            }
        }
        public static readonly DependencyProperty ToolProperty;
        /// <summary>
        /// Adds the mouse-readout item to the visual children when the Mouse tool is chosen and
        /// removes it for any other tool. The Contains checks keep it from being added twice or
        /// removed when absent, and its data is cleared each time it is shown again.
        /// </summary>
        private static void ToolChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            WardenCanvas c2 = (dependencyObject as WardenCanvas);
            ToolType tool_new = (ToolType)args.NewValue;
            if (tool_new == ToolType.Mouse)
            {
                if (!c2._visualList.Contains(c2._mouseItem))
                {
                    c2._mouseItem.ClearData();
                    c2._visualList.Add(c2._mouseItem);
                }
            }
            else
            {
                if (c2._visualList.Contains(c2._mouseItem))
                {
                    c2._visualList.Remove(c2._mouseItem);
                }
            }
        }

        /// <summary>
        /// Negative values are ignored; the metadata default is 1.
        /// </summary>
        public int LMID
        {
            get
            {
                return (int)GetValue(LMIDProperty);
            }
            set
            {
                if (value >= 0)
                {
                    SetValue(LMIDProperty, value);
                }
            }
        }
        public static readonly DependencyProperty LMIDProperty;
        /// <summary>
        /// Registered as the change callback but does nothing.
        /// </summary>
        private static void LMIDChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
        }
        /// <summary>
        /// Tool defaults to Select and LMID to 1. A default value raises no change callback, so
        /// ToolChanged first runs on the first real change.
        /// </summary>
        static WardenCanvas()
        {
            PropertyMetadata metadata = new PropertyMetadata(ToolType.Select, ToolChanged);
            ToolProperty = DependencyProperty.Register(
                "Tool",
                typeof(ToolType),
                typeof(WardenCanvas),
                metadata);

            metadata = new PropertyMetadata(1, LMIDChanged);
            LMIDProperty = DependencyProperty.Register(
                "LMID",
                typeof(int),
                typeof(WardenCanvas),
                metadata);
        }


        /// <summary>
        /// Next measure id, counting measure items only and not shields; for example LMID 1 with
        /// three measures gives 4.
        /// </summary>
        public int LMNewId
        {
            get
            {
                return LMID + _measureList.Count;
            }
        }

        /// <summary>
        /// The canvas's own visual children, exposed through the VisualChildrenCount and
        /// GetVisualChild overrides. Every overlay must be in this collection for drawing and
        /// hit-testing, in _itemBaseList, and in either _measureList or _shieldList; the add and
        /// delete methods keep all three in step.
        /// </summary>
        internal readonly VisualCollection _visualList;
        internal readonly WardenCanvasD2D _D2D;
        private readonly MainItem _mainItem;
        internal List<MeasureItem> _measureList;
        internal List<ShieldItem> _shieldList;
        internal List<ItemBase> _itemBaseList;
        private readonly MouseItem _mouseItem;
        private ContextMenu _contextMenu;
        private MenuItem _miDelete;
        private MenuItem _miDeleteAll;
        public Callback_SelectedItemChanged callbackSelectedItemChanged = null;
        /// <summary>
        /// Either the selected overlay or _mainItem when nothing is selected; it starts as
        /// _mainItem.
        /// </summary>
        private Object _selectedItem;

        /// <summary>
        /// Holds the irInited and visInited bits set by BeginUpdate; EndUpdate resets it to None,
        /// which makes every mouse handler return at once.
        /// </summary>
        private WardenCanvasFlags _flags;


        //检测点（point）的右键菜单。
        //线（polyline）与闭线（polygon）不用右键菜单，而是右键直接结束。
        private enum ContextMenuType
        {
            Delete,
            DeleteAll,
        }

        /// <summary>
        /// In design mode only the visual collection is created, so every other field stays null
        /// there.
        /// </summary>
        public WardenCanvas()
        {
            _visualList = new VisualCollection(this);

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // _mainItem and _mouseItem take this canvas, so they must be created after _visualList
            // and before the tools that use them.
            _D2D = new WardenCanvasD2D();
            _mainItem = new MainItem(this);
            _measureList = new List<MeasureItem>();
            _shieldList = new List<ShieldItem>();
            _itemBaseList = new List<ItemBase>();
            _mouseItem = new MouseItem(this);

            _tools = new ToolBase[10];
            _tools[(int)ToolType.Select] = new ToolSelect();
            _tools[(int)ToolType.Mouse] = new ToolMouse(this._mouseItem);
            _tools[(int)ToolType.Point] = new ToolPoint();
            _tools[(int)ToolType.Line] = new ToolLine();
            _tools[(int)ToolType.Rectangle] = new ToolRectangle();
            _tools[(int)ToolType.Ellipse] = new ToolEllipse();
            _tools[(int)ToolType.Polyline] = new ToolPolyline();
            _tools[(int)ToolType.Polygon] = new ToolPolygon();
            _tools[(int)ToolType.Shield] = new ToolShield();

            MouseDown += new MouseButtonEventHandler(C2Canvas_MouseDown);
            MouseMove += new MouseEventHandler(C2Canvas_MouseMove);
            MouseUp += new MouseButtonEventHandler(C2Canvas_MouseUp);
            MouseWheel += new MouseWheelEventHandler(C2Canvas_MouseWheel);

            CreateContextMenu();
            _selectedItem = _mainItem;
            // Fixed size from the layout constants: 640 * 2 + 80 = 1360 wide by 480 high.
            this.Width = WardenCanvasD2D.ConstOutputWidth;
            this.Height = WardenCanvasD2D.ConstOutputHeight;
        }


        // Provide a required override for the VisualChildrenCount property.
        protected override int VisualChildrenCount
        {
            get { return _visualList.Count; }
        }

        // Provide a required override for the GetVisualChild method.
        protected override Visual GetVisualChild(int index)
        {
            return _visualList[index];
        }

        /// <summary>
        /// The left button goes to the current tool. For tools other than the multi-point ones the
        /// right button opens the context menu; for the multi-point ones the right button acts only
        /// on release.
        /// </summary>
        private void C2Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ToolType toolType = Tool;
            ToolBase toolBase = _tools[(int)toolType];
            if (toolBase == null || _flags == WardenCanvasFlags.None)
            {
                return;
            }
            if (e.ChangedButton == MouseButton.Left)
            {
                toolBase.OnMouseDown(this, e);
            }
            else
            {
                if (e.ChangedButton == MouseButton.Right)
                {
                    //对于Polyline、Polygon与Shield，右键表示结束，与鼠标松开一样。
                    //对于其他工具，右键表示显示右键菜单。
                    if (toolType != ToolType.Polyline && toolType != ToolType.Polygon && toolType != ToolType.Shield)
                    {
                        ShowContextMenu(e);
                    }
                }
            }
        }

        private void C2Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            ToolType toolType = Tool;
            ToolBase toolBase = _tools[(int)toolType];
            if (toolBase == null || _flags == WardenCanvasFlags.None)
            {
                return;
            }
            // Moves made while the right or middle button is held are not passed to the tool.
            if (e.RightButton != MouseButtonState.Pressed &&
                e.MiddleButton != MouseButtonState.Pressed)
            {
                toolBase.OnMouseMove(this, e);
            }
        }

        private void C2Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ToolType toolType = Tool;
            ToolBase toolBase = _tools[(int)toolType];
            if (toolBase == null || _flags == WardenCanvasFlags.None)
            {
                return;
            }
            // Only a left release, or a right release for the multi-point tools, reaches the
            // tool's OnMouseUp.
            if (e.ChangedButton == MouseButton.Left)
            {
                toolBase.OnMouseUp(this, e);
            }
            else
            {
                if (e.ChangedButton == MouseButton.Right)
                {
                    if (toolType == ToolType.Polyline || toolType == ToolType.Polygon || toolType == ToolType.Shield)
                    {
                        toolBase.OnMouseUp(this, e);
                    }
                }
            }

        }

        /// <summary>
        /// Checks the same guard as the other handlers but does nothing with the wheel.
        /// </summary>
        private void C2Canvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ToolType toolType = Tool;
            ToolBase toolBase = _tools[(int)toolType];
            if (toolBase == null || _flags == WardenCanvasFlags.None)
            {
                return;
            }
        }

        /// <summary>
        /// LanguageManager.GetValues fills strs in the same order as keys, so strs[0] is the Delete
        /// label and strs[1] the DeleteAll label. Each item's Tag carries its ContextMenuType so
        /// that one click handler can dispatch both.
        /// </summary>
        private void CreateContextMenu()
        {
            string[] keys = new string[]
            {
                 "Delete" ,
                "DeleteAll"
            };
            string[] strs = new string[keys.Length];

            LanguageManager.GetValues(keys, strs);
            _contextMenu = new ContextMenu();
            _miDelete = new MenuItem();
            _miDelete.Header = strs[0];
            _miDelete.Click += new System.Windows.RoutedEventHandler(this.menuItem_Click);
            _miDelete.Tag = ContextMenuType.Delete;
            _contextMenu.Items.Add(_miDelete);
            _miDeleteAll = new MenuItem();
            _miDeleteAll.Header = strs[1];
            _miDeleteAll.Click += new System.Windows.RoutedEventHandler(this.menuItem_Click);
            _miDeleteAll.Tag = ContextMenuType.DeleteAll;
            _contextMenu.Items.Add(_miDeleteAll);
        }
        private void menuItem_Click(object sender, RoutedEventArgs e)
        {
            ContextMenuType ct = (ContextMenuType)((MenuItem)sender).Tag;
            switch (ct)
            {
                case ContextMenuType.Delete:
                    ItemBase_Delete();
                    break;
                case ContextMenuType.DeleteAll:
                    ItemBase_DeleteAll();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opening is done by setting IsOpen; the computed position is not passed to the menu.
        /// </summary>
        private void ShowContextMenu(MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(this);
            _contextMenu.IsOpen = true;
        }


        /// <summary>
        /// Removes the first selected overlay from all three collections. Anything that is not a
        /// MeasureItem is cast to ShieldItem, so only those two kinds may be in _itemBaseList. When
        /// nothing is selected the method does nothing.
        /// </summary>
        private void ItemBase_Delete()
        {

            ItemBase item = null;
            foreach (ItemBase measureItem in _itemBaseList)
            {
                if (measureItem.IsSelected)
                {
                    item = measureItem;
                    break;
                }
            }
            if (item != null)
            {
                this._visualList.Remove(item);
                this._itemBaseList.Remove(item);
                if (item is MeasureItem)
                {
                    this._measureList.Remove((MeasureItem)item);
                }
                else
                {
                    this._shieldList.Remove((ShieldItem)item);
                }
            }


        }
        /// <summary>
        /// Visuals are removed one by one first, because clearing the lists would lose the
        /// references needed to take them off the canvas; the mouse item is not in these lists and
        /// stays.
        /// </summary>
        private void ItemBase_DeleteAll()
        {
            if (_itemBaseList.Count == 0)
            {
                return;
            }
            foreach (ItemBase mi in _itemBaseList)
            {
                this._visualList.Remove(mi);
            }
            _measureList.Clear();
            _shieldList.Clear();
            _itemBaseList.Clear();
        }
        /// <summary>
        /// The ushort casts keep only the low 16 bits of the infrared data size used for
        /// validation. Returns null when QuarerenUtil.IsValid rejects the description or its
        /// measure type matches no case, so callers must check for null.
        /// </summary>
        private MeasureItem ItemBase_CreateMeasure(ref xxxmeasure mo)
        {
            ushort w = (ushort)_D2D.irDataWidth;
            ushort h = (ushort)_D2D.irDataHeight;
            if (!QuarerenUtil.IsValid(ref mo, w, h))
            {
                return null;
            }

            MeasureItem mi = null;
            switch (mo.measuretype)
            {
                case xxxmeasuretype.point:
                    mi = new MeasurePoint(this, ref mo);
                    break;
                case xxxmeasuretype.line:
                    mi = new MeasureLine(this, ref mo);
                    break;
                case xxxmeasuretype.rectangle:
                    mi = new MeasureRectangle(this, ref mo);
                    break;
                case xxxmeasuretype.ellipse:
                    mi = new MeasureEllipse(this, ref mo);
                    break;
                case xxxmeasuretype.polyline:
                    mi = new MeasurePolyline(this, ref mo);
                    break;
                case xxxmeasuretype.polygon:
                    mi = new MeasurePolygon(this, ref mo);
                    break;
                default:
                    break;
            }

            return mi;
        }

        /// <summary>
        /// Clears every other selection, adds the item to all three collections, computes its
        /// values from the current frame, then captures the mouse so the drag that creates it keeps
        /// getting events even when the pointer leaves the canvas.
        /// </summary>
        internal void ItemBase_AddMeasure(MeasureItem mi)
        {
            foreach (ItemBase one in _itemBaseList)
            {
                one.IsSelected = false;
            }
            _visualList.Add(mi);
            _itemBaseList.Add(mi);
            _measureList.Add(mi);

            mi.UpdateData();
            CaptureMouse();
        }
        private ShieldItem ItemBase_CreateShield(ref xxxshield shield, int pointCount)
        {
            return new ShieldItem(this, ref shield, pointCount);
        }

        /// <summary>
        /// Same steps as ItemBase_AddMeasure, except the item goes into _shieldList.
        /// </summary>
        internal void ItemBase_AddShield(ShieldItem si)
        {
            foreach (ItemBase one in _itemBaseList)
            {
                one.IsSelected = false;
            }
            _visualList.Add(si);
            _itemBaseList.Add(si);
            _shieldList.Add(si);
            si.UpdateData();
            CaptureMouse();
        }
        public object SelectedItem
        {
            get
            {
                return _selectedItem;
            }
        }
        /// <summary>
        /// Marks only the given item as selected; null clears every selection and makes _mainItem
        /// the selected object. The callback runs only when the selection actually changes, and
        /// _selectedItem is assigned right after the callback returns.
        /// </summary>
        public void ItemBase_Select(ItemBase item)
        {
            Object oldSelectedItem;
            foreach (ItemBase one in _itemBaseList)
            {
                if (one != item)
                {
                    one.IsSelected = false;
                }
                else
                {
                    one.IsSelected = true;
                }
            }
            if (item != null)
            {
                oldSelectedItem = item;

            }
            else
            {
                oldSelectedItem = _mainItem;
            }
            if (oldSelectedItem != _selectedItem)
            {
                if (callbackSelectedItemChanged != null)
                {
                    callbackSelectedItemChanged(oldSelectedItem);
                    _selectedItem = oldSelectedItem;
                }
            }

        }

        //成员函数
        public void BeginUpdate(int dataWidth, int dataHeight, int irOrVis)
        {
            if (irOrVis == 0)
            {
                if ((_D2D.irDataWidth != dataWidth) || (_D2D.irDataHeight != dataHeight))
                {
                    _D2D.Change(dataWidth, dataHeight, 0);
                }
                _flags |= WardenCanvasFlags.irInited;
                if (this.callbackSelectedItemChanged != null)
                {
                    this.callbackSelectedItemChanged(this._mainItem);
                }
            }
            else
            {
                if ((_D2D.visDataWidth != dataWidth) || (_D2D.visDataHeight != dataHeight))
                {
                    _D2D.Change(dataWidth, dataHeight, 1);
                }
                _flags |= WardenCanvasFlags.visInited;
            }
        }

        /// <summary>
        /// Clears both flag bits together and resets the tool through the property setter, so the
        /// cursor is updated and ToolChanged takes the mouse item off the canvas.
        /// </summary>
        public void EndUpdate()
        {
            if (_flags == WardenCanvasFlags.None)
            {
                return;
            }
            _flags = WardenCanvasFlags.None;
            _mainItem.ClearData();
            Tool = ToolType.Select;
        }

        /// <summary>
        /// The three frame pointers are stored before any item is refreshed, because the measure
        /// items and the main item read the frame through _D2D. Shield items are not refreshed
        /// here.
        /// </summary>
        public void UpdateIR(ref DataFrame dataFrame)
        {
            if (_flags.HasFlag(WardenCanvasFlags.irInited) == false)
            {
                return;
            }
            _D2D.irPtrDfh = dataFrame.Head;
            _D2D.irPtrDfd = dataFrame.Temp;
            _D2D.irPtrBfd = dataFrame.Bmp;
            foreach (MeasureItem mi in _measureList)
            {
                mi.UpdateData();
            }
            _mainItem.UpdateIR();
        }

        /// <summary>
        /// Only the visible bitmap pointer is stored; measure items depend on the infrared data and
        /// are not refreshed.
        /// </summary>
        public void UpdateVIS(ref DataFrame dataFrame)
        {
            if (_flags.HasFlag(WardenCanvasFlags.visInited) == false)
            {
                return;
            }
            _D2D.visPtrBfd = dataFrame.Bmp;
            _mainItem.UpdateVIS();
        }

        /// <summary>
        /// Returns -1 with no infrared frame, -3 when the file cannot be opened, otherwise 0.
        /// Writes a JPEG of the infrared bitmap followed by the data block prepared by ChangeIR.
        /// </summary>
        public unsafe int SaveIR(string filename, ref frame_file_header ffh)
        {
            if (_D2D.irPtrDfh == IntPtr.Zero)
            {
                return -1;//没有数据
            }

            IntPtr pPtc = _D2D.savePtc;
            int offset;
            // The copied frame is 128 header bytes plus 2 bytes per pixel and ends at 16520 + 128
            // = 16648 + 2 * pixels, exactly where ChangeIR placed the trailing block, so the copy
            // fills the space up to it.
            offset = 16520;
            Win32Helper.memcpy(pPtc + offset, _D2D.irPtrDfh, 128 + _D2D.irDataPixels * 2);
            // The header struct sits after the two ints that ChangeIR writes at offsets 0 and 4.
            offset = 8;
            Marshal.StructureToPtr(ffh, pPtc + offset, false);

            uint bufSize = 0;
            try
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(_D2D.irImage));
                unsafe
                {
                    // The JPEG is written to the start of saveBuffer, limited to
                    // Const_CoverImageSizeMax bytes, well below savePtc at 24,000,000 bytes in, so
                    // the encoded image cannot overwrite the data block.
                    UnmanagedMemoryStream uma = new UnmanagedMemoryStream(
                        (byte*)(_D2D.saveBuffer).ToPointer(),
                        WardenCanvasD2D.Const_CoverImageSizeMax,
                        WardenCanvasD2D.Const_CoverImageSizeMax,
                        System.IO.FileAccess.Write);
                    encoder.Save(uma);
                    bufSize = (uint)uma.Position;
                    uma.Close();
                    // A stream that reached the cap counts as no image; if the encoder throws,
                    // bufSize also stays 0, and the file then holds only the data block.
                    if (bufSize >= WardenCanvasD2D.Const_CoverImageSizeMax)
                    {
                        bufSize = 0;
                    }
                }
            }
            catch (Exception e)
            {


            }
            IntPtr pFile = Win32Helper._wfopen(filename, "wb");
            if (pFile == IntPtr.Zero)
            {
                return -3;//打开文件失败
            }
            Win32Helper.fwrite(_D2D.saveBuffer, bufSize, 1, pFile);
            // Writes savePtcSize bytes, the size that ChangeIR computed for the current infrared
            // frame size.
            Win32Helper.fwrite(_D2D.savePtc, (uint)_D2D.savePtcSize, 1, pFile);
            Win32Helper.fclose(pFile);



            return 0;
        }

        /// <summary>
        /// Same JPEG steps as SaveIR, applied to the visible bitmap, with no data block after it;
        /// returns -1 with no visible frame and -3 when the file cannot be opened.
        /// </summary>
        public unsafe int SaveVIS(string filename)
        {
            if (_D2D.visPtrBfd == IntPtr.Zero)
            {
                return -1;//没有数据
            }

            uint bufSize = 0;
            try
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(_D2D.visImage));
                unsafe
                {
                    UnmanagedMemoryStream uma = new UnmanagedMemoryStream(
                        (byte*)(_D2D.saveBuffer).ToPointer(),
                        WardenCanvasD2D.Const_CoverImageSizeMax,
                        WardenCanvasD2D.Const_CoverImageSizeMax,
                        System.IO.FileAccess.Write);
                    encoder.Save(uma);
                    bufSize = (uint)uma.Position;
                    uma.Close();
                    if (bufSize >= WardenCanvasD2D.Const_CoverImageSizeMax)
                    {
                        bufSize = 0;
                    }
                }
            }
            catch (Exception e)
            {


            }
            IntPtr pFile = Win32Helper._wfopen(filename, "wb");
            if (pFile == IntPtr.Zero)
            {
                return -3;//打开文件失败
            }
            Win32Helper.fwrite(_D2D.saveBuffer, bufSize, 1, pFile);
            Win32Helper.fclose(pFile);



            return 0;
        }

        /// <summary>
        /// Only the Palette flag is handled; a palette index outside 0 to PaletteCount - 1 leaves
        /// the current palette unchanged.
        /// </summary>
        public void ChangeData(WardenCanvasData canvasData, WardenCanvasDataFlags flags)
        {
            if (flags.HasFlag(WardenCanvasDataFlags.Palette))
            {
                int row = canvasData.StructCustom.palette;
                if (row >= 0 && row < SDKContext.PaletteCount)
                {
                    _D2D.irPalette = SDKContext.Palettes[row];
                }
            }
        }
    }

    /// <summary>
    /// Layout: the infrared image fills x 0 to 640, the 80-pixel gap holds the max and min labels
    /// and the palette bar, and the visible image fills x 720 to 1360, all 480 high.
    /// </summary>
    public class WardenCanvasD2D : IDisposable
    {
        //固定输出尺寸
        public const int ConstImageWidth = 640;
        public const int ConstImageHeight = 480;
        public const int ConstDeltaX = 80;
        public const int ConstOutputWidth = ConstImageWidth * 2 + ConstDeltaX;
        public const int ConstOutputHeight = ConstImageHeight;
        /// <summary>
        /// Equals ConstOutputWidth * ConstOutputHeight * 4, that is 1360 * 480 * 4 bytes, and caps
        /// the size of an encoded JPEG.
        /// </summary>
        public const int Const_CoverImageSizeMax = 2611200;

        //红外图像
        public Rect irRect;
        public int irDataWidth;
        public int irDataHeight;
        public WriteableBitmap irImage;
        public System.Windows.Int32Rect irImageSrcRect;
        public int irImageBufferSize;
        public int irImageStride;
        public Rect irRectPalette;
        public Rect irRectMax;
        public Rect irRectMin;
        public InfraredPalette irPalette;
        public IntPtr irPtrDfh;
        public IntPtr irPtrDfd;
        public IntPtr irPtrBfd;
        /// <summary>
        /// Display pixels per data pixel, for example 640 / 320 = 2.0; zero until ChangeIR has run.
        /// </summary>
        public double irScaleX;
        public double irScaleY;
        public ushort irDataXMax;
        public ushort irDataYMax;
        /// <summary>
        /// Width times height of the infrared data; it sets the size of the saved data block.
        /// </summary>
        public int irDataPixels;


        //可见光图像
        public Rect visRect;
        public int visDataWidth;
        public int visDataHeight;
        public WriteableBitmap visImage;
        public System.Windows.Int32Rect visImageSrcRect;
        public int visImageBufferSize;
        public int visImageStride;
        public IntPtr visPtrBfd;
        public double visTransformX;

        //轨迹
        private const double ConstTrack_Radius = 6;
        private const double ConstTrack_Radius2 = 18;
        private const double ConstTrack_TextDelta = 8;
        /// <summary>
        /// Static scratch points shared by every instance and reused by DrawTrack instead of
        /// allocating new points for each line.
        /// </summary>
        private static Point _tmpPoint1;
        private static Point _tmpPoint2;


        public IntPtr saveBuffer;
        public int savePtcSize;
        public IntPtr savePtc;
        /// <summary>
        /// One zeroed 48,000,000-byte block: the first half receives the encoded JPEG and savePtc
        /// points at its middle, 24,000,000 bytes in, for the data block. Throws when the
        /// allocation fails.
        /// </summary>
        public WardenCanvasD2D()
        {
            const uint Const_SaveBufferSize = 48000000;
            const int ConstSavePtcSize = 48000000;
            this.saveBuffer = Win32Helper.calloc(1, Const_SaveBufferSize);
            if (this.saveBuffer == IntPtr.Zero)
            {
                throw new Exception("calloc");
            }
            this.savePtc = this.saveBuffer + ConstSavePtcSize / 2;

            this.irRect.X = 0;
            this.irRect.Y = 0;
            this.irRect.Width = WardenCanvasD2D.ConstImageWidth;
            this.irRect.Height = WardenCanvasD2D.ConstImageHeight;

            // The max label sits just right of the infrared image at x 645, 70 by 25; the min
            // label mirrors it at the bottom, at y 480 - 25 = 455.
            this.irRectMax.X = WardenCanvasD2D.ConstImageWidth + 5;
            this.irRectMax.Width = 70;
            this.irRectMax.Y = 0;
            this.irRectMax.Height = 25;

            this.irRectMin.X = this.irRectMax.X;
            this.irRectMin.Width = this.irRectMax.Width;
            this.irRectMin.Y = WardenCanvasD2D.ConstImageHeight - this.irRectMax.Height;
            this.irRectMin.Height = this.irRectMax.Height;

            this.irRectPalette.Width = 24;
            // Centred in the gap: 640 + (40 - 12) = 668, and 480 - 2 * 30 = 420 high.
            this.irRectPalette.X = this.irRect.Right + (WardenCanvasD2D.ConstDeltaX / 2 - this.irRectPalette.Width / 2);
            this.irRectPalette.Y = 30;
            this.irRectPalette.Height = this.irRect.Height - this.irRectPalette.Y * 2;

            this.visTransformX = WardenCanvasD2D.ConstImageWidth + WardenCanvasD2D.ConstDeltaX;
            this.visRect.X = this.visTransformX;
            this.visRect.Y = 0;
            this.visRect.Width = WardenCanvasD2D.ConstImageWidth;
            this.visRect.Height = WardenCanvasD2D.ConstImageHeight;

            // SDKContext.Palettes must hold at least six entries for this index.
            this.irPalette = SDKContext.Palettes[5];//黑白色！

        }

        /// <summary>
        /// The canvas that owns this state has no close of its own, so the block is freed when
        /// the collector finalizes it.
        /// </summary>
        ~WardenCanvasD2D()
        {
            Dispose();
        }

        /// <summary>
        /// Frees the block once and zeroes the pointer, so a later call, such as the finalizer
        /// after an explicit Dispose, does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.saveBuffer == IntPtr.Zero)
            {
                return;
            }
            Win32Helper.free(this.saveBuffer);
            this.saveBuffer = IntPtr.Zero;
        }

        /// <summary>
        /// Returns early when the size is unchanged. Otherwise it rebuilds the Bgr32 bitmap with 4
        /// bytes per pixel, the scale factors, the largest valid indexes and the data block layout.
        /// For 384 by 288 data both scales are 640 / 384 = 480 / 288 ≈ 1.667 and irDataXMax is 383.
        /// </summary>
        private void ChangeIR(int dataWidth, int dataHeight)
        {
            if (this.irDataWidth == dataWidth && this.irDataHeight == dataHeight)
            {
                return;
            }

            this.irDataWidth = dataWidth;
            this.irDataHeight = dataHeight;
            this.irImage = new WriteableBitmap(dataWidth, dataHeight, 96, 96,
                PixelFormats.Bgr32, null);
            this.irImageSrcRect = new System.Windows.Int32Rect(0, 0, dataWidth, dataHeight);
            this.irImageBufferSize = dataWidth * dataHeight * 4;
            this.irImageStride = dataWidth * 4;

            this.irScaleX = WardenCanvasD2D.ConstImageWidth;
            this.irScaleX /= dataWidth;
            this.irScaleY = WardenCanvasD2D.ConstImageHeight;
            this.irScaleY /= dataHeight;
            this.irDataXMax = (ushort)(dataWidth - 1);
            this.irDataYMax = (ushort)(dataHeight - 1);
            this.irDataPixels = dataWidth * dataHeight;

            //重算savePtrSize;
            this.savePtcSize = 16648 + this.irDataPixels * 2 + 32 + 4;
            // Zeroed first, so any bytes not written later, including those between the fields
            // below, are saved as zero.
            Win32Helper.memset(this.savePtc, 0, this.savePtcSize);
            IntPtr pPtc = this.savePtc;
            //总长（不包括自身这个字段）
            Marshal.WriteInt32(pPtc, this.savePtcSize - 12);
            Marshal.WriteInt32(pPtc + 4, 1884120436);

            //DF
            IntPtr pDf = this.savePtc + (16648 + this.irDataPixels * 2);
            // The trailing block starts right after the frame data and records the width and
            // height as 16-bit values.
            Marshal.WriteInt16(pDf, (short)this.irDataWidth);
            Marshal.WriteInt16(pDf + 2, (short)this.irDataHeight);
            Marshal.WriteInt32(pDf + 4, 20160901); //Cali

        }

        /// <summary>
        /// Only the bitmap and its sizes are rebuilt; no scale is kept for the visible image.
        /// </summary>
        private void ChangeVIS(int dataWidth, int dataHeight)
        {
            if (this.visDataWidth == dataWidth && this.visDataHeight == dataHeight)
            {
                return;
            }

            this.visDataWidth = dataWidth;
            this.visDataHeight = dataHeight;
            this.visImage = new WriteableBitmap(dataWidth, dataHeight, 96, 96,
                PixelFormats.Bgr32, null);
            this.visImageSrcRect = new System.Windows.Int32Rect(0, 0, dataWidth, dataHeight);
            this.visImageBufferSize = dataWidth * dataHeight * 4;
            this.visImageStride = dataWidth * 4;


        }


        /// <summary>
        /// irOrVis 0 selects the infrared side, any other value the visible side.
        /// </summary>
        public void Change(int dataWidth, int dataHeight, int irOrVis)
        {
            if (irOrVis == 0)
            {
                this.ChangeIR(dataWidth, dataHeight);
            }
            else
            {
                this.ChangeVIS(dataWidth, dataHeight);
            }
        }

        /// <summary>
        /// Data to display: multiplies by the scale, so with a scale of 2.0 the data point (100,
        /// 50) maps to (200, 100).
        /// </summary>
        public void T2D(ushort x, ushort y, ref double x2, ref double y2)
        {
            x2 = x;
            x2 *= this.irScaleX;
            y2 = y;
            y2 *= this.irScaleY;
        }
        public void T2D(ushort x, ref double x2)
        {
            x2 = x;
            x2 *= this.irScaleX;
        }
        public void T2D(ushort x, ushort y, ref Point p)
        {
            p.X = x;
            p.X *= this.irScaleX;
            p.Y = y;
            p.Y *= this.irScaleY;
        }

        /// <summary>
        /// Scales a rectangle in place, both position and size.
        /// </summary>
        public void T2D(ref Rect r)
        {
            r.X *= this.irScaleX;
            r.Width *= this.irScaleX;
            r.Y *= this.irScaleY;
            r.Height *= this.irScaleY;
        }

        /// <summary>
        /// Display to data. Clamps the display value into the infrared rectangle, writing the
        /// clamped value back to the caller, divides by the scale, rounds to the nearest integer
        /// (ties to even), and caps at the last valid index. With a scale of 2.0, x2 = 641 is
        /// clamped to 640, giving 320, which is capped to 319. ChangeIR must have run first so that
        /// the scales are not zero.
        /// </summary>
        public void D2T(ref ushort x, ref ushort y, ref double x2, ref double y2)
        {
            if (x2 < 0)
            {
                x2 = 0;
            }
            else if (x2 > this.irRect.Right)
            {
                x2 = this.irRect.Right;
            }
            x = Convert.ToUInt16(x2 / this.irScaleX);
            if (x > this.irDataXMax)
            {
                x = this.irDataXMax;
            }
            if (y2 < 0)
            {
                y2 = 0;
            }
            else if (y2 > this.irRect.Bottom)
            {
                y2 = this.irRect.Bottom;
            }
            y = Convert.ToUInt16(y2 / this.irScaleY);
            if (y > this.irDataYMax)
            {
                y = this.irDataYMax;
            }
        }
        /// <summary>
        /// Same steps for x alone.
        /// </summary>
        public void D2T(ref ushort x, ref double x2)
        {
            if (x2 < 0)
            {
                x2 = 0;
            }
            else if (x2 > this.irRect.Right)
            {
                x2 = this.irRect.Right;
            }
            x = Convert.ToUInt16(x2 / this.irScaleX);
            if (x > this.irDataXMax)
            {
                x = this.irDataXMax;
            }

        }
        /// <summary>
        /// Same steps, with the point's clamped coordinates written back into p.
        /// </summary>
        public void D2T(ref ushort x, ref ushort y, ref Point p)
        {
            if (p.X < 0)
            {
                p.X = 0;
            }
            else if (p.X > this.irRect.Right)
            {
                p.X = this.irRect.Right;
            }
            x = Convert.ToUInt16(p.X / this.irScaleX);
            if (x > this.irDataXMax)
            {
                x = this.irDataXMax;
            }
            if (p.Y < 0)
            {
                p.Y = 0;
            }
            else if (p.Y > this.irRect.Bottom)
            {
                p.Y = this.irRect.Bottom;
            }
            y = Convert.ToUInt16(p.Y / this.irScaleY);
            if (y > this.irDataYMax)
            {
                y = this.irDataYMax;
            }
        }

        /// <summary>
        /// Draws a crosshair with an open centre: four arms running from 6 to 18 pixels from the
        /// point. Each arm is drawn with the background pen first and then the foreground pen on
        /// top, so a wider background pen shows as an outline.
        /// </summary>
        public void DrawTrack(System.Windows.Media.DrawingContext dc, Point point, Pen penFg, Pen penBk)
        {
            _tmpPoint1.X = point.X - ConstTrack_Radius2;
            _tmpPoint1.Y = point.Y;
            _tmpPoint2.X = point.X - ConstTrack_Radius;
            _tmpPoint2.Y = point.Y;
            dc.DrawLine(penBk, _tmpPoint1, _tmpPoint2);
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X + ConstTrack_Radius2;
            _tmpPoint1.Y = point.Y;
            _tmpPoint2.X = point.X + ConstTrack_Radius;
            _tmpPoint2.Y = point.Y;
            dc.DrawLine(penBk, _tmpPoint1, _tmpPoint2);
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X;
            _tmpPoint1.Y = point.Y - ConstTrack_Radius2;
            _tmpPoint2.X = point.X;
            _tmpPoint2.Y = point.Y - ConstTrack_Radius;
            dc.DrawLine(penBk, _tmpPoint1, _tmpPoint2);
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X;
            _tmpPoint1.Y = point.Y + ConstTrack_Radius2;
            _tmpPoint2.X = point.X;
            _tmpPoint2.Y = point.Y + ConstTrack_Radius;
            dc.DrawLine(penBk, _tmpPoint1, _tmpPoint2);
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);
        }

        /// <summary>
        /// Same crosshair drawn with the foreground pen only.
        /// </summary>
        public void DrawTrack(System.Windows.Media.DrawingContext dc, Point point, Pen penFg)
        {
            _tmpPoint1.X = point.X - ConstTrack_Radius2;
            _tmpPoint1.Y = point.Y;
            _tmpPoint2.X = point.X - ConstTrack_Radius;
            _tmpPoint2.Y = point.Y;
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X + ConstTrack_Radius2;
            _tmpPoint1.Y = point.Y;
            _tmpPoint2.X = point.X + ConstTrack_Radius;
            _tmpPoint2.Y = point.Y;
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X;
            _tmpPoint1.Y = point.Y - ConstTrack_Radius2;
            _tmpPoint2.X = point.X;
            _tmpPoint2.Y = point.Y - ConstTrack_Radius;
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X;
            _tmpPoint1.Y = point.Y + ConstTrack_Radius2;
            _tmpPoint2.X = point.X;
            _tmpPoint2.Y = point.Y + ConstTrack_Radius;
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);
        }

        /// <summary>
        /// Puts the text 8 pixels right of and below the point, and flips it to the left or above
        /// when it would cross the right or bottom edge of bound. For example, point.X 600, text
        /// width 50 and right edge 640 give 608 + 50 = 658 &gt; 640, so x becomes 600 - 8 - 50 =
        /// 542. The chosen origin is written back into point.
        /// </summary>
        public void DrawTrackText(DrawingContext dc, FormattedText ft, ref Point point, ref Rect bound)
        {
            double x = point.X + ConstTrack_TextDelta;
            if (x + ft.Width > bound.Right)
            {
                x = point.X - ConstTrack_TextDelta - ft.Width;
            }
            double y = point.Y + ConstTrack_TextDelta;
            if (y + ft.Height > bound.Bottom)
            {
                y = point.Y - ConstTrack_TextDelta - ft.Height;
            }
            point.X = x;
            point.Y = y;
            dc.DrawText(ft, point);
        }
    }

    /// <summary>
    /// PtrCustom points at an unmanaged settings block that StructCustom mirrors; ReadCustom and
    /// WriteCustom copy between the two.
    /// </summary>
    public class WardenCanvasData
    {
        public IntPtr PtrCoverImage;
        public int CoverImageSize;
        public IntPtr PtrCustom;
        public ptc_custom StructCustom;

        /// <summary>
        /// The template is set here, but ReadCustom replaces the whole struct from memory, template
        /// field included.
        /// </summary>
        public WardenCanvasData()
        {
            StructCustom.mt = MeasureTemplate.Create();
        }

        /// <summary>
        /// Does nothing without a block. When the stamp read from the first 4 bytes does not match
        /// the expected version, the first 16384 bytes are zeroed, read back, and filled with
        /// defaults: palette 5, PHE stretch, gain 2, manual range 200 to 400 with manual mode off.
        /// These defaults stay in StructCustom only until WriteCustom copies them to the block.
        /// </summary>
        public void ReadCustom()
        {
            if (this.PtrCustom == IntPtr.Zero)
            {
                return;
            }
            this.StructCustom.version = Marshal.ReadInt32(this.PtrCustom);
            if (this.StructCustom.version != 20191204)
            {
                Win32Helper.memset(this.PtrCustom, 0, 16384);
                this.StructCustom = (ptc_custom)Marshal.PtrToStructure(this.PtrCustom, typeof(ptc_custom));
                this.StructCustom.version = 20191204;
                this.StructCustom.palette = 5; //黑白色！
                this.StructCustom.sc.StrechType = StrechType.StrechType_PHE;
                this.StructCustom.sc.Gain = 2;
                this.StructCustom.sc.ManTemp0 = 200;
                this.StructCustom.sc.ManTemp1 = 400;
                this.StructCustom.sc.ManEnable = 0;
            }
            else
            {
                this.StructCustom = (ptc_custom)Marshal.PtrToStructure(this.PtrCustom, typeof(ptc_custom));
            }
            // Runs in both branches, so every listed stretch setting is always marked for use
            // after a read.
            this.StructCustom.sc.flags = StrechControlFlags.SCF_StrechType | StrechControlFlags.SCF_PHEGain |
                StrechControlFlags.SCF_DDELevel | StrechControlFlags.SCF_ColorTemp | StrechControlFlags.SCF_ManEnable |
                StrechControlFlags.SCF_ManTemp0 | StrechControlFlags.SCF_ManTemp1 | StrechControlFlags.SCF_SmallTarget;
        }

        /// <summary>
        /// Sets the stamp before copying so that the next ReadCustom accepts the block, then
        /// marshals the whole struct over it without freeing any previous contents.
        /// </summary>
        public void WriteCustom()
        {
            if (this.PtrCustom == IntPtr.Zero)
            {
                return;
            }
            this.StructCustom.version = 20191204; //强制
            Marshal.StructureToPtr(this.StructCustom, this.PtrCustom, false);
        }
    }

}
