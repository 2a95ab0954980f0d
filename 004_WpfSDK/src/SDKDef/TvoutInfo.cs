using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	public struct TvoutInfo
	{
		/// <summary>
		/// Marshalled as one byte rather than a four-byte BOOL, which keeps the fixed 40-byte
		/// layout.
		/// </summary>
		[MarshalAs(UnmanagedType.I1)]
		public Boolean EnableTvout;	/// 使能TV输出
		public xxxpalette PaletteType;	/// 伪彩颜色
		/// <summary>
		/// Padding that holds later fields at their native offsets. Removing it shifts everything
		/// after it.
		/// </summary>
		private Int16 pad;			/// pad
		public Byte SmallTarget_BG;
		public Byte Zoom;	/// 缩放 1-4 倍
		public UInt16 XuiDisplayFlags;	//OSD增强功能，见XuiDisplayFlags定义
		public float Gain;	//增强系数		//OSD各种增强
		public UInt32 H264_Bitrate;	 /// <summary>码率(bps)</summary>
		public UInt16 H264_GopSize;    /// <summary>GOP大小(帧率)</summary>
		public StrechType StrechType;	/// 增强方式
		public Byte DDELevel;	/// 增强预处理强度 - 噪点抑制
		public Int16 ManTemp0;	/// 手动温区段低
		public Int16 ManTemp1;	/// 手动温区段高
		public Byte ManEnable;	/// 手动温区段使能
		public Byte Temp2Gray;	/// 绝对测温直接影射
		public HDMIPreset HMDI;		//输出分辨率
		public ColorTempType CT_Type;	//彩温方案
		public Int16 CT_Temp0;	/// 配色温度段低温
		public Int16 CT_Temp1;	/// 配色温度段高温
		public Int32 CT_Color0;	/// 配色0 - 对应的颜色
		public Int32 CT_Color1;	/// 配色1
	}
}
