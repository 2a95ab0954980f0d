/*
 * Holds four independent settings: an auto-ID switch, a starting ID and two ratios. They are
 * stored in private fields and shown in a property grid. CTD registers order, localized name and
 * description for each of the four names. Each setter raises a change notification only when the
 * value differs, and the constructor sets the starting defaults.
 */
using System;
using System.Collections.Generic;
using MVVM;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace BatchTool
{
    public class CoreInfo : BaseModel
    {
        public static void CTD()
        {
            Type t = typeof(CoreInfo);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            string[] properties = new string[] { "EnableAutoId", "AutoId", "DataRatio", "SendRatio" };
            string[] displayNames = new string[properties.Length];
            LanguageManager.GetValues(properties, displayNames);
            // The bound 3 is fixed to the four names above; adding or removing a name needs this
            // bound changed too, or indexing goes past the array or skips entries.
            for (int i = 0; i <= 3; i++)
            {
                string p = properties[i];
                string d = displayNames[i];
                // Descriptions are fetched under the property name plus "XXX", separately from the
                // display names.
                string s = LanguageManager.GetValue(p + "XXX");
                dict.Add(p, new List<Attribute>
                {
                    new PropertyOrderAttribute(i),
                    new System.ComponentModel.DisplayNameAttribute(d),
                    new System.ComponentModel.DescriptionAttribute(s)
                }.ToArray());
            }
            XTypeDescriptor.SetCTD(t, dict, null);
        }

        private bool _enableAutoId;
        private int _autoId;
        private int _dataRatio;
        private int _sendRatio;

        public bool EnableAutoId
        {
            get { return _enableAutoId; }
            set
            {
                // Skipping equal values keeps bound views from refreshing on no-op writes.
                if (value != _enableAutoId)
                {
                    _enableAutoId = value;
                    OnPropertyChanged("EnableAutoId");
                }
            }
        }

        public int AutoId
        {
            get { return _autoId; }
            set
            {
                if (value != _autoId)
                {
                    _autoId = value;
                    OnPropertyChanged("AutoId");
                }
            }
        }

        public int DataRatio
        {
            get { return _dataRatio; }
            set
            {
                if (value != _dataRatio)
                {
                    _dataRatio = value;
                    OnPropertyChanged("DataRatio");
                }
            }
        }

        public int SendRatio
        {
            get { return _sendRatio; }
            set
            {
                if (value != _sendRatio)
                {
                    _sendRatio = value;
                    OnPropertyChanged("SendRatio");
                }
            }
        }

        public CoreInfo()
        {
            // Writes fields directly, so construction raises no change notifications.
            _enableAutoId = false;
            // The underscores are C# digit separators; the stored value is 18190001.
            _autoId = 18_19_0001;
            _dataRatio = 1;
            _sendRatio = 1;
        }
    }
}
