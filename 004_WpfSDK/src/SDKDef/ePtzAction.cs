/*
 * Command codes for pan, tilt, zoom, focus, iris, preset, light, wiper and device-specific
 * actions, numbered from 0 to 33.
 */
namespace WpfSDK.SDKDef
{
    /// <summary>
    /// The codes are sent as the one-byte act field of xxxptzcmd, so every value here must stay
    /// below 256.
    /// </summary>
    public enum ePtzAction
    {
        /// <summary>
        /// Stop is zero, so a zero-filled command decodes as Stop.
        /// </summary>
        Stop = 0,
        MoveUp = 1,
        MoveDown = 2,
        MoveLeft = 3,
        MoveRight = 4,
        MoveLeftUp = 5,
        MoveRightUp = 6,
        MoveLeftDown = 7,
        MoveRightDown = 8,
        ZoomIn = 9,
        ZoomOut = 10,
        FocusFar = 11,
        FocusNear = 12,
        IrisOpen = 13,
        IrisClose = 14,
        PresetSet = 15,		//arg取值(0,1)~(1,256)
        PresetClear = 16,
        PresetGoto = 17,
        GetPTZ = 18,		//数据格式：pan/tilt[-180.0/180.0], zoom[0.0/1.0]
        SetPTZ = 19,
        SwitchLightPowerOn = 20,
        SwitchLightPowerOff = 21,
        SwitchWiperPowerOn = 22,
        SwitchWiperPowerOff = 23,
        PtzAction_GetPan = 24,
        PtzAction_SetPan = 25,
        PtzAction_GetTilt = 26,
        PtzAction_SetTilt = 27,
        PtzAction_GetZoom = 28,
        PtzAction_SetZoom = 29,
        PtzAction_B160_Backlight = 30,//0/1
        PtzAction_B160_GetVersion = 31,
        PtzAction_B160_W4R4 = 32,//0/1
        PtzAction_DiaoCang_SuiDong = 33//0/1:启动，2:停止
    }
}
