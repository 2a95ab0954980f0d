/*
 * Opens a recorded thermal file through the native playback library and exposes its header fields
 * and cover image as a read-only model for a property grid. Create opens the file and reads the
 * cover record. It then copies the header that record points to, as a stream header or a frame
 * header depending on the file type, and decodes the cover bytes into a WriteableBitmap. The
 * displayed properties read the frame header copy, while FrameCount is filled only for stream
 * files. CTD registers localized names, two categories and display order for the seven properties
 * it lists.
 */
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace WpfSDK.FileDef
{
	public class TempFileInfo : BaseModel
	{
		private SDKDef.TempFrameFile _structTFF;
		private SDKDef.frame_file_header _structFFH;
		private SDKDef.stream_file_header _structSFH;
		private String _filename;
		private String _filenameShort;
		private int _filetype;
		private int _frameCount;
		private String _resolution;
		private WriteableBitmap _wbCover;
		private WriteableBitmap _wbVis;

		public static void CTD()
		{
			Type type = typeof(TempFileInfo);
			var allAttributes = new Dictionary<string, Attribute[]>();
			var ss = new[]{
				"Basic",
				"FixInfo",
				"CameraId",
				"CapturedTime",
				"Resolution",
				"AtmosphericTemperature",
				"GlobalEmissivity",
				"InfraredWindowTrans",
				"TempOffset"
			};
			var vv = new string[ss.Length];
			LanguageManager.GetValues(ss, vv);
			var categoryOrders = new List<Attribute>();
			// Entries 0 and 1 are category names, not properties, and they fix the order of the
			// two groups.
			for (int i = 0; i <= 1; i++)
			{
				categoryOrders.Add(new CategoryOrderAttribute(vv[i], i));
			}
			// Indices 2-4 go in the first category and 5-8 in the second. The loop index also
			// serves as the display order.
			for (int i = 2; i <= 4; i++)
			{
				string key = ss[i];
				string valueKey = vv[i];
				string valueDesc = LanguageManager.GetValue(key + "XXX");
				allAttributes.Add(key, new List<Attribute>(){
						new CategoryAttribute(vv[0]),
						new PropertyOrderAttribute(i),
						new DisplayNameAttribute(valueKey),
						new DescriptionAttribute(valueDesc),
					}.ToArray());
			}
			for (int i = 5; i <= 8; i++)
			{
				string key = ss[i];
				string valueKey = vv[i];
				string valueDesc = LanguageManager.GetValue(key + "XXX");
				allAttributes.Add(key, new List<Attribute>(){
						new CategoryAttribute(vv[1]),
						new PropertyOrderAttribute(i),
						new DisplayNameAttribute(valueKey),
						new DescriptionAttribute(valueDesc),
					}.ToArray());
			}
			XTypeDescriptor.SetCTD(type, allAttributes, categoryOrders.ToArray());
		}

		/// <summary>
		/// Wraps the native cover bytes in an UnmanagedMemoryStream and decodes the first frame.
		/// Stream and frame files use format detection, and PNG and JPEG files use their own
		/// decoders. Any other type, or any decoding exception, which is swallowed, leaves the
		/// cover null.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Media.Imaging.BitmapDecoder.Create(System.IO.Stream,System.Windows.Media.Imaging.BitmapCreateOptions,System.Windows.Media.Imaging.BitmapCacheOption)")]
		[SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Media.Imaging.PngBitmapDecoder.#ctor(System.IO.Stream,System.Windows.Media.Imaging.BitmapCreateOptions,System.Windows.Media.Imaging.BitmapCacheOption)")]
		[SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Windows.Media.Imaging.JpegBitmapDecoder.#ctor(System.IO.Stream,System.Windows.Media.Imaging.BitmapCreateOptions,System.Windows.Media.Imaging.BitmapCacheOption)")]
		private unsafe void LoadImage()
		{
			try
			{
				if (_filetype == (int)SDKDef.xxxfile_type.xxxfile_type_stream || _filetype == (int)SDKDef.xxxfile_type.xxxfile_type_frame)
				{
					// The cover pointer must address at least coverImageSize readable bytes while
					// the bitmap is built.
					var ums = new System.IO.UnmanagedMemoryStream((byte*)_structTFF.coverImage.ToPointer(), _structTFF.coverImageSize);
					BitmapDecoder decoder = BitmapDecoder.Create(ums, BitmapCreateOptions.None, BitmapCacheOption.Default);
					_wbCover = new WriteableBitmap(decoder.Frames[0]);
					ums.Close();
				}
				else if (_filetype == (int)SDKDef.xxxfile_type.xxxfile_type_png)
				{
					var ums = new System.IO.UnmanagedMemoryStream((byte*)_structTFF.coverImage.ToPointer(), _structTFF.coverImageSize);
					PngBitmapDecoder decoder = new PngBitmapDecoder(ums, BitmapCreateOptions.None, BitmapCacheOption.Default);
					_wbCover = new WriteableBitmap(decoder.Frames[0]);
					ums.Close();
				}
				else if (_filetype == (int)SDKDef.xxxfile_type.xxxfile_type_jpg)
				{
					var ums = new System.IO.UnmanagedMemoryStream((byte*)_structTFF.coverImage.ToPointer(), _structTFF.coverImageSize);
					JpegBitmapDecoder decoder = new JpegBitmapDecoder(ums, BitmapCreateOptions.None, BitmapCacheOption.Default);
					_wbCover = new WriteableBitmap(decoder.Frames[0]);
					ums.Close();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Both native calls report failure with a negative result, and either failure makes Create
		/// return null.
		/// </summary>
		public static TempFileInfo Create(IntPtr ptrPlayback, String filename, int filetype)
		{
			// 初始化
			if (SDKDef.QuarerenPlayback.QuarerenPlayback_OpenFile(ptrPlayback, filename, filetype) < 0)
			{
				return null;
			}
			// 读取封面
			SDKDef.TempFrameFile structTFF = new SDKDef.TempFrameFile();
			if (SDKDef.QuarerenPlayback.QuarerenPlayback_ReadCover(ptrPlayback, ref structTFF) < 0)
			{
				return null;
			}
			// 读取文件头
			TempFileInfo tfi = new TempFileInfo();
			tfi._structTFF = structTFF;
			// Stream files use the stream header layout and take FrameCount from it. All other
			// types are read as a frame header, which leaves FrameCount at 0.
			if (filetype == (int)SDKDef.xxxfile_type.xxxfile_type_stream)
			{
				// PtrToStructure copies the header into a managed struct, so later property reads
				// do not go through the pointer.
				tfi._structSFH = (SDKDef.stream_file_header)Marshal.PtrToStructure(structTFF.ffh, typeof(SDKDef.stream_file_header));
				tfi._frameCount = (int)tfi._structSFH.frame_count;
			}
			else
			{
				tfi._structFFH = (SDKDef.frame_file_header)Marshal.PtrToStructure(structTFF.ffh, typeof(SDKDef.frame_file_header));
			}
			tfi._filename = filename;
			tfi._filenameShort = System.IO.Path.GetFileName(filename);
			tfi._filetype = filetype;
			// LoadImage writes the field directly, so no wbCover change is raised for this initial
			// cover.
			tfi.LoadImage();
			return tfi;
		}

		public String Filename
		{
			get
			{
				return _filename;
			}
		}

		public String FilenameShort
		{
			get
			{
				return _filenameShort;
			}
		}

		public int Filetype
		{
			get
			{
				return _filetype;
			}
		}

		public int FrameCount
		{
			get
			{
				return _frameCount;
			}
		}

		public String CameraId
		{
			get
			{
				return _structFFH.camera_id;
			}
		}

		public DateTime CapturedTime
		{
			get
			{
				// captured_time is read as a Windows file time, in 100-nanosecond ticks since 1601
				// UTC, and returned in local time.
				return DateTime.FromFileTime(_structFFH.captured_time);
			}
		}

		public UInt16 Width
		{
			get
			{
				return _structFFH.width;
			}
		}

		public UInt16 Height
		{
			get
			{
				return _structFFH.height;
			}
		}

		public String Resolution
		{
			get
			{
				// Built once on first read. Example: width 256 and height 192 give "256x192".
				if (_resolution == null)
				{
					_resolution = String.Format("{0}x{1}", _structFFH.width, _structFFH.height);
				}
				return _resolution;
			}
		}

		public SDKDef.xxxpalette Palette
		{
			get
			{
				return (SDKDef.xxxpalette)_structFFH.palette;
			}
		}

		public WriteableBitmap wbCover
		{
			get
			{
				return _wbCover;
			}
			set
			{
				_wbCover = value;
				OnPropertyChanged("wbCover");
			}
		}

		public WriteableBitmap wbVis
		{
			get
			{
				return _wbVis;
			}
			set
			{
				_wbVis = value;
				OnPropertyChanged("wbVis");
			}
		}

		public float AtmosphericTemperature
		{
			get
			{
				return _structFFH.fix_info.AtmosphericTemperature;
			}
		}

		public float GlobalEmissivity
		{
			get
			{
				return _structFFH.fix_info.GlobalEmissivity;
			}
		}

		public float InfraredWindowTrans
		{
			get
			{
				return _structFFH.fix_info.InfraredWindowTrans;
			}
		}

		public float TempOffset
		{
			get
			{
				return _structFFH.fix_info.TempOffset;
			}
		}
	}
}
