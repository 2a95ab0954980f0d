/*
 * Callback signatures and small structs for the HK interop layer: login results, serial data, JPEG
 * parameters and a PTZ position, all with fixed-width integer fields.
 */
using System;

namespace WpfSDK.HKDef
{
    /// <summary>
    /// Device info and user data arrive as raw pointers.
    /// </summary>
    public delegate void LOGINRESULTCALLBACK(int lUserID, int dwResult, IntPtr lpDeviceInfo, IntPtr pUser);

    public struct NET_DVR_JPEGPARA
    {
        public ushort wPicSize;
        public ushort wPicQuality;
    }

    public struct NET_DVR_PTZPOS
    {
        public ushort wAction;
        public ushort wPanPos;
        public ushort wTiltPos;
        public ushort wZoomPos;
    }

    public delegate void SERIALDATACALLBACK(int lSerialHandle, IntPtr pRecvDataBuffer, uint dwBufSize, uint dwUser);
}
