/*
 * Wraps a SDKDef.TvoutInfo value in _bin and exposes its fields as bindable properties grouped
 * into six property-grid categories. Some properties convert their values: Zoom is a byte shown as
 * ZoomType, the temperatures are Int16 tenths shown as floats, and the two colors are ints in _bin
 * cached as WPF Color values. Most setters notify only on change, and some reject out-of-range
 * input. Bin2Cls mixes those setters with direct field copies, so the setter checks apply to only
 * part of the incoming data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MVVM;
using WpfSDK.SDKDef;
using System.Windows.Media;

namespace WpfSDK
{
    public class TvoutInfo : BaseModel
    {
        public SDKDef.TvoutInfo _bin;
        /// <summary>
        /// These hold Color forms of _bin.CT_Color0 and CT_Color1, and the getters return them. Any
        /// path that changes the int in _bin must also refresh the matching cache, as the setters
        /// and Bin2Cls do.
        /// </summary>
        private Color _ctColor0;
        private Color _ctColor1;

        public static void CTD()
        {
            Type type = typeof(TvoutInfo);
            Dictionary<string, Attribute[]> attrList = new Dictionary<string, Attribute[]>();

            // Indices 0 to 5 are category keys and 6 to 25 are property names. Each loop below
            // assigns one contiguous index range to one category, so inserting a key shifts both
            // category membership and order.
            string[] keys = { "Tvout", "Image", "Image_Man", "Image_CT", "smalltarget", 
                                "H264", "EnableTvout", "Zoom", "HDMI", "PaletteType",
                                "StrechType", "Gain", "Temp2Gray", "DDELevel", "XuiDisplayFlags",
                                "ManEnable", "ManTemp0", "ManTemp1", "CT_Type", "CT_Temp0",
                                "CT_Color0", "CT_Temp1", "CT_Color1", "smalltarget_bg","H264_Bitrate", "H264_GopSize"};
            string[] values = new string[keys.Length];
            LanguageManager.GetValues(keys, values);

            List<System.Attribute> typeAttList = new List<Attribute>();
            // The six categories are ordered by index, with Tvout first and H264 last.
            for (int i = 0; i <= 5; i++)
            {
                typeAttList.Add(new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.CategoryOrderAttribute(values[i], i));
            }

            // Indices 6 to 8, EnableTvout, Zoom and HDMI, go under category 0.
            for (int i = 6; i <= 8; i++)
            {
                string nm = keys[i];
                string name = values[i];
                string desc = LanguageManager.GetValue(nm + "XXX");

                attrList.Add(nm, new List<Attribute>() { 
                        new System.ComponentModel.CategoryAttribute(values[0]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(name),
                        new DescriptionAttribute(desc)
                    }.ToArray());
            }
            // Indices 9 to 14, PaletteType through XuiDisplayFlags, go under category 1.
            for (int i = 9; i <= 14; i++)
            {
                string nm = keys[i];
                string name = values[i];
                string desc = LanguageManager.GetValue(nm + "XXX");

                attrList.Add(nm, new List<Attribute>() { 
                        new System.ComponentModel.CategoryAttribute(values[1]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(name),
                        new DescriptionAttribute(desc)
                    }.ToArray());
            }
            // Indices 15 to 17, ManEnable and the two manual temperatures, go under category 2.
            for (int i = 15; i <= 17; i++)
            {
                string nm = keys[i];
                string name = values[i];
                string desc = LanguageManager.GetValue(nm + "XXX");

                attrList.Add(nm, new List<Attribute>() { 
                        new System.ComponentModel.CategoryAttribute(values[2]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(name),
                        new DescriptionAttribute(desc)
                    }.ToArray());
            }
            // Indices 18 to 22, CT_Type through CT_Color1, go under category 3.
            for (int i = 18; i <= 22; i++)
            {
                string nm = keys[i];
                string name = values[i];
                string desc = LanguageManager.GetValue(nm + "XXX");

                attrList.Add(nm, new List<Attribute>() { 
                        new System.ComponentModel.CategoryAttribute(values[3]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(name),
                        new DescriptionAttribute(desc)
                    }.ToArray());
            }

            // This loop runs once, so only smalltarget_bg (index 23) goes under category 4.
            for (int i = 23; i <= 23; i++)
            {
                string nm = keys[i];
                string name = values[i];
                string desc = LanguageManager.GetValue(nm + "XXX");

                attrList.Add(nm, new List<Attribute>() { 
                        new System.ComponentModel.CategoryAttribute(values[4]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(name),
                        new DescriptionAttribute(desc)
                    }.ToArray());
            }
            // Indices 24 and 25, the two H264 values, go under category 5.
            for (int i = 24; i <= 25; i++)
            {
                string nm = keys[i];
                string name = values[i];
                string desc = LanguageManager.GetValue(nm + "XXX");

                attrList.Add(nm, new List<Attribute>() { 
                        new System.ComponentModel.CategoryAttribute(values[5]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(name),
                        new DescriptionAttribute(desc)
                    }.ToArray());
            }

            XTypeDescriptor.SetCTD(type, attrList, typeAttList.ToArray());
        }
      
        public TvoutInfo()
        {
            // A default Color has every channel at zero, including alpha, so it would be fully
            // transparent. Setting alpha to 255 makes both cached colors opaque black until a
            // value is assigned.
            this._ctColor0.A = 255;
            this._ctColor1.A = 255;
        }

        public TvoutInfo(ref SDKDef.TvoutInfo bin)
        {
            this._bin = bin;
            // The int colors are converted once here, and after that the getters return the cached
            // values without converting again.
            this._ctColor0 = QuarerenUtil.int2color(bin.CT_Color0);
            this._ctColor1 = QuarerenUtil.int2color(bin.CT_Color1);
        }

        public Boolean EnableTvout
        {
            get { return this._bin.EnableTvout; }
            set
            {
                if (value != this._bin.EnableTvout)
                {
                    this._bin.EnableTvout = value;
                    OnPropertyChanged("EnableTvout");
                }
            }
        }

        public ZoomType Zoom
        {
            // Any stored byte is cast to ZoomType, including values the enum does not name.
            get { return (ZoomType)this._bin.Zoom; }
            set
            {
                if ((byte)value != this._bin.Zoom)
                {
                    this._bin.Zoom = (byte)value;
                    OnPropertyChanged("Zoom");
                }
            }
        }

        public HDMIPreset HDMI
        {
            // The public name HDMI maps to the _bin field HMDI, and the notification uses the
            // public name.
            get { return this._bin.HMDI; }
            set
            {
                if (value != this._bin.HMDI)
                {
                    this._bin.HMDI = value;
                    OnPropertyChanged("HDMI");
                }
            }
        }
        public xxxpalette PaletteType
        {
            get { return this._bin.PaletteType; }
            set
            {
                if (value != this._bin.PaletteType)
                {
                    this._bin.PaletteType = value;
                    OnPropertyChanged("PaletteType");
                }
            }
        }
        public StrechType StrechType
        {
            get { return this._bin.StrechType; }
            set
            {
                if (value != this._bin.StrechType)
                {
                    this._bin.StrechType = value;
                    OnPropertyChanged("StrechType");
                }
            }
        }

        public float Gain
        {
            get { return this._bin.Gain; }
            set
            {
                if (value != this._bin.Gain)
                {
                    this._bin.Gain = value;
                    OnPropertyChanged("Gain");
                }
            }
        }
        public Byte Temp2Gray
        {
            get { return this._bin.Temp2Gray; }
            set
            {
                // Accepts 0, or 10 to 50 inclusive. 0 and 30 are stored, while 5 and 60 are
                // dropped without notification, as is a value equal to the current one.
                if ((value != 0 && (value < 10 || value > 50)) || value == this._bin.Temp2Gray)
                    return;

                this._bin.Temp2Gray = value;
                OnPropertyChanged("Temp2Gray");
            }
        }

        public Byte DDELevel
        {
            get { return this._bin.DDELevel; }
            set
            {
                // Only 0 to 8 are stored; larger values are dropped.
                if (value != this._bin.DDELevel && value >= 0 && value <= 8)
                {
                    this._bin.DDELevel = value;
                    OnPropertyChanged("DDELevel");
                }
            }
        }

        public UInt16 XuiDisplayFlags
        {
            get { return this._bin.XuiDisplayFlags; }
            set
            {
                if (value != this._bin.XuiDisplayFlags)
                {
                    this._bin.XuiDisplayFlags = value;
                    OnPropertyChanged("XuiDisplayFlags");
                }
            }
        }


        public UInt32 H264_Bitrate
        {
            get { return this._bin.H264_Bitrate; }
            set
            {
                if (value != this._bin.H264_Bitrate)
                {
                    this._bin.H264_Bitrate = value;
                    OnPropertyChanged("H264_Bitrate");
                }
            }
        }

        public ushort H264_GopSize
        {
            get { return this._bin.H264_GopSize; }
            set
            {
                if (value != this._bin.H264_GopSize)
                {
                    this._bin.H264_GopSize = value;
                    OnPropertyChanged("H264_GopSize");
                }
            }
        }

        public Boolean ManEnable
        {
            get { return this._bin.ManEnable != 0; }
            set
            {
                // true becomes 1 and false becomes 0. A stored 2 reads as true, yet setting true
                // writes 1 and notifies.
                int dt = (value == true) ? 1 : 0;
                if (dt != this._bin.ManEnable)
                {
                    this._bin.ManEnable = (Byte)dt;
                    OnPropertyChanged("ManEnable");
                }
            }
        }

        public float ManTemp0
        {
            // The field holds tenths, so a raw 235 reads as 23.5.
            get { return this._bin.ManTemp0 / 10.0f; }
            set
            {
                // A value whose tenths fall outside the Int16 range, beyond about ±3276.7, is
                // dropped. The cast then truncates toward zero: 23.57 becomes 235 and reads back
                // as 23.5, and -1.25 becomes -12 and reads back as -1.2.
                float tenths = 10f * value;
                if (tenths > short.MaxValue || tenths < short.MinValue)
                    return;
                Int16 dt = (Int16)tenths;
                if (dt != this._bin.ManTemp0)
                {
                    this._bin.ManTemp0 = dt;
                    OnPropertyChanged("ManTemp0");
                }
            }
        }

        public float ManTemp1
        {
            get { return this._bin.ManTemp1 / 10.0f; }
            set
            {
                // Uses the same tenths scaling, range drop and truncation as ManTemp0.
                float tenths = 10f * value;
                if (tenths > short.MaxValue || tenths < short.MinValue)
                    return;
                short dt = (short)tenths;
                if (dt != this._bin.ManTemp1)
                {
                    this._bin.ManTemp1 = dt;
                    OnPropertyChanged("ManTemp1");
                }
            }
        }


        public ColorTempType CT_Type
        {
            get { return this._bin.CT_Type; }
            set
            {
                if (value != this._bin.CT_Type)
                {
                    this._bin.CT_Type = value;
                    OnPropertyChanged("CT_Type");
                }
            }
        }


        public float CT_Temp0
        {
            // Uses the same tenths storage as ManTemp0, so a raw -50 reads as -5.0.
            get { return this._bin.CT_Temp0 / 10.0f; }
            set
            {
                // Uses the same Int16 range check and truncation toward zero as ManTemp0.
                float tenths = 10f * value;
                if (tenths > short.MaxValue || tenths < short.MinValue)
                    return;
                Int16 dt = (Int16)tenths;
                if (dt != this._bin.CT_Temp0)
                {
                    this._bin.CT_Temp0 = dt;
                    OnPropertyChanged("CT_Temp0");
                }
            }
        }

        public Color CT_Color0
        {
            get { return this._ctColor0; }
            set
            {
                // Equality is tested against the cached Color. On a change, both the int in _bin
                // and the cache are updated before the event fires.
                if (value == this._ctColor0)
                    return;
                this._bin.CT_Color0 = QuarerenUtil.color2int(value);
                this._ctColor0 = value;
                OnPropertyChanged("CT_Color0");
            }
        }

        public float CT_Temp1
        {
            get { return this._bin.CT_Temp1 / 10.0f; }
            set
            {
                // Uses the same tenths conversion and range drop as CT_Temp0.
                float tenths = 10f * value;
                if (tenths > short.MaxValue || tenths < short.MinValue)
                    return;
                Int16 dt = (Int16)tenths;
                if (dt != this._bin.CT_Temp1)
                {
                    this._bin.CT_Temp1 = dt;
                    OnPropertyChanged("CT_Temp1");
                }
            }
        }

        public Color CT_Color1
        {
            get { return this._ctColor1; }
            set
            {
                // Uses the same equality test and the same int-and-cache update as CT_Color0.
                if (value == this._ctColor1)
                    return;
                this._bin.CT_Color1 = QuarerenUtil.color2int(value);
                this._ctColor1 = value;
                OnPropertyChanged("CT_Color1");
            }
        }

        public byte smalltarget_bg
        {
            get { return this._bin.SmallTarget_BG; }
            set
            {
                // Accepts 1 to 99 inclusive. 0 or 100 is dropped, as is an unchanged value.
                if (value != this._bin.SmallTarget_BG && value >= 1 && value <= 99)
                {
                    this._bin.SmallTarget_BG = value;
                    OnPropertyChanged("smalltarget_bg");
                }
                
            }
        }

        /// <summary>
        /// Copies an incoming struct in five groups. EnableTvout through Temp2Gray, the H264 pair,
        /// CT_Type and smalltarget_bg go through their setters, so their range checks apply and
        /// only changes notify. A Temp2Gray of 5 or a smalltarget_bg of 0 in the input therefore
        /// leaves the old value in place, while the manual group and both CT temperatures are
        /// copied raw.
        /// </summary>
        public void Bin2Cls(ref SDKDef.TvoutInfo bin)
        {
            // 1
            this.EnableTvout = bin.EnableTvout;
            // Zoom is cast to ZoomType here only for the setter to cast it back to a byte.
            this.Zoom = (ZoomType)bin.Zoom;
            this.HDMI = bin.HMDI;
            this.XuiDisplayFlags = bin.XuiDisplayFlags;

            this.PaletteType = bin.PaletteType;
            this.StrechType = bin.StrechType;
            this.DDELevel = bin.DDELevel;
            this.Gain = bin.Gain;
            this.Temp2Gray = bin.Temp2Gray;
            
            // 2
            this.H264_Bitrate = bin.H264_Bitrate;
            this.H264_GopSize = bin.H264_GopSize;

            // 3
            this._bin.ManEnable = bin.ManEnable;
            OnPropertyChanged("ManEnable");
            // ManEnable and both manual temperatures are written raw, in tenths, bypassing the
            // setters' range and equality checks. Each raises PropertyChanged even when unchanged.
            this._bin.ManTemp0 = bin.ManTemp0;
            OnPropertyChanged("ManTemp0");
            this._bin.ManTemp1 = bin.ManTemp1;
            OnPropertyChanged("ManTemp1");

            // 4
            this.CT_Type = bin.CT_Type;
            // The CT temperatures are copied raw in tenths and notify unconditionally, like the
            // manual group.
            this._bin.CT_Temp0 = bin.CT_Temp0;
            OnPropertyChanged("CT_Temp0");
            this._bin.CT_Temp1 = bin.CT_Temp1;
            OnPropertyChanged("CT_Temp1");
            // The colors are compared as ints. Only on a difference is the cache rebuilt from the
            // int, which keeps _ctColor0 in step with _bin and avoids a needless event.
            if (this._bin.CT_Color0 != bin.CT_Color0)
            {
                this._ctColor0 = QuarerenUtil.int2color(bin.CT_Color0);
                this._bin.CT_Color0 = bin.CT_Color0;
                OnPropertyChanged("CT_Color0");
            }

            // Uses the same int comparison and cache rebuild for the second color.
            if (this._bin.CT_Color1 != bin.CT_Color1)
            {
                this._ctColor1 = QuarerenUtil.int2color(bin.CT_Color1);
                this._bin.CT_Color1 = bin.CT_Color1;
                OnPropertyChanged("CT_Color1");
            }


            // 5
            this.smalltarget_bg = bin.SmallTarget_BG;
           

        }

        
    }
}
