/*
 * Wraps a SDKDef.FixInfo value in _bin and exposes its correction fields as bindable properties
 * grouped into two property-grid categories. CTD reads localized texts for two category keys and
 * eleven property keys. It orders the two categories and gives each property its category, order,
 * display name and description according to its array index. The weather and distance setters
 * notify only on change, while the emissivity, transmittance and offset setters enforce ranges
 * instead. Bin2Cls replaces the whole struct at once and re-announces every property.
 */
using System;
using System.ComponentModel;
using MVVM;
using System.Collections.Generic;

namespace WpfSDK
{
    public class FixInfo : BaseModel
    {
        public SDKDef.FixInfo _bin;
        public static void CTD()
        {
            Type type = typeof(FixInfo);
            Dictionary<string, Attribute[]> attrList = new Dictionary<string, Attribute[]>();
            
            // Indices 0 and 1 are category keys and 2 to 12 are property names. The loops below
            // depend on these positions, so inserting a key shifts every later category assignment
            // and order.
            string[] keys = { 
                                "AtmFix", "DefaultFix", // 类别
                                
                                "EnableAtmFix", 
                                "AtmosphericTemperature", 
                                "RelativeHumidity",
                                "Visibility",
                                "RainfallIntensity",
                                "SnowfallIntensity",
                                "TargetDistance", 
                                "GlobalEmissivity", 
                                "InfraredWindowTrans",
                                "InfraredWindowTempOffset",
                                "TempOffset"}; // 结构体里的成员

            string[] values = new string[keys.Length];
            LanguageManager.GetValues(keys, values);

            List<System.Attribute> typeAttList = new List<Attribute>();
            // Type-level CategoryOrderAttributes put the AtmFix category (index 0) before
            // DefaultFix (index 1).
            for (int i = 0; i <= 1; i++)
            {
                typeAttList.Add(new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.CategoryOrderAttribute(values[i], i));
            }

            // Indices 2 to 8, EnableAtmFix through TargetDistance, go under the localized AtmFix
            // category. Their PropertyOrder therefore starts at 2, not 0.
            for (int i = 2; i <= 8; i++)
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

            // Indices 9 to 12, GlobalEmissivity through TempOffset, go under the localized
            // DefaultFix category.
            for (int i = 9; i <= 12; i++)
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
            
            XTypeDescriptor.SetCTD(type, attrList, typeAttList.ToArray());
        }

        public Boolean EnableAtmFix
        {
            // Any nonzero byte reads as true, not just 1.
            get { return this._bin.EnableAtmFix != 0; }
            set
            {
                // Convert.ToByte gives 1 for true and 0 for false. A stored 2 reads as true, yet
                // setting true still writes 1 and notifies.
                Byte dt = Convert.ToByte(value);
                if (dt != _bin.EnableAtmFix)
                {
                    this._bin.EnableAtmFix = dt;
                    OnPropertyChanged("EnableAtmFix");
                }
            }
        }

        public float AtmosphericTemperature
        {
            get { return this._bin.AtmosphericTemperature; }
            set
            {
                if (value != this._bin.AtmosphericTemperature)
                {
                    this._bin.AtmosphericTemperature = value;
                    OnPropertyChanged("AtmosphericTemperature");
                }
            }
        }

        public float RelativeHumidity
        {
            get { return this._bin.RelativeHumidity; }
            set
            {
                if (value != this._bin.RelativeHumidity)
                {
                    this._bin.RelativeHumidity = value;
                    OnPropertyChanged("RelativeHumidity");
                }
            }
        }

        public float Visibility
        {
            get { return this._bin.Visibility; }
            set
            {
                if (value != this._bin.Visibility)
                {
                    this._bin.Visibility = value;
                    OnPropertyChanged("Visibility");
                }
            }
        }

        public float RainfallIntensity
        {
            get { return this._bin.RainfallIntensity; }
            set
            {
                if (value != this._bin.RainfallIntensity)
                {
                    this._bin.RainfallIntensity = value;
                    OnPropertyChanged("RainfallIntensity");
                }
            }
        }

        public float SnowfallIntensity
        {
            get { return this._bin.SnowfallIntensity; }
            set
            {
                if (value != this._bin.SnowfallIntensity)
                {
                    this._bin.SnowfallIntensity = value;
                    OnPropertyChanged("SnowfallIntensity");
                }
            }
        }

        public float TargetDistance
        {
            get { return this._bin.TargetDistance; }
            set
            {
                if (value != this._bin.TargetDistance)
                {
                    this._bin.TargetDistance = value;
                    OnPropertyChanged("TargetDistance");
                }
            }
        }

        public float GlobalEmissivity
        {
            get { return this._bin.GlobalEmissivity; }
            set
            {
                // Accepts 0.09 to 1.01 inclusive and silently drops anything else: 0.95 is stored,
                // but 1.5 leaves the old value with no notification. There is no equality test, so
                // an in-range value equal to the current one still notifies.
                if (value >= 0.09 && value <= 1.01)
                {
                    this._bin.GlobalEmissivity = value;
                    OnPropertyChanged("GlobalEmissivity");
                }
                  
            }
        }

        public float InfraredWindowTrans
        {
            get { return this._bin.InfraredWindowTrans; }
            set
            {
                // Uses the same inclusive 0.09 to 1.01 window as GlobalEmissivity, with the same
                // silent drop and the same notification on every accepted value.
                if (value >= 0.09 && value <= 1.01)
                {
                    this._bin.InfraredWindowTrans = value;
                    OnPropertyChanged("InfraredWindowTrans");
                }
            }
        }


        public float TempOffset
        {
            get { return this._bin.TempOffset; }
            set
            {
                // The bounds are exclusive. 50.0 is stored, but 50.1f fails the strict comparison
                // against itself and is dropped, as is anything beyond ±50.1. Every accepted value
                // notifies, even an unchanged one.
                if (value > -50.1f && value < 50.1f)
                {
                    this._bin.TempOffset = value;
                    OnPropertyChanged("TempOffset");
                }
            }
        }

        public float InfraredWindowTempOffset
        {
            get { return this._bin.InfraredWindowTempOffset; }
            set
            {
                // Uses the same exclusive ±50.1 window as TempOffset.
                if (value > -50.1f && value < 50.1f)
                {
                    this._bin.InfraredWindowTempOffset = value;
                    OnPropertyChanged("InfraredWindowTempOffset");
                }
            }
        }


        public FixInfo()
        {
            // Resets _bin before any property is read. The other constructor takes its values from
            // the caller instead.
            this._bin.Reset();
            
        }

        public FixInfo(ref SDKDef.FixInfo bin)
        {
            this._bin = bin;
        }

        /// <summary>
        /// Replaces the whole struct without range checks and notifies every property
        /// unconditionally.
        /// </summary>
        public void Bin2Cls(ref SDKDef.FixInfo to)
        {
            // A value the setters would reject, such as a GlobalEmissivity of 1.5 or a TempOffset
            // of 60, is kept as received here.
            this._bin = to;
            OnPropertyChanged("AtmosphericTemperature");
            OnPropertyChanged("RelativeHumidity");
            OnPropertyChanged("Visibility");
            OnPropertyChanged("RainfallIntensity");
            OnPropertyChanged("SnowfallIntensity");
            OnPropertyChanged("TargetDistance");
            OnPropertyChanged("EnableAtmFix");
            OnPropertyChanged("GlobalEmissivity");
            OnPropertyChanged("InfraredWindowTrans");
            OnPropertyChanged("TempOffset");
            OnPropertyChanged("InfraredWindowTempOffset");
        }
    }
}
