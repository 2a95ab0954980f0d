/*
 * Holds the atmosphere, emissivity and offset correction values in sequential layout for
 * marshaling; Reset restores a fixed default for each field.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Atmosphere, emissivity and offset correction settings; also stored in the file headers.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FixInfo
	{
		public byte EnableAtmFix;
		public float AtmosphericTemperature;
		public float RelativeHumidity;
		public float Visibility;
		public float RainfallIntensity;
		public float SnowfallIntensity;
		public float TargetDistance;
		public float GlobalEmissivity;
		public float InfraredWindowTrans;
		public float TempOffset;
		public float InfraredWindowTempOffset;

		/// <summary>
		/// A new FixInfo has every field zero, including a zero emissivity and window transmission,
		/// so call Reset to get usable defaults: atmosphere correction off, 25 for temperature,
		/// 0.95 emissivity.
		/// </summary>
		public void Reset()
		{
			EnableAtmFix = 0;
			AtmosphericTemperature = 25.0f;
			RelativeHumidity = 0.6f;
			Visibility = 10.0f;
			RainfallIntensity = 0;
			SnowfallIntensity = 0;
			TargetDistance = 1.0f;
			GlobalEmissivity = 0.95f;
			InfraredWindowTrans = 1.0f;
			TempOffset = 0;
			InfraredWindowTempOffset = 0;
		}
	}
}
