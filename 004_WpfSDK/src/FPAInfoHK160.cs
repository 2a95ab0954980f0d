/*
 * Presents a FPAInfoHK160 record as a bindable model with two views of its contents. One view is
 * the scalar fields CINT, TINT, RES64, VTEMP and BIAS; the other is DataStr, a text form of the
 * record's data buffer cached in _dataStr. The views stay in step only through explicit calls. The
 * DataStr setter hands the text to _bin.str2data, and Data2Str rebuilds the text from the buffer.
 * Data2Arg calls _bin.data2arg and then announces four of the scalar fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MVVM;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace WpfSDK
{
    public class FPAInfoHK160 : MVVM.BaseModel
    {
        static public void CTD()
        {
            Type t = typeof(FPAInfoHK160);
            var dict = new Dictionary<string, Attribute[]>();

            var pname_array = new string[] { "DataStr", "CINT", "TINT", "RES64", "VTEMP", "BIAS" };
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

        public SDKDef.FPAInfoHK160 _bin;

        string _dataStr;
        public string DataStr
        {
            get { return _dataStr; }
            set
            {
                // The text is kept only when it differs and str2data returns true. On a false
                // return, _dataStr stays as it was and no event is raised.
                if ((value != _dataStr) && _bin.str2data(value))
                {
                    _dataStr = value;
                    OnPropertyChanged();
                }
            }
        }

        public byte CINT
        {
            get { return _bin.cint; }
            set
            {
                if (_bin.cint != value)
                {
                    _bin.cint = value;
                    OnPropertyChanged();
                }
            }
        }
        public ushort TINT
        {
            get { return _bin.tint; }
            set
            {
                if (_bin.tint != value)
                {
                    _bin.tint = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte RES64
        {
            get { return _bin.res64; }
            set
            {
                if (_bin.res64 != value)
                {
                    _bin.res64 = value;
                    OnPropertyChanged();
                }
            }
        }
        public ushort VTEMP
        {
            get { return _bin.vtemp; }
            set
            {
                if (_bin.vtemp != value)
                {
                    _bin.vtemp = value;
                    OnPropertyChanged();
                }
            }
        }
        public byte BIAS
        {
            get { return _bin.bias; }
            set
            {
                if (_bin.bias != value)
                {
                    _bin.bias = value;
                    OnPropertyChanged();
                }
            }
        }

        public FPAInfoHK160()
        {
            this._bin = SDKDef.FPAInfoHK160.create();
        }

        /// <summary>
        /// The scalar fields go through their setters. The 40 data entries are copied directly and
        /// the text is rebuilt from them, with the DataStr event raised even if the text is
        /// unchanged.
        /// </summary>
        public void Bin2Cls(ref SDKDef.FPAInfoHK160 bin)
        {
            this.CINT = bin.cint;
            this.TINT = bin.tint;
            this.RES64 = bin.res64;
            this.BIAS = bin.bias;
            this.VTEMP = bin.vtemp;

            for (int i = 0; i < 40; i++)
            {
                this._bin.data[i] = bin.data[i];
            }

            this._dataStr = this._bin.data2str();
            base.OnPropertyChanged("DataStr");
        }

        /// <summary>
        /// Rebuilds the cached text from the current buffer and notifies, for use after the buffer
        /// changes outside the DataStr setter.
        /// </summary>
        public void Data2Str()
        {
            this._dataStr = this._bin.data2str();
            base.OnPropertyChanged("DataStr");
        }

        /// <summary>
        /// After data2arg runs, this raises events for CINT, TINT, RES64 and VTEMP so that views
        /// re-read them from _bin.
        /// </summary>
        public void Data2Arg()
        {
            this._bin.data2arg();

            base.OnPropertyChanged("CINT");
            base.OnPropertyChanged("TINT");
            base.OnPropertyChanged("RES64");
            base.OnPropertyChanged("VTEMP");
        }

    }
}
