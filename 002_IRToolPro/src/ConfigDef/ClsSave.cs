/*
 * ClsSave wraps a BinSave record of display and stream-file settings for a WPF property grid, and
 * BinSave supplies the defaults through Reset. Property setters validate and notify field by
 * field, while ChangeTo swaps the whole record at once and then notifies all three properties. CTD
 * hands localized, ordered grid attributes without categories to XTypeDescriptor.SetCTD.
 */
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IRToolPro.ConfigDef
{
    public struct BinSave
    {
        public uint DisplayFpsMax;
        public int  StreamFile_SampleInterval;
        public int  StreamFile_Mins;

        /// <summary>
        /// Each default lies inside the range its ClsSave setter accepts.
        /// </summary>
        public void Reset()
        {
            this.DisplayFpsMax = 100;
            this.StreamFile_SampleInterval = 1;
            this.StreamFile_Mins = 60;
        }

    }

    public class ClsSave : BaseModel
    {
        internal BinSave _bin;

        /// <summary>
        /// One flat list: each property gets PropertyOrder i, a localized name and a description
        /// looked up under its name plus "XXX". null is passed as the category order because no
        /// categories are set.
        /// </summary>
        static public void CTD()
        {
            var host = typeof(ClsSave);
            var attribs = new Dictionary<string, Attribute[]>();

            string[] strs=new string[]{"DisplayFpsMax",
                                "StreamFile_SampleInterval","StreamFile_Mins"};
            string[] vals=new string[strs.Length];
            LanguageManager.GetValues(strs,vals);

            {
                for (int i = 0; i <= 2; ++i)
                {
                    string str = strs[i];
                    string dpName = vals[i];
                    string desp = LanguageManager.GetValue(str + "XXX");
                    attribs.Add(str, new List<Attribute>() {
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(dpName),
                        new DescriptionAttribute(desp)
                        }.ToArray()); ;
                }
            }

            XTypeDescriptor.SetCTD(host, attribs, null);
        }


        public uint  DisplayFpsMax
        {
            get { return _bin.DisplayFpsMax; }
            set
            {
                // Accepts 10..100 inclusive.
                if (value != _bin.DisplayFpsMax && value >= 10 && value <= 100)
                {
                    _bin.DisplayFpsMax = value;
                    OnPropertyChanged("DisplayFpsMax");
                }
            }
        }


        public int StreamFile_SampleInterval
        {
            get { return _bin.StreamFile_SampleInterval; }
            set
            {
                // Accepts -100..100 inclusive, so zero and negative values are stored.
                if (value >= -100 && value <= 100 && value != _bin.StreamFile_SampleInterval)
                {
                    _bin.StreamFile_SampleInterval = value;
                    OnPropertyChanged("StreamFile_SampleInterval");
                }
            }
        }

        public int StreamFile_Mins
        {
            get { return _bin.StreamFile_Mins; }
            set
            {
                // Accepts 1..10000 inclusive.
                if (value >= 1 && value <= 10000 && value != _bin.StreamFile_Mins)
                {
                    _bin.StreamFile_Mins = value;
                    OnPropertyChanged("StreamFile_Mins");
                }
            }
        }

        public ClsSave()
        {
            this._bin.Reset();
        }
        /// <summary>
        /// Copies the record as given, without range checks.
        /// </summary>
        public ClsSave(ref BinSave bin)
        {
            this._bin = bin;
        }

        /// <summary>
        /// Replaces the whole record without the setters' range checks, then raises PropertyChanged
        /// for each property so bound views re-read them.
        /// </summary>
        public void ChangeTo(ref BinSave bin)
        {
            this._bin = bin;
            OnPropertyChanged("DisplayFpsMax");
            OnPropertyChanged("StreamFile_SampleInterval");
            OnPropertyChanged("StreamFile_Mins");
        }

        /// <summary>
        /// Restores defaults without raising PropertyChanged.
        /// </summary>
        public void Reset()
        {
            this._bin.Reset();
        }

    }
}
