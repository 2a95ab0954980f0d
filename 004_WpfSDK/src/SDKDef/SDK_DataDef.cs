/*
 * Declares blittable or marshaled layouts for exchanging configuration and control messages with
 * native code. Sequential structs with a fixed Size are padded to that byte count. Ctl and CtlX
 * use explicit offsets so that their payload fields share the same bytes after a type tag. One
 * struct can then carry any command, with Type deciding which overlaid field is meaningful.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace WpfSDK.SDKDef
{
    public struct BinHistConfig
    {
        public short htType;
        public short skipBad;
    }
    public struct BinHistOutput
    {
        public float max;
        public float min;
        public float avg;
        /// <summary>
        /// ByValArray stores the array inline, so binArray must have exactly 1024 elements when
        /// marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public float[] binArray;
    }
    /// <summary>
    /// The fields end at byte 144 (12 bytes of ushorts, 128 name bytes, a 4-byte int), so the
    /// remaining bytes up to 272 are padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 272)]
    public struct CameraOSDInfo
    {
        public ushort loc_enable;
        public ushort loc_x;
        public ushort loc_y;
        public ushort time_enable;
        public ushort time_x;
        public ushort time_y;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] loc_name;
        public int color;
    }
    /// <summary>
    /// The declared fields occupy 55 bytes; Size pads the struct to 64.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    public struct CameraPluginInfo
    {
        public int version;
        public int onvif_version;
        public int gb28181_version;
        public int modbus_version;
        /// <summary>
        /// ByValTStr counts the terminator within SizeConst, so at most 15 characters survive
        /// marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Username;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Password;
        public byte onvif_enable;
        public byte gb28181_enable;
        public byte modbus_enable;
        public byte modbus_update;
        public byte h5_enable;
        public byte gige_enable;
        public byte rtsp_guard;
    }
    /// <summary>
    /// Three 32-byte strings take 96 bytes; the rest up to 128 is padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 128)]
    public struct CameraTimeInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string NtpServer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string NtpServer2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string TimeZone;
    }
    /// <summary>
    /// Backed by byte so it occupies one byte inside marshaled structs.
    /// </summary>
    public enum ColorTempType : byte
    {
        None = 0,
        High = 1,
        Low = 2,
        Mid = 3,
        ExMid = 4,
    }
    public struct ConfigIPReq
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string CameraId;
        public CameraNetworkInfo NetworkInfo;
    }
    /// <summary>
    /// Type fills bytes 0–1, and every other field overlays the payload starting at byte 2 within a
    /// 10-byte total. Writing one member changes the bytes read by all the others, so set only the
    /// one matching Type.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 10)]
    public struct Ctl
    {
        [FieldOffset(0)]
        public CtlType Type;
        [FieldOffset(2)]
        public byte ShutterState;
        [FieldOffset(2)]
        public byte DataType;
        [FieldOffset(2)]
        public short FocusDelta;
        [FieldOffset(2)]
        public xxxfocusrect FocusRect;
        [FieldOffset(2)]
        public GpioAlarm Alarm;
        [FieldOffset(2)]
        public byte DisableFFC;
        [FieldOffset(2)]
        public byte FocusType;
        [FieldOffset(2)]
        public short ZoomDelta;
        [FieldOffset(2)]
        public byte ZoomType;
    }
    public enum CtlType : ushort
    {
        CtlType_Debug = 0,
        CtlType_ChangeDataType = 1,
        CtlType_MoveShutter = 2,
        CtlType_StoreFactory = 3,
        CtlType_RestartCamera = 4,
        CtlType_RestartCapture = 5,
        CtlType_MakeFactory = 6,
        CtlType_ManualFFC = 32,
        CtlType_RestoreFactory = 33,
        CtlType_FocusManual = 34,
        CtlType_FocusAuto = 35,
        CtlType_SetAlarm = 36,
        CtlType_DisableFFC = 37,
        CtlType_FocusManual2 = 38,
        CtlType_ZoomType = 39,
        CtlType_ZoomDelta = 40,
    }
    /// <summary>
    /// Type sits at offset 0 and the overlaid payload starts at byte 4, leaving up to 64 payload
    /// bytes in the 68-byte struct.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 68)]
    public struct CtlX
    {
        [FieldOffset(0)]
        public CtlXType Type;
        [FieldOffset(4)]
        public int Error;
        [FieldOffset(4)]
        public xxxdatetime Time;
        [FieldOffset(4)]
        public int GearLevel;
        [FieldOffset(4)]
        public xxxfocusrect FocusRect;
        [FieldOffset(4)]
        public xf_config XfConfig;
        [FieldOffset(4)]
        public int XfMove;
        [FieldOffset(4)]
        public int XfCurType;
        [FieldOffset(4)]
        public xxxgpiooutput GpioOutput;
        /// <summary>
        /// These two shorts sit side by side at offsets 4 and 6, unlike the other members, so they
        /// can be set together.
        /// </summary>
        [FieldOffset(4)]
        public short OemHWYZ_Wendu;
        [FieldOffset(6)]
        public short OemHWYZ_Shidu;
        [FieldOffset(4)]
        public ExtBbConfig BbConfig;
        [FieldOffset(4)]
        public xxxptzcmd PtzCmd;
        [FieldOffset(4)]
        public OCCCmd OCC;
    }
}
