/*
 * Wraps SDKDef.IRDestripConfig and SDKDef.IRDenoiseConfig in BaseModel view models. Each property
 * reads or writes one field of _bin, with type cast between an SDKDef enum and the ushort kept in
 * the struct. Setters raise a change notification only when the value differs. The static CTD
 * methods register localized display names and grid order with XTypeDescriptor, as in the other
 * wrappers. Bin2Cls instead replaces the whole struct at once and announces every property, so
 * views refresh even for fields that stayed the same.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using MVVM;

namespace WpfSDK
{
    public class IRDestripConfig : BaseModel
    {
        public SDKDef.IRDestripConfig _bin;

        #region CTD

        /// <summary>
        /// Registers order and localized names for the seven properties. PropertyOrder follows
        /// position in names, so type appears first and sub_t last, and a repeated name makes
        /// Dictionary.Add throw.
        /// </summary>
        public static void CTD()
        {
            Type classType = typeof(IRDestripConfig);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            string[] names = new string[]
            {
                "type",
                "s0_radius",
                "s0_regular",
                "s1_radius",
                "s1_regular",
                "sub_y",
                "sub_t"
            };
            string[] values = new string[names.Length];
            LanguageManager.GetValues(names, values);
            for (int i = 0; i < names.Length; ++i)
            {
                string st = names[i];
                string tp = values[i];
                dict.Add(st, new List<Attribute>{
                new PropertyOrderAttribute(i),
                new DisplayNameAttribute(tp)
                }.ToArray());
            }
            XTypeDescriptor.SetCTD(classType, dict, null);
        }
        #endregion

        #region property of bin

        /// <summary>
        /// Plain casts in both directions. A stored ushort with no matching named member still
        /// reads back as an enum value, because C# enum casts do no range check.
        /// </summary>
        public SDKDef.IRDestripType type
        {
            get
            {
                return (SDKDef.IRDestripType)_bin.type;
            }
            set
            {
                // Compared after the cast, so assigning the current enum value again raises
                // nothing.
                ushort temp = (ushort)value;
                if (temp != _bin.type)
                {
                    _bin.type = temp;
                    OnPropertyChanged("type");
                }
            }
        }

        /// <summary>
        /// The radius and regular fields are passed through as raw ushort values, 0 to 65535, with
        /// no scaling.
        /// </summary>
        public ushort s0_radius
        {
            get
            {
                return _bin.s0_radius;
            }
            set
            {
                if (value != _bin.s0_radius)
                {
                    _bin.s0_radius = value;
                    OnPropertyChanged("s0_radius");
                }
            }
        }

        public ushort s0_regular
        {
            get
            {
                return _bin.s0_regular;
            }
            set
            {
                if (value != _bin.s0_regular)
                {
                    _bin.s0_regular = value;
                    OnPropertyChanged("s0_regular");
                }
            }
        }

        public ushort s1_radius
        {
            get
            {
                return _bin.s1_radius;
            }
            set
            {
                if (value != _bin.s1_radius)
                {
                    _bin.s1_radius = value;
                    OnPropertyChanged("s1_radius");
                }
            }
        }

        public ushort s1_regular
        {
            get
            {
                return _bin.s1_regular;
            }
            set
            {
                if (value != _bin.s1_regular)
                {
                    _bin.s1_regular = value;
                    OnPropertyChanged("s1_regular");
                }
            }
        }

        public byte sub_y
        {
            get
            {
                return _bin.sub_y;
            }
            set
            {
                if (value != _bin.sub_y)
                {
                    _bin.sub_y = value;
                    OnPropertyChanged("sub_y");
                }
            }
        }

        public byte sub_t
        {
            get
            {
                return _bin.sub_t;
            }
            set
            {
                if (value != _bin.sub_t)
                {
                    _bin.sub_t = value;
                    OnPropertyChanged("sub_t");
                }
            }
        }

        #endregion

        /// <summary>
        /// Assigns the incoming struct in one step rather than field by field. It then raises a
        /// notification for all seven properties whether they changed or not. A property added to
        /// this class needs its name added here too, or its view will not refresh after a load.
        /// </summary>
        public void Bin2Cls(ref SDKDef.IRDestripConfig bin)
        {
            _bin = bin;
            OnPropertyChanged("type");
            OnPropertyChanged("s0_radius");
            OnPropertyChanged("s0_regular");
            OnPropertyChanged("s1_radius");
            OnPropertyChanged("s1_regular");
            OnPropertyChanged("sub_y");
            OnPropertyChanged("sub_t");
        }
    }

    /// <summary>
    /// Same pattern as IRDestripConfig over three fields: type, gf_radius and gf_regular.
    /// </summary>
    public class IRDenoiseConfig : BaseModel
    {
        public SDKDef.IRDenoiseConfig _bin;

        #region CTD

        /// <summary>
        /// Three entries, so type gets order 0, gf_radius 1 and gf_regular 2.
        /// </summary>
        public static void CTD()
        {
            Type classType = typeof(IRDenoiseConfig);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            string[] names = new string[]
            {
                "type",
                "gf_radius",
                "gf_regular"
            };
            string[] values = new string[names.Length];
            LanguageManager.GetValues(names, values);
            for (int i = 0; i < names.Length; ++i)
            {
                string st = names[i];
                string tp = values[i];
                dict.Add(st, new List<Attribute>{
                new PropertyOrderAttribute(i),
                new DisplayNameAttribute(tp)
                }.ToArray());
            }
            XTypeDescriptor.SetCTD(classType, dict, null);
        }
        #endregion

        #region property of bin

        /// <summary>
        /// Same unchecked enum-to-ushort cast rule as the destripe type.
        /// </summary>
        public SDKDef.IRDenoiseType type
        {
            get
            {
                return (SDKDef.IRDenoiseType)_bin.type;
            }
            set
            {
                ushort temp = (ushort)value;
                if (temp != _bin.type)
                {
                    _bin.type = temp;
                    OnPropertyChanged("type");
                }
            }
        }

        public ushort gf_radius
        {
            get
            {
                return _bin.gf_radius;
            }
            set
            {
                if (value != _bin.gf_radius)
                {
                    _bin.gf_radius = value;
                    OnPropertyChanged("gf_radius");
                }
            }
        }

        public ushort gf_regular
        {
            get
            {
                return _bin.gf_regular;
            }
            set
            {
                if (value != _bin.gf_regular)
                {
                    _bin.gf_regular = value;
                    OnPropertyChanged("gf_regular");
                }
            }
        }

        #endregion

        /// <summary>
        /// Same whole-struct replacement as IRDestripConfig.Bin2Cls, announcing all three
        /// properties unconditionally.
        /// </summary>
        public void Bin2Cls(ref SDKDef.IRDenoiseConfig bin)
        {
            _bin = bin;
            OnPropertyChanged("type");
            OnPropertyChanged("gf_radius");
            OnPropertyChanged("gf_regular");
        }
    }
}
