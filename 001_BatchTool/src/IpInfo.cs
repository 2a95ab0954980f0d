/*
 * Holds a camera's network settings for a property grid. Addresses are kept as uint values and
 * shown as dotted strings through QuarerenUtil's uint2str and str2uint. CTD registers order, name
 * and description for eight names. ToNetworkInfo copies the settings into an SDK
 * CameraNetworkInfo. Its indexed overload gives each device in a batch either the same address or
 * one counted up from StaticIp.
 */
using System;
using System.Collections.Generic;
using WpfSDK;
using WpfSDK.SDKDef;
using SDKDef = WpfSDK.SDKDef;
using MVVM;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace BatchTool
{
    public class IpInfo : BaseModel
    {
        public static void CTD()
        {
            Type t = typeof(IpInfo);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            string[] properties = new string[] { "UseStaticIp", "StaticIp", "SubnetMask", "Gateway", "MacAddr", "Dns", "Dns2", "UseSameIp" };
            string[] displayNames = new string[properties.Length];
            LanguageManager.GetValues(properties, displayNames);
            // The bound 7 matches the eight names; it must change together with the array.
            for (int i = 0; i <= 7; i++)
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

        private bool _useStaticIp;
        /// <summary>
        /// Addresses are stored in the uint form that ToNetworkInfo copies straight into the SDK
        /// struct.
        /// </summary>
        private uint _staticIp;
        private uint _gateway;
        private uint _subnetMask;
        private uint _dns;
        private uint _dns2;
        private bool _useSameIp;

        public bool UseStaticIp
        {
            get { return _useStaticIp; }
            set
            {
                if (value != _useStaticIp)
                {
                    _useStaticIp = value;
                    OnPropertyChanged("UseStaticIp");
                }
            }
        }

        public string StaticIp
        {
            get { return SDKDef.QuarerenUtil.uint2str(_staticIp); }
            set
            {
                // Comparison is on the converted uint, so two strings that convert to the same
                // number raise no notification.
                uint u = SDKDef.QuarerenUtil.str2uint(value);
                if (u != _staticIp)
                {
                    _staticIp = u;
                    OnPropertyChanged("StaticIp");
                }
            }
        }

        public string Gateway
        {
            get { return SDKDef.QuarerenUtil.uint2str(_gateway); }
            set
            {
                uint u = SDKDef.QuarerenUtil.str2uint(value);
                if (u != _gateway)
                {
                    _gateway = u;
                    OnPropertyChanged("Gateway");
                }
            }
        }

        public string SubnetMask
        {
            get { return SDKDef.QuarerenUtil.uint2str(_subnetMask); }
            set
            {
                uint u = SDKDef.QuarerenUtil.str2uint(value);
                if (u != _subnetMask)
                {
                    _subnetMask = u;
                    OnPropertyChanged("SubnetMask");
                }
            }
        }

        public string Dns
        {
            get { return SDKDef.QuarerenUtil.uint2str(_dns); }
            set
            {
                uint u = SDKDef.QuarerenUtil.str2uint(value);
                if (u != _dns)
                {
                    _dns = u;
                    OnPropertyChanged("Dns");
                }
            }
        }

        public string Dns2
        {
            get { return SDKDef.QuarerenUtil.uint2str(_dns2); }
            set
            {
                uint u = SDKDef.QuarerenUtil.str2uint(value);
                if (u != _dns2)
                {
                    _dns2 = u;
                    OnPropertyChanged("Dns2");
                }
            }
        }

        public bool UseSameIp
        {
            get { return _useSameIp; }
            set
            {
                if (value != _useSameIp)
                {
                    _useSameIp = value;
                    OnPropertyChanged("UseSameIp");
                }
            }
        }

        /// <summary>
        /// Goes through the setters, so each value that differs from the zero default raises a
        /// notification. UseStaticIp = false and UseSameIp = false match the defaults and raise
        /// none.
        /// </summary>
        public IpInfo()
        {
            UseStaticIp = false;
            StaticIp = "192.168.1.201";
            SubnetMask = "255.255.255.0";
            Gateway = "192.168.1.1";
            Dns = "8.8.8.8";
            Dns2 = "114.114.114.114";
            UseSameIp = false;
        }

        public void ToNetworkInfo(ref WpfSDK.SDKDef.CameraNetworkInfo bin)
        {
            // Copies six fields; UseSameIp stays on this object because it only steers the indexed
            // overload.
            bin.UseStaticIp = _useStaticIp;
            bin.StaticIp = _staticIp;
            bin.SubnetMask = _subnetMask;
            bin.Gateway = _gateway;
            bin.Dns = _dns;
            bin.Dns2 = _dns2;
        }

        /// <summary>
        /// Settings for the index-th ticked device, counting from 0: with UseSameIp every device
        /// gets StaticIp, otherwise StaticIp plus index (192.168.1.201, .202, ...).
        /// </summary>
        public void ToNetworkInfo(ref WpfSDK.SDKDef.CameraNetworkInfo bin, int index)
        {
            // Fills every common field first, then only StaticIp may be overwritten.
            ToNetworkInfo(ref bin);
            if (!_useSameIp)
            {
                // _staticIp holds the first octet in its low byte, i.e. network order.
                bin.StaticIp = (uint)System.Net.IPAddress.HostToNetworkOrder(System.Net.IPAddress.NetworkToHostOrder((int)_staticIp) + index);
            }
        }
    }
}
