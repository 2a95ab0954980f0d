/*
 * Wraps a SDKDef.GpioInfo value in _bin and exposes two inputs and two outputs, typed with the
 * SDK's GPIO enums, as bindable properties. CTD registers localized names, descriptions and order
 * for Input0 and Output0 only. Input1 and Output1 are hidden from the grid with Browsable(false).
 * Every setter writes into _bin and notifies only on change, and Bin2Cls copies all four fields
 * through those setters.
 */
using System;
using System.ComponentModel;
using MVVM;
using System.Collections.Generic;

namespace WpfSDK
{
    public class GpioInfo : BaseModel
    {
        public SDKDef.GpioInfo _bin;

        public static void CTD()
        {
            Type type = typeof(GpioInfo);
            Dictionary<string, Attribute[]> attrList = new Dictionary<string, Attribute[]>();

            // Only the two visible properties get keys, and the loop bound of 1 has to follow this
            // array's length.
            string[] keys = { "Input0", "Output0"};
            string[] values = new string[keys.Length];
            LanguageManager.GetValues(keys, values);

            for (int i = 0; i <= 1; i++)
            {
                string nm = keys[i];
                string name = values[i];
                string desc = LanguageManager.GetValue(nm + "XXX");

                attrList.Add(nm, new List<Attribute>() { 
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(name),
                        new DescriptionAttribute(desc)
                    }.ToArray());
            }

            XTypeDescriptor.SetCTD(type, attrList, null);
        }
        
        public SDKDef.xxxgpioinputtype Input0
        {
            get { return this._bin.Input0; }
            set
            {
                if (value != this._bin.Input0)
                {
                    this._bin.Input0 = value;
                    OnPropertyChanged("Input0");
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid, but still read, written and copied by Bin2Cls like the
        /// visible properties.
        /// </summary>
        [Browsable(false)]
        public SDKDef.xxxgpioinputtype Input1
        {
            get { return this._bin.Input1; }
            set
            {
                if (value != this._bin.Input1)
                {
                    this._bin.Input1 = value;
                    OnPropertyChanged("Input1");
                }
            }
        }

        public SDKDef.xxxgpiooutputtype Output0
        {
            get { return this._bin.Output0; }
            set
            {
                if (value != this._bin.Output0)
                {
                    this._bin.Output0 = value;
                    OnPropertyChanged("Output0");
                }
            }
        }

        [Browsable(false)]
        public SDKDef.xxxgpiooutputtype Output1
        {
            get { return this._bin.Output1; }
            set
            {
                if (value != this._bin.Output1)
                {
                    this._bin.Output1 = value;
                    OnPropertyChanged("Output1");
                }
            }
        }

        public GpioInfo()
        {
        }

        public GpioInfo(ref SDKDef.GpioInfo bin)
        {
            this._bin = bin;
        }

        /// <summary>
        /// All four fields go through the setters, hidden ones included, so only differing values
        /// raise PropertyChanged.
        /// </summary>
        public void Bin2Cls(ref SDKDef.GpioInfo bin)
        {
           this.Input0 = bin.Input0;
           this.Input1 = bin.Input1;
           this.Output0 = bin.Output0;
           this.Output1 = bin.Output1;
        }
    }
}
