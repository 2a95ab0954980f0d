/*
 * Picks which sections of device information to export and builds a text report for one device.
 * Five boolean flags, shown in a property grid through CTD, choose the sections. GetInfo logs in
 * to the device at DeviceInfo.Ip and starts the report with the basic info returned by login. It
 * then appends each selected section in a fixed order, logs out and returns the text. SDK result
 * structs are kept in fields and reused as buffers, so each call overwrites what the previous one
 * left.
 */
using System;
using System.Collections.Generic;
using WpfSDK;
using WpfSDK.SDKDef;
using SDKDef = WpfSDK.SDKDef;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using MVVM;
using log4net;
using WpfSDK.TypeDef;
using System.Windows;

namespace BatchTool
{
    public class ExportInfo : BaseModel
    {
        public static void CTD()
        {
            Type t = typeof(ExportInfo);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            string[] properties = new string[] { "FPAInfo", "FPAInfo2", "FPAInfo3", "FPAInfo_HK", "CameraNetworkInfo" };
            string[] displayNames = new string[properties.Length];
            LanguageManager.GetValues(properties, displayNames);
            // The bound 4 matches the five names; it must change together with the array.
            for (int i = 0; i <= 4; i++)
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

        private bool _FPAInfo;
        private bool _FPAInfo2;
        private bool _FPAInfo3;
        private bool _FPAInfo_HK;
        private bool _CameraNetworkInfo;
        /// <summary>
        /// Only CameraAddr is set before login; the other login fields keep whatever values they
        /// already hold.
        /// </summary>
        private WpfSDK.SDKDef.QuarerenLoginInfo _xxxLoginInfo;
        private WpfSDK.SDKDef.CameraBasicInfo _xxxBasicInfo;
        /// <summary>
        /// One buffer serves all three FPA queries, each call overwriting it before its text is
        /// taken.
        /// </summary>
        private WpfSDK.SDKDef.FPAInfo _xxxFPAInfo;
        private WpfSDK.SDKDef.FPAInfoHK160 _xxxFPAInfoHK;
        private WpfSDK.SDKDef.CameraNetworkInfo _xxxNetworkInfo;

        public bool FPAInfo
        {
            get { return _FPAInfo; }
            set
            {
                if (value != _FPAInfo)
                {
                    _FPAInfo = value;
                    OnPropertyChanged("FPAInfo");
                }
            }
        }

        public bool FPAInfo2
        {
            get { return _FPAInfo2; }
            set
            {
                if (value != _FPAInfo2)
                {
                    _FPAInfo2 = value;
                    OnPropertyChanged("FPAInfo2");
                }
            }
        }

        public bool FPAInfo3
        {
            get { return _FPAInfo3; }
            set
            {
                if (value != _FPAInfo3)
                {
                    _FPAInfo3 = value;
                    OnPropertyChanged("FPAInfo3");
                }
            }
        }

        public bool FPAInfo_HK
        {
            get { return _FPAInfo_HK; }
            set
            {
                if (value != _FPAInfo_HK)
                {
                    _FPAInfo_HK = value;
                    OnPropertyChanged("FPAInfo_HK");
                }
            }
        }

        public bool CameraNetworkInfo
        {
            get { return _CameraNetworkInfo; }
            set
            {
                if (value != _CameraNetworkInfo)
                {
                    _CameraNetworkInfo = value;
                    OnPropertyChanged("CameraNetworkInfo");
                }
            }
        }

        /// <summary>
        /// FPAInfo3 and FPAInfo_HK keep their default false, so a new instance exports basic info,
        /// FPAInfo, FPAInfo2 and network info.
        /// </summary>
        public ExportInfo()
        {
            _FPAInfo = true;
            _FPAInfo2 = true;
            _CameraNetworkInfo = true;
        }

        /// <summary>
        /// Returns the report, or "XXX" when login fails. For example, with the defaults and a
        /// failing FPAInfo2 query, the text is the basic info, "FPAInfo: " plus its text,
        /// "FPAInfo2\n", "NetworkInfo: " plus its text, then "\n".
        /// </summary>
        public string GetInfo(DeviceInfo deviceInfo)
        {
            _xxxLoginInfo.CameraAddr = deviceInfo.Ip;
            int hSession = SDKDef.QuarerenSDK.Quareren_Login(ref _xxxLoginInfo, ref _xxxBasicInfo);
            // A negative handle means no session was opened, so it returns without calling Logout.
            if (hSession < 0)
            {
                return "XXX";
            }
            int rs;
            // Basic info is filled by the login call itself and is always the first part of a
            // successful report.
            string s = _xxxBasicInfo.ToString();
            if (_FPAInfo)
            {
                // The three FPA queries differ only in the FPA_ID crop value passed.
                rs = SDKDef.QuarerenSDK.Quareren_GetFPAInfo(hSession, ref _xxxFPAInfo, (int)FPA_ID.FPA_1x1Crop);
                if (rs == (int)OperateError.SUCCESS)
                {
                    s += "FPAInfo: " + _xxxFPAInfo.ToString();
                }
                else
                {
                    // A failed query adds only its bare label and a newline, so a reader can see
                    // which section was requested but missing.
                    s += "FPAInfo\n";
                }
            }
            if (_FPAInfo2)
            {
                rs = SDKDef.QuarerenSDK.Quareren_GetFPAInfo(hSession, ref _xxxFPAInfo, (int)FPA_ID.FPA_1x2Crop);
                if (rs == (int)OperateError.SUCCESS)
                {
                    s += "FPAInfo2: " + _xxxFPAInfo.ToString();
                }
                else
                {
                    s += "FPAInfo2\n";
                }
            }
            if (_FPAInfo3)
            {
                rs = SDKDef.QuarerenSDK.Quareren_GetFPAInfo(hSession, ref _xxxFPAInfo, (int)FPA_ID.FPA_1x3Crop);
                if (rs == (int)OperateError.SUCCESS)
                {
                    s += "FPAInfo3: " + _xxxFPAInfo.ToString();
                }
                else
                {
                    s += "FPAInfo3\n";
                }
            }
            if (_FPAInfo_HK)
            {
                // The HK section uses its own query and buffer type rather than the shared FPA
                // buffer.
                rs = SDKDef.QuarerenSDK.Quareren_GetFPAInfoHK160(hSession, ref _xxxFPAInfoHK);
                if (rs == (int)OperateError.SUCCESS)
                {
                    s += "FPAInfoHK: " + _xxxFPAInfoHK.ToString();
                }
                else
                {
                    s += "FPAInfoHK\n";
                }
            }
            if (_CameraNetworkInfo)
            {
                rs = SDKDef.QuarerenSDK.Quareren_GetCameraNetworkInfo(hSession, ref _xxxNetworkInfo);
                if (rs == (int)OperateError.SUCCESS)
                {
                    s += "NetworkInfo: " + _xxxNetworkInfo.ToString();
                }
                else
                {
                    s += "NetworkInfo\n";
                }
            }
            // A final newline closes each device's report.
            s += "\n";
            // Logout runs once after all selected queries, whatever their individual results.
            SDKDef.QuarerenSDK.Quareren_Logout(hSession);
            return s;
        }
    }
}
