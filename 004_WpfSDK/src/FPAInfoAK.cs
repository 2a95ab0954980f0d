/*
 * Wraps a FPAInfoAK record and its seven AKItem entries as bindable models. Each byte setter
 * stores a value only when it differs and lies in that field's allowed range, raising a change
 * event; out-of-range values are dropped without notice. The items exist twice: as the item_array
 * of _bin, and as seven AKItem wrappers each holding its own _bin. Bin2Cls fills both from one
 * record, and Cls2Bin_Internal copies the wrappers back into _bin.item_array, so edits made
 * through an item reach _bin only when that copy runs. CTD on each class sets property order and
 * display names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MVVM;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace WpfSDK
{
    public class AKItem : MVVM.BaseModel
    {
        /// <summary>
        /// fpa is held in _bin as a signed 16-bit count of 0.01 steps, and the property exposes it
        /// as a double.
        /// </summary>
        private const double FPA_Unit = 0.01;
        public SDKDef.AKItem _bin;

        static public void CTD()
        {
            Type t = typeof(AKItem);
            var dict = new Dictionary<string, Attribute[]>();

            var pname_array = new string[] { "fpa", "fos", "tint" };
            var len = pname_array.Length;
            var dname_array = new string[len];
            LanguageManager.GetValues(pname_array, dname_array);

            for (int i = 0; i < len; i++)
            {
                var pname = pname_array[i];
                var dname = dname_array[i];
                var attribute_array = new System.Collections.Generic.List<Attribute>() {
                                new PropertyOrderAttribute(i),
                                new DisplayNameAttribute(dname)
                            }.ToArray();
                dict.Add(pname, attribute_array);
            }

            XTypeDescriptor.SetCTD(t, dict);
        }

        public double fpa
        {
            get { return _bin.fpa * FPA_Unit; }
            set
            {
                // Convert.ToInt16 rounds to the nearest integer, with ties going to the even one.
                // It throws OverflowException outside -32768 to 32767, so usable values run from
                // -327.68 to 327.67. Example: 1.234 / 0.01 is about 123.4, which is stored as 123
                // and read back as 1.23.
                short newvalue = Convert.ToInt16(value / FPA_Unit);
                if (newvalue != _bin.fpa)
                {
                    _bin.fpa = newvalue;
                    OnPropertyChanged();
                }
            }
        }


        public byte fos
        {
            get { return _bin.fos; }
            set
            {
                if ((value != _bin.fos) && ((value >= 0) && (value <= 0xff)))
                {
                    _bin.fos = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte tint
        {
            get { return _bin.tint; }
            set
            {
                if ((value != _bin.tint) && ((value >= 0) && (value <= 0xff)))
                {
                    _bin.tint = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The raw fpa count is copied directly rather than through the setter, so the stored count
        /// is exactly the record's, with no trip through double. The fpa event is raised even when
        /// the value is unchanged.
        /// </summary>
        public void Bin2Cls(ref SDKDef.AKItem bin)
        {
            this._bin.fpa = bin.fpa;

            base.OnPropertyChanged("fpa");

            // fos and tint go through their setters, so they notify only on change.
            this.fos = bin.fos;
            this.tint = bin.tint;
        }
    };

    public class FPAInfoAK : MVVM.BaseModel
    {
        static public void CTD()
        {
            Type t = typeof(FPAInfoAK);
            var dict = new Dictionary<string, Attribute[]>();

            // The order of names sets the displayed order, and the last seven names are the item
            // slot properties.
            var pname_array = new string[] { "tint", "int_cap", "fos", "dll_trim", "ibias", "ad_gain", "svrd", "nucr", "spwr", "agc_lg_l", "srd", "x1_trim_v2", "x1_xrdm", "x1_c3", "x2_adg", "x2_srg", "x2_svrs", "x2_lg_en", "x2_srsm0", "x2_srsm1", "x2_srsm2", "x3_tos", "x3_srdm", "x3_sagcr", "x3_poc", "flag", "item_count"
                                              , "item_array0", "item_array1", "item_array2", "item_array3", "item_array4", "item_array5", "item_array6" };
            var len = pname_array.Length;
            var dname_array = new string[len];
            LanguageManager.GetValues(pname_array, dname_array);

            for (int i = 0; i < len; i++)
            {
                var pname = pname_array[i];
                var dname = dname_array[i];
                var attribute_array = new System.Collections.Generic.List<Attribute>() {
                                new PropertyOrderAttribute(i),
                                new DisplayNameAttribute(dname)
                            }.ToArray();
                dict.Add(pname, attribute_array);
            }

            XTypeDescriptor.SetCTD(t, dict);
        }

        public SDKDef.FPAInfoAK _bin;
        /// <summary>
        /// Seven wrappers made once in the constructor. The readonly array and the empty item
        /// setters keep the same object in each slot, so a binding to an item stays valid across
        /// Bin2Cls.
        /// </summary>
        readonly AKItem[] _item_array;

        public byte tint
        {
            get { return _bin.tint; }
            set
            {
                if ((value != _bin.tint) && ((value >= 0) && (value <= 0xff)))
                {
                    _bin.tint = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// This field and most below accept a narrow range: 0 to 3 here, 0 to 0x3f for ad_gain, fos
        /// and x2_adg, and 0 or 1 for agc_lg_l, srd, x1_c3, x2_lg_en and x3_sagcr. A value outside
        /// the range is ignored, so Bin2Cls keeps the old value when the record holds one.
        /// </summary>
        public byte dll_trim
        {
            get { return _bin.dll_trim; }
            set
            {
                if ((value != _bin.dll_trim) && ((value >= 0) && (value <= 3)))
                {
                    _bin.dll_trim = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte int_cap
        {
            get { return _bin.int_cap; }
            set
            {
                if ((value != _bin.int_cap) && ((value >= 0) && (value <= 7)))
                {
                    _bin.int_cap = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte ibias
        {
            get { return _bin.ibias; }
            set
            {
                if ((value != _bin.ibias) && ((value >= 0) && (value <= 3)))
                {
                    _bin.ibias = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte ad_gain
        {
            get { return _bin.ad_gain; }
            set
            {
                if ((value != _bin.ad_gain) && ((value >= 0) && (value <= 0x3f)))
                {
                    _bin.ad_gain = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Unlike AKItem.fos, which takes any byte, this fos accepts only 0 to 0x3f.
        /// </summary>
        public byte fos
        {
            get { return _bin.fos; }
            set
            {
                if ((value != _bin.fos) && ((value >= 0) && (value <= 0x3f)))
                {
                    _bin.fos = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte svrd
        {
            get { return _bin.svrd; }
            set
            {
                if ((value != _bin.svrd) && ((value >= 0) && (value <= 3)))
                {
                    _bin.svrd = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte nucr
        {
            get { return _bin.nucr; }
            set
            {
                if ((value != _bin.nucr) && ((value >= 0) && (value <= 3)))
                {
                    _bin.nucr = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte spwr
        {
            get { return _bin.spwr; }
            set
            {
                if ((value != _bin.spwr) && ((value >= 0) && (value <= 3)))
                {
                    _bin.spwr = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte agc_lg_l
        {
            get { return _bin.agc_lg_l; }
            set
            {
                if ((value != _bin.agc_lg_l) && ((value >= 0) && (value <= 1)))
                {
                    _bin.agc_lg_l = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte srd
        {
            get { return _bin.srd; }
            set
            {
                if ((value != _bin.srd) && ((value >= 0) && (value <= 1)))
                {
                    _bin.srd = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte x1_trim_v2
        {
            get { return _bin.x1_trim_v2; }
            set
            {
                if ((value != _bin.x1_trim_v2) && ((value >= 0) && (value <= 7)))
                {
                    _bin.x1_trim_v2 = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte x1_xrdm
        {
            get { return _bin.x1_xrdm; }
            set
            {
                if ((value != _bin.x1_xrdm) && ((value >= 0) && (value <= 7)))
                {
                    _bin.x1_xrdm = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte x1_c3
        {
            get { return _bin.x1_c3; }
            set
            {
                if ((value != _bin.x1_c3) && ((value >= 0) && (value <= 1)))
                {
                    _bin.x1_c3 = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte x2_srg
        {
            get { return _bin.x2_srg; }
            set
            {
                if ((value != _bin.x2_srg) && ((value >= 0) && (value <= 7)))
                {
                    _bin.x2_srg = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte x2_lg_en
        {
            get { return _bin.x2_lg_en; }
            set
            {
                if ((value != _bin.x2_lg_en) && ((value >= 0) && (value <= 1)))
                {
                    _bin.x2_lg_en = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte x2_adg
        {
            get { return _bin.x2_adg; }
            set
            {
                if ((value != _bin.x2_adg) && ((value >= 0) && (value <= 0x3f)))
                {
                    _bin.x2_adg = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte x2_svrs
        {
            get { return _bin.x2_svrs; }
            set
            {
                if ((value != _bin.x2_svrs) && ((value >= 0) && (value <= 15)))
                {
                    _bin.x2_svrs = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// x2_srsm0 to x2_srsm2 have no range limit: any differing byte is stored.
        /// </summary>
        public byte x2_srsm0
        {
            get { return _bin.x2_srsm0; }
            set
            {
                if (value != _bin.x2_srsm0)
                {
                    _bin.x2_srsm0 = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte x2_srsm1
        {
            get { return _bin.x2_srsm1; }
            set
            {
                if (value != _bin.x2_srsm1)
                {
                    _bin.x2_srsm1 = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte x2_srsm2
        {
            get { return _bin.x2_srsm2; }
            set
            {
                if (value != _bin.x2_srsm2)
                {
                    _bin.x2_srsm2 = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte x3_tos
        {
            get { return _bin.x3_tos; }
            set
            {
                if ((value != _bin.x3_tos) && ((value >= 0) && (value <= 15)))
                {
                    _bin.x3_tos = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte x3_srdm
        {
            get { return _bin.x3_srdm; }
            set
            {
                if ((value != _bin.x3_srdm) && ((value >= 0) && (value <= 7)))
                {
                    _bin.x3_srdm = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte x3_sagcr
        {
            get { return _bin.x3_sagcr; }
            set
            {
                if ((value != _bin.x3_sagcr) && ((value >= 0) && (value <= 1)))
                {
                    _bin.x3_sagcr = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Stored as a byte and cast to the enum on read, as flag is below.
        /// </summary>
        public SDKDef.xxxpoctype x3_poc
        {
            get { return (SDKDef.xxxpoctype)(_bin.x3_poc); }
            set
            {
                byte newvalue = (byte)value;
                if (newvalue != _bin.x3_poc)
                {
                    _bin.x3_poc = newvalue;
                    OnPropertyChanged();
                }
            }
        }

        public SDKDef.FPAInfoAKFlag flag
        {
            get { return (SDKDef.FPAInfoAKFlag)(_bin.flag); }
            set
            {
                byte newvalue = (byte)value;
                if (newvalue != _bin.flag)
                {
                    _bin.flag = newvalue;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Limited to at most 7, the number of item slots.
        /// </summary>
        public byte item_count
        {
            get { return _bin.item_count; }
            set
            {
                if ((value != _bin.item_count) && ((value >= 0) && (value <= 7)))
                {
                    _bin.item_count = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The setter discards assignments, so the slot always returns the wrapper made in the
        /// constructor; changes are made through the AKItem's own properties.
        /// </summary>
        public AKItem item_array0
        {
            get { return _item_array[0]; }
            set { }
        }
        public AKItem item_array1
        {
            get { return _item_array[1]; }
            set { }
        }
        public AKItem item_array2
        {
            get { return _item_array[2]; }
            set { }
        }
        public AKItem item_array3
        {
            get { return _item_array[3]; }
            set { }
        }
        public AKItem item_array4
        {
            get { return _item_array[4]; }
            set { }
        }
        public AKItem item_array5
        {
            get { return _item_array[5]; }
            set { }
        }
        public AKItem item_array6
        {
            get { return _item_array[6]; }
            set { }
        }

        public FPAInfoAK()
        {
            _bin = SDKDef.FPAInfoAK.Create();
            // Seven slots, matching the item_array0 to item_array6 properties and the fixed loops
            // in Bin2Cls and Cls2Bin_Internal. The wrappers' contents are unrelated to
            // _bin.item_array until Bin2Cls fills both from one record.
            _item_array = new AKItem[7];
            for (int i = 0; i < 7; i++)
            {
                _item_array[i] = new AKItem();
            }
        }

        /// <summary>
        /// Applies the scalar fields through the setters, so range limits apply and only changed
        /// fields notify. The item loop then fills both copies of each item: the raw slot in
        /// _bin.item_array, and the wrapper, which raises its own events.
        /// </summary>
        public void Bin2Cls(ref SDKDef.FPAInfoAK bin)
        {
            this.tint    = bin.tint;
            this.dll_trim= bin.dll_trim;
            this.int_cap = bin.int_cap;
            this.ibias   = bin.ibias;
            this.ad_gain = bin.ad_gain;
            this.fos     = bin.fos;
            this.svrd    = bin.svrd;
            this.nucr    = bin.nucr;
            this.spwr    = bin.spwr;
            this.agc_lg_l= bin.agc_lg_l;
            this.srd     = bin.srd;
            this.x1_trim_v2 = bin.x1_trim_v2;
            this.x1_xrdm = bin.x1_xrdm;
            this.x1_c3   = bin.x1_c3;
            this.x2_srg  = bin.x2_srg;
            this.x2_lg_en= bin.x2_lg_en;
            this.x2_adg  = bin.x2_adg;
            this.x2_svrs = bin.x2_svrs;
            this.x2_srsm0= bin.x2_srsm0;
            this.x2_srsm1= bin.x2_srsm1;
            this.x2_srsm2= bin.x2_srsm2;
            this.x3_tos  = bin.x3_tos;
            this.x3_srdm = bin.x3_srdm;
            this.x3_sagcr= bin.x3_sagcr;
            this.x3_poc  = (SDKDef.xxxpoctype)(bin.x3_poc);
            this.flag    = (SDKDef.FPAInfoAKFlag)(bin.flag);
            this.item_count = bin.item_count;
            // All seven slots are copied regardless of item_count, so both item arrays must have
            // at least seven entries.
            for (int i = 0; i < 7; i++)
            {
                _bin.item_array[i] = bin.item_array[i];
                _item_array[i].Bin2Cls(ref bin.item_array[i]);
            }
        }
        /// <summary>
        /// Copies each wrapper's _bin into the matching slot of _bin.item_array. The AKItem setters
        /// write only to the wrapper, so run this after item edits and before _bin is used.
        /// </summary>
        public void Cls2Bin_Internal()
        {
            for (int i = 0; i < 7; i++)
            {
                _bin.item_array[i] = this._item_array[i]._bin;
            }
        }
    }
}
