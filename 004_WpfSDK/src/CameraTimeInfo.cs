/*
 * Holds a SDKDef.CameraTimeInfo value in _bin and exposes its NtpServer, NtpServer2 and TimeZone
 * strings as bindable properties for a property grid. The static CTD registers localized display
 * names, descriptions and a display order for these three properties through
 * XTypeDescriptor.SetCTD. Each setter writes into _bin and raises PropertyChanged only when the
 * string differs. Bin2Cls reuses those setters to pull in a fresh struct.
 */
using System;
using System.ComponentModel;
using MVVM;
using System.Collections.Generic;
namespace WpfSDK
{
    public class CameraTimeInfo : BaseModel
    {
        public SDKDef.CameraTimeInfo _bin;
        public static void CTD()
        {
            Type type = typeof(CameraTimeInfo);
            Dictionary<string, Attribute[]> attrList = new Dictionary<string, Attribute[]>();

            // Each key is both a property name and a LanguageManager key, and its array index
            // becomes the PropertyOrder, so NtpServer is shown first.
            string[] keys = { "NtpServer", "NtpServer2", "TimeZone" };
            string[] values = new string[keys.Length];
            LanguageManager.GetValues(keys, values);

            // The bound 2 equals keys.Length minus one, so a key added to the array is registered
            // only if this bound is raised too.
            for (int i = 0; i <= 2; i++)
            {
                string nm = keys[i];
                string name = values[i];
                // Descriptions are looked up by the key plus "XXX", so NtpServer uses
                // "NtpServerXXX".
                string desc = LanguageManager.GetValue(nm + "XXX");

                attrList.Add(nm, new List<Attribute>() { 
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(name),
                        new DescriptionAttribute(desc)
                    }.ToArray());
            }
            
            // Null is passed for type-level attributes because this type defines no categories to
            // order.
            XTypeDescriptor.SetCTD(type, attrList, null);
        }
        
        public String NtpServer
        {
            get { return this._bin.NtpServer; }
            set
            {
                if (value != this._bin.NtpServer)
                {
                    this._bin.NtpServer = value;
                    OnPropertyChanged("NtpServer");
                }
            }
        }

        public String NtpServer2
        {
            get { return this._bin.NtpServer2; }
            set
            {
                if (value != this._bin.NtpServer2)
                {
                    this._bin.NtpServer2 = value;
                    OnPropertyChanged("NtpServer2");
                }
            }
        }

        public String TimeZone
        {
            get { return this._bin.TimeZone; }
            set
            {
                if (value != this._bin.TimeZone)
                {
                    this._bin.TimeZone = value;
                    OnPropertyChanged("TimeZone");
                }
            }
        }

        public CameraTimeInfo()
        {
        }

        public CameraTimeInfo(ref SDKDef.CameraTimeInfo bin)
        {
            this._bin = bin;
        }

        /// <summary>
        /// Because the copy goes through the setters, only differing strings raise PropertyChanged;
        /// if only TimeZone changed, one notification fires.
        /// </summary>
        public void Bin2Cls(ref SDKDef.CameraTimeInfo bin)
        {
            this.NtpServer = bin.NtpServer;
            this.NtpServer2 = bin.NtpServer2;
            this.TimeZone = bin.TimeZone;
        }
    }
}
