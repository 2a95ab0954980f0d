/*
 * Renders thermal frames on a fixed 640x480 canvas and overlays a movable crosshair labelled with
 * its pixel coordinates and the temperature under it. BeginUpdate must run first: it sizes the
 * bitmap and scale factors from the frame header and sets the flag that UpdateData, EndUpdate,
 * ChangeCross, ChangeBbConfig and the mouse handlers check. UpdateData draws the frame's Bgr32
 * bitmap on the main visual and redraws the cross from the raw 16-bit temperature buffer.
 * EndUpdate clears both visuals. The cross position is kept as a data pixel (T) and as a canvas
 * point (D), and the pixel is mirrored into BbConfig.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfSDK.BbCanvasDef
{
	public class BbCanvas : Canvas
	{
		private const int ConstCanvas_Width = 640;
		private const int ConstCanvas_Height = 480;
		private const double ConstCross_TextDelta = 8;
		private const double ConstCross_Radius1 = 3;
		private const double ConstCross_Radius2 = 11;

		/// <summary>
		/// Holds the two drawing layers. The overlay is added after the main image, so the cross
		/// renders on top of it.
		/// </summary>
		private readonly VisualCollection _visualList;
		private readonly DrawingVisual _dvMain;
		private readonly DrawingVisual _dvOverlay;
		private readonly ExtBbConfig _bbConfig;
		private int _dataWidth;
		private int _dataHeight;
		private int _dataPixels;
		private int _dataSlope;
		private int _dataOffset;
		private int _dataXMax;
		private int _dataYMax;
		/// <summary>
		/// Raw pointers taken from the last DataFrame passed to UpdateData. DrawCross reads the
		/// temperature under the cross through _ptrDfd.
		/// </summary>
		private IntPtr _ptrDfh;
		private IntPtr _ptrDfd;
		private IntPtr _ptrBfd;
		private double _scaleX;
		private double _scaleY;
		private Rect _rectImage;
		private WriteableBitmap _wbImage;
		private Int32Rect _wbSrcRect;
		private int _wbBufferSize;
		private int _wbStride;
		private bool _isInited;
		/// <summary>
		/// Cross position in data pixels (T) and in canvas units (D), related through _scaleX and
		/// _scaleY.
		/// </summary>
		private int _crossTX;
		private int _crossTY;
		private double _crossDX;
		private double _crossDY;
		private float _crossTemp;
		private Point _tmpPoint1;
		private Point _tmpPoint2;
		private Rect _crossTextRect;
		private FormattedText _crossFt;

		public ExtBbConfig BbConfig
		{
			get
			{
				return _bbConfig;
			}
		}

		public BbCanvas()
		{
			_visualList = new VisualCollection(this);
			// In the designer only the empty visual collection is created, so the visuals and
			// config stay null.
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}
			_dvMain = new DrawingVisual();
			_visualList.Add(_dvMain);
			_dvOverlay = new DrawingVisual();
			_visualList.Add(_dvOverlay);
			_bbConfig = new ExtBbConfig();
			_rectImage.X = 0;
			_rectImage.Y = 0;
			_rectImage.Width = ConstCanvas_Width;
			_rectImage.Height = ConstCanvas_Height;
			Width = ConstCanvas_Width;
			Height = ConstCanvas_Height;
			MouseMove += BbCanvas_MouseMove;
			MouseWheel += BbCanvas_MouseWheel;
		}

		/// <summary>
		/// This override and GetVisualChild expose the two DrawingVisuals to the WPF visual tree so
		/// that they render.
		/// </summary>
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

		public void BeginUpdate(ref SDKDef.DataFrameHeader dataFrameHeader)
		{
			int dataWidth = dataFrameHeader.Width;
			int dataHeight = dataFrameHeader.Height;
			int dataSlope = dataFrameHeader.Slope;
			int dataOffset = dataFrameHeader.Offset;
			// The bitmap and scale factors are rebuilt only when the frame size changes. Example:
			// a 256x192 frame gives scaleX = 640/256 = 2.5, scaleY = 480/192 = 2.5, a stride of
			// 1024 bytes and a buffer of 196608 bytes.
			if (_dataWidth != dataWidth || _dataHeight != dataHeight)
			{
				_wbImage = new WriteableBitmap(dataWidth, dataHeight, 96, 96, PixelFormats.Bgr32, null);
				_wbSrcRect = new Int32Rect(0, 0, dataWidth, dataHeight);
				_wbBufferSize = dataWidth * dataHeight * 4;
				_wbStride = dataWidth * 4;
				_dataWidth = dataWidth;
				_dataHeight = dataHeight;
				_dataPixels = _dataWidth * _dataHeight;
				_scaleX = ConstCanvas_Width / (double)_dataWidth;
				_scaleY = ConstCanvas_Height / (double)_dataHeight;
				_dataXMax = _dataWidth - 1;
				_dataYMax = _dataHeight - 1;
			}
			// Slope and offset are refreshed on every call, even when the size is unchanged.
			_dataSlope = dataSlope;
			_dataOffset = dataOffset;
			_isInited = true;
		}

		public void EndUpdate()
		{
			if (!_isInited)
			{
				return;
			}
			// Opening and closing a visual without drawing anything clears its content.
			_dvMain.RenderOpen().Close();
			_dvOverlay.RenderOpen().Close();
			_isInited = false;
		}

		public void UpdateData(ref SDKDef.DataFrame dataFrame)
		{
			if (!_isInited)
			{
				return;
			}
			_ptrDfh = dataFrame.Head;
			_ptrDfd = dataFrame.Temp;
			_ptrBfd = dataFrame.Bmp;
			// Copies width*height*4 bytes from the frame's bitmap pointer, so that buffer must
			// hold at least that many bytes.
			_wbImage.WritePixels(_wbSrcRect, _ptrBfd, _wbBufferSize, _wbStride);
			DrawingContext dc = _dvMain.RenderOpen();
			dc.DrawImage(_wbImage, _rectImage);
			dc.Close();
			// A cross on the border or outside the image, including the initial 0,0, is reset to
			// the centre (128,96 for 256x192). ChangeCross draws it, so the return avoids a second
			// draw.
			if (_crossTX <= 0 || _crossTX >= _dataXMax || _crossTY <= 0 || _crossTY >= _dataYMax)
			{
				ChangeCross(_dataWidth / 2, _dataHeight / 2);
				return;
			}
			DrawCross();
		}

		private void DrawCross()
		{
			// Writing X and Y through the config setters raises their change notifications only
			// when the values differ.
			_bbConfig.ExtBbConfigX = (ushort)_crossTX;
			_bbConfig.ExtBbConfigY = (ushort)_crossTY;
			DrawingContext dc = _dvOverlay.RenderOpen();
			// Draws four arm segments from 3 to 11 units out from the centre, which leaves a
			// 6-unit gap around the marked point.
			_tmpPoint1.X = _crossDX - ConstCross_Radius2;
			_tmpPoint1.Y = _crossDY;
			_tmpPoint2.X = _crossDX - ConstCross_Radius1;
			_tmpPoint2.Y = _crossDY;
			dc.DrawLine(CanvasStatic.PenLimeGreen, _tmpPoint1, _tmpPoint2);
			_tmpPoint1.X = _crossDX + ConstCross_Radius2;
			_tmpPoint1.Y = _crossDY;
			_tmpPoint2.X = _crossDX + ConstCross_Radius1;
			_tmpPoint2.Y = _crossDY;
			dc.DrawLine(CanvasStatic.PenLimeGreen, _tmpPoint1, _tmpPoint2);
			_tmpPoint1.X = _crossDX;
			_tmpPoint1.Y = _crossDY - ConstCross_Radius2;
			_tmpPoint2.X = _crossDX;
			_tmpPoint2.Y = _crossDY - ConstCross_Radius1;
			dc.DrawLine(CanvasStatic.PenLimeGreen, _tmpPoint1, _tmpPoint2);
			_tmpPoint1.X = _crossDX;
			_tmpPoint1.Y = _crossDY + ConstCross_Radius2;
			_tmpPoint2.X = _crossDX;
			_tmpPoint2.Y = _crossDY + ConstCross_Radius1;
			dc.DrawLine(CanvasStatic.PenLimeGreen, _tmpPoint1, _tmpPoint2);
			// Reads the signed 16-bit sample at row-major index y*width+x, two bytes per sample.
			// With slope S and offset O the shown value is raw/S + O. Example: raw 3000, slope 10
			// and offset -20 give 280.0. A slope of 0 shows the raw value.
			_crossTemp = Marshal.ReadInt16(_ptrDfd + ((_dataWidth * _crossTY) + _crossTX) * 2);
			if (_dataSlope != 0)
			{
				_crossTemp = (_crossTemp / _dataSlope) + _dataOffset;
			}
			_crossFt = new FormattedText(String.Format("X:{0:D3}, Y:{1:D3}, T:{2:F1}", _crossTX, _crossTY, _crossTemp), System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, CanvasStatic.TextTypeface2, 18, CanvasStatic.BrushTextFg);
			double textWidth = _crossFt.Width + ConstCross_TextDelta;
			double textHeight = _crossFt.Height + ConstCross_TextDelta;
			// The label box starts above and to the left of the cross, padded by 8. Any side that
			// would cross the image's left or top edge is moved to start at the cross instead.
			_crossTextRect.X = _crossDX - textWidth;
			_crossTextRect.Y = _crossDY - textHeight;
			_crossTextRect.Width = textWidth;
			_crossTextRect.Height = textHeight;
			double rectImageX = _rectImage.X;
			double rectImageY = _rectImage.Y;
			// When both sides move, the box shifts a further 16 units right and down, past the
			// 11-unit arms.
			bool drawCross = (_crossTextRect.X < rectImageX && _crossTextRect.Y < rectImageY) ? true : false;
			if (_crossTextRect.X < rectImageX)
			{
				_crossTextRect.X = _crossDX;
			}
			if (_crossTextRect.Y < rectImageY)
			{
				_crossTextRect.Y = _crossDY;
			}
			if (drawCross)
			{
				_crossTextRect.X += 16;
				_crossTextRect.Y += 16;
			}
			// Insetting 4 on each side removes the 8-unit padding, so the background matches the
			// text size and the text draws at its corner.
			_crossTextRect.X += 4;
			_crossTextRect.Y += 4;
			_crossTextRect.Width -= 8;
			_crossTextRect.Height -= 8;
			dc.DrawRectangle(CanvasStatic.BrushTextBk, null, _crossTextRect);
			dc.DrawText(_crossFt, _crossTextRect.Location);
			dc.Close();
		}

		public void ChangeCross(int x, int y)
		{
			if (!_isInited)
			{
				return;
			}
			_crossTX = x;
			_crossTY = y;
			// Canvas position is the pixel times the scale, clamped only on the high side.
			_crossDX = x * _scaleX;
			if (_crossDX > ConstCanvas_Width)
			{
				_crossDX = ConstCanvas_Width;
			}
			_crossDY = y * _scaleY;
			if (_crossDY > ConstCanvas_Height)
			{
				_crossDY = ConstCanvas_Height;
			}
			DrawCross();
		}

		/// <summary>
		/// A config whose X or Y lies past the last data pixel is ignored. Otherwise all its fields
		/// are copied into BbConfig and the cross moves there.
		/// </summary>
		public void ChangeBbConfig(ref SDKDef.ExtBbConfig bbConfig)
		{
			if (!_isInited)
			{
				return;
			}
			if (bbConfig.ExtBbConfigX > _dataXMax || bbConfig.ExtBbConfigY > _dataYMax)
			{
				return;
			}
			_bbConfig.Bin2Cls(ref bbConfig);
			ChangeCross(bbConfig.ExtBbConfigX, bbConfig.ExtBbConfigY);
		}

		/// <summary>
		/// Converts canvas units back to data pixels, clamped to 0..width-1 and 0..height-1.
		/// Convert.ToUInt16 rounds to the nearest value, with ties to even. Example: dx 321 at
		/// scale 2.5 gives 128.4, so tx is 128.
		/// </summary>
		private void D2T(ref int tx, ref int ty, ref double dx, ref double dy)
		{
			double value = dx / _scaleX;
			if (value < 0)
			{
				value = 0;
			}
			else if (value > _dataXMax)
			{
				value = _dataXMax;
			}
			tx = Convert.ToUInt16(value);
			value = dy / _scaleY;
			if (value < 0)
			{
				value = 0;
			}
			else if (value > _dataYMax)
			{
				value = _dataYMax;
			}
			ty = Convert.ToUInt16(value);
		}

		/// <summary>
		/// Dragging with the left button moves the cross. The drawn cross stays at the clamped
		/// pointer position, while the label shows the pixel converted from it.
		/// </summary>
		private void BbCanvas_MouseMove(object sender, MouseEventArgs e)
		{
			if (!_isInited || e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}
			Point point = e.GetPosition(this);
			_crossDX = point.X;
			_crossDY = point.Y;
			if (_crossDX < 0)
			{
				_crossDX = 0;
			}
			else if (_crossDX > ConstCanvas_Width)
			{
				_crossDX = ConstCanvas_Width;
			}
			if (_crossDY < 0)
			{
				_crossDY = 0;
			}
			else if (_crossDY > ConstCanvas_Height)
			{
				_crossDY = ConstCanvas_Height;
			}
			D2T(ref _crossTX, ref _crossTY, ref _crossDX, ref _crossDY);
			DrawCross();
		}

		/// <summary>
		/// Wheel up moves the cross one data row up and wheel down one row down, clamped to the
		/// image rows. X is left unchanged.
		/// </summary>
		private void BbCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (!_isInited)
			{
				return;
			}
			if (e.Delta > 0)
			{
				_crossTY--;
				if (_crossTY < 0)
				{
					_crossTY = 0;
				}
			}
			else
			{
				_crossTY++;
				if (_crossTY > _dataYMax)
				{
					_crossTY = _dataYMax;
				}
			}
			_crossDY = _crossTY * _scaleY;
			if (_crossDY > ConstCanvas_Height)
			{
				_crossDY = ConstCanvas_Height;
			}
			DrawCross();
		}
	}
}
