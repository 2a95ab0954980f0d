/*
 * Wraps a WpfSDK.SDKDef.CameraPluginInfo value so a property grid can show and edit it. CTD
 * registers each listed property's order, localized display name and description with
 * XTypeDescriptor. Bin2Cls stores the value in _bin and raises change notifications for all twelve
 * shown properties. After that, every getter reads _bin directly, and every setter turns its bool,
 * enum or int into the byte that _bin holds. A setter writes and notifies only when that byte
 * actually differs.
 */
using MVVM;
using WpfSDK.SDKDef;
using System;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace BatchTool
{
    public class CameraPluginInfo : BaseModel
    {
        /// <summary>
        /// Builds one attribute set per name: the order is the name's position in the array, the
        /// display name comes from GetValues, and the description is looked up under the name plus
        /// "XXX"; a name listed twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public static void CTD()
        {
            Type t = typeof(CameraPluginInfo);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            // Positions fix grid order, e.g. onvif_enable is 0, onvif_version 1 and Password 11;
            // the three version entries are read-only below.
            string[] properties = new string[] { "onvif_enable", "onvif_version", "gb28181_enable", "gb28181_version", "modbus_enable", "modbus_update", "modbus_version", "h5_enable", "gige_enable", "rtsp_guard", "Username", "Password" };
            string[] displayNames = new string[properties.Length];
            // GetValues fills displayNames by position, so index i of both arrays refers to the
            // same property.
            LanguageManager.GetValues(properties, displayNames);
            for (int i = 0; i < properties.Length; i++)
            {
                string p = properties[i];
                string d = displayNames[i];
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

        /// <summary>
        /// Every property below reads and writes this field; its fields stay at their defaults
        /// until Bin2Cls runs.
        /// </summary>
        internal WpfSDK.SDKDef.CameraPluginInfo _bin;
        public bool onvif_enable
        {
            // Any nonzero byte reads as true, but the setter only ever stores 1 or 0.
            get { return _bin.onvif_enable != 0; }
            set
            {
                byte b = (byte)(value ? 1 : 0);
                if (b != _bin.onvif_enable)
                {
                    _bin.onvif_enable = b;
                    OnPropertyChanged("onvif_enable");
                }
            }
        }
        public bool gb28181_enable
        {
            get { return _bin.gb28181_enable != 0; }
            set
            {
                byte b = (byte)(value ? 1 : 0);
                if (b != _bin.gb28181_enable)
                {
                    _bin.gb28181_enable = b;
                    OnPropertyChanged("gb28181_enable");
                }
            }
        }
        public xxxmodbus_enable modbus_enable
        {
            // The cast accepts any byte, so a device value with no matching enum member still
            // comes through as that number.
            get { return (xxxmodbus_enable)_bin.modbus_enable; }
            set
            {
                // Only the low 8 bits of the enum's value survive the cast in the default
                // unchecked context.
                byte b = (byte)value;
                if (b != _bin.modbus_enable)
                {
                    _bin.modbus_enable = b;
                    OnPropertyChanged("modbus_enable");
                }
            }
        }
        public int modbus_update
        {
            get { return _bin.modbus_update; }
            set
            {
                // Truncates to a byte: setting 300 stores 44, and a later set to 300 while 44 is
                // stored raises no notification.
                byte b = (byte)value;
                if (b != _bin.modbus_update)
                {
                    _bin.modbus_update = b;
                    OnPropertyChanged("modbus_update");
                }
            }
        }
        public bool h5_enable
        {
            get { return _bin.h5_enable != 0; }
            set
            {
                byte b = (byte)(value ? 1 : 0);
                if (b != _bin.h5_enable)
                {
                    _bin.h5_enable = b;
                    OnPropertyChanged("h5_enable");
                }
            }
        }
        public bool gige_enable
        {
            get { return _bin.gige_enable != 0; }
            set
            {
                byte b = (byte)(value ? 1 : 0);
                if (b != _bin.gige_enable)
                {
                    _bin.gige_enable = b;
                    OnPropertyChanged("gige_enable");
                }
            }
        }
        public bool rtsp_guard
        {
            get { return _bin.rtsp_guard != 0; }
            set
            {
                byte b = (byte)(value ? 1 : 0);
                if (b != _bin.rtsp_guard)
                {
                    _bin.rtsp_guard = b;
                    OnPropertyChanged("rtsp_guard");
                }
            }
        }
        /// <summary>
        /// The three version properties have no setter; they only change when Bin2Cls supplies a
        /// new value.
        /// </summary>
        public int onvif_version
        {
            get { return _bin.onvif_version; }
        }
        public int gb28181_version
        {
            get { return _bin.gb28181_version; }
        }
        public int modbus_version
        {
            get { return _bin.modbus_version; }
        }
        public string Username
        {
            get { return _bin.Username; }
            set
            {
                // String != compares contents, so assigning an equal string raises no
                // notification.
                if (value != _bin.Username)
                {
                    _bin.Username = value;
                    OnPropertyChanged("Username");
                }
            }
        }
        public string Password
        {
            get { return _bin.Password; }
            set
            {
                if (value != _bin.Password)
                {
                    _bin.Password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Takes the value by ref but keeps it in _bin; the notifications make bound views reread
        /// every property, including the read-only versions.
        /// </summary>
        public void Bin2Cls(ref WpfSDK.SDKDef.CameraPluginInfo bin)
        {
            _bin = bin;
            OnPropertyChanged("Username");
            OnPropertyChanged("Password");
            OnPropertyChanged("onvif_enable");
            OnPropertyChanged("gb28181_enable");
            OnPropertyChanged("modbus_enable");
            OnPropertyChanged("modbus_update");
            OnPropertyChanged("h5_enable");
            OnPropertyChanged("gige_enable");
            OnPropertyChanged("rtsp_guard");
            OnPropertyChanged("onvif_version");
            OnPropertyChanged("gb28181_version");
            OnPropertyChanged("modbus_version");
        }

        /// <summary>
        /// Leaves _bin at its default, so booleans read false and strings read whatever that
        /// default holds until Bin2Cls is called.
        /// </summary>
        public CameraPluginInfo()
        {
        }
    }
}
