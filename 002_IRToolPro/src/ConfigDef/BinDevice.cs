/*
 * Defines the fixed-layout BinDevice record with its defaults, and ClsHead, a BaseModel wrapper
 * that shows an internal BinHead record as validated, change-notifying properties for a WPF
 * property grid. Each ClsHead setter writes straight into _bin and raises OnPropertyChanged only
 * when the stored value really changes; input outside a setter's range is dropped without error.
 * Temperatures are kept in _bin as tenths in Int16 fields and scaled by 10 on the way in and out.
 * The two colour-temperature colours are cached as WPF Color values beside their integer form in
 * _bin. The static CTD builds localized category, order, name and description attributes and hands
 * them to XTypeDescriptor.SetCTD for the type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Runtime.InteropServices;
using MVVM;

namespace IRToolPro.ConfigDef
{
    /// <summary>
    /// Camera connection and crop settings laid out for marshaling. Each ByValTStr string is
    /// marshaled as an inline buffer of SizeConst characters that includes its terminating null, so
    /// field order and buffer sizes fix the marshaled layout.
    /// </summary>
    public struct BinDevice
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string IR_CameraIp;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string VIS_CameraIp;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string VIS_Username;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string VIS_Password;

        public Int32 VIS_OnvifPort;

        public Int16 VIS_RtspFormat;

        public Int16 VIS_RtspTrans;

        /// <summary>
        /// Unlike the other strings, this buffer holds 128 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string VIS_RtspSuffix;

        /// <summary>
        /// Crop corners; ClsDevice's setters keep X0 &lt; X1 and Y0 &lt; Y1 within fixed outer
        /// limits.
        /// </summary>
        public Int16 VIS_CropX0;
        public Int16 VIS_CropY0;
        public Int16 VIS_CropX1;
        public Int16 VIS_CropY1;

        /// <summary>
        /// Overwrites every field in place. Because it mutates the struct, it must be called on a
        /// field or variable; called on a copy, the defaults are lost. The crop defaults of
        /// 720..1360 by 0..480 match the outer limits of ClsDevice's crop setters, so a reset gives
        /// the widest crop those setters accept.
        /// </summary>
        public void Reset()
        {
            this.IR_CameraIp = "192.168.1.201";
            this.VIS_CameraIp = "192.168.1.202";
            this.VIS_Username = "admin";
            this.VIS_Password = "CHANGE_ME";

            this.VIS_OnvifPort = 80;
            this.VIS_RtspFormat = 1;
            this.VIS_RtspTrans = 0;
            this.VIS_RtspSuffix = "/h264";

            this.VIS_CropX0 = 720;
            this.VIS_CropY0 = 0;
            this.VIS_CropX1 = 1360;
            this.VIS_CropY1 = 480;
        }

    }


    public class ClsHead : BaseModel
    {
        /// <summary>
        /// Shared by every property below; each setter writes into it directly, and the
        /// constructors fill it.
        /// </summary>
        internal BinHead _bin;
        /// <summary>
        /// Cache read by the CT_Color getters in place of _bin. InitColors rebuilds it, so it must
        /// be called again whenever _bin.StrechControl is replaced directly.
        /// </summary>
        private Color _ctColor0;
        private Color _ctColor1;


        /// <summary>
        /// strs holds four category keys at indices 0–3 followed by property names. vals is passed
        /// to LanguageManager.GetValues and then read by index as the localized text for each key.
        /// Properties are grouped by index range into the four categories, and each gets a
        /// PropertyOrder equal to its index, its localized name and a description.
        /// </summary>
        static public void CTD()
        {
            var host = typeof(ClsHead);
            var attribs = new Dictionary<string, Attribute[]>();

            string[] strs=new string[]{"Basic","Image_Man","Image_CT","Chart",
                                "PaletteType","StrechType","Gain","Temp2Gray","DDELevel",
                                "ManEnable","ManTemp0","ManTemp1",
                                "CT_Type","CT_Temp0","CT_Color0","CT_Temp1","CT_Color1",
                                "Chart_CacheCount","Chart_AutoRange","Chart_Min","Chart_Max","Chart_MinorDelta","Chart_MajorDelta"};
            string[] vals=new string[strs.Length];
            LanguageManager.GetValues(strs,vals);

            var order = new List<Attribute>();
            for(int i=0;i<=3;i++)//名字一定要和上面匹配，不然界面显示的排序可能不一致。
            {
                order.Add(new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.CategoryOrderAttribute(vals[i], i));
            }
            //image
            {
                // Each block maps a fixed slice of strs to one category: 4–8 to vals[0], 9–11 to
                // vals[1], 12–16 to vals[2] and 17–22 to vals[3]. Adding a property means
                // extending strs and these hard-coded bounds together.
                for (int i = 4; i <= 8; ++i)//PaletteType  StrechType Gain Temp2Gray DDELevel
                {
                    string str = strs[i];
                    string dpName = vals[i];
                    // The description key is the property name with "XXX" appended; for example,
                    // Gain looks up "GainXXX".
                    string desp = LanguageManager.GetValue(str + "XXX");
                    attribs.Add(str, new List<Attribute>() {
                        new CategoryAttribute(vals[0]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(dpName),
                        new DescriptionAttribute(desp)
                        }.ToArray()); ;
                }
            }
            {
                for (int i = 9; i <= 11; ++i)//ManEnable  ManTemp0 ManTemp1
                {
                    string str = strs[i];
                    string dpName = vals[i];
                    string desp = LanguageManager.GetValue(str + "XXX");
                    attribs.Add(str, new List<Attribute>() {
                        new CategoryAttribute(vals[1]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(dpName),
                        new DescriptionAttribute(desp)
                        }.ToArray()); ;
                }
            }
            {
                for (int i = 12; i <= 16; ++i)//CT_Type  CT_Temp0  CT_Color0  CT_Temp1  CT_Color1
                {
                    string str = strs[i];
                    string dpName = vals[i];
                    string desp = LanguageManager.GetValue(str + "XXX");
                    attribs.Add(str, new List<Attribute>() {
                        new CategoryAttribute(vals[2]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(dpName),
                        new DescriptionAttribute(desp)
                        }.ToArray()); ;
                }
            }
            {
                for (int i = 17; i <= 22; ++i)//Chart_CacheCount  Chart_AutoRange  Chart_Min  Chart_Max  Chart_MinorDelta  Chart_MajorDelta
                {
                    string str = strs[i];
                    string dpName = vals[i];
                    string desp = LanguageManager.GetValue(str + "XXX");
                    attribs.Add(str, new List<Attribute>() {
                        new CategoryAttribute(vals[3]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(dpName),
                        new DescriptionAttribute(desp)
                        }.ToArray()); ;
                }
            }

            // order supplies only the four category positions; property positions come from each
            // PropertyOrderAttribute.
            XTypeDescriptor.SetCTD(host, attribs, order.ToArray());
        }

        /// <summary>
        /// Stored as an int in _bin and cast to and from the enum, with no range check on the
        /// value.
        /// </summary>
        public WpfSDK.SDKDef.xxxpalette PaletteType
        {
            get
            {
                return (WpfSDK.SDKDef.xxxpalette)this._bin.PaletteType;
            }
            set
            {
                int tmp = (int)value;
                if (tmp != this._bin.PaletteType)
                {
                    this._bin.PaletteType = tmp;
                    OnPropertyChanged("PaletteType");
                }
            }
        }

        public WpfSDK.SDKDef.StrechType StrechType
        {
            get
            {
                return this._bin.StrechControl.StrechType;
            }
            set
            {
                if (value != this._bin.StrechControl.StrechType)
                {
                    this._bin.StrechControl.StrechType = value;
                    OnPropertyChanged("StrechType");
                }
            }
        }

        /// <summary>
        /// Accepts only 0.09 &lt; value &lt; 10.01. For example, 0.1 and 10.0 are stored, while
        /// 0.05 and 10.5 are ignored.
        /// </summary>
        public float Gain
        {
            get
            {
                return this._bin.StrechControl.Gain;
            }

            set
            {
                if (value != this._bin.StrechControl.Gain && value > 0.09 && value < 10.01)
                {
                    this._bin.StrechControl.Gain = value;
                    OnPropertyChanged("Gain");
                }
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the test reads "0, or 10..50 inclusive", and the
        /// value must also differ; 5 and 51 are ignored. An accepted value first assigns
        /// StrechControl.flags the single value SCF_Temp2Gray, then stores the level.
        /// </summary>
        public byte Temp2Gray
        {
            get { return this._bin.StrechControl.Temp2Gray; }
            set
            {
                if ((value == 0 || value >= 10 && value <= 50) && value != _bin.StrechControl.Temp2Gray)
                {
                    this._bin.StrechControl.flags = WpfSDK.SDKDef.StrechControlFlags.SCF_Temp2Gray;
                    this._bin.StrechControl.Temp2Gray = value;
                    OnPropertyChanged("Temp2Gray");
                }
            }
        }

        /// <summary>
        /// Accepts 0..8 inclusive; 9 and above are ignored.
        /// </summary>
        public byte DDELevel
        {
            get { return this._bin.StrechControl.DDELevel; }
            set
            {
                if (value != this._bin.StrechControl.DDELevel && value >= 0 && value <= 8)
                {
                    this._bin.StrechControl.DDELevel = value;
                    OnPropertyChanged("DDELevel");
                }
            }
        }

        /// <summary>
        /// Stored as a byte 1 or 0; the getter treats any nonzero byte as true.
        /// </summary>
        public bool ManEnable
        {
            get { return this._bin.StrechControl.ManEnable != 0; }
            set
            {
                int tmp = value ? 1 : 0;
                if (this._bin.StrechControl.ManEnable != tmp)
                {
                    this._bin.StrechControl.ManEnable = (byte)tmp;
                    OnPropertyChanged("ManEnable");
                }
            }
        }

        /// <summary>
        /// Stored in tenths. The getter divides by 10. The setter multiplies by 10 and the short
        /// cast truncates toward zero: 25.5 gives 255 and reads back 25.5, while -1.25 gives -12.5,
        /// then -12, and reads back -1.2.
        /// </summary>
        public float ManTemp0
        {
            get { return this._bin.StrechControl.ManTemp0 / 10f; }
            set
            {
                float val = value * 10;
                // The range is checked before the cast, so inputs outside Int16 are dropped
                // instead of being cast out of range; for example, 3300 gives 33000 and is
                // ignored.
                if (val > 32767 || val < -32768)
                {
                    return;
                }
                short tmp = (short)val;
                // The comparison happens after truncation: 25.51 and 25.5 both give 255, so the
                // second set does nothing.
                if (tmp != this._bin.StrechControl.ManTemp0)
                {
                    this._bin.StrechControl.ManTemp0 = tmp;
                    OnPropertyChanged("ManTemp0");
                }
            }
        }


        /// <summary>
        /// Same tenths scaling and Int16 guard as ManTemp0, applied to ManTemp1.
        /// </summary>
        public float ManTemp1
        {
            get { return this._bin.StrechControl.ManTemp1 / 10f; }
            set
            {
                float val = value * 10;
                if (val > 32767 || val < -32768)
                {
                    return;
                }
                short tmp = (short)val;
                if (tmp != this._bin.StrechControl.ManTemp1)
                {
                    this._bin.StrechControl.ManTemp1 = tmp;
                    OnPropertyChanged("ManTemp1");
                }
            }
        }


        public WpfSDK.SDKDef.ColorTempType CT_Type
        {
            get { return this._bin.StrechControl.CT_Type; }
            set
            {
                if (value != this._bin.StrechControl.CT_Type)
                {
                    this._bin.StrechControl.CT_Type = value;
                    OnPropertyChanged("CT_Type");
                }
            }
        }

        /// <summary>
        /// Tenths as for ManTemp0. The stored value is also held to -500..20000, that is -50.0 to
        /// 2000.0 in user units; 2001 gives 20010 and is ignored.
        /// </summary>
        public float CT_Temp0
        {
            get { return this._bin.StrechControl.CT_Temp0 / 10f; }
            set
            {
                float val = value * 10;
                if (val > 32767 || val < -32768)
                {
                    return;
                }
                short tmp = (short)val;
                if (tmp != this._bin.StrechControl.CT_Temp0 && tmp >= -500 && tmp <= 20000)
                {
                    this._bin.StrechControl.CT_Temp0 = tmp;
                    OnPropertyChanged("CT_Temp0");
                }
            }
        }

        /// <summary>
        /// Compares against the cached _ctColor0, not _bin. An accepted colour is written both to
        /// the cache and, as an integer from color2int, to _bin.StrechControl.CT_Color0.
        /// </summary>
        public Color CT_Color0
        {
            get { return _ctColor0; }
            set
            {
                if (value == this._ctColor0)
                {
                    return;
                }
                _bin.StrechControl.CT_Color0 = WpfSDK.SDKDef.QuarerenUtil.color2int(value);
                this._ctColor0 = value;
                OnPropertyChanged("CT_Color0");
            }
        }

        /// <summary>
        /// Same scaling and -500..20000 tenths limit as CT_Temp0.
        /// </summary>
        public float CT_Temp1
        {
            get { return this._bin.StrechControl.CT_Temp1 / 10f; }
            set
            {
                float val = value * 10;
                if (val > 32767 || val < -32768)
                {
                    return;
                }
                short tmp = (short)val;
                if (tmp != this._bin.StrechControl.CT_Temp1 && tmp >= -500 && tmp <= 20000)
                {
                    this._bin.StrechControl.CT_Temp1 = tmp;
                    OnPropertyChanged("CT_Temp1");
                }
            }
        }

        /// <summary>
        /// Same cache-plus-integer handling as CT_Color0.
        /// </summary>
        public Color CT_Color1
        {
            get { return _ctColor1; }
            set
            {
                if (value == this._ctColor1)
                {
                    return;
                }
                _bin.StrechControl.CT_Color1 = WpfSDK.SDKDef.QuarerenUtil.color2int(value);
                this._ctColor1 = value;
                OnPropertyChanged("CT_Color1");
            }
        }

        /// <summary>
        /// Accepts 100..1000 inclusive.
        /// </summary>
        public Int32 Chart_CacheCount
        {
            get { return _bin.Chart_CacheCount; }
            set
            {
                if (value != _bin.Chart_CacheCount && value >= 100 && value <= 1000)
                {
                    _bin.Chart_CacheCount = value;
                    OnPropertyChanged("Chart_CacheCount");
                }
            }
        }

        public bool Chart_AutoRange
        {
            get { return _bin.Chart_AutoRange; }
            set
            {
                if (value != _bin.Chart_AutoRange)
                {
                    _bin.Chart_AutoRange = value;
                    OnPropertyChanged("Chart_AutoRange");
                }
            }
        }

        /// <summary>
        /// Must stay strictly below Chart_Max. With Min 0 and Max 100, setting Min to 100 or 150 is
        /// ignored; to move the range above the current Max, set Chart_Max first.
        /// </summary>
        public Int32 Chart_Min
        {
            get { return _bin.Chart_Min; }
            set
            {
                if (value != _bin.Chart_Min && value < _bin.Chart_Max)
                {
                    _bin.Chart_Min = value;
                    OnPropertyChanged("Chart_Min");
                }
            }
        }

        /// <summary>
        /// Must stay strictly above Chart_Min. To move the range below the current Min, set
        /// Chart_Min first.
        /// </summary>
        public Int32 Chart_Max
        {
            get { return _bin.Chart_Max; }
            set
            {
                if (value != _bin.Chart_Max && value > _bin.Chart_Min)
                {
                    _bin.Chart_Max = value;
                    OnPropertyChanged("Chart_Max");
                }
            }
        }

        /// <summary>
        /// Kept strictly below Chart_MajorDelta, with the same ordering rule as Chart_Min and
        /// Chart_Max. There is no lower bound, so zero and negative values are accepted.
        /// </summary>
        public Int32 Chart_MinorDelta
        {
            get { return _bin.Chart_MinorDelta; }
            set
            {
                if (value != _bin.Chart_MinorDelta && value < _bin.Chart_MajorDelta)
                {
                    _bin.Chart_MinorDelta = value;
                    OnPropertyChanged("Chart_MinorDelta");
                }
            }
        }

        public Int32 Chart_MajorDelta
        {
            get { return _bin.Chart_MajorDelta; }
            set
            {
                if (value != _bin.Chart_MajorDelta && value > _bin.Chart_MinorDelta)
                {
                    _bin.Chart_MajorDelta = value;
                    OnPropertyChanged("Chart_MajorDelta");
                }
            }
        }


        /// <summary>
        /// Starts from the BinHead defaults, then builds the colour cache from them.
        /// </summary>
        public ClsHead()
        {
            this._bin.Reset();
            InitColors();
        }
        /// <summary>
        /// Copies the listed BinHead fields one at a time, without the setters' range checks.
        /// InitColors must run after StrechControl is copied, because it reads the colours from it.
        /// </summary>
        public ClsHead(ref BinHead bin)
        {
            this._bin.FileVersion = bin.FileVersion;
            this._bin.PaletteType = bin.PaletteType;
            this._bin.StrechControl = bin.StrechControl;
            InitColors();
            this._bin.Chart_CacheCount = bin.Chart_CacheCount;
            this._bin.Chart_AutoRange = bin.Chart_AutoRange;
            this._bin.Chart_Min = bin.Chart_Min;
            this._bin.Chart_Max = bin.Chart_Max;
            this._bin.Chart_MinorDelta = bin.Chart_MinorDelta;
            this._bin.Chart_MajorDelta = bin.Chart_MajorDelta;
        }
        /// <summary>
        /// Converts the integer colours in _bin.StrechControl to Color with int2color, the opposite
        /// direction to the color2int used by the CT_Color setters.
        /// </summary>
        public void InitColors()
        {
            this._ctColor0 = WpfSDK.SDKDef.QuarerenUtil.int2color(this._bin.StrechControl.CT_Color0);
            this._ctColor1 = WpfSDK.SDKDef.QuarerenUtil.int2color(this._bin.StrechControl.CT_Color1);
        }
    }
}
