/*
 * Shows a loaded data frame through TempCanvasD2D and lets the user place measure and shield items
 * over it with the tool chosen by the Tool property. Mouse events are sent to the ToolBase for
 * that tool. Items are kept in _visualList, which supplies the rendered children, and in the item
 * lists, which must stay in step with each other. LoadData sets up the layout, takes the frame
 * pointers and palette, then rebuilds items from the template. SaveData writes the items back into
 * the template, and SaveCoverImage renders the whole canvas to a JPEG buffer and, if one is given,
 * to a bitmap.
 */
using Microsoft.Win32;
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfSDK.SDKDef;
namespace WpfSDK.TempCanvasDef
{
    public class TempCanvas : Canvas
    {
        public static readonly DependencyProperty ToolProperty;
        public static readonly DependencyProperty LMIDProperty;
        /// <summary>
        /// One tool per ToolType below Max, indexed by the enum's integer value; a null slot makes
        /// the mouse handlers do nothing.
        /// </summary>
        private ToolBase[] _tools;
        /// <summary>
        /// Backs VisualChildrenCount and GetVisualChild, so the canvas renders the visuals added
        /// here rather than the panel's Children collection.
        /// </summary>
        internal VisualCollection _visualList;
        internal TempCanvasD2D _D2D;
        private MainItem _mainItem;
        private MouseItem _mouseItem;
        /// <summary>
        /// _measureList and _shieldList each hold part of _itemBaseList; every add, remove and
        /// clear below touches these lists and _visualList together so they stay in step.
        /// </summary>
        internal List<MeasureItem> _measureList;
        internal List<ShieldItem> _shieldList;
        internal List<ItemBase> _itemBaseList;
        public ToolType Tool
        {
            get
            {
                return (ToolType)GetValue(TempCanvas.ToolProperty);
            }

            set
            {
                // Values outside 0..Max-1 are ignored silently, so _tools is never indexed out
                // of range and the cursor keeps the last valid tool.
                int toolIndex = (int)value;
                if ((toolIndex >= 0) && (toolIndex < (int)ToolType.Max))
                {
                    SetValue(TempCanvas.ToolProperty, value);
                    _tools[toolIndex].SetCursor(this);
                }
            }
        }

        /// <summary>
        /// Runs only after the stored value really changes; the mouse item is cleared whenever the
        /// Mouse tool is entered or left, so data from one activation does not carry over to the
        /// next.
        /// </summary>
        private static void ToolChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            TempCanvas canvas = dependencyObject as TempCanvas;
            ToolType oldValue = (ToolType)args.OldValue;
            ToolType newValue = (ToolType)args.NewValue;
            if ((oldValue == ToolType.Mouse) || (newValue == ToolType.Mouse))
            {
                canvas._mouseItem.ClearData();
            }
        }

        public int LMID
        {
            get
            {
                return (int)GetValue(TempCanvas.LMIDProperty);
            }

            set
            {
                // Negative ids are dropped without error; zero is accepted.
                if (value >= 0)
                {
                    SetValue(TempCanvas.LMIDProperty, value);
                }
            }
        }

        private static void LMIDChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// Tool defaults to Select and LMID to 1, each with a change callback.
        /// </summary>
        static TempCanvas()
        {
            PropertyMetadata metadata = new PropertyMetadata(ToolType.Select, ToolChanged);
            ToolProperty = DependencyProperty.Register("Tool", typeof(ToolType), typeof(TempCanvas), metadata);

            metadata = new PropertyMetadata(1, LMIDChanged);
            LMIDProperty = DependencyProperty.Register("LMID", typeof(int), typeof(TempCanvas), metadata);
        }

        /// <summary>
        /// Next measure id, offset from LMID by the current measure count: LMID 1 with three
        /// measures gives 4.
        /// </summary>
        public int LMNewId
        {
            get
            {
                return LMID + _measureList.Count;
            }
        }

