/*
 * Wraps a CameraOutputInfo record held in _bin as a bindable model, grouped under the MIX, VIS, IR
 * and H264 categories. Most setters store the value and notify only on change. The four crop
 * setters also snap values to fixed steps and reject any value that would carry the crop past 1280
 * by 720. DDELevel accepts only 0 to 8. CTD registers the four ordered categories and gives each
 * property its category, order, name and description. Bin2Cls loads a whole record through the
 * same setters, so rounding and limits also apply to loaded data.
 */
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using WpfSDK.SDKDef;

namespace WpfSDK
{
    public class CameraOutputInfo : MVVM.BaseModel
    {
        /// <summary>
        /// Bounds for the crop rectangle: X plus width may not exceed 1280, and Y plus height may
        /// not exceed 720.
        /// </summary>
        private const int ConstWidthMax = 1280;
        private const int ConstHeightMax = 720;

        static public void CTD()
        {
            Type t = typeof(CameraOutputInfo);
            var dict = new Dictionary<string, Attribute[]>();

            // Index ranges in this array matter. Entries 0 to 3 are category names; 4 to 6 belong
            // to MIX, 7 to 13 to VIS, 14 to 18 to IR, and 19 to 20 to H264, matching the loop
            // bounds below. Inserting a name shifts every range after it.
            var name_array = new string[] { "MIX", "VIS", "IR", "H264", "MixMode", "MixRatio", "EnableHdmi", "CropX", "CropY", "CropWidth", "CropHeight",   "FlipVIS", "XStartVIS", "YStartVIS",  "PaletteType", "Gain", "DDELevel", "XuiDisplayFlags", "FlipIR",      "H264_Bitrate", "H264_GopSize" };
            var len = name_array.Length;
            var descr_array = new string[len];
            LanguageManager.GetValues(name_array, descr_array);

            //cat
            {
                var attribute_list = new List<Attribute>();

                for (int i = 0; i <= 3; i++)
                {
                    // Category order is keyed by the translated text. The CategoryAttribute values
                    // below reuse descr_array[0..3], so they match these strings and the grouping
                    // lines up.
                    attribute_list.Add(new CategoryOrderAttribute(descr_array[i], i));
                }

                for (int i = 4; i <= 6; i++)
                {
                    var name = name_array[i];
                    var descr = descr_array[i];
                    var desc = LanguageManager.GetValue(name + "XXX");
                    // PropertyOrder takes the global index i rather than a position inside the
                    // category, so orders within a category start at 4, 7, 14 or 19 but still sort
                    // correctly.
                    var attribute_array = new System.Collections.Generic.List<Attribute>() {
                        new CategoryAttribute(descr_array[0]),
                        new PropertyOrderAttribute(i),
                        new DisplayNameAttribute(descr),
                        new DescriptionAttribute(desc)
                    }.ToArray();
                    dict.Add(name, attribute_array);
                }

                for (int i = 7; i <= 13; i++)
                {
                    var name = name_array[i];
                    var descr = descr_array[i];
                    var desc = LanguageManager.GetValue(name + "XXX");
                    var attribute_array = new System.Collections.Generic.List<Attribute>() {
                        new CategoryAttribute(descr_array[1]),
                        new PropertyOrderAttribute(i),
                        new DisplayNameAttribute(descr),
                        new DescriptionAttribute(desc)
                    }.ToArray();
                    dict.Add(name, attribute_array);
                }

                for (int i = 14; i <= 18; i++)
                {
                    var name = name_array[i];
                    var descr = descr_array[i];
                    var desc = LanguageManager.GetValue(name + "XXX");
                    var attribute_array = new System.Collections.Generic.List<Attribute>() {
                        new CategoryAttribute(descr_array[2]),
                        new PropertyOrderAttribute(i),
                        new DisplayNameAttribute(descr),
                        new DescriptionAttribute(desc)
                    }.ToArray();
                    dict.Add(name, attribute_array);
                }

                for (int i = 19; i <= 20; i++)
                {
                    var name = name_array[i];
                    var descr = descr_array[i];
                    var desc = LanguageManager.GetValue(name + "XXX");
                    var attribute_array = new System.Collections.Generic.List<Attribute>() {
                        new CategoryAttribute(descr_array[3]),
                        new PropertyOrderAttribute(i),
                        new DisplayNameAttribute(descr),
                        new DescriptionAttribute(desc)
                    }.ToArray();
                    dict.Add(name, attribute_array);
                }

                // The third argument carries the class-level category order attributes, while dict
                // holds the per-property ones.
                XTypeDescriptor.SetCTD(t, dict, attribute_list.ToArray());
            }
        }

