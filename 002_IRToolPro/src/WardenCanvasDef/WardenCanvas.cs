/*
 * A WPF canvas that draws the infrared and visible images and their overlays from a private list
 * of DrawingVisuals, exposed through VisualChildrenCount and GetVisualChild. BeginUpdate resizes
 * WardenCanvasD2D for a source when its frame size changes and marks that source ready. UpdateIR
 * and UpdateVIS then copy each frame's pixels into the bitmaps and redraw, and EndUpdate clears
 * the ready marks and blanks the images. Mouse moves feed MouseItem, ChangeCrop drives the
 * transform and CropItem, and SaveIR and SaveVIS encode the current bitmap as JPEG into the native
 * save buffer and write it out.
 */
using IRToolPro.ResourceDef;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfSDK;
using WpfSDK.SDKDef;

namespace IRToolPro.WardenCanvasDef
{

    //draw tracking...
    public class WardenCanvas : Canvas
    {
        internal readonly VisualCollection _visualList;
        internal readonly WardenCanvasD2D _D2D;
        private readonly MeasureTemplate _mt;
        private readonly DrawingVisual _dvIR;
        private readonly DrawingVisual _dvVIS;
        private readonly MouseItem _mouseItem;
        private readonly CropItem _cropItem;
        private bool _enableMouseMeasure;
        private WardenCanvasFlags _flags;

        public WardenCanvas()
        {
            _visualList = new VisualCollection(this);

            // In the designer only the empty visual list is created, so the canvas shows no
            // children and every other field stays null.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            _D2D = new WardenCanvasD2D();

            _mt = new MeasureTemplate(_D2D);

            // Add order sets drawing order: visible image, then IR image, then the mouse label and
            // crop rectangle, which MouseItem and CropItem add themselves. Each draws over the
            // ones before it.
            _dvVIS = new DrawingVisual();
            _visualList.Add(_dvVIS);

            _dvIR = new DrawingVisual();
            _visualList.Add(_dvIR);

            _mouseItem = new MouseItem(this);
            _cropItem = new CropItem(this);

            MouseMove += new MouseEventHandler(WardenCanvas_MouseMove);

            // The fixed 1360 by 480 size matches the bounds that CropItem enforces.
            Width = 1360.0;
            Height = 480.0;
        }

        // Provide a required override for the VisualChildrenCount property.
        protected override int VisualChildrenCount => _visualList.Count;


        // Provide a required override for the GetVisualChild method.
        protected override Visual GetVisualChild(int index)
        {
            return _visualList[index];
        }

        public bool EnableMouseMeasure
        {
            get => _enableMouseMeasure;
            // Any change clears the mouse label, so turning measurement off removes the last label
            // and turning it on starts empty.
            set
            {
                if (value != _enableMouseMeasure)
                {
                    _enableMouseMeasure = value;
                    _mouseItem.ClearData();
                }
            }
        }

        private void WardenCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves are ignored while measurement is off or until UpdateIR has supplied an IR
            // bitmap pointer.
            if (IntPtr.Zero == _D2D.irPtrBfd || !_enableMouseMeasure)
            {
                return;
            }

            Point position = e.GetPosition(this);
            _mouseItem.UpdateData(ref position);
        }

        /// <summary>
        /// irOrVis 0 selects the IR source and any other value the visible one. WardenCanvasD2D is
        /// resized only when the size differs, and the flag set here lets the matching Update call,
        /// and Measure_LoadTemplate for IR, proceed.
        /// </summary>
        public void BeginUpdate(int dataWidth, int dataHeight, int irOrVis)
        {
            if (0 == irOrVis)
            {
                if (_D2D.irDataWidth != dataWidth || _D2D.irDataHeight != dataHeight)
                {
                    _D2D.Change(dataWidth, dataHeight, 0);
                }

                _flags |= WardenCanvasFlags.irInited;
            }
            else
            {
                if (_D2D.visDataWidth != dataWidth || _D2D.visDataHeight != dataHeight)
                {
                    _D2D.Change(dataWidth, dataHeight, 1);
                }

                _flags |= WardenCanvasFlags.visInited;
            }
        }

        /// <summary>
        /// Clears both flags and blanks the image visuals and the label. Updates are then ignored
        /// until BeginUpdate runs again, and a repeated call returns at once.
        /// </summary>
        public void EndUpdate()
        {
            if (_flags == WardenCanvasFlags.none)
            {
                return;
            }
            _flags = WardenCanvasFlags.none;

            _dvIR.RenderOpen().Close();
            _dvVIS.RenderOpen().Close();

            _mouseItem.ClearData();
        }

        public bool IsAlarmed => _mt._isAlarmed;

        /// <summary>
        /// Keeps the frame's raw pointers for mouse measurement and saving, then updates the
        /// measurement template and copies the bitmap into irImage. It redraws the image, the
        /// palette strip with a black border and the template overlay, then refreshes the label for
        /// the new frame at its last position.
        /// </summary>
        public void UpdateIR(ref DataFrame dataFrame)
        {
            if (!_flags.HasFlag(WardenCanvasFlags.irInited))
            {
                return;
            }

            // host bitmap source.
            _D2D.irPtrDfh = dataFrame.Head;
            _D2D.irPtrDfd = dataFrame.Temp;
            _D2D.irPtrBfd = dataFrame.Bmp;

            //update measure template..
            _mt.Update(ref dataFrame);

            _D2D.irImage.WritePixels(
                this._D2D.irImageSrcRect,
                this._D2D.irPtrBfd,
                this._D2D.irImageBufferSize,
                this._D2D.irImageStride
                );

            DrawingContext dc = _dvIR.RenderOpen();
            dc.DrawImage(_D2D.irImage, _D2D.irRectImage);

            dc.DrawImage(_D2D.irPalette.wb, _D2D.irRectPalette);
            dc.DrawRectangle(null, CanvasStatic.PenBlack, _D2D.irRectPalette);

            _mt.Draw(dc);

            dc.Close();

            if (_enableMouseMeasure)
            {
                _mouseItem.UpdateData();
            }
        }

