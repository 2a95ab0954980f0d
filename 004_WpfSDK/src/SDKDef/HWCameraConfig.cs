/*
 * Owns one unmanaged block of HWDConfig.ConstSize bytes, shared through PtrMem. HWDConfigCls loads
 * its HWDConfig struct from that block and writes it back, raising property change notices so a
 * property grid stays current. GetStaticConfig builds an HWSConfig from an HWStaticType name alone
 * and wraps it in the read-only HWSConfigCls. The two CTD methods register the localized display
 * names, descriptions and order for each class's properties through SetCTD. Init must run before
 * PtrMem is used, and Free releases the block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using MVVM;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Buffer for the 512-byte hardware config memory and the static config of each HWStaticType.
	/// </summary>
	public static class HWCameraConfig
	{
		public static IntPtr PtrMem { get; private set; }

		public static int Init()
		{
			// The block is allocated only once; every call then zeroes it, so Init also serves as
			// a reset.
			if (PtrMem == IntPtr.Zero)
			{
				PtrMem = Marshal.AllocHGlobal(HWDConfig.ConstSize);
				if (PtrMem == IntPtr.Zero)
				{
					return EError.EError_NoMemory;
				}
			}
			Marshal.Copy(new byte[HWDConfig.ConstSize], 0, PtrMem, HWDConfig.ConstSize);
			return EError.EError_None;
		}

		public static void Free()
		{
			if (PtrMem != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(PtrMem);
				PtrMem = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Static config of a type: the detector of the same name and, for variants named _WxH, that
		/// size; null for NONE or an undefined value.
		/// </summary>
		public static HWSConfigCls GetStaticConfig(HWStaticType type)
		{
			if (type == HWStaticType.NONE || !Enum.IsDefined(typeof(HWStaticType), type))
			{
				return null;
			}
			HWSConfig bin = new HWSConfig();
			// The format array is allocated so the struct can be marshaled.
			bin.FormatArray = new HWDataFormat[HWSConfig.DataFormatMax];
			bin.StaticType = (UInt16)type;
			// For a name such as X_640x512, parts[0] "X" sets DetType when HWDetType defines it,
			// and "640x512" sets both the full and crop sizes to 640 by 512. DetType stays 0 when
			// the first part is not a detector name. When several parts match WxH, the last one
			// wins.
			string[] parts = type.ToString().Split('_');
			HWDetType det;
			if (Enum.TryParse(parts[0], out det))
			{
				bin.DetType = (UInt16)det;
			}
			foreach (string part in parts)
			{
				string[] wh = part.Split('x');
				UInt16 w, h;
				if (wh.Length == 2 && UInt16.TryParse(wh[0], out w) && UInt16.TryParse(wh[1], out h))
				{
					bin.Width = bin.CropWidth = w;
					bin.Height = bin.CropHeight = h;
				}
			}
			return new HWSConfigCls(ref bin);
		}
	}

	/// <summary>
	/// Editable model over HWDConfig, read from and written to the config memory.
	/// </summary>
	public class HWDConfigCls : BaseModel
	{
		public HWDConfig _bin;

		/// <summary>
		/// The keys must match the property names below; their position in the array becomes the
		/// display order.
		/// </summary>
		public static void CTD()
		{
			string[] keys = { "StaticType", "FrameCount", "VideoEnable", "ShutterType", "FocusType", "CaliType",
				"VideoPreset", "FormatIndex", "FilterEnable", "MCaliEnable", "EnableFPATemp", "BusiType" };
			HWSConfigCls.SetCTD(typeof(HWDConfigCls), keys);
		}

		public HWStaticType StaticType
		{
			get { return (HWStaticType)_bin.StaticType; }
			set { if ((UInt16)value != _bin.StaticType) { _bin.StaticType = (UInt16)value; OnPropertyChanged(); } }
		}
		public UInt16 FrameCount
		{
			get { return _bin.FrameCount; }
			set { if (value != _bin.FrameCount) { _bin.FrameCount = value; OnPropertyChanged(); } }
		}
		public bool VideoEnable
		{
			get { return _bin.VideoEnable != 0; }
			set { if (value != (_bin.VideoEnable != 0)) { _bin.VideoEnable = (UInt16)(value ? 1 : 0); OnPropertyChanged(); } }
		}
		public HWShutterType ShutterType
		{
			get { return (HWShutterType)_bin.ShutterType; }
			set { if ((UInt16)value != _bin.ShutterType) { _bin.ShutterType = (UInt16)value; OnPropertyChanged(); } }
		}
		public HWFocusType FocusType
		{
			get { return (HWFocusType)_bin.FocusType; }
			set { if ((UInt16)value != _bin.FocusType) { _bin.FocusType = (UInt16)value; OnPropertyChanged(); } }
		}
		public HWCaliType CaliType
		{
			get { return (HWCaliType)_bin.CaliType; }
			set { if ((UInt16)value != _bin.CaliType) { _bin.CaliType = (UInt16)value; OnPropertyChanged(); } }
		}
		public HWVideoPreset VideoPreset
		{
			get { return (HWVideoPreset)_bin.VideoPreset; }
			set { if ((byte)value != _bin.VideoPreset) { _bin.VideoPreset = (byte)value; OnPropertyChanged(); } }
		}
		public byte FormatIndex
		{
			get { return _bin.FormatIndex; }
			// An index of DataFormatMax or above is silently ignored, so it cannot point past the
			// format array.
			set { if (value != _bin.FormatIndex && value < HWSConfig.DataFormatMax) { _bin.FormatIndex = value; OnPropertyChanged(); } }
		}
		public bool FilterEnable
		{
			get { return _bin.FilterEnable != 0; }
			set { if (value != (_bin.FilterEnable != 0)) { _bin.FilterEnable = (byte)(value ? 1 : 0); OnPropertyChanged(); } }
		}
		public bool MCaliEnable
		{
			get { return _bin.MCaliEnable != 0; }
			set { if (value != (_bin.MCaliEnable != 0)) { _bin.MCaliEnable = (byte)(value ? 1 : 0); OnPropertyChanged(); } }
		}
		public bool EnableFPATemp
		{
			get { return _bin.EnableFPATemp != 0; }
			set { if (value != (_bin.EnableFPATemp != 0)) { _bin.EnableFPATemp = value ? 1 : 0; OnPropertyChanged(); } }
		}
		public HWBusiType BusiType
		{
			get { return (HWBusiType)_bin.BusiType; }
			set { if ((UInt16)value != _bin.BusiType) { _bin.BusiType = (UInt16)value; OnPropertyChanged(); } }
		}

		/// <summary>
		/// Loads the HWDConfig at ptr and refreshes every property.
		/// </summary>
		public void Bin2Cls(IntPtr ptr)
		{
			_bin = Marshal.PtrToStructure<HWDConfig>(ptr);
			// A null property name tells bound views that every property changed.
			OnPropertyChanged(null);
		}

		/// <summary>
		/// Writes the HWDConfig to ptr, which must hold HWDConfig.ConstSize bytes.
		/// </summary>
		public void Cls2Bin(IntPtr ptr)
		{
			// Overwrites the block without freeing any old contents, which keeps ptr valid for
			// repeated writes such as PtrMem.
			Marshal.StructureToPtr(_bin, ptr, false);
		}
	}

	/// <summary>
	/// Read-only model over HWSConfig, the fixed data of a hardware type.
	/// </summary>
	public class HWSConfigCls : BaseModel
	{
		public HWSConfig _bin;

		public static void CTD()
		{
			string[] keys = { "StaticType", "DetType", "Fps", "Width", "Height", "CropWidth", "CropHeight",
				"VideoWidth", "VideoHeight", "FpaTempSlope", "FpaTempIntercept" };
			SetCTD(typeof(HWSConfigCls), keys);
		}

		/// <summary>
		/// Each key gets its position as the order, its localized name, and the localized text
		/// under the key plus "XXX" as its description. A duplicate key makes Dictionary.Add throw.
		/// </summary>
		internal static void SetCTD(Type type, string[] keys)
		{
			Dictionary<string, Attribute[]> attrList = new Dictionary<string, Attribute[]>();
			string[] values = new string[keys.Length];
			LanguageManager.GetValues(keys, values);
			for (int i = 0; i < keys.Length; i++)
			{
				attrList.Add(keys[i], new Attribute[] {
					new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
					new DisplayNameAttribute(values[i]),
					new DescriptionAttribute(LanguageManager.GetValue(keys[i] + "XXX"))
				});
			}
			XTypeDescriptor.SetCTD(type, attrList, null);
		}

		public HWSConfigCls(ref HWSConfig bin)
		{
			// Struct assignment copies the fields, but the FormatArray reference is shared with
			// the caller's struct.
			_bin = bin;
		}

		public HWStaticType StaticType => (HWStaticType)_bin.StaticType;
		public HWDetType DetType => (HWDetType)_bin.DetType;
		/// <summary>
		/// Empty when the denominator is 0; otherwise, for example, FpsNum 30 and FpsDen 1 give
		/// "30/1".
		/// </summary>
		public string Fps => _bin.FpsDen == 0 ? "" : string.Format("{0}/{1}", _bin.FpsNum, _bin.FpsDen);
		public UInt16 Width => _bin.Width;
		public UInt16 Height => _bin.Height;
		public UInt16 CropWidth => _bin.CropWidth;
		public UInt16 CropHeight => _bin.CropHeight;
		public UInt16 VideoWidth => _bin.VideoWidth;
		public UInt16 VideoHeight => _bin.VideoHeight;
		public Int32 FpaTempSlope => _bin.FpaTempSlope;
		public Int32 FpaTempIntercept => _bin.FpaTempIntercept;
	}
}