        public SDKDef.CameraOutputInfo _bin;

        /// <summary>
        /// This and the other enum properties store the enum as a byte and cast it back on read. So
        /// the getter can return a value the enum does not name if the record holds one.
        /// </summary>
        public MixMode MixMode
        {
            get { return (MixMode)(_bin.MixMode); }
            set
            {
                byte newvalue = (byte)value;
                if (newvalue != _bin.MixMode)
                {
                    _bin.MixMode = newvalue;
                    OnPropertyChanged();
                }
            }
        }
        public byte MixRatio
        {
            get { return _bin.MixRatio; }
            set
            {
                if (value != _bin.MixRatio)
                {
                    _bin.MixRatio = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool EnableHdmi
        {
            get { return _bin.EnableHdmi != 0; }
            set
            {
                // Convert.ToByte on a bool gives 1 for true and 0 for false.
                byte newvalue = Convert.ToByte(value);
                if (newvalue != _bin.EnableHdmi)
                {
                    _bin.EnableHdmi = newvalue;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Snaps to multiples of 8, rounding up when the value grows and down otherwise, so a spin
        /// step of one moves to the next grid point. With CropX at 16, setting 17 gives 17 + 7 =
        /// 24, and the mask keeps 24; setting 15 masks straight down to 8. The bound check uses the
        /// rounded value.
        /// </summary>
        public ushort CropX
        {
            get { return _bin.CropX; }
            set
            {
                var newvalue = value;
                if (newvalue > _bin.CropX)
                {
                    newvalue = (ushort)(newvalue + 7);
                }
                newvalue = (ushort)(newvalue & 0xfff8);

                // A value that would push the crop past the right edge is dropped: nothing is
                // stored and no event is raised, so a bound view keeps showing the old value. For
                // example, with CropWidth 1280, any X of 8 or more is refused.
                if ((newvalue + _bin.CropWidth) > ConstWidthMax)
                {
                    return;
                }

                if (newvalue != _bin.CropX)
                {
                    _bin.CropX = newvalue;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Same scheme as CropX on the vertical axis: steps of 8, with CropY plus CropHeight
        /// bounded at 720.
        /// </summary>
        public ushort CropY
        {
            get { return _bin.CropY; }
            set
            {
                var newvalue = value;
                if (newvalue > _bin.CropY)
                {
                    newvalue = (ushort)(newvalue + 7);
                }
                newvalue = (ushort)(newvalue & 0xfff8);

                if ((newvalue + _bin.CropHeight) > ConstHeightMax)
                {
                    return;
                }

                if (newvalue != _bin.CropY)
                {
                    _bin.CropY = newvalue;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Snaps to multiples of 32 with the 0xffe0 mask, rounding up on growth. From 640, setting
        /// 641 gives 641 + 31 = 672, which the mask keeps. The result plus CropX must stay within
        /// 1280.
        /// </summary>
        public ushort CropWidth
        {
            get { return _bin.CropWidth; }
            set
            {
                var newvalue = value;
                if (newvalue > _bin.CropWidth)
                {
                    newvalue = (ushort)(newvalue + 31);
                }
                newvalue = (ushort)(newvalue & 0xffe0);

                if ((newvalue + _bin.CropX) > ConstWidthMax)
                {
                    return;
                }

                if (newvalue != _bin.CropWidth)
                {
                    _bin.CropWidth = newvalue;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Snaps to multiples of 16 with the 0xfff0 mask, rounding up on growth. From 480, setting
        /// 470 masks down to 464. The result plus CropY must stay within 720.
        /// </summary>
        public ushort CropHeight
        {
            get { return _bin.CropHeight; }
            set
            {
                var newvalue = value;
                if (newvalue > _bin.CropHeight)
                {
                    newvalue = (ushort)(newvalue + 15);
                }
                newvalue = (ushort)(newvalue & 0xfff0);

                if ((newvalue + _bin.CropY) > ConstHeightMax)
                {
                    return;
                }

                if (newvalue != _bin.CropHeight)
                {
                    _bin.CropHeight = newvalue;
                    OnPropertyChanged();
                }
            }
        }

        public MixFlip FlipVIS
        {
            get { return (MixFlip)(_bin.FlipVIS); }
            set
            {
                byte newvalue = (byte)value;
                if (newvalue != _bin.FlipVIS)
                {
                    _bin.FlipVIS = newvalue;
                    OnPropertyChanged();
                }
            }
        }
        public ushort XStartVIS
        {
            get { return _bin.XStartVIS; }
            set
            {
                if (value != _bin.XStartVIS)
                {
                    _bin.XStartVIS = value;
                    OnPropertyChanged();
                }
            }
        }
        public ushort YStartVIS
        {
            get { return _bin.YStartVIS; }
            set
            {
                if (value != _bin.YStartVIS)
                {
                    _bin.YStartVIS = value;
                    OnPropertyChanged();
                }
            }
        }

        public xxxpalette PaletteType
        {
            get { return (xxxpalette)(_bin.PaletteType); }
            set
            {
                byte newvalue = (byte)value;
                if (newvalue != _bin.PaletteType)
                {
                    _bin.PaletteType = newvalue;
                    OnPropertyChanged();
                }
            }
        }
        public float Gain
        {
            get { return _bin.Gain; }
            set
            {
                if (value != _bin.Gain)
                {
                    _bin.Gain = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte DDELevel
        {
            get { return _bin.DDELevel; }
            set
            {
                // Only levels 0 to 8 are stored. Any other value is ignored with no event, so a
                // record holding one leaves the previous level in place.
                if ((value != _bin.DDELevel) && (value >= 0 && value <= 8))
                {
                    _bin.DDELevel = value;
                    OnPropertyChanged();
                }
            }
        }

        public ushort XuiDisplayFlags
        {
            get { return _bin.XuiDisplayFlags; }
            set
            {
                if (value != _bin.XuiDisplayFlags)
                {
                    _bin.XuiDisplayFlags = value;
                    OnPropertyChanged();
                }
            }
        }
        public MixFlip FlipIR
        {
            get { return (MixFlip)(_bin.FlipIR); }
            set
            {
                byte newvalue = (byte)value;
                if (newvalue != _bin.FlipIR)
                {
                    _bin.FlipIR = newvalue;
                    OnPropertyChanged();
                }
            }
        }

        public uint H264_Bitrate
        {
            get { return _bin.H264_Bitrate; }
            set
            {
                if (value != _bin.H264_Bitrate)
                {
                    _bin.H264_Bitrate = value;
                    OnPropertyChanged();
                }
            }
        }
        public ushort H264_GopSize
        {
            get { return _bin.H264_GopSize; }
            set
            {
                if (value != _bin.H264_GopSize)
                {
                    _bin.H264_GopSize = value;
                    OnPropertyChanged();
                }
            }
        }

        public CameraOutputInfo() { }

        /// <summary>
        /// Loads a camera record through the setters. The crop setters re-round and bound-check
        /// each value against the other field already in _bin. X and Y are applied again after
        /// width and height, so a record within the frame passes whichever field shrinks.
        /// </summary>
        public void Bin2Cls(ref SDKDef.CameraOutputInfo bin)
        {
            // Every field goes through its setter, so only differing fields raise events. Crop
            // values off their grid are rounded up or down depending on whether they exceed the
            // current value.
            this.MixMode        = (MixMode)(bin.MixMode);
            this.MixRatio       = bin.MixRatio;
            this.CropX          = bin.CropX;
            this.CropY          = bin.CropY;
            this.CropWidth      = bin.CropWidth;
            this.CropHeight     = bin.CropHeight;
            // Example: current X 0 and width 1280, record X 640 and width 640. The first X fails,
            // since 640 + 1280 is over 1280. Width then passes, since 640 + 0 fits. This second X
            // passes at 640 + 640 = 1280.
            this.CropX          = bin.CropX;
            this.CropY          = bin.CropY;
            this.Gain           = bin.Gain;
            this.PaletteType    = (xxxpalette)(bin.PaletteType);
            this.DDELevel       = bin.DDELevel;
            this.H264_Bitrate   = bin.H264_Bitrate;
            this.H264_GopSize   = bin.H264_GopSize;
            this.FlipIR         = (MixFlip)(bin.FlipIR);
            this.FlipVIS        = (MixFlip)(bin.FlipVIS);
            this.XuiDisplayFlags = bin.XuiDisplayFlags;
            this.XStartVIS      = bin.XStartVIS;
            this.YStartVIS      = bin.YStartVIS;
            this.EnableHdmi     = (bin.EnableHdmi != 0);
        }
    }
}
