/*
 * Sequential-layout preview settings for unmanaged code: data type, window handle, a callback with
 * its user data pointer, and output size.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
        [StructLayout(LayoutKind.Sequential)]
        public struct QuarerenPreviewInfo
        {
            public int DataType;//xxxdatatype
            public IntPtr Hwnd;
            /// <summary>
            /// The unmanaged side gets this delegate as a function pointer, so the caller must keep
            /// the delegate referenced while native code can call it.
            /// </summary>
            public QuarerenPreviewCallback CustomCallback;
            public IntPtr CustomData;
            public ushort OutputWidth;
            public ushort OutputHeight;
        }
}
