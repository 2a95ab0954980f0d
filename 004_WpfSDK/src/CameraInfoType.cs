/*
 * Numbers the kinds of camera information with consecutive values from 0 to 17.
 */
namespace WpfSDK
{
    public enum CameraInfoType : int
    {
        BasicInfo = 0,
        FixInfo = 1,
        NetworkInfo = 2,
        TimeInfo = 3,
        TvoutInfo = 4,
        OSDInfo = 5,
        SerialPortInfo = 6,
        GpioInfo = 7,
        OutputInfo = 8,
        FFCInfo = 9,
        FPAInfo0 = 10,
        FPAInfo1 = 11,
        FPAInfo2 = 12,
        GearLevel = 13,
        ExtBbConfig = 14,
        DestripInfo = 15,
        DenoiseInfo = 16,
        Test = 17,
        /// <summary>
        /// Sits after the last real kind, so it equals the count of the entries before it.
        /// </summary>
        Max = 18,
    }
}
