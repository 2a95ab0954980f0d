/*
 * Declares a 256-byte frame-start record and Cdecl imports from QuarerenFfmpeg.dll for H.264
 * encoding and muxing. An encoder handle comes from H264Enc_Open, is set up with H264Enc_SetConfig
 * and is fed frames through H264Enc_EncFrame. H264Enc_Close takes the handle by ref, so pass the
 * variable that holds it. Muxing runs on a context through MuxBegin, MuxFrame and MuxEnd.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	[StructLayout(LayoutKind.Sequential, Size = 256)]
	public struct H264FrameStart
	{
		public UInt32 EncDataSize;
		public UInt16 Width;
		public UInt16 Height;
		/// <summary>
		/// 120 inline bytes. The fields take 132 bytes, and Size pads the record to 256.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 120)]
		public byte[] EncData;
		public UInt16 FpsNum;
		public UInt16 FpsDen;
	}

	public static class QuarerenFfmpeg
	{
		[DllImport("QuarerenFfmpeg.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr H264Enc_Open();

		[DllImport("QuarerenFfmpeg.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void H264Enc_Close(ref IntPtr pp);

		[DllImport("QuarerenFfmpeg.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 H264Enc_SetConfig(IntPtr hem, ref H264Info info);

		/// <summary>
		/// h264 and h264Size are passed by ref so the call can write back an output pointer and its
		/// length.
		/// </summary>
		[DllImport("QuarerenFfmpeg.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 H264Enc_EncFrame(IntPtr hem, IntPtr input, ref IntPtr h264, ref Int32 h264Size);

		/// <summary>
		/// fn is marshaled as UTF-8 through UTF8Marshaler.
		/// </summary>
		[DllImport("QuarerenFfmpeg.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 H264Enc_MuxBegin(IntPtr context, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]String fn);

		[DllImport("QuarerenFfmpeg.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 H264Enc_MuxFrame(IntPtr context, IntPtr h264, Int32 h264Size);

		[DllImport("QuarerenFfmpeg.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 H264Enc_MuxEnd(IntPtr context);
	}
}
