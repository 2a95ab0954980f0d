/*
 * ClsDevice exposes a BinDevice record held in _bin as validated, change-notifying properties for
 * a WPF property grid. Setters write straight into _bin and raise OnPropertyChanged only on a real
 * change; invalid input is dropped without error. The constructors either reset _bin to defaults
 * or copy a given record. ChangeTo replays another record through the setters, so any value they
 * reject leaves the current one in place. CTD hands the localized grid attributes for the type to
 * XTypeDescriptor.SetCTD.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using MVVM;

namespace IRToolPro.ConfigDef
{
    public class ClsDevice : BaseModel
    {
        /// <summary>
        /// A struct field, so assignments such as this._bin.IR_CameraIp = value and
        /// this._bin.Reset() change this instance's record in place.
        /// </summary>
        internal BinDevice _bin;
        /// <summary>
        /// Receives the parsed address from the TryParse calls in the two IP setters.
        /// </summary>
        IPAddress _ipAddress;


        /// <summary>
        /// strs and strs1 are parallel tables that share indices. strs holds the category keys (0
        /// IR, 1 VIS) followed by the property names used as dictionary keys. strs1 holds the keys
        /// for display names and descriptions, so both camera IP properties show the same localized
        /// "IP" label and look up "IPXXX". Index 2 goes to the IR category and 3–12 to VIS, each
        /// with a PropertyOrder equal to its index. VIS_OnvifPort has no entry and is hidden by
        /// Browsable(false).
        /// </summary>
        static public void CTD()
        {
            var host = typeof(ClsDevice);
            var attribs = new Dictionary<string, Attribute[]>();

            string[] strs=new string[]{"IR","VIS",
                                "IR_CameraIp","VIS_CameraIp","VIS_Username","VIS_Password","VIS_RtspFormat","VIS_RtspSuffix","VIS_RtspTrans",
                                "VIS_CropX0","VIS_CropY0","VIS_CropX1","VIS_CropY1"};
            string[] vals=new string[strs.Length];
            LanguageManager.GetValues(strs,vals);

            string[] strs1=new string[]{"IR","VIS",
                                "IP","IP","Username","Password","RtspFormat","RtspSuffix","RtspTrans",
                                "CropX0","CropY0","CropX1","CropY1"};
            string[] vals1=new string[strs1.Length];
            LanguageManager.GetValues(strs1,vals1);

            var order = new List<Attribute>();
            for(int i=0;i<=1;i++)//名字一定要和上面匹配，不然界面显示的排序可能不一致。
            {
                order.Add(new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.CategoryOrderAttribute(vals[i], i));
            }

            {
                for (int i = 2; i <=2; ++i)
                {
                    string str = strs[i];
                    string str1 = strs1[i];
                    string dpName = vals1[i];
                    string desp = LanguageManager.GetValue(str1 + "XXX");
                    attribs.Add(str, new List<Attribute>() {
                        new CategoryAttribute(vals[0]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(dpName),
                        new DescriptionAttribute(desp)
                        }.ToArray()); ;
                }
            }
            {
                for (int i = 3; i <= 12; ++i)
                {
                    string str = strs[i];
                    string str1 = strs1[i];
                    string dpName = vals1[i];
                    string desp = LanguageManager.GetValue(str1 + "XXX");
                    attribs.Add(str, new List<Attribute>() {
                        new CategoryAttribute(vals[1]),
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(dpName),
                        new DescriptionAttribute(desp)
                        }.ToArray()); ;
                }
            }
            XTypeDescriptor.SetCTD(host, attribs, order.ToArray());
        }
           



        /// <summary>
        /// Only text that IPAddress.TryParse accepts is stored, and it is kept as typed, not in its
        /// parsed form. Null or unparsable input is ignored.
        /// </summary>
        public string IR_CameraIp
        {
            get { return _bin.IR_CameraIp; }
            set
            {
                if (IPAddress.TryParse(value,out this._ipAddress))
                {
                    if (value != this._bin.IR_CameraIp)
                    {
                        this._bin.IR_CameraIp = value;
                        OnPropertyChanged("IR_CameraIp");
                    }
                }
            }
        }


        /// <summary>
        /// Same validation as IR_CameraIp.
        /// </summary>
        public string VIS_CameraIp
        {
            get { return _bin.VIS_CameraIp; }
            set
            {
                if (IPAddress.TryParse(value,out this._ipAddress))
                {
                    if (value != this._bin.VIS_CameraIp)
                    {
                        this._bin.VIS_CameraIp = value;
                        OnPropertyChanged("VIS_CameraIp");
                    }
                }

            }
        }


        /// <summary>
        /// Accepts non-empty text of at most 31 characters, which fits the 32-character ByValTStr
        /// buffer in BinDevice along with its terminating null.
        /// </summary>
        public string VIS_Username
        {
            get { return _bin.VIS_Username; }
            set {
                if (!string.IsNullOrEmpty(value) && value.Length < 32)
                {
                    if (value != this._bin.VIS_Username)
                    {
                        this._bin.VIS_Username = value;
                        OnPropertyChanged("VIS_Username");
                    }
                }
            }
        }

        /// <summary>
        /// Same length rule as VIS_Username.
        /// </summary>
        public string VIS_Password
        {
            get { return _bin.VIS_Password; }
            set {
                if (!string.IsNullOrEmpty(value) && value.Length < 32)
                {
                    if (value != this._bin.VIS_Password)
                    {
                        this._bin.VIS_Password = value;
                        OnPropertyChanged("VIS_Password");
                    }
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid but still settable in code, for example by ChangeTo.
        /// Accepts 1..65535.
        /// </summary>
        [Browsable(false)]
        public Int32 VIS_OnvifPort
        {
            get { return _bin.VIS_OnvifPort; }
            set {
                if (this._bin.VIS_OnvifPort != value && value >= 1 && value <= 65535)
                {
                    this._bin.VIS_OnvifPort = value;
                    OnPropertyChanged("VIS_OnvifPort");
                }
            }
        }

        /// <summary>
        /// Stored as Int16 and cast to and from the enum, with no range check.
        /// </summary>
        public RtspFormatType VIS_RtspFormat
        {
            get { return (RtspFormatType)_bin.VIS_RtspFormat; }
            set {
                Int16 val = (Int16)value;
                if (this._bin.VIS_RtspFormat != val)
                {
                    this._bin.VIS_RtspFormat = val;
                    OnPropertyChanged("VIS_RtspFormat");
                }
            }
        }

        /// <summary>
        /// Accepts non-empty text shorter than 64 characters, a tighter limit than the
        /// 128-character buffer in BinDevice.
        /// </summary>
        public string VIS_RtspSuffix
        {
            get { return _bin.VIS_RtspSuffix; }
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Length < 64)
                {
                    if (value != _bin.VIS_RtspSuffix)
                    {
                        this._bin.VIS_RtspSuffix = value;
                        OnPropertyChanged("VIS_RtspSuffix");
                    }
                }
            }
        }

        public RtspTransType VIS_RtspTrans
        {
            get { return (RtspTransType)_bin.VIS_RtspTrans; }
            set {
                Int16 val = (Int16)value;
                if (this._bin.VIS_RtspTrans != val)
                {
                    this._bin.VIS_RtspTrans = val;
                    OnPropertyChanged("VIS_RtspTrans");
                }
            }
        }

        /// <summary>
        /// X0 must be at least 720 and strictly below the current X1. With X1 at 1360, any value
        /// from 720 to 1359 is accepted.
        /// </summary>
        public Int16 VIS_CropX0
        {
            get { return _bin.VIS_CropX0; }
            set {
                if (this._bin.VIS_CropX0 != value && value >= 720 && value < this._bin.VIS_CropX1)
                {
                    this._bin.VIS_CropX0 = value;
                    OnPropertyChanged("VIS_CropX0");
                }
            }
        }

        /// <summary>
        /// Y0 must be 0 or more and strictly below the current Y1.
        /// </summary>
        public Int16 VIS_CropY0
        {
            get { return _bin.VIS_CropY0; }
            set {
                if (this._bin.VIS_CropY0 != value && value >= 0 && value < this._bin.VIS_CropY1)
                {
                    this._bin.VIS_CropY0 = value;
                    OnPropertyChanged("VIS_CropY0");
                }
            }
        }

        /// <summary>
        /// X1 must be above the current X0 and at most 1360.
        /// </summary>
        public Int16 VIS_CropX1
        {
            get { return _bin.VIS_CropX1; }
            set {
                if (this._bin.VIS_CropX1 != value && value > this._bin.VIS_CropX0 && value <= 1360)
                {
                    this._bin.VIS_CropX1 = value;
                    OnPropertyChanged("VIS_CropX1");
                }
            }
        }

        /// <summary>
        /// Y1 must be above the current Y0 and at most 480.
        /// </summary>
        public Int16 VIS_CropY1
        {
            get { return _bin.VIS_CropY1; }
            set {
                if (this._bin.VIS_CropY1 != value && value > this._bin.VIS_CropY0 && value <= 480)
                {
                    this._bin.VIS_CropY1 = value;
                    OnPropertyChanged("VIS_CropY1");
                }
            }
        }

        public ClsDevice()
        {
            this._bin.Reset();
        }

        /// <summary>
        /// Copies the whole record as given; none of the setters' checks are applied.
        /// </summary>
        public ClsDevice(ref BinDevice bin)
        {
           this._bin = bin;
        }

        /// <summary>
        /// Sends most fields through the property setters, so each incoming value is validated and
        /// notified on its own; a rejected value, such as an unparsable IP, keeps the current one.
        /// RtspFormat and RtspTrans are written to _bin directly and always raise PropertyChanged,
        /// even when unchanged.
        /// </summary>
        public void ChangeTo(ref BinDevice bin)
        {
            this.IR_CameraIp = bin.IR_CameraIp;
            this.VIS_CameraIp = bin.VIS_CameraIp;
            this.VIS_Username = bin.VIS_Username;
            this.VIS_Password = bin.VIS_Password;

            this.VIS_OnvifPort = bin.VIS_OnvifPort;

            this._bin.VIS_RtspFormat = bin.VIS_RtspFormat;
            OnPropertyChanged("VIS_RtspFormat");

            this._bin.VIS_RtspTrans = bin.VIS_RtspTrans;
            OnPropertyChanged("VIS_RtspTrans");

            this.VIS_RtspSuffix = bin.VIS_RtspSuffix;

            // The crops are set one at a time and each is checked against the current other
            // corner, so the far corner is set first when the new near corner is not below it. For
            // example, from 720..1360, a new 800..900 gives X0=800, then X1=900.
            if (bin.VIS_CropX0 < this._bin.VIS_CropX1)
            {
                this.VIS_CropX0 = bin.VIS_CropX0;
                this.VIS_CropX1 = bin.VIS_CropX1;
            }
            else
            {
                this.VIS_CropX1 = bin.VIS_CropX1;
                this.VIS_CropX0 = bin.VIS_CropX0;
            }
            // Same ordering rule for Y. Moving from 0..100 to 200..300: 200 is not below 100, so
            // Y1 becomes 300 first, and then Y0 = 200 passes its test against Y1.
            if (bin.VIS_CropY0 < this._bin.VIS_CropY1)
            {
                this.VIS_CropY0 = bin.VIS_CropY0;
                this.VIS_CropY1 = bin.VIS_CropY1;
            }
            else
            {
                this.VIS_CropY1 = bin.VIS_CropY1;
                this.VIS_CropY0 = bin.VIS_CropY0;
            }
        }

        /// <summary>
        /// Restores defaults in _bin without raising PropertyChanged.
        /// </summary>
        public void Reset()
        {
            this._bin.Reset();
        }
    }
}