        public void UpdateVIS(ref DataFrame dataFrame)
        {
            if (!_flags.HasFlag(WardenCanvasFlags.visInited))
            {
                return;
            }

            // host bitmap source.
            _D2D.visPtrBfd = dataFrame.Bmp;

            _D2D.visImage.WritePixels(
                this._D2D.visImageSrcRect,
                this._D2D.visPtrBfd,
                this._D2D.visImageBufferSize,
                this._D2D.visImageStride
                );

            DrawingContext dc = _dvVIS.RenderOpen();
            dc.DrawImage(_D2D.visImage, _D2D.visRect);

            dc.Close();
        }

        /// <summary>
        /// Writes a file holding the JPEG of irImage followed by the whole savePtc block. The block
        /// gets ffh marshalled at offset 8 and 128 + pixels * 2 bytes from irPtrDfh at offset
        /// 16520; for 49152 pixels that copy is 98432 + 128 = 98560 bytes. Returns -1 before any IR
        /// frame, -3 when the file cannot be opened, and 0 otherwise.
        /// </summary>
        public unsafe int SaveIR(string filename, ref frame_file_header ffh)
        {
            if (IntPtr.Zero == _D2D.irPtrDfh)
            {
                return -1;
            }

            IntPtr ptrDst = _D2D.savePtc;
            int nOffset = 16520;

            Win32Helper.memcpy(
                ptrDst + nOffset, 
                _D2D.irPtrDfh, 
                128 + _D2D.irDataPixels * 2);

            nOffset = 8;
            Marshal.StructureToPtr(ffh, ptrDst + nOffset, false);

            uint nByteSize = 0;
            try
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(this._D2D.irImage));

                // The stream wraps saveBuffer with capacity Const_CoverImageSizeMax, so the
                // encoder writes straight into native memory and Position afterwards is the JPEG
                // length.
                UnmanagedMemoryStream ums = new UnmanagedMemoryStream(
                    (byte*)_D2D.saveBuffer.ToPointer(),
                    WardenCanvasD2D.Const_CoverImageSizeMax, WardenCanvasD2D.Const_CoverImageSizeMax,
                    System.IO.FileAccess.Write);
                encoder.Save(ums);

                nByteSize = (uint)ums.Position;
                ums.Close();

                // An image that reaches the buffer capacity is written as zero JPEG bytes. Here an
                // encoder exception is only logged, so the file then holds just the block.
                if (nByteSize >= WardenCanvasD2D.Const_CoverImageSizeMax)
                {
                    nByteSize = 0;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e.Message);
            }

            IntPtr file = Win32Helper._wfopen(filename, "wb");
            if (file == IntPtr.Zero)
            {
                return -3;
            }

            Win32Helper.fwrite(_D2D.saveBuffer, nByteSize, 1, file);
            Win32Helper.fwrite(_D2D.savePtc, (uint)_D2D.savePtcSize, 1, file);

            Win32Helper.fclose(file);

            return 0;
        }

        /// <summary>
        /// Same JPEG path for visImage, but here an encoder exception returns -2 and no file is
        /// written.
        /// </summary>
        public unsafe int SaveVIS(string filename)
        {
            if (IntPtr.Zero == _D2D.visPtrBfd)
            {
                return -1;
            }

            uint nByteSize = 0;

            try
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(this._D2D.visImage));

                UnmanagedMemoryStream ums = new UnmanagedMemoryStream(
                    (byte*)_D2D.saveBuffer.ToPointer(),
                    WardenCanvasD2D.Const_CoverImageSizeMax, WardenCanvasD2D.Const_CoverImageSizeMax,
                    System.IO.FileAccess.Write);
                encoder.Save(ums);

                nByteSize = (uint)ums.Position;
                ums.Close();

                if (nByteSize >= WardenCanvasD2D.Const_CoverImageSizeMax)
                {
                    nByteSize = 0;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(e.Message);
                return -2;
            }

            IntPtr file = Win32Helper._wfopen(filename, "wb");
            if (file == IntPtr.Zero)
            {
                return -3;
            }

            Win32Helper.fwrite(_D2D.saveBuffer, nByteSize, 1, file);

            Win32Helper.fclose(file);

            return 0;
        }

        public void Measure_LoadTemplate(ref WpfSDK.SDKDef.MeasureTemplate mt)
        {
            if (!_flags.HasFlag(WardenCanvasFlags.irInited))
            {
                return;
            }

            _mt.ChangeTemplate(ref mt);
        }

        /// <summary>
        /// Indexes outside 0..PaletteCount-1 are ignored, and the current palette stays in use.
        /// </summary>
        public void ChangePalette(int paletteType)
        {
            if (paletteType >= 0 && paletteType < SDKContext.PaletteCount)
            {
                _D2D.irPalette = SDKContext.Palettes[paletteType];
            }
        }

        /// <summary>
        /// The crop rectangle is updated only when WardenCanvasD2D accepts the new transform, so
        /// the drawn rectangle changes only together with it.
        /// </summary>
        public void ChangeCrop(int x0, int y0, int x1, int y1)
        {
            bool rs = _D2D.ChangeTransform(x0, y0, x1, y1);
            if (rs)
            {
                _cropItem.ChangeCrop(x0, y0, x1, y1);
            }
        }
    }
}
