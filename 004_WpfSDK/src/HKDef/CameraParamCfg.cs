/*
 * Exposes one camera image configuration, stored as a single native struct, as change-notifying
 * properties for data binding. Each property reads a field nested inside _bin. Its setter writes
 * back only when the new value differs and, for most byte levels, lies in a fixed range, and then
 * calls OnPropertyChanged from the base model. Out-of-range values are dropped without an error
 * and are not clamped. The constructor seeds a few defaults, and Bin2Cls swaps in a whole struct
 * at once, skipping every setter check and notification.
 */
using System;

namespace WpfSDK.HKDef
{
    public class CameraParamCfg : MVVM.BaseModel
    {
        /// <summary>
        /// Every property below reads and writes directly into this struct, so it is the only store
        /// of these values and there is no separate cache to keep in step.
        /// </summary>
        public NET_DVR_CAMERAPARAMCFG _bin;

        #region 图像参数
        public byte Brightness
        {
            get { return _bin.struVideoEffect.byBrightnessLevel; }
            set
            {
                // A byte is never negative, so value >= 0 always holds and the real test is value
                // <= 100 plus a change. For example, 150 is ignored with no notification, while 0
                // and 100 are stored.
                if (value != _bin.struVideoEffect.byBrightnessLevel && value >= 0 && value <= 100)
                {
                    _bin.struVideoEffect.byBrightnessLevel = value;
                    // Notification comes after the struct is updated, so a handler that reads
                    // Brightness back sees the new level.
                    OnPropertyChanged();
                }
            }
        }

        public byte Contrast
        {
            get { return _bin.struVideoEffect.byContrastLevel; }
            set
            {
                // Same rule as Brightness: only 0..100 and a changed value get through.
                if (value != _bin.struVideoEffect.byContrastLevel && value >= 0 && value <= 100)
                {
                    _bin.struVideoEffect.byContrastLevel = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte Saturation
        {
            get { return _bin.struVideoEffect.bySaturationLevel; }
            set
            {
                if (value != _bin.struVideoEffect.bySaturationLevel && value >= 0 && value <= 100)
                {
                    _bin.struVideoEffect.bySaturationLevel = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte Sharpness
        {
            get { return _bin.struVideoEffect.bySharpnessLevel; }
            set
            {
                if (value != _bin.struVideoEffect.bySharpnessLevel && value >= 0 && value <= 100)
                {
                    _bin.struVideoEffect.bySharpnessLevel = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #region 图像曝光参数
        /// <summary>
        /// 自动曝光模式
        /// </summary>
        public bool ExposureMode
        {
            // Only a stored byte of exactly 1 reads as true. Any other value, such as 2, reads as
            // false, whereas WDREnabled treats any nonzero byte as true.
            get { return (_bin.struExposure.byExposureMode == 1); }
            set 
            {
                // true is stored as 1 and false as 0, so setting the property through here always
                // leaves the byte normalised.
                byte newVal = (byte)(value ? 1 : 0);
                if (newVal != _bin.struExposure.byExposureMode)
                {
                    _bin.struExposure.byExposureMode = newVal;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 透光等级
        /// </summary>
        public byte AutoApertureLevel
        {
            get { return _bin.struExposure.byAutoApertureLevel; }
            set
            {
                // This level uses a narrower range, 0..10. For example, 11 is ignored.
                if (value != _bin.struExposure.byAutoApertureLevel && value >= 0 && value <= 10)
                {
                    _bin.struExposure.byAutoApertureLevel = value;
                    OnPropertyChanged();
                }
            }
        }
        public UInt32 VideoExposureSet
        {
            get { return _bin.struExposure.dwVideoExposureSet; }
            set
            {
                // There is no range check here: any 32-bit value is stored, and only an unchanged
                // value suppresses the notification.
                if (value != _bin.struExposure.dwVideoExposureSet)
                {
                    _bin.struExposure.dwVideoExposureSet = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        #region 宽动态

        /// <summary>
        /// 宽动态是否开启
        /// </summary>
        public bool WDREnabled
        {
            // Any nonzero byte counts as enabled, so a value of 2 loaded from the device still
            // reads as true.
            get { return (_bin.struWdr.byWDREnabled != 0); }
            set
            {
                // The setter only ever writes 0 or 1.
                byte newVal = (byte)(value ? 1 : 0);
                if (newVal != _bin.struWdr.byWDREnabled)
                {
                    _bin.struWdr.byWDREnabled = newVal;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 宽动态等级
        /// </summary>
        public byte WDRContrastLevel
        {
            get { return _bin.struWdr.byWDRContrastLevel; }
            set
            {
                // Accepts 0..100, like the image levels.
                if (value != _bin.struWdr.byWDRContrastLevel && value >= 0 && value <= 100)
                {
                    _bin.struWdr.byWDRContrastLevel = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion

        #region 白平衡参数

        public byte WBMode
        {
            get { return _bin.struWhiteBalance.byWhiteBalanceMode; }
            set
            {
                // The mode accepts 0..16. For example, 17 is dropped with no notification.
                if (value != _bin.struWhiteBalance.byWhiteBalanceMode && value >= 0 && value <= 16)
                {
                    _bin.struWhiteBalance.byWhiteBalanceMode = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte WBRGain
        {
            get { return _bin.struWhiteBalance.byWhiteBalanceModeRGain; }
            set
            {
                // The red and blue gains each accept 0..100 on their own.
                if (value != _bin.struWhiteBalance.byWhiteBalanceModeRGain && value >= 0 && value <= 100)
                {
                    _bin.struWhiteBalance.byWhiteBalanceModeRGain = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte WBBGain
        {
            get { return _bin.struWhiteBalance.byWhiteBalanceModeBGain; }
            set
            {
                if (value != _bin.struWhiteBalance.byWhiteBalanceModeBGain && value >= 0 && value <= 100)
                {
                    _bin.struWhiteBalance.byWhiteBalanceModeBGain = value;
                    OnPropertyChanged();
                }
            }
        }




        #endregion

        /// <summary>
        /// Starts from a default struct, then sets exposure mode 0 (ExposureMode reads false), WDR
        /// 1 (WDREnabled reads true) and white balance mode 0. These are direct field writes, so no
        /// notifications are raised here.
        /// </summary>
        public CameraParamCfg() 
        {
            _bin = new NET_DVR_CAMERAPARAMCFG();
            _bin.struExposure.byExposureMode = 0;
            _bin.struWdr.byWDREnabled = 1;
            _bin.struWhiteBalance.byWhiteBalanceMode = 0;
        }

        /// <summary>
        /// Replaces the whole struct in one assignment without going through the setters. Values
        /// outside the setter ranges are kept as given, and OnPropertyChanged is not called for any
        /// property.
        /// </summary>
        public void Bin2Cls(ref NET_DVR_CAMERAPARAMCFG bin)
        {
            _bin = bin;
        }
    }



}
