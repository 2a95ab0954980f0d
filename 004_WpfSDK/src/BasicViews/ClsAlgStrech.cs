/*
 * Adapts a strech_control value for a property grid. Typed, range-checked properties read and
 * write the struct's fields. Each accepted write marks the changed field in its flags and raises
 * PropertyChanged. CTD builds localized category, order, name and description attributes for those
 * properties and registers them with XTypeDescriptor. The palette lives in a separate int beside
 * the struct. The two colours are also cached as WPF Color values. Change loads a whole incoming
 * struct, either through the setters or directly into fields, and raises a notification for each
 * field it writes directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using WpfSDK.SDKDef;
using MVVM;

namespace WpfSDK.BasicViews
{
    public class ClsAlgStrech : BaseModel
    {
        /// <summary>
        /// Registers grid metadata for this type. Entries 0-4 of pnames are category keys; entries
        /// 5-21 are this class's property names, used as the dictionary keys.
        /// </summary>
        public static void CTD()
        {
            Type T = typeof(ClsAlgStrech);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            string[] pnames = { "Basic",
                "Image_Man",
                "Image_CT",
                "smalltarget",
                "zbgw",
                "PaletteType",
                "StrechType",
                "Gain",
                "Temp2Gray",
                "DDELevel",
                "denoise",
                "ManEnable",
                "ManTemp0",
                "ManTemp1",
                "CT_Type",
                "CT_Temp0",
                "CT_Color0",
                "CT_Temp1",
                "CT_Color1",
                "smalltarget_bg",
                "zbgw_gamma",
                "zbgw_temp_max"};
            // pinames is the same length as pnames and is passed to LanguageManager.GetValues.
            // Each loop reads the pinames entry at the same index as the pnames entry it uses.
            string[] pinames = new string[pnames.Length];
            LanguageManager.GetValues(pnames,pinames);
            #region category
            List<Attribute> categoryOrders = new List<System.Attribute>();
            // Category i gets sort position i, so the five groups appear in pnames order.
            for(int i = 0;i < 5;++i)
            {
                categoryOrders.Add(new CategoryOrderAttribute(pinames[i], i));
            }
            #endregion
            #region basic
            // Indices 5-10 (PaletteType to denoise) go into the first category. PropertyOrder
            // reuses the global index, so order values run 5 to 21 across all groups.
            for(int i = 5;i<11;++i)
            {
                string pname = pnames[i];
                string displayName = pinames[i];
                // Each description is looked up under the property name with "XXX" appended.
                string description = LanguageManager.GetValue(pname + "XXX");
                // Dictionary.Add throws on a repeated key, so every property name may appear only
                // once in pnames.
                dict.Add(pname, new List<Attribute>() {
                    new CategoryAttribute(pinames[0]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(displayName),
                    new DescriptionAttribute(description)
                }.ToArray());
            }
            #endregion
            // Indices 11-13 (ManEnable, ManTemp0, ManTemp1) go into the second category.
            for (int i = 11; i < 14; ++i)
            {
                string pname = pnames[i];
                string displayName = pinames[i];
                string description = LanguageManager.GetValue(pname + "XXX");
                dict.Add(pname, new List<Attribute>() {
                    new CategoryAttribute(pinames[1]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(displayName),
                    new DescriptionAttribute(description)
                }.ToArray());
            }
            // Indices 14-18 (CT_Type through CT_Color1) go into the third category.
            for (int i = 14; i < 19; ++i)
            {
                string pname = pnames[i];
                string displayName = pinames[i];
                string description = LanguageManager.GetValue(pname + "XXX");
                dict.Add(pname, new List<Attribute>() {
                    new CategoryAttribute(pinames[2]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(displayName),
                    new DescriptionAttribute(description)
                }.ToArray());
            }
            // Only index 19 (smalltarget_bg) goes into the fourth category.
            for (int i = 19; i < 20; ++i)
            {
                string pname = pnames[i];
                string displayName = pinames[i];
                string description = LanguageManager.GetValue(pname + "XXX");
                dict.Add(pname, new List<Attribute>() {
                    new CategoryAttribute(pinames[3]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(displayName),
                    new DescriptionAttribute(description)
                }.ToArray());
            }
            // Indices 20-21 (zbgw_gamma, zbgw_temp_max) go into the fifth category.
            for (int i = 20; i < 22; ++i)
            {
                string pname = pnames[i];
                string displayName = pinames[i];
                string description = LanguageManager.GetValue(pname + "XXX");
                dict.Add(pname, new List<Attribute>() {
                    new CategoryAttribute(pinames[4]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(displayName),
                    new DescriptionAttribute(description)
                }.ToArray());
            }
            XTypeDescriptor.SetCTD(T, dict, categoryOrders.ToArray());
        }


        /// <summary>
        /// The struct is held by value and is what the view's callback receives by ref. Every
        /// setter below assigns flags a single flag rather than combining them, so flags always
        /// names only the most recently changed field or group.
        /// </summary>
        internal strech_control _strechControl;

        /// <summary>
        /// The palette is kept outside the struct as an int, starting at 5.
        /// </summary>
        private int _paletteType = 5;
        /// <summary>
        /// The getter and setter both pass through byte, so only palette values 0-255 round-trip.
        /// </summary>
        public xxxpalette PaletteType
        {
            get
            {
                return (xxxpalette)(byte)_paletteType;
            }
            set
            {
                int t = (byte)value;
                if (t != _paletteType)
                {
                    _paletteType = t;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// PaletteType2 is hidden from the grid and gives the view the raw int for its callback.
        /// </summary>
        [Browsable(false)]
        public int PaletteType2
        {
            get
            {
                return _paletteType;
            }
        }
        public StrechType StrechType
        {
            get
            {
                return _strechControl.StrechType;
            }
            set
            {
                if (value != _strechControl.StrechType)
                {
                    _strechControl.flags = StrechControlFlags.SCF_StrechType;
                    _strechControl.StrechType = value;
                    OnPropertyChanged();
                }
            }
        }
        public float Gain
        {
            get
            {
                return _strechControl.Gain;
            }
            set
            {

                // The bounds are exclusive: 0.1 and 10.0 are accepted, while 0.09 or 10.02 are
                // silently ignored, leaving Gain unchanged and raising no notification.
                if (value != _strechControl.Gain && value > 0.09 && value < 10.01)
                {
                    _strechControl.flags = StrechControlFlags.SCF_PHEGain;
                    _strechControl.Gain = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte Temp2Gray
        {
            get
            {
                return _strechControl.Temp2Gray;
            }
            set
            {
                // Accepts 0 or any value from 10 to 50. A value such as 5 is dropped.
                if ((value == 0 || (value  >= 10 && value <= 50)) && value != _strechControl.Temp2Gray)
                {
                    _strechControl.flags = StrechControlFlags.SCF_Temp2Gray;
                    _strechControl.Temp2Gray = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte DDELevel
        {
            get
            {
                return _strechControl.DDELevel;
            }
            set
            {
                // For a byte, value >= 0 is always true, so the effective range is 0-8.
                if (value != _strechControl.DDELevel&&(value>=0&&value<=8))
                {
                    _strechControl.flags = StrechControlFlags.SCF_DDELevel;
                    _strechControl.DDELevel = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte denoise
        {
            get
            {
                return _strechControl.denoise;
            }
            set
            {
                if (value != _strechControl.denoise && (value >= 0 && value <= 8))
                {
                    _strechControl.flags = StrechControlFlags.SCF_Denoise;
                    _strechControl.denoise = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool ManEnable
        {
            get
            {
                // Any nonzero stored byte reads as true, and the setter stores only 0 or 1.
                return _strechControl.ManEnable != 0;
            }
            set
            {
                int t = (value ? 1 : 0);
                if (t != _strechControl.ManEnable)
                {
                    _strechControl.flags = StrechControlFlags.SCF_ManEnable;
                    _strechControl.ManEnable = (byte)t;
                    OnPropertyChanged();
                }
            }
        }

        public float ManTemp0
        {
            get
            {
                return _strechControl.ManTemp0 / 10f;
            }
            set
            {
                // The value is stored in tenths as an Int16. For example, 25.37 becomes 253.7 and
                // is cast to 253, which reads back as 25.3. A value beyond about ±3276.7 overflows
                // the check and is ignored.
                float f = value * 10;
                if (f > Int16.MaxValue || f < Int16.MinValue)
                {
                    return;
                }
                // The cast truncates toward zero, so -12.35 becomes -123.5 and then -123, which
                // reads back as -12.3.
                Int16 t = (Int16)f;
                if (t != _strechControl.ManTemp0)
                {
                    _strechControl.flags = StrechControlFlags.SCF_ManTemp0;
                    _strechControl.ManTemp0 = t;
                    OnPropertyChanged();
                }
            }
        }

        public float ManTemp1
        {
            get
            {
                return _strechControl.ManTemp1 / 10f;
            }
            set
            {
                float f = value * 10;
                if (f > Int16.MaxValue || f < Int16.MinValue)
                {
                    return;
                }
                Int16 t = (Int16)f;
                if (t != _strechControl.ManTemp1)
                {
                    _strechControl.flags = StrechControlFlags.SCF_ManTemp1;
                    _strechControl.ManTemp1 = t;
                    OnPropertyChanged();
                }
            }
        }

        public ColorTempType CT_Type
        {
            get
            {
                return _strechControl.CT_Type;
            }
            set
            {
                if (value != _strechControl.CT_Type)
                {
                    // CT_Type, both CT temperatures and both CT colours all report the same
                    // SCF_ColorTemp flag.
                    _strechControl.flags = StrechControlFlags.SCF_ColorTemp;
                    _strechControl.CT_Type = value;
                    OnPropertyChanged();
                }
            }
        }
        public float CT_Temp0
        {
            get
            {
                return _strechControl.CT_Temp0 / 10f;
            }
            set
            {
                float f = value * 10;
                if (f > Int16.MaxValue || f < Int16.MinValue)
                {
                    return;
                }
                Int16 t = (Int16)f;
                if (t != _strechControl.CT_Temp0)
                {
                    _strechControl.flags = StrechControlFlags.SCF_ColorTemp;
                    _strechControl.CT_Temp0 = t;
                    OnPropertyChanged();
                }
            }
        }
        private Color _ctColor0;
        public Color CT_Color0
        {
            get
            {
                return _ctColor0;
            }
            set
            {
                // Color equality includes alpha. A value differing only in alpha still passes and
                // rewrites the same packed int.
                if (value == _ctColor0)
                {
                    return;
                }
                byte B = value.B;
                int G = value.G;
                int R = value.R;
                // The colour is packed as 0x00RRGGBB and alpha is dropped. For example, R=255,
                // G=128, B=0 gives 16711680 + 32768 + 0 = 16744448.
                int color = B + (G << 8) + (R << 16);
                _strechControl.flags = StrechControlFlags.SCF_ColorTemp;
                _strechControl.CT_Color0 = color;
                // The cached Color is kept alongside the packed int so the getter returns the
                // exact Color last set, including its alpha.
                _ctColor0 = value;
                OnPropertyChanged();
            }
        }
        public float CT_Temp1
        {
            get
            {
                return _strechControl.CT_Temp1 / 10f;
            }
            set
            {
                float f = value * 10;
                if (f > Int16.MaxValue || f < Int16.MinValue)
                {
                    return;
                }
                Int16 t = (Int16)f;
                if (t != _strechControl.CT_Temp1)
                {
                    _strechControl.flags = StrechControlFlags.SCF_ColorTemp;
                    _strechControl.CT_Temp1 = t;
                    OnPropertyChanged();
                }
            }
        }
        private Color _ctColor1;
        public Color CT_Color1
        {
            get
            {
                return _ctColor1;
            }
            set
            {
                if (value == _ctColor1)
                {
                    return;
                }
                byte B = value.B;
                int G = value.G;
                int R = value.R;
                int color = B + (G << 8) + (R << 16);
                _strechControl.flags = StrechControlFlags.SCF_ColorTemp;
                _strechControl.CT_Color1 = color;
                _ctColor1 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 小目标背景
        /// </summary>
        public byte smalltarget_bg
        {
            get
            {
                return _strechControl.smalltarget_bg;
            }
            set
            {
                // Accepts 1-99, so 0 is rejected.
                if (value != _strechControl.smalltarget_bg && (value >= 1 && value <= 99))
                {
                    _strechControl.flags = StrechControlFlags.SCF_SmallTarget;
                    _strechControl.smalltarget_bg = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 长波宽温
        /// </summary>
        public byte zbgw_gamma
        {
            get
            {
                return _strechControl.zbgw_gamma;
            }
            set
            {
                // Accepts 3-10.
                if (value != _strechControl.zbgw_gamma && (value >= 3 && value <= 10))
                {
                    _strechControl.flags = StrechControlFlags.SCF_ZBGW;
                    _strechControl.zbgw_gamma = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// 长波宽温
        /// </summary>
        public Int16 zbgw_temp_max
        {
            get
            {
                return _strechControl.zbgw_temp_max;
            }
            set
            {
                // Accepts 500-3000.
                if (value != _strechControl.zbgw_temp_max && (value >= 500 && value <= 3000))
                {
                    _strechControl.flags = StrechControlFlags.SCF_ZBGW;
                    _strechControl.zbgw_temp_max = value;
                    OnPropertyChanged();
                }
            }
        }



        public ClsAlgStrech()
        {
            _paletteType = 5;
            // The cached Colors are seeded from the struct's values after Reset. Each is unpacked
            // as 0x00RRGGBB, and FromRgb gives it full alpha.
            _strechControl.Reset();
            int color0 = _strechControl.CT_Color0;
            int B0 = color0 & 0x000000ff;
            int G0 = (color0 & 0x0000ff00) >> 8;
            int R0 = (color0 & 0x00ff0000) >> 16;
            _ctColor0 = Color.FromRgb((byte)R0, (byte)G0, (byte)B0);
            int color1 = _strechControl.CT_Color1;
            int B1 = color1 & 0x000000ff;
            int G1 = (color1 & 0x0000ff00) >> 8;
            int R1 = (color1 & 0x00ff0000) >> 16;
            _ctColor1 = Color.FromRgb((byte)R1, (byte)G1, (byte)B1);
        }

        public void Change(ref strech_control strechControl, int paletteType)
        {
            // The palette is copied as a raw int without the byte cast the PaletteType setter
            // applies.
            _paletteType = paletteType;
            OnPropertyChanged("PaletteType");
            // Fields copied through setters keep the setter rules. An incoming value that is equal
            // or out of range is skipped, so the previous value stays, and each accepted one
            // overwrites flags.
            StrechType         = strechControl.StrechType;
            Gain               = strechControl.Gain;
            Temp2Gray          = strechControl.Temp2Gray;
            DDELevel           = strechControl.DDELevel;
            // The manual-temperature fields and both CT temperatures bypass validation and flags.
            // They are copied directly, and a notification is raised whether or not they changed.
            _strechControl.ManEnable = strechControl.ManEnable; OnPropertyChanged("ManEnable");
            _strechControl.ManTemp0 = strechControl.ManTemp0; OnPropertyChanged("ManTemp0");
            _strechControl.ManTemp1 = strechControl.ManTemp1; OnPropertyChanged("ManTemp1");
            CT_Type            = strechControl.CT_Type;
            _strechControl.CT_Temp0 = strechControl.CT_Temp0; OnPropertyChanged("CT_Temp0");
            _strechControl.CT_Temp1 = strechControl.CT_Temp1; OnPropertyChanged("CT_Temp1");
            // A colour is copied only when its packed int differs. The cached Color is then
            // updated component by component, so it keeps its earlier alpha.
            if (_strechControl.CT_Color0 != strechControl.CT_Color0)
            {
                int tmp = strechControl.CT_Color0;
                int B0 = tmp & 0x000000ff;
                int G0 = (tmp & 0x0000ff00) >> 8;
                int R0 = (tmp & 0x00ff0000) >> 16;
                _ctColor0.B = (byte)B0;
                _ctColor0.G = (byte)G0;
                _ctColor0.R = (byte)R0;
                _strechControl.CT_Color0 = tmp;
                OnPropertyChanged("CT_Color0");
            }
            if (_strechControl.CT_Color1 != strechControl.CT_Color1)
            {
                int tmp = strechControl.CT_Color1;
                int B1 = tmp & 0x000000ff;
                int G1 = (tmp & 0x0000ff00) >> 8;
                int R1 = (tmp & 0x00ff0000) >> 16;
                _ctColor1.B = (byte)B1;
                _ctColor1.G = (byte)G1;
                _ctColor1.R = (byte)R1;
                _strechControl.CT_Color1 = tmp;
                OnPropertyChanged("CT_Color1");
            }
            smalltarget_bg = strechControl.smalltarget_bg;
            denoise = strechControl.denoise;
            zbgw_gamma = strechControl.zbgw_gamma;
            zbgw_temp_max = strechControl.zbgw_temp_max; 
        }

    }

}
