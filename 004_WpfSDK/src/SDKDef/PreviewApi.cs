/*
 * Callback signature that receives an error code, a frame by ref and a custom data pointer.
 */
using System;

namespace WpfSDK.SDKDef
{
	public delegate void QuarerenPreviewCallback(Int32 errorCode, ref DataFrame dataFrame, IntPtr customData);
}