        public TempCanvas()
        {
            // Created before the design-mode check so the visual-child overrides have a collection
            // in the designer, where every other field stays null and no handlers are attached.
            _visualList = new VisualCollection(this);
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            _D2D = new TempCanvasD2D();

            _mainItem = new MainItem(this);
            _mouseItem = new MouseItem(this);

            _measureList = new List<MeasureItem>();
            _shieldList = new List<ShieldItem>();
            _itemBaseList = new List<ItemBase>();

            // The array length is ToolType.Max, so every enum value below Max has a slot.
            _tools = new ToolBase[(int)ToolType.Max];
            _tools[(int)ToolType.Select] = new ToolSelect();
            _tools[(int)ToolType.Mouse] = new ToolMouse(_mouseItem);
            _tools[(int)ToolType.Point] = new ToolPoint();
            _tools[(int)ToolType.Line] = new ToolLine();
            _tools[(int)ToolType.Rectangle] = new ToolRectangle();
            _tools[(int)ToolType.Ellipse] = new ToolEllipse();
            _tools[(int)ToolType.Polyline] = new ToolPolyline();
            _tools[(int)ToolType.Polygon] = new ToolPolygon();
            _tools[(int)ToolType.Shield] = new ToolShield();

            MouseDown += TempCanvas_MouseDown;
            MouseMove += TempCanvas_MouseMove;
            MouseUp += TempCanvas_MouseUp;
            MouseWheel += TempCanvas_MouseWheel;

            CreateContextMenu();
            // Starting with the main item as the selection means a first ItemBase_Select(null)
            // matches it and raises no callback.
            _selectedItem = _mainItem;
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return _visualList.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visualList[index];
        }

