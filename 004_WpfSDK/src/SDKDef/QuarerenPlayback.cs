/*
 * Declares Cdecl imports from QuarerenSDK.dll around a playback context that opens a file or an
 * in-memory header and data pair, reads a cover and frames, saves files, and configures
 * stretching, destriping and denoising. The context comes from QuarerenPlayback_Create, is passed
 * as the first argument to each of the other calls, and is released through QuarerenPlayback_Free.
 * Struct arguments go by ref so the native side can read them and write them back.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	public static class QuarerenPlayback
	{
		/// <summary>
		/// A 1280x1024 frame at 4 bytes per pixel is 5,242,880 bytes; adding 256 gives 5,243,136.
		/// </summary>
		public const Int32 JpgDataMaxSize = 1280 * 1024 * 4 + 256;

		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr QuarerenPlayback_Create();

		/// <summary>
		/// Takes the context by ref, so pass the variable that holds the value from
		/// QuarerenPlayback_Create.
		/// </summary>
		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void QuarerenPlayback_Free(ref IntPtr pp);

		/// <summary>
		/// sc and paletteType are passed by ref so the call can fill in the current stretch
		/// settings and palette value.
		/// </summary>
		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void QuarerenPlayback_GetImage(IntPtr ctx, ref strech_control sc,
			ref Int32 paletteType);

		/***
		 *  记录拉伸配置
		 *  若配置更新，则强制更新最新图像，resetFrame置位
		 */
		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void QuarerenPlayback_SetImage(IntPtr ctx, ref strech_control sc,
			ref Int32 paletteType);

		/// <summary>
		/// bin is passed by ref so the call can read it or write into it; get_set is passed through
		/// unchanged.
		/// </summary>
		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 QuarerenPlayback_ConfigDestrip(IntPtr ctx, ref IRDestripConfig bin, Int32 get_set);

		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 QuarerenPlayback_ConfigDenoise(IntPtr ctx, ref IRDenoiseConfig bin, Int32 get_set);

		/// <summary>
		/// The file name is passed as UTF-8 through UTF8Marshaler, unlike the ANSI file checks in
		/// QuarerenAlg.
		/// </summary>
		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 QuarerenPlayback_OpenFile(IntPtr ctx, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]String fileName, Int32 fileType);

		/// <summary>
		/// Takes a header pointer and a data pointer, the same pair that mtGetResult and mtCheck
		/// accept in QuarerenAlg.
		/// </summary>
		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 QuarerenPlayback_OpenMem(IntPtr ctx, IntPtr dfh, IntPtr dfd);

		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void QuarerenPlayback_CloseFile(IntPtr ctx);

		/// <summary>
		/// fileName is marshaled as UTF-8, as in OpenFile, and tff is passed by ref with its
		/// pointer fields.
		/// </summary>
		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 QuarerenPlayback_SaveFile(IntPtr ctx, ref TempFrameFile tff, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(UTF8Marshaler))]String fileName);

		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 QuarerenPlayback_ReadCover(IntPtr ctx, ref TempFrameFile tff);

		/// <summary>
		/// dataFrame is passed by ref so the call can fill it for the frame at frameIndex.
		/// </summary>
		[DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern Int32 QuarerenPlayback_ReadFrame(IntPtr ctx, Int32 frameIndex, ref DataFrame dataFrame);
	}
}
