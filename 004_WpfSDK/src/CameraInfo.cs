/*
 * View models that wrap SDKDef camera settings structures so a property grid can show and edit
 * them. Each wrapper keeps its raw structure in a public _bin field. Typed properties read from
 * that field, convert values on the way in and out, and raise a change notice only when the stored
 * value really changes. Bin2Cls copies a newly read structure into the wrapper field by field and
 * raises the notices the view needs. The static CTD methods build localized names, descriptions,
 * categories and ordering for each type and register them through XTypeDescriptor.SetCTD.
 * CameraInfo holds one instance of each wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MVVM;
using System.Xml.Serialization;
using System.Windows.Controls;
using WpfSDK.SDKDef;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit;

namespace WpfSDK
{
    /// <summary>
    /// Holds the scale FPAInfo uses to turn raw 16-bit counts into doubles and back.
    /// </summary>
    public class CameraInfoStatic
    {
        /// <summary>
        /// One raw count equals 1/819, so a raw 819 reads as 1.0 and a raw 1638 reads as 2.0.
        /// </summary>
        public const double AD5625R_SENSITIVITY = 1.0 / 819.0;
    }

    /// <summary>
    /// Holds one wrapper per settings group, with three FPAInfo instances side by side. The
    /// constructor creates every wrapper, so none of the read-only properties is null.
    /// </summary>
    public class CameraInfo : BaseModel
    {
        private CameraBasicInfo _BasicInfo;
        private FixInfo _FixInfo;
        private CameraNetworkInfo _NetworkInfo;
        private CameraTimeInfo _TimeInfo;
        private TvoutInfo _TvoutInfo;
        private CameraOSDInfo _OSDInfo;
        private CameraOutputInfo _OutputInfo;
        private SerialPortInfo _SerialPortInfo;
        private GpioInfo _GpioInfo;
        private FFCInfo _FFCInfo;
        private FPAInfo _FPAInfo0;
        private FPAInfo _FPAInfo1;
        private FPAInfo _FPAInfo2;
        private int _GearLevel;

        public CameraBasicInfo BasicInfo { get { return _BasicInfo; } }
        public FixInfo FixInfo { get { return _FixInfo; } }
        public CameraNetworkInfo NetworkInfo { get { return _NetworkInfo; } }
        public CameraTimeInfo TimeInfo { get { return _TimeInfo; } }
        public TvoutInfo TvoutInfo { get { return _TvoutInfo; } }
        public CameraOSDInfo OSDInfo { get { return _OSDInfo; } }
        public CameraOutputInfo OutputInfo { get { return _OutputInfo; } }
        public SerialPortInfo SerialPortInfo { get { return _SerialPortInfo; } }
        public GpioInfo GpioInfo { get { return _GpioInfo; } }
        public FFCInfo FFCInfo { get { return _FFCInfo; } }
        public FPAInfo FPAInfo0 { get { return _FPAInfo0; } }
        public FPAInfo FPAInfo1 { get { return _FPAInfo1; } }
        public FPAInfo FPAInfo2 { get { return _FPAInfo2; } }
        /// <summary>
        /// Raises the GearLevel notice only when the value differs, so assigning the same level
        /// again raises nothing.
        /// </summary>
        public int GearLevel
        {
            get { return _GearLevel; }
            set
            {
                if (value != _GearLevel)
                {
                    _GearLevel = value;
                    OnPropertyChanged(@"GearLevel");
                }
            }
        }

        private IRDestripConfig _DestripInfo;
        public IRDestripConfig DestripInfo { get { return _DestripInfo; } }

        private IRDenoiseConfig _DenoiseInfo;
        public IRDenoiseConfig DenoiseInfo { get { return _DenoiseInfo; } }

        /// <summary>
        /// Each wrapper is created once and exposed without a setter, so bindings keep the same
        /// instances for this object's lifetime. Updates go through each wrapper's own members,
        /// such as Bin2Cls.
        /// </summary>
        public CameraInfo()
        {
            _BasicInfo = new CameraBasicInfo();
            _FixInfo = new FixInfo();
            _NetworkInfo = new CameraNetworkInfo();
            _TimeInfo = new CameraTimeInfo();
            _TvoutInfo = new TvoutInfo();
            _OSDInfo = new CameraOSDInfo();
            _SerialPortInfo = new SerialPortInfo();
            _GpioInfo = new GpioInfo();
            _OutputInfo = new CameraOutputInfo();
            _FPAInfo0 = new FPAInfo();
            _FPAInfo1 = new FPAInfo();
            _FPAInfo2 = new FPAInfo();
            _FFCInfo = new FFCInfo();
            _DestripInfo = new IRDestripConfig();
            _DenoiseInfo = new IRDenoiseConfig();
        }
    }

    /// <summary>
    /// Wraps SDKDef.CameraBasicInfo. Its properties fall into the regions Fixed and Variable, which
    /// CTD turns into two grid categories.
    /// </summary>
    public class CameraBasicInfo : BaseModel
    {
        /// <summary>
        /// Raw structure that every property reads and writes; Bin2Cls refreshes it from device
        /// data.
        /// </summary>
        public SDKDef.CameraBasicInfo _bin;

        /// <summary>
        /// Cached text for ResolutionAndFps. It is null until the first read, and Bin2Cls rebuilds
        /// it.
        /// </summary>
        string _resolutionAndFps;

        /// <summary>
        /// Builds grid metadata for this type. The keys serve as both property names and
        /// localization keys. GetValues fills values with the translated text at the same indexes,
        /// and each key plus _Description is looked up for the description.
        /// </summary>
        public static void CTD()
        {
            var t = typeof(CameraBasicInfo);
            Dictionary<string, Attribute[]> atts = new Dictionary<string, Attribute[]>();

            string[] keys = { 
                                @"Fixed",
                                @"Variable",
                                @"CameraId",
                                @"CameraType",
                                @"FPAId",
                                @"HardwareId",
                                @"SoftwareId",
                                @"ResolutionAndFps",
                                @"CameraName",
                                @"DataTransform",
                                @"DataRatio",
                                @"SendRatio",
                                @"Filter_Desmear",
                                @"Filter_Median",
                                @"LogLoseFrame",
                            };
            var values = new string[keys.Length];

            LanguageManager.GetValues(keys, values);

            var attOrders = new List<Attribute>();
            #region Props and Attrs
            {
                //Order
                for (int i = 0; i <= 1; i++)
                {
                    // Indexes 0 and 1 are category titles, not properties. The Fixed title gets
                    // order 0 and the Variable title gets -i, so i = 1 gives -1.
                    attOrders.Add(new CategoryOrderAttribute(values[i], -i));
                }
                {
                    //props
                    for (int i = 2; i <= 7; i++)
                    {
                        // Keys 2 to 7 (CameraId through ResolutionAndFps) go under the Fixed
                        // title. Each key's index is its order in the grid, e.g. FPAId is 4.
                        var key = keys[i];
                        var value = values[i];
                        var description = LanguageManager.GetValue(key + @"_Description");

                        atts.Add(key, new List<Attribute>
                        {
                            new CategoryAttribute(values[0]),
                            new PropertyOrderAttribute(i),
                            new DisplayNameAttribute(value),
                            new DescriptionAttribute(description),
                        }.ToArray());
                    }
                }
                {
                    //props
                    for (int i = 8; i <= 14; i++)
                    {
                        // Keys 8 to 14 (CameraName through LogLoseFrame) go under the Variable
                        // title. Adding a key to either group means moving these loop bounds.
                        var key = keys[i];
                        var value = values[i];
                        var description = LanguageManager.GetValue(key + @"_Description");

                        atts.Add(key, new List<Attribute>
                        {
                            new CategoryAttribute(values[1]),
                            new PropertyOrderAttribute(i),
                            new DisplayNameAttribute(value),
                            new DescriptionAttribute(description),
                        }.ToArray());
                    }
                }
            }
            #endregion

            // Registers the per-property attributes and the two category orders for the type.
            XTypeDescriptor.SetCTD(t, atts, attOrders.ToArray());
        }

        #region Fixed

        public string CameraId
        {
            get { return _bin.CameraId; }
            set
            {
                if (value != _bin.CameraId)
                {
                    _bin.CameraId = value;
                    OnPropertyChanged(@"CameraId");
                }
            }
        }
        public string CameraType
        {
            get { return _bin.CameraType; }
            set
            {
                if (value != _bin.CameraType)
                {
                    _bin.CameraType = value;
                    OnPropertyChanged(@"CameraType");
                }
            }
        }
        /// <summary>
        /// No setter; only Bin2Cls changes this value.
        /// </summary>
        public string FPAId             //Fixed
        {
            get { return _bin.FPAId; }
        }
        public string HardwareId        //Fixed
        {
            get { return _bin.HardwareId; }
        }
        public string SoftwareId        //Fixed
        {
            get { return _bin.SoftwareId; }
        }
        /// <summary>
        /// Hidden from the grid; width, height and rate are shown together through
        /// ResolutionAndFps.
        /// </summary>
        [Browsable(false)]
        public UInt16 DataWidth         //Fixed, change with resolution synchronously
        {
            get { return _bin.DataWidth; }
        }
        [Browsable(false)]
        public UInt16 DataHeight        //Fixed, change with resolution synchronously
        {
            get { return _bin.DataHeight; }
        }

        [Browsable(false)]
        public UInt16 DataFps           //Fixed, change with resolution synchronously
        {
            get { return _bin.DataFps; }
        }

        /// <summary>
        /// Built once from width, height and frame rate, e.g. 640, 512 and 50 give 640x512@50Hz. It
        /// does not follow direct writes to _bin until Bin2Cls rebuilds it.
        /// </summary>
        public string ResolutionAndFps
        {
            get
            {
                if (_resolutionAndFps == null)
                {
                    _resolutionAndFps = string.Format("{0}x{1}@{2}Hz", _bin.DataWidth, _bin.DataHeight, _bin.DataFps);
                }
                return _resolutionAndFps;
            }
        }

        #endregion

        #region Variable

        public string CameraName                    //Variable
        {
            get { return _bin.CameraName; }
            set
            {
                if (value != _bin.CameraName)
                {
                    _bin.CameraName = value;
                    OnPropertyChanged(@"CameraName");
                }
            }
        }
        public TransformType DataTransform          //Variable
        {
            get { return (TransformType)_bin.DataTransform; }
            set
            {
                if ((byte)value != _bin.DataTransform)
                {
                    _bin.DataTransform = (byte)value;
                    OnPropertyChanged(@"DataTransform");
                }
            }
        }
        public DivisionType DataRatio               //Variable
        {
            get { return (DivisionType)_bin.DataRatio; }
            set
            {
                // The enum is cast to the 16-bit raw field, and the notice fires only when that
                // raw number changes.
                var ratio = (UInt16)value;
                if (ratio != _bin.DataRatio)
                {
                    _bin.DataRatio = ratio;
                    OnPropertyChanged(@"DataRatio");
                }
            }
        }
        public DivisionType SendRatio               //Variable
        {
            get { return (DivisionType)_bin.SendRatio; }
            set
            {
                var ratio = (UInt16)value;
                if (ratio != _bin.SendRatio)
                {
                    _bin.SendRatio = ratio;
                    OnPropertyChanged(@"SendRatio");
                }
            }
        }
        public DesmearLevel Filter_Desmear          //Variable
        {
            get { return (DesmearLevel)_bin.Filter_Desmear; }
            set
            {
                // Only raw levels 0 to 4 are stored; any other level is ignored and the old one
                // kept. The byte check against 0 always passes. Convert.ToByte throws
                // OverflowException if the enum's number lies outside 0 to 255.
                var level = Convert.ToByte(value);
                if (level >= 0 && level <= 4 && level != _bin.Filter_Desmear)
                {
                    _bin.Filter_Desmear = level;
                    OnPropertyChanged(@"Filter_Desmear");
                }
            }
        }
        public MedianType Filter_Median             //Variable
        {
            get { return (MedianType)_bin.Filter_Median; }
            set
            {
                var level = Convert.ToByte(value);
                if (level != _bin.Filter_Median)
                {
                    _bin.Filter_Median = level;
                    OnPropertyChanged(@"Filter_Median");
                }
            }
        }
        public bool LogLoseFrame                    //Variable
        {
            // Any nonzero raw byte reads as true; the setter stores 1 or 0.
            get { return _bin.LogLoseFrame != 0; }
            set
            {
                var enable = Convert.ToByte(value);
                if (enable != _bin.LogLoseFrame)
                {
                    _bin.LogLoseFrame = enable;
                    OnPropertyChanged(@"LogLoseFrame");
                }
            }
        }

        #endregion

        public CameraBasicInfo()
        {        
        }

        /// <summary>
        /// Starts from the given device structure; ResolutionAndFps text is built from it on first
        /// read.
        /// </summary>
        public CameraBasicInfo(ref SDKDef.CameraBasicInfo bin)
        {
            _bin = bin;
        }

        /// <summary>
        /// Copies device data into this wrapper. Editable values go through their setters, which
        /// notify only on change. Values without setters are compared and set directly. Width and
        /// height are announced together when either one differs.
        /// </summary>
        public void Bin2Cls(ref SDKDef.CameraBasicInfo bin)
        {
            CameraId = bin.CameraId;
            CameraType = bin.CameraType;
            if (_bin.HardwareId != bin.HardwareId)
            {
                _bin.HardwareId = bin.HardwareId;
                OnPropertyChanged(@"HardwareId");
            }
            if (_bin.SoftwareId != bin.SoftwareId)
            {
                _bin.SoftwareId = bin.SoftwareId;
                OnPropertyChanged(@"SoftwareId");
            }
            if (_bin.FPAId != bin.FPAId)
            {
                _bin.FPAId = bin.FPAId;
                OnPropertyChanged(@"FPAId");
            }
            if (_bin.DataWidth != bin.DataWidth || _bin.DataHeight != bin.DataHeight)
            {
                _bin.DataWidth = bin.DataWidth;
                _bin.DataHeight = bin.DataHeight;
                OnPropertyChanged(@"DataWidth");
                OnPropertyChanged(@"DataHeight");
            }
            if (_bin.DataFps != bin.DataFps)
            {
                _bin.DataFps = bin.DataFps;
                OnPropertyChanged(@"DataFps");
            }
            
            // Rebuilt and announced on every call, because width, height or rate may have changed
            // above.
            this._resolutionAndFps = string.Format("{0}x{1}@{2}Hz", _bin.DataWidth, _bin.DataHeight, _bin.DataFps);
            OnPropertyChanged(@"ResolutionAndFps");

            CameraName = bin.CameraName;
            DataRatio = (DivisionType)bin.DataRatio;
            SendRatio = (DivisionType)bin.SendRatio;
            DataTransform = (TransformType)bin.DataTransform;
            {
                // The two filter fields and LogLoseFrame are written straight to _bin and
                // announced on every call. Because of this, the 0 to 4 check in the Filter_Desmear
                // setter does not apply to device data.
                _bin.Filter_Median = bin.Filter_Median;
                OnPropertyChanged(@"Filter_Median");
            }
            {
                _bin.Filter_Desmear = bin.Filter_Desmear;
                OnPropertyChanged(@"Filter_Desmear");
            }
            {
                _bin.LogLoseFrame = bin.LogLoseFrame;
                OnPropertyChanged(@"LogLoseFrame");
            }
        }
    }

    /// <summary>
    /// Wraps SDKDef.CameraNetworkInfo. Addresses are stored as unsigned integers in _bin and shown
    /// as text through QuarerenUtil. The MAC address is a byte array shown as a colon-separated
    /// string.
    /// </summary>
    public class CameraNetworkInfo : BaseModel
    {
        public SDKDef.CameraNetworkInfo _bin;

        /// <summary>
        /// Builds grid metadata for all eight keys, which match the property names. No categories
        /// are set here, so the orders argument is null.
        /// </summary>
        public static void CTD()
        {
            var t = typeof(CameraNetworkInfo);
            Dictionary<string, Attribute[]> atts = new Dictionary<string, Attribute[]>();

            string[] keys = { 
                                @"UseStaticIp",
                                @"StaticIp",
                                @"SubnetMask",
                                @"Gateway",
                                @"MacAddr",
                                @"Dns",
                                @"Dns2",
                                @"Mtu",
                            };
            var values = new string[keys.Length];

            LanguageManager.GetValues(keys, values);

            #region Props and Attrs
            {
                //prop
                for (int i = 0; i <= 7; i++)
                {
                    var key = keys[i];
                    var value = values[i];
                    var description = LanguageManager.GetValue(key + @"_Description");

                    atts.Add(key, new List<Attribute>
                    {
                        new PropertyOrderAttribute(i),
                        new DisplayNameAttribute(value),
                        new DescriptionAttribute(description),
                    }.ToArray());
                }
            }
            #endregion

            XTypeDescriptor.SetCTD(t, atts, null);
        }

        /// <summary>
        /// Formats exactly six bytes as lowercase hex pairs joined by colons, e.g.
        /// 0A,1B,2C,3D,4E,5F gives 0a:1b:2c:3d:4e:5f. Any other length writes six 00 pairs as a
        /// placeholder and returns false.
        /// </summary>
        public static bool Mac_Bytes2Str(ref byte[] macBytes, ref string macStr)
        {
            if (macBytes.Length != 6)
            {
                macStr = @"00:00:00:00:00:00";
                return false;
            }
            else
            {
                macStr = string.Format("{0:x2}:{1:x2}:{2:x2}:{3:x2}:{4:x2}:{5:x2}",
                        macBytes[0], macBytes[1], macBytes[2], macBytes[3], macBytes[4], macBytes[5]);
                return true;
            }
        }

        public static bool Mac_Str2Bytes(string macStr, ref byte[] macBytes)
        {
            // Accepts six two-digit hex groups in either case, separated by colons or hyphens; the
            // separators may be mixed.
            var ret = System.Text.RegularExpressions.Regex.IsMatch(macStr, @"^([0-9A-Fa-f]{2}[:-]){5}([0-9A-Fa-f]{2})$");
            if (!ret)
            {
                return false;
            }
            // Each group starts three characters after the one before, so pairs are read at
            // offsets 0, 3, 6, 9, 12 and 15, e.g. 0A-... sets macBytes[0] to 10. macBytes must
            // already hold at least six elements. When the pattern does not match, it is left
            // untouched.
            for (int i = 0; i < 6; ++i)
            {
                macBytes[i] = Convert.ToByte(macStr.Substring(i * 3, 2), 16);
            }
            return true;
        }

        /// <summary>
        /// Cached MacAddr text, built on first read or by Bin2Cls.
        /// </summary>
        string _macAddr;

        /// <summary>
        /// The MacAddr setter and Bin2Cls write into the existing _bin.MacAddr array. The structure
        /// from create must therefore supply an array of at least six bytes.
        /// </summary>
        public CameraNetworkInfo()
        {
            _bin = SDKDef.CameraNetworkInfo.create();
        }

        public CameraNetworkInfo(ref SDKDef.CameraNetworkInfo bin)
        {
            _bin = bin;
        }

        public bool UseStaticIp
        {
            get { return _bin.UseStaticIp; }
            set
            {
                if (value != _bin.UseStaticIp)
                {
                    _bin.UseStaticIp = value;
                    OnPropertyChanged(@"UseStaticIp");
                }
            }
        }

        /// <summary>
        /// Stored as a number. The setter converts the text with str2uint and compares numbers, so
        /// different text that gives the same number raises no notice.
        /// </summary>
        public string StaticIp
        {
            get { return QuarerenUtil.uint2str(_bin.StaticIp); }
            set
            {
                var uvalue = QuarerenUtil.str2uint(value);
                if (uvalue != _bin.StaticIp)
                {
                    _bin.StaticIp = uvalue;
                    OnPropertyChanged(@"StaticIp");
                }
            }
        }
        public string SubnetMask
        {
            get { return QuarerenUtil.uint2str(_bin.SubnetMask); }
            set
            {
                var uvalue = QuarerenUtil.str2uint(value);
                if (uvalue != _bin.SubnetMask)
                {
                    _bin.SubnetMask = uvalue;
                    OnPropertyChanged(@"SubnetMask");
                }
            }
        }
        public string Gateway
        {
            get { return QuarerenUtil.uint2str(_bin.Gateway); }
            set
            {
                var uvalue = QuarerenUtil.str2uint(value);
                if (uvalue != _bin.Gateway)
                {
                    _bin.Gateway = uvalue;
                    OnPropertyChanged(@"Gateway");
                }
            }
        }
        /// <summary>
        /// The getter formats the byte array once and caches the text. The setter ignores null and
        /// any text the pattern rejects. On success the bytes are written in place, and the given
        /// text, with its own case and separators, becomes the cached display.
        /// </summary>
        public string MacAddr
        {
            get 
            {
                if (_macAddr == null)
                {
                    Mac_Bytes2Str(ref _bin.MacAddr, ref _macAddr);
                } 
                return _macAddr;
            }
            set
            {
                if (value != null && Mac_Str2Bytes(value, ref _bin.MacAddr))
                {
                    _macAddr = value;
                    OnPropertyChanged(@"MacAddr");
                }
            }
        }
        public UInt16 Mtu
        {
            get { return _bin.Mtu; }
            set
            {
                // Values above 9000 are dropped without notice; the lower check always passes for
                // an unsigned value.
                if (value >= 0 && value <= 9000)
                {
                    if (value != _bin.Mtu)
                    {
                        _bin.Mtu = value;
                        OnPropertyChanged(@"Mtu");
                    }
                }
            }
        }
        public string Dns
        {
            get { return QuarerenUtil.uint2str(_bin.Dns); }
            set
            {
                var uvalue = QuarerenUtil.str2uint(value);
                if (uvalue != _bin.Dns)
                {
                    _bin.Dns = uvalue;
                    OnPropertyChanged(@"Dns");
                }
            }
        }
        public string Dns2
        {
            get { return QuarerenUtil.uint2str(_bin.Dns2); }
            set
            {
                var uvalue = QuarerenUtil.str2uint(value);
                if (uvalue != _bin.Dns2)
                {
                    _bin.Dns2 = uvalue;
                    OnPropertyChanged(@"Dns2");
                }
            }
        }

        /// <summary>
        /// UseStaticIp goes through its setter. Every other field is copied straight into _bin and
        /// announced on each call, whether or not it changed.
        /// </summary>
        public void Bin2Cls(ref SDKDef.CameraNetworkInfo bin)
        {
            UseStaticIp = bin.UseStaticIp;
            {
                _bin.StaticIp = bin.StaticIp;
                OnPropertyChanged(@"StaticIp");
            }
            {
                _bin.SubnetMask = bin.SubnetMask;
                OnPropertyChanged(@"SubnetMask");
            }
            {
                _bin.Gateway = bin.Gateway;
                OnPropertyChanged(@"Gateway");
            }
            {
                // Copies into the existing array instead of swapping references, then rebuilds the
                // cached text. bin.MacAddr must not be longer than _bin.MacAddr.
                bin.MacAddr.CopyTo(_bin.MacAddr, 0);
                Mac_Bytes2Str(ref _bin.MacAddr, ref _macAddr);
                OnPropertyChanged(@"MacAddr");
            }
            {
                _bin.Dns = bin.Dns;
                OnPropertyChanged(@"Dns");
            }
            {
                _bin.Dns2 = bin.Dns2;
                OnPropertyChanged(@"Dns2");
            }
            {
                _bin.Mtu = bin.Mtu;
                OnPropertyChanged(@"Mtu");
            }
        }
    }

    /// <summary>
    /// Wraps SDKDef.FPAInfo. gsk, gfid, vsk and vbus are raw 16-bit counts exposed as doubles
    /// scaled by CameraInfoStatic.AD5625R_SENSITIVITY.
    /// </summary>
    public class FPAInfo : BaseModel
    {
        public SDKDef.FPAInfo _bin;

        /// <summary>
        /// Sets display names and orders only; these keys get no descriptions or categories.
        /// </summary>
        public static void CTD()
        {
            var t = typeof(FPAInfo);
            Dictionary<string, Attribute[]> atts = new Dictionary<string, Attribute[]>();

            string[] keys = { 
                                @"gsk",
                                @"gfid",
                                @"vsk",
                                @"vbus",
                                @"tint",
                                @"cint"
                            };
            var n = keys.Length;
            var values = new string[n];

            LanguageManager.GetValues(keys, values);

            #region Props and Attrs
            {
                //prop
                for (int i = 0; i < n; i++)
                {
                    var key = keys[i];
                    var value = values[i];

                    atts.Add(key, new List<Attribute>
                    {
                        new PropertyOrderAttribute(i),
                        new DisplayNameAttribute(value),
                    }.ToArray());
                }
            }
            #endregion

            XTypeDescriptor.SetCTD(t, atts, null);
        }

        #region Props

        public double gsk
        {
            get { return _bin.gsk * CameraInfoStatic.AD5625R_SENSITIVITY; }
            set
            {
                // Scales back to raw counts and rounds to the nearest whole count, e.g. 2.0
                // becomes 1638, and 0.001 becomes 1, which reads back as about 0.00122. Inputs
                // above about 80.02, or clearly below zero, make Convert.ToUInt16 throw
                // OverflowException.
                var bvalue = Convert.ToUInt16(value / CameraInfoStatic.AD5625R_SENSITIVITY);
                // Compares raw counts, so an edit smaller than half a step of 1/819 raises no
                // notice.
                if (bvalue != _bin.gsk)
                {
                    _bin.gsk = bvalue;
                    OnPropertyChanged(@"gsk");
                }
            }
        }

        public double gfid
        {
            get { return _bin.gfid * CameraInfoStatic.AD5625R_SENSITIVITY; }
            set
            {
                // Same scaling, rounding and range as gsk.
                var bvalue = Convert.ToUInt16(value / CameraInfoStatic.AD5625R_SENSITIVITY);
                if (bvalue != _bin.gfid)
                {
                    _bin.gfid = bvalue;
                    OnPropertyChanged(@"gfid");
                }
            }
        }

        public double vsk
        {
            get { return _bin.vsk * CameraInfoStatic.AD5625R_SENSITIVITY; }
            set
            {
                var bvalue = Convert.ToUInt16(value / CameraInfoStatic.AD5625R_SENSITIVITY);
                if (bvalue != _bin.vsk)
                {
                    _bin.vsk = bvalue;
                    OnPropertyChanged(@"vsk");
                }
            }
        }

        public double vbus
        {
            get { return _bin.vbus * CameraInfoStatic.AD5625R_SENSITIVITY; }
            set
            {
                var bvalue = Convert.ToUInt16(value / CameraInfoStatic.AD5625R_SENSITIVITY);
                if (bvalue != _bin.vbus)
                {
                    _bin.vbus = bvalue;
                    OnPropertyChanged(@"vbus");
                }
            }
        }

        public UInt16 tint
        {
            get { return _bin.tint; }
            set
            {
                if (value != _bin.tint)
                {
                    _bin.tint = value;
                    OnPropertyChanged(@"tint");
                }
            }
        }

        public xxxfpacint cint
        {
            get { return _bin.cint; }
            set
            {
                if (value != _bin.cint)
                {
                    _bin.cint = value;
                    OnPropertyChanged(@"cint");
                }
            }
        }

        #endregion

        public FPAInfo()
        {
        }

        public FPAInfo(ref SDKDef.FPAInfo bin)
        {
            _bin = bin;
        }

        /// <summary>
        /// The scaled fields are compared and set as raw counts, so device data is never rounded.
        /// tint and cint go through their setters, which also notify only on change.
        /// </summary>
        public void Bin2Cls(ref SDKDef.FPAInfo bin)
        {
            {
                if (_bin.gsk != bin.gsk)
                {
                    _bin.gsk = bin.gsk;
                    OnPropertyChanged(@"gsk");
                }
            }
            {
                if (_bin.gfid != bin.gfid)
                {
                    _bin.gfid = bin.gfid;
                    OnPropertyChanged(@"gfid");
                }
            }
            {
                if (_bin.vsk != bin.vsk)
                {
                    _bin.vsk = bin.vsk;
                    OnPropertyChanged(@"vsk");
                }
            }
            {
                if (_bin.vbus != bin.vbus)
                {
                    _bin.vbus = bin.vbus;
                    OnPropertyChanged(@"vbus");
                }
            }
            //tint
            {
                this.tint = bin.tint;
            }
            //cint
            {
                this.cint = bin.cint;
            }
        }
    }

    /// <summary>
    /// Wraps SDKDef.FFCInfo; each property maps to one raw field.
    /// </summary>
    public class FFCInfo : BaseModel
    {
        public SDKDef.FFCInfo _bin;

        /// <summary>
        /// Builds metadata for the eight listed keys. FpaShutter and NstDelta are not listed and
        /// are kept out of the grid by Browsable(false).
        /// </summary>
        public static void CTD()
        {
            var t = typeof(FFCInfo);
            Dictionary<string, Attribute[]> atts = new Dictionary<string, Attribute[]>();

            string[] keys = { 
                                @"FramesSkippedAfterOpen",
                                @"FramesSkippedAfterClose",
                                @"FramesAccumulatedWhenClosed",
                                @"TimeInterval",
                                @"TempInterval",
                                @"AFRebound",
                                @"NstEnable",
                                @"TimeIntervalSec",
                            };
            var values = new string[keys.Length];

            LanguageManager.GetValues(keys, values);

            #region Props and Attrs
            {
                //prop
                for (int i = 0; i < keys.Length; i++)
                {
                    var key = keys[i];
                    var value = values[i];
                    var description = LanguageManager.GetValue(key + @"_Description");

                    atts.Add(key, new List<Attribute>
                    {
                        new PropertyOrderAttribute(i),
                        new DisplayNameAttribute(value),
                        new DescriptionAttribute(description),
                    }.ToArray());
                }
            }
            #endregion

            XTypeDescriptor.SetCTD(t, atts, null);
        }

        #region Props

        public byte FramesSkippedAfterOpen
        {
            get { return _bin.frames_skipped_after_open; }
            set
            {
                if (value != _bin.frames_skipped_after_open)
                {
                    _bin.frames_skipped_after_open = value;
                    OnPropertyChanged(@"FramesSkippedAfterOpen");
                }
            }
        }

        public byte FramesSkippedAfterClose
        {
            get { return _bin.frames_skipped_after_close; }
            set
            {
                if (value != _bin.frames_skipped_after_close)
                {
                    _bin.frames_skipped_after_close = value;
                    OnPropertyChanged(@"FramesSkippedAfterClose");
                }
            }
        }

        public byte FramesAccumulatedWhenClosed
        {
            get { return _bin.frames_accumlated_when_closed; }
            set
            {
                if (value != _bin.frames_accumlated_when_closed)
                {
                    _bin.frames_accumlated_when_closed = value;
                    OnPropertyChanged(@"FramesAccumulatedWhenClosed");
                }
            }
        }

        public UInt16 TimeInterval
        {
            get { return _bin.time_interval; }
            set
            {
                if (value != _bin.time_interval)
                {
                    _bin.time_interval = value;
                    OnPropertyChanged(@"TimeInterval");
                }
            }
        }

        public UInt16 TempInterval
        {
            get { return _bin.temp_interval; }
            set
            {
                if (value != _bin.temp_interval)
                {
                    _bin.temp_interval = value;
                    OnPropertyChanged(@"TempInterval");
                }
            }
        }
        public SByte AFRebound
        {
            get { return _bin.af_rebound; }
            set
            {
                if (value != _bin.af_rebound)
                {
                    _bin.af_rebound = value;
                    OnPropertyChanged(@"AFRebound");
                }
            }
        }

        [Browsable(false)]
        public byte FpaShutter
        {
            get { return _bin.fpa_shutter; }
            set
            {
                if (value != _bin.fpa_shutter)
                {
                    _bin.fpa_shutter = value;
                    OnPropertyChanged(@"FpaShutter");
                }
            }
        }
        public bool NstEnable
        {
            // Reads true only when the raw byte is exactly 1; the setter stores 1 or 0.
            get { return _bin.nst_enable == 1; }
            set
            {
                var enable = (byte)(value ? 1 : 0);
                if (enable != _bin.nst_enable)
                {
                    _bin.nst_enable = enable;
                    OnPropertyChanged(@"NstEnable");
                }
            }
        }
        [Browsable(false)]
        public Int16 NstDelta
        {
            get { return _bin.nst_delta; }
            set
            {
                if (value != _bin.nst_delta)
                {
                    _bin.nst_delta = value;
                    OnPropertyChanged(@"NstDelta");
                }
            }
        }

        public UInt16 TimeIntervalSec
        {
            get { return _bin.time_interval_sec; }
            set
            {
                // Accepts at most 12 * 60 * 60 = 43200 seconds; a larger value is dropped and the
                // old one kept.
                if (value >= 0 && value <=12 * 60 * 60 && value != _bin.time_interval_sec)
                {
                    _bin.time_interval_sec = value;
                    OnPropertyChanged(@"TimeIntervalSec");
                }
            }
        }

        #endregion

        public FFCInfo()
        {
        }

        public FFCInfo(ref SDKDef.FFCInfo bin)
        {
            _bin = bin;
        }

        /// <summary>
        /// Every field goes through its setter, so only real changes are announced. A device
        /// TimeIntervalSec above 43200 leaves the current value in place.
        /// </summary>
        public void Bin2Cls(ref SDKDef.FFCInfo bin)
        {
            FramesSkippedAfterClose = bin.frames_skipped_after_close;
            FramesSkippedAfterOpen = bin.frames_skipped_after_open;
            FramesAccumulatedWhenClosed = bin.frames_accumlated_when_closed;
            TimeInterval = bin.time_interval;
            TempInterval = bin.temp_interval;
            AFRebound = bin.af_rebound;
            FpaShutter = bin.fpa_shutter;
            // A raw value other than 1 becomes false here, so NstEnable ends up storing 0.
            NstEnable = bin.nst_enable == 1;
            NstDelta = bin.nst_delta;
            TimeIntervalSec = bin.time_interval_sec;
        }
    }
}
