/*
 * Wraps several SDKDef structs in BaseModel view models. Their properties read and write a public
 * _bin field directly. Most setters raise a change notification only when the stored raw value
 * actually changes. Many properties show raw integer counts as doubles: they multiply by a fixed
 * scale on read, and divide and round on write, so an edited value always lands on a multiple of
 * that scale. Each class has a static CTD that registers localized display names and a grid order
 * for its property names with XTypeDescriptor, and a Bin2Cls that pulls an incoming struct into
 * the wrapper. FPAInfoUL owns seven ULItem wrappers, and Cls2Bin_Internal copies their edits back
 * into its own _bin.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using MVVM;

namespace WpfSDK
{
    public class FPAInfoGD : BaseModel
    {
        /// <summary>
        /// Public raw struct backing the wrapper; code that writes it directly bypasses the setters
        /// and raises no change notification.
        /// </summary>
        public SDKDef.FPAInfoGD _bin;

        /// <summary>
        /// Builds property-grid metadata. For each entry in names it pairs a PropertyOrderAttribute
        /// equal to the entry's index with a DisplayNameAttribute holding the localized text. It
        /// then hands the name-to-attributes map for this type to XTypeDescriptor.SetCTD. It is
        /// static and uses no instance state. The same pattern recurs in every CTD below.
        /// </summary>
        public static void CTD()
        {
            Type classType = typeof(FPAInfoGD);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            string[] names = new string[]{
                "tint"
            };
            int namesCount = names.Length;
            string[] values = new string[namesCount];
            // GetValues is given an empty array of the same length and read back by position, so
            // values[i] is the display text for names[i].
            LanguageManager.GetValues(names, values);
            for (int i = 0; i < namesCount; ++i)
            {
                string st = names[i];
                string tp = values[i];                
                // Dictionary.Add throws ArgumentException on a repeated key, so every entry in
                // names must be distinct.
                dict.Add(st, new List<Attribute>{
                new PropertyOrderAttribute(i),
                new DisplayNameAttribute(tp)
                }.ToArray());
            }
            XTypeDescriptor.SetCTD(classType, dict, null);
        }

        public FPAInfoGD()
        {
        }

        public void Bin2Cls(ref SDKDef.FPAInfoGD bin)
        {
        }

    }

    /// <summary>
    /// Exposes SDKDef.FPAInfoCLW as six scaled ad_ values, four signed offsets, and tint, origin
    /// and gain, which are passed through unscaled.
    /// </summary>
    public class FPAInfoCLW : BaseModel
    {
        public SDKDef.FPAInfoCLW _bin;

        public static void CTD()
        {
            Type classType = typeof(FPAInfoCLW);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            // Position in this array becomes the grid order, and it also decides which entries get
            // the description below.
            string[] names = new string[]{
                "ad_gpol",
                "ad_vr",
                "ad_vdda",
                "ad_vddo",
                "ad_subpv",
                "ad_vdet",
                "ad_offset0",
                "ad_offset1",
                "ad_offset2",
                "ad_offset3",
                "tint",
                "origin",
                "gain"
                };
            int namesCount = names.Length;
            string[] values = new string[namesCount];
            LanguageManager.GetValues(names, values);
            for (int i = 0; i < namesCount; ++i)
            {
                string st = names[i];
                string tp = values[i];

                // Indices 0 to 5 are the six scaled entries, ad_gpol through ad_vdet. Only these
                // carry the shared DescriptionAttribute text. From ad_offset0 on, just order and
                // name are set. Moving an entry across index 5 changes whether it shows the
                // description.
                if (i <= 5)
                {
                    dict.Add(st, new List<Attribute>{
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(tp),
                    new DescriptionAttribute("CLW01: vdda-vr-gpol-vddo\r\nCLW02: gpol-vr-subpv-vdda\r\nCLW03: vdda-vr-gpol-vddo\r\nCLW04: x\r\nCLW05: vr-vdet-gpol-x\r\nCLW06: gpol-vr-vdda-subpv")
                    }.ToArray());
                }
                else
                {
                    dict.Add(st, new List<Attribute>{
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(tp)
                    }.ToArray());
                }
            }
            XTypeDescriptor.SetCTD(classType, dict, null);
        }

        /// <summary>
        /// Stored as a ushort count and shown as count times the scale, so the editable range runs
        /// from 0 to about 80.02.
        /// </summary>
        public double ad_gpol
        {
            get
            {
                // Raw count times the scale: raw 819 reads as about 1.0, and raw 1000 as about
                // 1.221.
                return _bin.ad_gpol * 0.001221001221001221;
            }
            set
            {
                // Divides by the same scale and lets Convert.ToUInt16 round to the nearest
                // integer, with ties going to even. Example: 1.0 / scale = 819.0, stored as 819.
                // It throws OverflowException when the quotient is below -0.5 or reaches 65535.5,
                // that is, for inputs under about -0.0006 or above about 80.02.
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                // The comparison is on the rounded raw value, so an edit smaller than half a step,
                // about 0.0006, leaves _bin unchanged and raises nothing.
                if (vol != _bin.ad_gpol)
                {
                    _bin.ad_gpol = vol;
                    OnPropertyChanged("ad_gpol");
                }
            }
        }

        public double ad_vr
        {
            get
            {
                return _bin.ad_vr * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.ad_vr)
                {
                    _bin.ad_vr = vol;
                    OnPropertyChanged("ad_vr");
                }
            }
        }

        public double ad_vdda
        {
            get
            {
                return _bin.ad_vdda * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.ad_vdda)
                {
                    _bin.ad_vdda = vol;
                    OnPropertyChanged("ad_vdda");
                }
            }
        }

        public double ad_vddo
        {
            get
            {
                return _bin.ad_vddo * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.ad_vddo)
                {
                    _bin.ad_vddo = vol;
                    OnPropertyChanged("ad_vddo");
                }
            }
        }

        public double ad_subpv
        {
            get
            {
                return _bin.ad_subpv * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.ad_subpv)
                {
                    _bin.ad_subpv = vol;
                    OnPropertyChanged("ad_subpv");
                }
            }
        }

        public double ad_vdet
        {
            get
            {
                return _bin.ad_vdet * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.ad_vdet)
                {
                    _bin.ad_vdet = vol;
                    OnPropertyChanged("ad_vdet");
                }
            }
        }

        /// <summary>
        /// The four offsets map one to one onto sbyte fields, so their range is -128 to 127, with
        /// no scaling.
        /// </summary>
        public sbyte ad_offset0
        {
            get
            {
                return _bin.ad_offset0;
            }
            set
            {
                if (value != _bin.ad_offset0)
                {
                    _bin.ad_offset0 = value;
                    OnPropertyChanged("ad_offset0");
                }
            }
        }

        public sbyte ad_offset1
        {
            get
            {
                return _bin.ad_offset1;
            }
            set
            {
                if (value != _bin.ad_offset1)
                {
                    _bin.ad_offset1 = value;
                    OnPropertyChanged("ad_offset1");
                }
            }
        }

        public sbyte ad_offset2
        {
            get
            {
                return _bin.ad_offset2;
            }
            set
            {
                if (value != _bin.ad_offset2)
                {
                    _bin.ad_offset2 = value;
                    OnPropertyChanged("ad_offset2");
                }
            }
        }

        public sbyte ad_offset3
        {
            get
            {
                return _bin.ad_offset3;
            }
            set
            {
                if (value != _bin.ad_offset3)
                {
                    _bin.ad_offset3 = value;
                    OnPropertyChanged("ad_offset3");
                }
            }
        }

        /// <summary>
        /// Unscaled UInt32 in this struct, unlike the UInt16 tint of ULItem and FPAInfoUL.
        /// </summary>
        public UInt32 tint
        {
            get
            {
                return _bin.tint;
            }
            set
            {
                if (value != _bin.tint)
                {
                    _bin.tint = value;
                    OnPropertyChanged("tint");
                }
            }
        }

        public byte origin
        {
            get
            {
                return _bin.origin;
            }
            set
            {
                if (value != _bin.origin)
                {
                    _bin.origin = value;
                    OnPropertyChanged("origin");
                }
            }
        }

        public byte gain
        {
            get
            {
                return _bin.gain;
            }
            set
            {
                if (value != _bin.gain)
                {
                    _bin.gain = value;
                    OnPropertyChanged("gain");
                }
            }
        }

        public FPAInfoCLW()
        {
        }

        /// <summary>
        /// Loads an incoming struct into _bin field by field and raises a notification only for
        /// fields whose value differs, so bound views refresh just what changed.
        /// </summary>
        public void Bin2Cls(ref SDKDef.FPAInfoCLW bin)
        {
            // The six scaled fields are compared and copied as raw integers. Going through their
            // double setters would divide and round, so this path keeps the incoming count
            // exactly.
            if (_bin.ad_vdda != bin.ad_vdda)
            {
                _bin.ad_vdda = bin.ad_vdda;
                OnPropertyChanged("ad_vdda");
            }
            if (_bin.ad_vddo != bin.ad_vddo)
            {
                _bin.ad_vddo = bin.ad_vddo;
                OnPropertyChanged("ad_vddo");
            }
            if (_bin.ad_gpol != bin.ad_gpol)
            {
                _bin.ad_gpol = bin.ad_gpol;
                OnPropertyChanged("ad_gpol");
            }
            if (_bin.ad_vr != bin.ad_vr)
            {
                _bin.ad_vr = bin.ad_vr;
                OnPropertyChanged("ad_vr");
            }
            if (_bin.ad_subpv != bin.ad_subpv)
            {
                _bin.ad_subpv = bin.ad_subpv;
                OnPropertyChanged("ad_subpv");
            }
            if (_bin.ad_vdet != bin.ad_vdet)
            {
                _bin.ad_vdet = bin.ad_vdet;
                OnPropertyChanged("ad_vdet");
            }
            // Unscaled fields go through their own setters, which already skip equal values and
            // raise the notification themselves.
            ad_offset0 = bin.ad_offset0;
            ad_offset1 = bin.ad_offset1;
            ad_offset2 = bin.ad_offset2;
            ad_offset3 = bin.ad_offset3;
            tint = bin.tint;
            origin = bin.origin;
            gain = bin.gain;
        }
    }

    /// <summary>
    /// One of the seven entries held by FPAInfoUL. It has fpa in steps of FPA_Unit, gsk and gfid on
    /// the same scale as the ad_ fields, and an unscaled tint.
    /// </summary>
    public class ULItem : BaseModel
    {
        /// <summary>
        /// Step for fpa: a raw short of 2537 reads as 25.37, so fpa spans -327.68 to 327.67.
        /// </summary>
        const double FPA_Unit = 0.01;
        public SDKDef.ULItem _bin;

        public static void CTD()
        {
            Type classType = typeof(ULItem);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            string[] names = new string[]
            {
                "fpa",
                "gsk",
                "gfid",
                "tint"
            };
            int namesCount = names.Length;
            string[] values = new string[namesCount];
            LanguageManager.GetValues(names, values);
            for (int i = 0; i < namesCount; ++i)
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

        /// <summary>
        /// Signed, unlike the other scaled fields, because the raw value is a short.
        /// </summary>
        public double fpa
        {
            get
            {
                return _bin.fpa * FPA_Unit;
            }
            set
            {
                // Convert.ToInt16 rounds value / FPA_Unit to the nearest integer and throws
                // OverflowException outside the short range. Example: 25.374 gives 2537.4, stored
                // as 2537 and read back as 25.37.
                short temp = Convert.ToInt16(value / FPA_Unit);
                if (temp != _bin.fpa)
                {
                    _bin.fpa = temp;
                    OnPropertyChanged("fpa");
                }
            }
        }

        /// <summary>
        /// Same scale and rounding rules as the ad_ properties of FPAInfoCLW.
        /// </summary>
        public double gsk
        {
            get
            {
                return _bin.gsk * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.gsk)
                {
                    _bin.gsk = vol;
                    OnPropertyChanged("gsk");
                }
            }
        }

        public double gfid
        {
            get
            {
                return _bin.gfid * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.gfid)
                {
                    _bin.gfid = vol;
                    OnPropertyChanged("gfid");
                }
            }
        }

        public UInt16 tint
        {
            get
            {
                return _bin.tint;
            }
            set
            {
                if (value != _bin.tint)
                {
                    _bin.tint = value;
                    OnPropertyChanged("tint");
                }
            }
        }

        /// <summary>
        /// Unlike the other Bin2Cls methods, fpa, gsk and gfid are copied raw and announced even
        /// when unchanged, so their views refresh on every call. tint goes through its setter and
        /// notifies only on change.
        /// </summary>
        public void Bin2Cls(ref SDKDef.ULItem bin)
        {
            _bin.fpa = bin.fpa;
            OnPropertyChanged("fpa");
            _bin.gsk = bin.gsk;
            OnPropertyChanged("gsk");
            _bin.gfid = bin.gfid;
            OnPropertyChanged("gfid");
            tint = bin.tint;
        }

    }

    /// <summary>
    /// Wraps SDKDef.FPAInfoUL. Its scalar fields are exposed as properties, and its item list is
    /// exposed through seven ULItem wrappers that keep their own copies of the items.
    /// </summary>
    public class FPAInfoUL : BaseModel
    {
        public SDKDef.FPAInfoUL _bin;
        /// <summary>
        /// Exactly seven ULItem objects, created in each constructor and never replaced, so
        /// item_array0 to item_array6 keep returning the same instances. Every loop here hard-codes
        /// the length 7.
        /// </summary>
        readonly ULItem[] _item_array;

        #region CTD

        public static void CTD()
        {
            Type classType = typeof(FPAInfoUL);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            // Seventeen entries: the nine scalar fields, item_count, then the seven item wrappers,
            // in grid order.
            string[] names = new string[]
            {
                "gsk",
                "gfid",
                "vsk",
                "vbus",
                "tint",
                "cint",
                "check_time_min",
                "check_vol_min",
                "check_tint_min",	
                "item_count",
                "item_array0",
                "item_array1",
                "item_array2",
                "item_array3",
                "item_array4",
                "item_array5",
                "item_array6"
            };
            int namesCount = names.Length;
            string[] values = new string[namesCount];
            LanguageManager.GetValues(names, values);
            for (int i = 0; i < namesCount; ++i)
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

        public double gsk
        {
            get
            {
                return _bin.gsk * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.gsk)
                {
                    _bin.gsk = vol;
                    OnPropertyChanged("gsk");
                }
            }
        }

        public double gfid
        {
            get
            {
                return _bin.gfid * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.gfid)
                {
                    _bin.gfid = vol;
                    OnPropertyChanged("gfid");
                }
            }
        }

        public double vsk
        {
            get
            {
                return _bin.vsk * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.vsk)
                {
                    _bin.vsk = vol;
                    OnPropertyChanged("vsk");
                }
            }
        }

        public double vbus
        {
            get
            {
                return _bin.vbus * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.vbus)
                {
                    _bin.vbus = vol;
                    OnPropertyChanged("vbus");
                }
            }
        }

        public UInt16 tint
        {
            get
            {
                return _bin.tint;
            }
            set
            {
                if (value != _bin.tint)
                {
                    _bin.tint = value;
                    OnPropertyChanged("tint");
                }
            }
        }

        /// <summary>
        /// Stored and compared as the SDKDef.xxxfpacint type itself, with no conversion.
        /// </summary>
        public SDKDef.xxxfpacint cint
        {
            get
            {
                return _bin.cint;
            }
            set
            {
                if (value != _bin.cint)
                {
                    _bin.cint = value;
                    OnPropertyChanged("cint");
                }
            }
        }
       
        public UInt16 check_time_min
        {
            get
            {
                return _bin.check_time_min;
            }
            set
            {
                if (value != _bin.check_time_min)
                {
                    _bin.check_time_min = value;
                    OnPropertyChanged("check_time_min");
                }
            }
        }

        /// <summary>
        /// Same scale, rounding and overflow rules as gsk.
        /// </summary>
        public double check_vol_min
        {
            get
            {
                return _bin.check_vol_min * 0.001221001221001221;
            }
            set
            {
                ushort vol = Convert.ToUInt16(value / 0.001221001221001221);
                if (vol != _bin.check_vol_min)
                {
                    _bin.check_vol_min = vol;
                    OnPropertyChanged("check_vol_min");
                }
            }
        }

        public UInt16 check_tint_min
        {
            get
            {
                return _bin.check_tint_min;
            }
            set
            {
                if (value != _bin.check_tint_min)
                {
                    _bin.check_tint_min = value;
                    OnPropertyChanged("check_tint_min");
                }
            }
        }

        public byte item_count
        {
            get
            {
                return _bin.item_count;
            }
            set
            {
                // Values above 7 are dropped without any notice, and the old count stays. For
                // example, setting 9 leaves item_count unchanged and raises nothing.
                if (value != _bin.item_count && value >= 0 && value <= 7)
                {
                    _bin.item_count = value;
                    OnPropertyChanged("item_count");
                }
            }
        }

        /// <summary>
        /// Returns the wrapper itself, so grid edits land in that ULItem's own _bin and not in this
        /// _bin.item_array until Cls2Bin_Internal runs.
        /// </summary>
        public ULItem item_array0
        {
            get
            {
                return _item_array[0];
            }
            set
            {
            }
        }

        public ULItem item_array1
        {
            get
            {
                return _item_array[1];
            }
            set
            {
            }
        }

        public ULItem item_array2
        {
            get
            {
                return _item_array[2];
            }
            set
            {
            }
        }

        public ULItem item_array3
        {
            get
            {
                return _item_array[3];
            }
            set
            {
            }
        }

        public ULItem item_array4
        {
            get
            {
                return _item_array[4];
            }
            set
            {
            }
        }

        public ULItem item_array5
        {
            get
            {
                return _item_array[5];
            }
            set
            {
            }
        }

        public ULItem item_array6
        {
            get
            {
                return _item_array[6];
            }
            set
            {
            }
        }

        #endregion

        public FPAInfoUL()
        {
            _bin = SDKDef.FPAInfoUL.Create();
            // Filling every slot here means the item_arrayN getters never return null, even before
            // any Bin2Cls.
            _item_array = new ULItem[7];
            for (int i = 0; i < 7; ++i)
            {
                _item_array[i] = new ULItem();
            }
        }

        /// <summary>
        /// Builds the wrapper from an existing struct. It takes the struct into _bin, then loads
        /// each of the seven items into its ULItem, so the item wrappers start out matching the
        /// struct.
        /// </summary>
        public FPAInfoUL(ref SDKDef.FPAInfoUL bin)
        {
            _bin = bin;
            _item_array = new ULItem[7];
            for (int i = 0; i < 7; ++i)
            {
                _item_array[i] = new ULItem();
            }
            item_count = bin.item_count;
            for (int i = 0; i < 7; ++i)
            {
                _bin.item_array[i] = bin.item_array[i];
                // Each ULItem loads fpa, gsk, gfid and tint from its item through ULItem.Bin2Cls.
                _item_array[i].Bin2Cls(ref bin.item_array[i]);
            }
        }

        /// <summary>
        /// Refreshes from an incoming struct using the same rule as FPAInfoCLW.Bin2Cls: scaled
        /// fields are compared and copied raw, and unscaled ones go through their setters. Scalar
        /// notifications fire only for fields that changed.
        /// </summary>
        public void Bin2Cls(ref SDKDef.FPAInfoUL bin)
        {
            if (_bin.gsk != bin.gsk)
            {
                _bin.gsk = bin.gsk;
                OnPropertyChanged("gsk");
            }
            if (_bin.gfid != bin.gfid)
            {
                _bin.gfid = bin.gfid;
                OnPropertyChanged("gfid");
            }
            if (_bin.vsk != bin.vsk)
            {
                _bin.vsk = bin.vsk;
                OnPropertyChanged("vsk");
            }
            if (_bin.vbus != bin.vbus)
            {
                _bin.vbus = bin.vbus;
                OnPropertyChanged("vbus");
            }
            tint = bin.tint;
            cint = bin.cint;
            check_time_min = bin.check_time_min;
            if (_bin.check_vol_min != bin.check_vol_min)
            {
                _bin.check_vol_min = bin.check_vol_min;
                OnPropertyChanged("check_vol_min");
            }
            check_tint_min = bin.check_tint_min;
            // An incoming item_count above 7 is ignored by the setter, and the current count is
            // kept.
            item_count = bin.item_count;
            // All seven items are copied whatever item_count says. Each ULItem then reloads from
            // the copy now in _bin.item_array.
            for (int i = 0; i < 7; ++i)
            {
                _bin.item_array[i] = bin.item_array[i];
                _item_array[i].Bin2Cls(ref _bin.item_array[i]);
            }
        }

        /// <summary>
        /// Copies each ULItem's _bin back into _bin.item_array, the reverse of the loop in Bin2Cls.
        /// Call it before reading or passing on _bin, or item edits made through the grid are
        /// missing from it.
        /// </summary>
        public void Cls2Bin_Internal()
        {
            for (int i = 0; i < 7; ++i)
            {
                _bin.item_array[i] = _item_array[i]._bin;
            }
        }
    }
}
