/*
 * Represents one camera row in the device list. The IP and the basic info captured at creation are
 * read-only. Selection, index and the last operation's message and error are bindable, and each
 * raises a change notification only when its value actually differs. Equality, hashing and
 * ordering all use the camera id alone.
 */
using System;
using MVVM;
using WpfSDK;
using WpfSDK.SDKDef;

namespace BatchTool
{
    public class DeviceInfo : BaseModel, IEquatable<DeviceInfo>, IComparable<DeviceInfo>
    {
        bool _isSelected;
        int _index;
        String _ip;
        WpfSDK.SDKDef.CameraBasicInfo _basicInfo;

        /// <summary>
        /// 信息
        /// </summary>
        String _opMsg;

        /// <summary>
        /// 错误
        /// </summary>
        OperateError _opError;
        
        public bool IsSelected 
        { 
            get
            { 
                return _isSelected;
            } 
            set 
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            } 
        }

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if(value != _index)
                {
                    _index = value;
                    OnPropertyChanged("Index");
                }
            }
        }

        public String Ip
        {
            get
            {
                return _ip;
            }
        }

        /// <summary>
        /// Returns the CameraId captured at construction; later logins in CameraUtil do not refresh
        /// it.
        /// </summary>
        public String Id
        {
            get
            {
                return _basicInfo.CameraId;
            }
        }

        public String FPAId
        {
            get
            {
                return _basicInfo.FPAId;
            }
        }

        public String SoftwareId
        {
            get
            {
                return _basicInfo.SoftwareId;
            }
        }

        public String opMsg
        {
            get
            {
                return _opMsg;
            }
            set
            {
                if(value != _opMsg)
                {
                    _opMsg = value;
                    OnPropertyChanged("opMsg");
                }
            }
        }

        public OperateError opError
        {
            get
            {
                return _opError;
            }
            set
            {
                if(value != _opError)
                {
                    _opError = value;
                    OnPropertyChanged("opError");
                }
            }
        }

        /// <summary>
        /// Built from a discovery response; QuarerenUtil.uint2str turns the numeric CameraIp into
        /// text.
        /// </summary>
        public DeviceInfo(ref DiscoverCameraResp2 dcr)
        {
            _ip = QuarerenUtil.uint2str(dcr.CameraIp);
            _basicInfo = dcr.BasicInfo;
        }

        /// <summary>
        /// For a device known only by IP. Its id, FPA id and software id are all ------, so any two
        /// such devices are equal to each other.
        /// </summary>
        public DeviceInfo(String ip)
        {
            _ip = ip;
            _basicInfo.CameraId = "------";
            _basicInfo.FPAId = "------";
            _basicInfo.SoftwareId = "------";
        }

        public DeviceInfo(String ip, String id)
        {
            _ip = ip;
            _basicInfo.CameraId = id;
            _basicInfo.FPAId = "------";
            _basicInfo.SoftwareId = "------";
        }

        /// <summary>
        /// Equal when both are the same object or share a CameraId. The IP is ignored, so two
        /// objects at different addresses with the same id are equal.
        /// </summary>
        public bool Equals(DeviceInfo other)
        {
            if ((object)other == null)
            {
                return false;
            }

            if ((object)this == (object)other)
            {
                return true;
            }

            return _basicInfo.CameraId == other._basicInfo.CameraId;
        }

        /// <summary>
        /// Hashes only the CameraId, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _basicInfo.CameraId.GetHashCode();
        }

        /// <summary>
        /// Orders by CameraId with String.CompareTo, which compares using the current culture.
        /// </summary>
        public int CompareTo(DeviceInfo other)
        {
            String s = this._basicInfo.CameraId;
            String o = other._basicInfo.CameraId;

            return s.CompareTo(o);
        }
    }
}