        private void TempCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The tool is read at event time, so a tool switch takes effect on the very next mouse
            // event.
            ToolType toolType = Tool;
            ToolBase toolBase = _tools[(int)toolType];
            if (toolBase == null)
                return;
            // The left button goes to the tool, and the right button opens the context menu only
            // under Select; other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                toolBase.OnMouseDown(this, e);
            else if ((e.ChangedButton == MouseButton.Right) && (toolType == ToolType.Select))
                ShowContextMenu(e);
        }

        private void TempCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            ToolType toolType = Tool;
            ToolBase toolBase = _tools[(int)toolType];
            if (toolBase == null)
                return;
            // Moves made with the right or middle button held never reach the tool.
            if ((e.RightButton == MouseButtonState.Pressed) || (e.MiddleButton == MouseButtonState.Pressed))
                return;
            toolBase.OnMouseMove(this, e);
        }

        private void TempCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ToolType toolType = Tool;
            ToolBase toolBase = _tools[(int)toolType];
            if (toolBase == null)
                return;
            // Every button release is forwarded, whichever button it was.
            toolBase.OnMouseUp(this, e);
        }

        private void TempCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ToolType toolType = Tool;
            ToolBase toolBase = _tools[(int)toolType];
        }

        private MenuItem _miDelete;
        private MenuItem _miDeleteAll;
        private ContextMenu _contextMenu;
        private enum ContextMenuType
        {
            Delete,
            DeleteAll,
        }

        /// <summary>
        /// Captions come from LanguageManager, and values[i] belongs to keys[i], so the header
        /// order follows the key order; each item's Tag carries its ContextMenuType for
        /// menuItem_Click.
        /// </summary>
        private void CreateContextMenu()
        {
            string[] keys =
            {
                "Delete",
                "DeleteAll",
            };
            string[] values = new string[keys.Length];
            LanguageManager.GetValues(keys, values);

            _contextMenu = new ContextMenu();
            _miDelete = new MenuItem();
            _miDelete.Header = values[0];
            _miDelete.Click += menuItem_Click;
            _miDelete.Tag = ContextMenuType.Delete;
            _contextMenu.Items.Add(_miDelete);
            _miDeleteAll = new MenuItem();
            _miDeleteAll.Header = values[1];
            _miDeleteAll.Click += menuItem_Click;
            _miDeleteAll.Tag = ContextMenuType.DeleteAll;
            _contextMenu.Items.Add(_miDeleteAll);
        }

        private void menuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The action is chosen from the Tag, not the header text, so localized captions do not
            // affect dispatch.
            ContextMenuType type = (ContextMenuType)(sender as MenuItem).Tag;
            switch (type)
            {
                case ContextMenuType.Delete:
                    ItemBase_Delete();
                    break;

                case ContextMenuType.DeleteAll:
                    ItemBase_DeleteAll();
                    break;
            }
        }

        private void ShowContextMenu(MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(this);

            _contextMenu.IsOpen = true;
        }
        /// <summary>
        /// Deletes only the first selected item found in _itemBaseList; with none selected nothing
        /// happens.
        /// </summary>
        private void ItemBase_Delete()
        {
            ItemBase selectedItem = null;
            foreach (ItemBase child in _itemBaseList)
            {
                if (child.IsSelected)
                {
                    selectedItem = child;
                    break;
                }
            }
            if (selectedItem == null)
                return;
            _visualList.Remove(selectedItem);
            _itemBaseList.Remove(selectedItem);
            // Anything that is not a MeasureItem is taken as a shield.
            if (selectedItem is MeasureItem)
                _measureList.Remove((MeasureItem)selectedItem);
            else
                _shieldList.Remove((ShieldItem)selectedItem);
        }

        /// <summary>
        /// Visuals are removed one at a time during the loop, and the lists are cleared afterwards
        /// because _itemBaseList cannot change while it is being enumerated.
        /// </summary>
        private void ItemBase_DeleteAll()
        {
            if (_itemBaseList.Count == 0)
                return;

            foreach (ItemBase child in _itemBaseList)
                _visualList.Remove(child);
            _measureList.Clear();
            _shieldList.Clear();
            _itemBaseList.Clear();
        }

        /// <summary>
        /// Returns null when QuarerenUtil.IsValid rejects the record for the current frame size, or
        /// when measuretype matches none of the six cases; the record is passed by ref to the item
        /// constructor.
        /// </summary>
        private MeasureItem ItemBase_CreateMeasure(ref xxxmeasure mo)
        {
            ushort dataWidth = (ushort)_D2D.DataWidth;
            ushort dataHeight = (ushort)_D2D.DataHeight;
            bool isValid = QuarerenUtil.IsValid(ref mo, dataWidth, dataHeight);
            if (isValid == false)
                return null;
            MeasureItem item = null;
            switch (mo.measuretype)
            {
                case xxxmeasuretype.point:
                    item = new MeasurePoint(this, ref mo);
                    break;

                case xxxmeasuretype.line:
                    item = new MeasureLine(this, ref mo);
                    break;

                case xxxmeasuretype.rectangle:
                    item = new MeasureRectangle(this, ref mo);
                    break;

                case xxxmeasuretype.ellipse:
                    item = new MeasureEllipse(this, ref mo);
                    break;

                case xxxmeasuretype.polyline:
                    item = new MeasurePolyline(this, ref mo);
                    break;

                case xxxmeasuretype.polygon:
                    item = new MeasurePolygon(this, ref mo);
                    break;
            }
            return item;
        }

        /// <summary>
        /// Clears every selection flag, registers the item in all four collections, refreshes its
        /// data, then captures the mouse so further move and up events reach the canvas even
        /// outside its bounds.
        /// </summary>
        internal void ItemBase_AddMeasure(MeasureItem mi)
        {
            foreach (ItemBase child in _itemBaseList)
                child.IsSelected = false;
            _visualList.Add(mi);
            _itemBaseList.Add(mi);
            _measureList.Add(mi);
            mi.UpdateData();
            this.CaptureMouse();
        }

        /// <summary>
        /// pointCount is passed straight to ShieldItem; MTLoad passes 4.
        /// </summary>
        private ShieldItem ItemBase_CreateShield(ref xxxshield shield, int pointCount)
        {
            return new ShieldItem(this, ref shield, pointCount);
        }

        internal void ItemBase_AddShield(ShieldItem si)
        {
            foreach (ItemBase child in _itemBaseList)
                child.IsSelected = false;
            _visualList.Add(si);
            _itemBaseList.Add(si);
            _shieldList.Add(si);
            si.UpdateData();
            this.CaptureMouse();
        }

        public Callback_SelectedItemChanged callbackSelectedItemChanged;
        private Object _selectedItem = null;
        public Object SelectedItem
        {
            get
            {
                return _selectedItem;
            }
        }
        /// <summary>
        /// Only a matching item ends up selected; null, or an item not in the list, clears every
        /// flag, and null maps the selection to _mainItem.
        /// </summary>
        public void ItemBase_Select(ItemBase item)
        {
            foreach (ItemBase child in _itemBaseList)
            {
                if (child != item)
                    child.IsSelected = false;
                else
                    child.IsSelected = true;
            }

            Object selectedItem;
            if (item != null)
            {
                selectedItem = item;
            }
            else
            {
                selectedItem = _mainItem;
            }
            // The callback fires only when the resolved selection differs from the stored one.
            if (selectedItem != _selectedItem)
            {
                if (callbackSelectedItemChanged != null)
                {
                    callbackSelectedItemChanged(selectedItem);
                    _selectedItem = selectedItem;
                }
            }
        }

        /// <summary>
        /// Clears flags only, without changing _selectedItem or raising the callback.
        /// </summary>
        private void ItemBase_SelectNone()
        {
            foreach (ItemBase child in _itemBaseList)
            {
                if (child.IsSelected == true)
                    child.IsSelected = false;
            }
        }

        /// <summary>
        /// Does nothing until frame pointers are set; otherwise it applies the template's global
        /// record to the main item and replaces all items with those in the template.
        /// </summary>
        private void MTLoad(ref MeasureTemplate mt)
        {
            if (_D2D.PtrDfh == IntPtr.Zero)
                return;
            ItemBase_DeleteAll();

            _mainItem.ChangeGMO(ref mt.GMO);
            int flags = mt.Head.LMOFlags;
            int index;
            // Flags are read as a run from bit 0, and the first clear bit ends the loop, so 0b0111
            // loads three measures while 0b0101 loads only one; loading also stops at the first
            // record that fails validation.
            for (index = 0; index < 16; index++)
            {
                if ((flags & (1 << index)) == 0)
                    break;
                // Ids are rewritten to 1-based slot positions before creation, matching what
                // MTSave writes.
                mt.LMOArray[index].id = (byte)(((uint)index) + 1);
                MeasureItem item = ItemBase_CreateMeasure(ref mt.LMOArray[index]);
                if (item == null)
                    break;
                _measureList.Add(item);
                _visualList.Add(item);
                _itemBaseList.Add(item);
                item.UpdateData();
            }
            xxxshield[] shieldArray = mt.ShieldArray;
            flags = mt.Head.ShieldFlags;
            // Shields follow the same contiguous-bit rule, up to eight, each built with four
            // points.
            for (index = 0; index < 8; index++)
            {
                if ((flags & (1 << index)) == 0)
                    break;
                ShieldItem item = ItemBase_CreateShield(ref shieldArray[index], 4);
                _shieldList.Add(item);
                _visualList.Add(item);
                _itemBaseList.Add(item);
                item.UpdateData();
            }
        }

        /// <summary>
        /// Writes the frame size, the main item's record and up to 16 measures and 8 shields into
        /// the template; items past those limits are left out.
        /// </summary>
        private void MTSave(ref MeasureTemplate mt)
        {
            if (_D2D.PtrDfh == IntPtr.Zero)
                return;

            mt.Head.Width = (ushort)_D2D.DataWidth;
            mt.Head.Height = (ushort)_D2D.DataHeight;
            mt.GMO.Copy(ref _mainItem._mo);

            int count = _measureList.Count; ;
            if (count > 16)
                count = 16;
            int flags = 0;
            for (int index = 0; index < count; index++)
            {
                // Builds a contiguous mask from bit 0: three measures give 0b111 (7), the form
                // MTLoad reads.
                flags |= (1 << index);
                mt.LMOArray[index].Copy(ref _measureList[index]._mo);
                mt.LMOArray[index].id = (byte)(((uint)index) + 1);
            }
            mt.Head.LMOFlags = flags;

            count = _shieldList.Count;
            if (count > 8)
                count = 8;
            flags = 0;
            for (int index = 0; index < count; index++)
            {
                flags |= (1 << index);
                mt.ShieldArray[index].Copy(ref _shieldList[index]._shield);
                mt.ShieldArray[index].id = (byte)(((uint)index) + 1);
            }
            mt.Head.ShieldFlags = flags;
        }

        /// <summary>
        /// Returns 0 on success and -1 when ChangeConfig rejects the frame size, in which case
        /// nothing else changes; DataWidth starts at 0, so the first call always sets up the
        /// layout.
        /// </summary>
        public int LoadData(TempCanvasData data)
        {
            int dataWidth = data.Dfh.Width;
            int dataHeight = data.Dfh.Height;
            if ((_D2D.DataWidth != dataWidth) || (_D2D.DataHeight != dataHeight))
            {
                int result = _D2D.ChangeConfig(dataWidth, dataHeight);
                if (result == 0)
                {
                    // The canvas takes the output size, which is the image plus the palette strip.
                    Width = _D2D.OutputWidth;
                    Height = _D2D.OutputHeight;
                }
                else
                {
                    return -1;
                }
            }

            // An out-of-range palette index is replaced by 5 in the caller's data as well as here.
            if (data.StructCustom.palette < 0 || data.StructCustom.palette >= SDKContext.PaletteCount)
            {
                data.StructCustom.palette = 5;
            }
            // The pointers must be set before MTLoad, which returns early while PtrDfh is zero.
            _D2D.PtrDfh = data.PtrDfh;
            _D2D.PtrDfd = data.PtrDfd;
            _D2D.PtrBfd = data.PtrBfd;
            _D2D.Palette = SDKContext.Palettes[data.StructCustom.palette];

            _mainItem.ChangeGMO(ref data.StructCustom.mt.GMO);
            _mainItem.UpdateData(TempCanvasDataFlags.All);
            MTLoad(ref data.StructCustom.mt);

            // Announces the main item as the selection after every successful load.
            if (callbackSelectedItemChanged != null)
            {
                callbackSelectedItemChanged(_mainItem);
            }

            return 0;
        }
        /// <summary>
        /// Clearing PtrDfh makes MTLoad, MTSave and SaveCoverImage return early; the other pointers
        /// keep their values.
        /// </summary>
        public void UnloadData()
        {
            _D2D.PtrDfh = IntPtr.Zero;
        }

        /// <summary>
        /// With Palette set, an invalid index is ignored rather than replaced as in LoadData; with
        /// Bmp_Palette set, the flags are passed on to the main item.
        /// </summary>
        public void ChangeData(TempCanvasData data, TempCanvasDataFlags flags)
        {
            if (flags.HasFlag(TempCanvasDataFlags.Palette))
            {
                int type = data.StructCustom.palette;
                if (type >= 0 && type < SDKContext.PaletteCount)
                {
                    _D2D.Palette = SDKContext.Palettes[type];
                }
            }
            if (flags.HasFlag(TempCanvasDataFlags.Bmp_Palette))
            {
                _mainItem.UpdateData(flags);
            }
        }

        /// <summary>
        /// Only the template inside data.StructCustom is updated; copying it to PtrCustom is left
        /// to TempCanvasData.WriteCustom.
        /// </summary>
        public void SaveData(TempCanvasData data)
        {
            MTSave(ref data.StructCustom.mt);
        }

        /// <summary>
        /// Does nothing until frame data is loaded.
        /// </summary>
        public unsafe void SaveCoverImage(TempCanvasData canvasData, ref WriteableBitmap wbCover)
        {
            if (_D2D.PtrDfh == IntPtr.Zero)
                return;

            // Selection is cleared first so selection state does not show in the rendered cover.
            ItemBase_SelectNone();

            RenderTargetBitmap rtbCover = _D2D.rtbCover;
            // ChangeConfig sizes rtbCover to OutputWidth by OutputHeight, so the capture includes
            // the palette strip.
            rtbCover.Clear();
            rtbCover.Render(this);

            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtbCover));

            // The write-only stream spans CoverImageSize bytes at PtrCoverImage; an encoding
            // longer than that makes the write throw.
            UnmanagedMemoryStream stream = new UnmanagedMemoryStream((byte*)canvasData.PtrCoverImage.ToPointer(), canvasData.CoverImageSize, canvasData.CoverImageSize, FileAccess.Write);
            encoder.Save(stream);
            // CoverImageSize now holds the bytes written, so a later call with the same object
            // takes this smaller value as its capacity.
            canvasData.CoverImageSize = (int)stream.Position;
            stream.Close();
            if (wbCover != null)
            {
                // wbCover is replaced through the ref parameter when its size differs from the
                // render target.
                if ((wbCover.PixelWidth != rtbCover.PixelWidth) || (wbCover.PixelHeight != rtbCover.PixelHeight))
                {
                    wbCover = new WriteableBitmap(rtbCover.PixelWidth, rtbCover.PixelHeight, 96, 96, PixelFormats.Bgr32, null);
                }
                _rtbSrcRect.X = 0;
                _rtbSrcRect.Y = 0;
                _rtbSrcRect.Width = _D2D.OutputWidth;
                _rtbSrcRect.Height = _D2D.OutputHeight;
                // Both pixel formats use four bytes per pixel, so a 720x480 output gives a
                // 1,382,400-byte buffer with stride 2880.
                rtbCover.CopyPixels(_rtbSrcRect, wbCover.BackBuffer, _rtbSrcRect.Width * _rtbSrcRect.Height * 4, _rtbSrcRect.Width * 4);
                wbCover.WritePixels(_rtbSrcRect, wbCover.BackBuffer, _rtbSrcRect.Width * _rtbSrcRect.Height * 4, _rtbSrcRect.Width * 4);
            }
        }

        /// <summary>
        /// Source rectangle reused by each cover copy.
        /// </summary>
        public Int32Rect _rtbSrcRect;
    }
}
