/*
 * Mirrors, as sequentially laid-out structs, the native structures used by the HCNetSDK calls
 * named in their summaries: login device information, login parameters, the buffer descriptors of
 * the standard config and ability calls, and the front-end image parameters with their nested
 * sections. Field order, field widths and the fixed array and string sizes together set every byte
 * offset. Adding, removing, reordering or resizing a field shifts everything after it. Reserved
 * byte arrays fill each struct out to its size, and in several places they keep the next wider
 * field aligned without hidden padding.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.HKDef
{
    /// <summary>
    /// Device information returned by NET_DVR_Login_V30 (HCNetSDK header layout, 80 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_DEVICEINFO_V30
    {
        /// <summary>
        /// After the fixed 48-byte serial, fourteen single bytes put wDevType at offset 62, which
        /// is already 2-aligned, so no padding is inserted.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] sSerialNumber;
        public byte byAlarmInPortNum;
        public byte byAlarmOutPortNum;
        public byte byDiskNum;
        public byte byDVRType;
        public byte byChanNum;
        public byte byStartChan;
        public byte byAudioChanNum;
        public byte byIPChanNum;
        public byte byZeroChanNum;
        public byte byMainProto;
        public byte bySubProto;
        public byte bySupport;
        public byte bySupport1;
        public byte bySupport2;
        public ushort wDevType;
        public byte bySupport3;
        public byte byMultiStreamProto;
        public byte byStartDChan;
        public byte byStartDTalkChan;
        public byte byHighDChanNum;
        public byte bySupport4;
        public byte byLanguageType;
        public byte byVoiceInChanNum;
        public byte byStartVoiceInChanNo;
        public byte bySupport5;
        public byte bySupport6;
        public byte byMirrorChanNum;
        public ushort wStartMirrorChanNo;
        public byte bySupport7;
        public byte byRes2;
    }

    /// <summary>
    /// Device information returned by NET_DVR_Login_V40.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_DEVICEINFO_V40
    {
        /// <summary>
        /// The 80-byte V30 block is embedded inline at offset 0, so the V40 fields start at offset
        /// 80.
        /// </summary>
        public NET_DVR_DEVICEINFO_V30 struDeviceV30;
        public byte bySupportLock;
        public byte byRetryLoginTime;
        public byte byPasswordLevel;
        public byte byProxyType;
        /// <summary>
        /// Four single bytes bring the offset to 84, a multiple of 4, so no padding is needed here;
        /// dwOEMCode lands on 92 the same way.
        /// </summary>
        public uint dwSurplusLockTime;
        public byte byCharEncodeType;
        public byte bySupportDev5;
        public byte bySupport;
        public byte byLoginMode;
        public uint dwOEMCode;
        public int iResidualValidity;
        public byte byResidualValidity;
        public byte bySingleStartDTalkChan;
        public byte bySingleDTalkChanNums;
        public byte byPassWordResetLevel;
        public byte bySupportStreamEncrypt;
        public byte byMarketType;
        /// <summary>
        /// The six bytes after iResidualValidity end at offset 106. This reserve brings the total
        /// to 344, a multiple of the struct's 4-byte alignment.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 238)]
        public byte[] byRes2;
    }

    /// <summary>
    /// Login parameters of NET_DVR_Login_V40.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_USER_LOGIN_INFO
    {
        /// <summary>
        /// With the struct's default Ansi character set this is a fixed inline buffer of 129 bytes,
        /// and room for the terminating null leaves at most 128 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
        public string sDeviceAddress;
        public byte byUseTransport;
        /// <summary>
        /// The address and byUseTransport end at offset 130, which is even, so wPort needs no
        /// padding.
        /// </summary>
        public ushort wPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sUserName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sPassword;
        /// <summary>
        /// The delegate marshals as a native function pointer. The delegate object must stay
        /// referenced while native code can still call it, or the garbage collector may reclaim it.
        /// </summary>
        public LOGINRESULTCALLBACK cbLoginResult;
        public IntPtr pUser;
        /// <summary>
        /// A bool without MarshalAs marshals as a 4-byte Win32 BOOL, so it takes four bytes here.
        /// </summary>
        public bool bUseAsynLogin;
        public byte byProxyType;
        public byte byUseUTCTime;
        public byte byLoginMode;
        public byte byHttps;
        public int iProxyID;
        public byte byVerifyMode;
        /// <summary>
        /// Because the callback pointer and pUser widen with process bitness, the struct totals 400
        /// bytes in a 32-bit process and 416 bytes in a 64-bit one.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 119)]
        public byte[] byRes3;
    }

    /// <summary>
    /// Buffers of NET_DVR_GetSTDConfig/NET_DVR_SetSTDConfig; byDataType 1 passes XML in lpXmlBuffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_STD_CONFIG
    {
        /// <summary>
        /// Each pointer is paired with the uint size that follows it. The struct carries only the
        /// addresses, so the buffers must live in native memory.
        /// </summary>
        public IntPtr lpCondBuffer;
        public uint dwCondSize;
        public IntPtr lpInBuffer;
        public uint dwInSize;
        public IntPtr lpOutBuffer;
        public uint dwOutSize;
        public IntPtr lpStatusBuffer;
        public uint dwStatusSize;
        public IntPtr lpXmlBuffer;
        public uint dwXmlSize;
        /// <summary>
        /// In a 64-bit process each pointer and size pair takes 16 bytes including 4 bytes of
        /// padding, so byDataType sits at offset 80 and the struct is 104 bytes. In a 32-bit
        /// process it sits at offset 40 and the struct is 64 bytes.
        /// </summary>
        public byte byDataType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 23)]
        public byte[] byRes;
    }

    /// <summary>
    /// Buffers of NET_DVR_GetSTDAbility.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_STD_ABILITY
    {
        public IntPtr lpCondBuffer;
        public uint dwCondSize;
        public IntPtr lpOutBuffer;
        public uint dwOutSize;
        public IntPtr lpStatusBuffer;
        public uint dwStatusSize;
        /// <summary>
        /// dwRetSize takes the four bytes after dwStatusSize, so byRes starts at 48 in a 64-bit
        /// process (80 bytes in total) and at 28 in a 32-bit process (60 bytes in total).
        /// </summary>
        public uint dwRetSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_VIDEOEFFECT
    {
        public byte byBrightnessLevel;
        public byte byContrastLevel;
        public byte bySharpnessLevel;
        public byte bySaturationLevel;
        public byte byHueLevel;
        public byte byEnableFunc;
        public byte byLightInhibitLevel;
        public byte byGrayLevel;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_GAIN
    {
        public byte byGainLevel;
        public byte byGainUserSet;
        /// <summary>
        /// The two reserved bytes bring the offset to 4, so dwMaxGainValue is aligned without
        /// hidden padding and the struct is 8 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] byRes;
        public uint dwMaxGainValue;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_WHITEBALANCE
    {
        public byte byWhiteBalanceMode;
        public byte byWhiteBalanceModeRGain;
        public byte byWhiteBalanceModeBGain;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_EXPOSURE
    {
        public byte byExposureMode;
        public byte byAutoApertureLevel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] byRes;
        public uint dwVideoExposureSet;
        public uint dwExposureUserSet;
        public uint dwRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_GAMMACORRECT
    {
        public byte byGammaCorrectionEnabled;
        public byte byGammaCorrectionLevel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_WDR
    {
        public byte byWDREnabled;
        public byte byWDRLevel1;
        public byte byWDRLevel2;
        public byte byWDRContrastLevel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_DAYNIGHT
    {
        public byte byDayNightFilterType;
        public byte bySwitchScheduleEnabled;
        public byte byBeginTime;
        public byte byEndTime;
        public byte byDayToNightFilterLevel;
        public byte byNightToDayFilterLevel;
        public byte byDayNightFilterTime;
        public byte byBeginTimeMin;
        public byte byBeginTimeSec;
        public byte byEndTimeMin;
        public byte byEndTimeSec;
        public byte byAlarmTrigState;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_BACKLIGHT
    {
        public byte byBacklightMode;
        public byte byBacklightLevel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] byRes1;
        public uint dwPositionX1;
        public uint dwPositionY1;
        public uint dwPositionX2;
        public uint dwPositionY2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_NOISEREMOVE
    {
        public byte byDigitalNoiseRemoveEnable;
        public byte byDigitalNoiseRemoveLevel;
        public byte bySpectralLevel;
        public byte byTemporalLevel;
        public byte byDigitalNoiseRemove2DEnable;
        public byte byDigitalNoiseRemove2DLevel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_CMOSMODECFG
    {
        public byte byCaptureMod;
        public byte byBrightnessGate;
        public byte byCaptureGain1;
        public byte byCaptureGain2;
        public uint dwCaptureShutterSpeed1;
        public uint dwCaptureShutterSpeed2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] byRes;
    }

    /// <summary>
    /// Front-end image parameters (NET_DVR_GET/SET_CCDPARAMCFG).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DVR_CAMERAPARAMCFG
    {
        /// <summary>
        /// The nested sections after this uint take 8, 8, 8, 16, 8, 20, 12, 24 and 8 bytes, so they
        /// end at offset 116.
        /// </summary>
        public uint dwSize;
        public NET_DVR_VIDEOEFFECT struVideoEffect;
        public NET_DVR_GAIN struGain;
        public NET_DVR_WHITEBALANCE struWhiteBalance;
        public NET_DVR_EXPOSURE struExposure;
        public NET_DVR_GAMMACORRECT struGammaCorrect;
        public NET_DVR_WDR struWdr;
        public NET_DVR_DAYNIGHT struDayNight;
        public NET_DVR_BACKLIGHT struBackLight;
        public NET_DVR_NOISEREMOVE struNoiseRemove;
        /// <summary>
        /// Sixteen single-byte settings from here through byJPEGQuality fill offsets 116 to 131, so
        /// struCmosModeCfg starts 4-aligned at 132.
        /// </summary>
        public byte byPowerLineFrequencyMode;
        public byte byIrisMode;
        public byte byMirror;
        public byte byDigitalZoom;
        public byte byDeadPixelDetect;
        public byte byBlackPwl;
        public byte byEptzGate;
        public byte byLocalOutputGate;
        public byte byCoderOutputMode;
        public byte byLineCoding;
        public byte byDimmerMode;
        public byte byPaletteMode;
        public byte byEnhancedMode;
        public byte byDynamicContrastEN;
        public byte byDynamicContrast;
        public byte byJPEGQuality;
        public NET_DVR_CMOSMODECFG struCmosModeCfg;
        public byte byFilterSwitch;
        public byte byFocusSpeed;
        public byte byAutoCompensationInterval;
        public byte bySceneMode;
        /// <summary>
        /// The 16-byte CMOS section and four more bytes reach offset 152, and this reserve brings
        /// the marshaled size to 268 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 116)]
        public byte[] byRes;
    }
}
