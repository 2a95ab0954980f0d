/*
 * Int codes that name device configuration blocks in three ranges: general entries from 0, FPA
 * variants from 100, and a marker at 1000.
 */
namespace WpfSDK.SDKDef
{
	public enum DeviceConfigType : int
	{
		/// <summary>
		/// The general entries count up by position from 0, so DenoiseInfo is 12.
		/// </summary>
		DeviceConfigType_CameraBasicInfo,
		DeviceConfigType_CameraNetworkInfo,
		DeviceConfigType_FixInfo,
		DeviceConfigType_FFCInfo,
		DeviceConfigType_TvoutInfo,
		DeviceConfigType_CameraOutputInfo,
		DeviceConfigType_CameraTimeInfo,
		DeviceConfigType_CameraOSDInfo,
		DeviceConfigType_GpioInfo,
		DeviceConfigType_SerialPortInfo,
		DeviceConfigType_CameraPluginInfo, //相机插件信息
		DeviceConfigType_DestripInfo, //图像去条纹信息
		DeviceConfigType_DenoiseInfo, //图像去噪信息

		/// <summary>
		/// Pinned at 100, so the FPA entries run from 100 to 113 and keep their values when general
		/// entries are added.
		/// </summary>
		DeviceConfigType_FPAInfo0 = 100,
		DeviceConfigType_FPAInfo1,
		DeviceConfigType_FPAInfo2,
		DeviceConfigType_FPAInfoAK0,
		DeviceConfigType_FPAInfoAK1,
		DeviceConfigType_FPAInfoAK2,
		DeviceConfigType_FPAInfoGD0,
		DeviceConfigType_FPAInfoGD1,
		DeviceConfigType_FPAInfoGD2,
		DeviceConfigType_FPAInfoCLW0,
		DeviceConfigType_FPAInfoCLW1,
		DeviceConfigType_FPAInfoCLW2,
		DeviceConfigType_FPAInfoUL,
		DeviceConfigType_FPAInfoHK160,

		DeviceConfigType_AIBOX_Begin = 1000,
	}
}
