/*
 * Wraps one HCNetSDK session for a visible-light camera. Login stores the SDK user handle and the
 * device info, which XPtzInit uses to choose the channel that later PTZ, position and supplement
 * light calls address. Movement, zoom, focus, iris, preset, light and wiper actions go through one
 * dispatcher. Position is exchanged through unmanaged buffers in BCD form. The supplement light
 * settings travel as XML through a shared STD config helper. Every call except Login returns false
 * or null while no session is open.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using WpfSDK.HKDef;

namespace WpfSDK.SDKDef
{
    /// <summary>
    /// A visible-light camera reached through HCNetSDK: login, PTZ and supplement light.
    /// </summary>
    public class HKDevice
    {
        const uint NET_DVR_SET_PTZPOS = 292;
        const uint NET_DVR_GET_PTZPOS = 293;
        const uint NET_DVR_GET_SUPPLEMENTLIGHT = 3601;
        const uint NET_DVR_SET_SUPPLEMENTLIGHT = 3602;
        const int XmlBufferSize = 4096;

        /// <summary>
        /// SDK user handle; -1 means no session, and every SDK call is guarded by a check for a
        /// negative value.
        /// </summary>
        private int _userId = -1;
        /// <summary>
        /// Stays 1 until XPtzInit picks a channel from the device info.
        /// </summary>
        private int _channel = 1;
        /// <summary>
        /// Filled by NET_DVR_Login_V40 and read later by XPtzInit.
        /// </summary>
        private NET_DVR_DEVICEINFO_V40 _deviceInfo;

        public bool Login(string ip, string user, string pw)
        {
            // Closes any earlier session first, so a repeated Login does not leave the old handle
            // open.
            Logout();
            NET_DVR_USER_LOGIN_INFO loginInfo = new NET_DVR_USER_LOGIN_INFO();
            loginInfo.sDeviceAddress = ip;
            loginInfo.wPort = 8000;
            loginInfo.sUserName = user;
            loginInfo.sPassword = pw;
            loginInfo.byRes3 = new byte[119];
            _deviceInfo = new NET_DVR_DEVICEINFO_V40();
            // A negative handle means the login failed; _userId then stays negative and blocks
            // every other call.
            _userId = HKSDK.NET_DVR_Login_V40(ref loginInfo, ref _deviceInfo);
            return _userId >= 0;
        }

        public void Logout()
        {
            if (_userId >= 0)
            {
                HKSDK.NET_DVR_Logout(_userId);
                _userId = -1;
            }
        }

        /// <summary>
        /// Picks the PTZ channel from the login's device info: the first analog channel, or the
        /// first IP channel when there is none.
        /// </summary>
        public bool XPtzInit()
        {
            if (_userId < 0)
            {
                return false;
            }
            NET_DVR_DEVICEINFO_V30 v30 = _deviceInfo.struDeviceV30;
            // A non-zero analog channel count selects the first analog channel; otherwise the
            // first IP channel is used. Call XPtzInit after Login, because _deviceInfo is only
            // filled there.
            _channel = v30.byChanNum > 0 ? v30.byStartChan : v30.byStartDChan;
            return _channel > 0;
        }

        /// <summary>
        /// Starts an action; speed 1..64 is scaled to the SDK's 1..7. For presets speed is the
        /// preset number.
        /// </summary>
        public bool XPtzControl(ePtzAction action, byte speed)
        {
            // Passes 0 as the stop flag, which starts the action; XPtzControl_Stop passes 1 for
            // the same action.
            return PtzControl(action, speed, 0);
        }

        public bool XPtzControl_Stop(ePtzAction action, byte speed)
        {
            return PtzControl(action, speed, 1);
        }

        /// <summary>
        /// Handles preset, light and wiper actions first, then maps movement, zoom, focus and iris
        /// actions to speed commands. Any other action returns false.
        /// </summary>
        bool PtzControl(ePtzAction action, byte speed, uint stop)
        {
            if (_userId < 0)
            {
                return false;
            }
            switch (action)
            {
                // Presets only act when starting: a stop request returns false without an SDK
                // call, and speed is sent unchanged as the preset number.
                case ePtzAction.PresetSet: return stop == 0 && HKSDK.NET_DVR_PTZPreset_Other(_userId, _channel, 8, speed);
                case ePtzAction.PresetClear: return stop == 0 && HKSDK.NET_DVR_PTZPreset_Other(_userId, _channel, 9, speed);
                case ePtzAction.PresetGoto: return stop == 0 && HKSDK.NET_DVR_PTZPreset_Other(_userId, _channel, 39, speed);
                // Light and wiper commands ignore the stop flag; the last argument selects on (0)
                // or off (1).
                case ePtzAction.SwitchLightPowerOn: return HKSDK.NET_DVR_PTZControl_Other(_userId, _channel, 2, 0);
                case ePtzAction.SwitchLightPowerOff: return HKSDK.NET_DVR_PTZControl_Other(_userId, _channel, 2, 1);
                case ePtzAction.SwitchWiperPowerOn: return HKSDK.NET_DVR_PTZControl_Other(_userId, _channel, 3, 0);
                case ePtzAction.SwitchWiperPowerOff: return HKSDK.NET_DVR_PTZControl_Other(_userId, _channel, 3, 1);
            }
            uint cmd;
            switch (action)
            {
                case ePtzAction.MoveUp: cmd = 21; break;
                case ePtzAction.MoveDown: cmd = 22; break;
                case ePtzAction.MoveLeft: cmd = 23; break;
                case ePtzAction.MoveRight: cmd = 24; break;
                case ePtzAction.MoveLeftUp: cmd = 25; break;
                case ePtzAction.MoveRightUp: cmd = 26; break;
                case ePtzAction.MoveLeftDown: cmd = 27; break;
                case ePtzAction.MoveRightDown: cmd = 28; break;
                case ePtzAction.ZoomIn: cmd = 11; break;
                case ePtzAction.ZoomOut: cmd = 12; break;
                case ePtzAction.FocusNear: cmd = 13; break;
                case ePtzAction.FocusFar: cmd = 14; break;
                case ePtzAction.IrisOpen: cmd = 15; break;
                case ePtzAction.IrisClose: cmd = 16; break;
                default: return false;
            }
            // Clamps speed to 1..64 and then scales it with integer division. For speed 64: 1 +
            // 63*7/64 = 1 + 6 = 7. For speed 37: 1 + 36*7/64 = 1 + 3 = 4. Speeds 0 through 10 all
            // give 1.
            uint hkSpeed = (uint)(1 + (Math.Max(1, Math.Min(64, (int)speed)) - 1) * 7 / 64);
            return HKSDK.NET_DVR_PTZControlWithSpeed_Other(_userId, _channel, cmd, stop, hkSpeed);
        }

        /// <summary>
        /// Reads pan, tilt (0.1 degree) and zoom (0.1x) from the BCD-coded PTZ position.
        /// </summary>
        public bool XPtzControl_GetPtz(ref int p, ref int t, ref int z)
        {
            if (_userId < 0)
            {
                return false;
            }
            // The SDK writes the position into this unmanaged buffer. It is freed in finally on
            // every path, and p, t and z stay unchanged when the call fails.
            int size = Marshal.SizeOf<NET_DVR_PTZPOS>();
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                uint ret = 0;
                if (!HKSDK.NET_DVR_GetDVRConfig(_userId, NET_DVR_GET_PTZPOS, _channel, ptr, (uint)size, ref ret))
                {
                    return false;
                }
                NET_DVR_PTZPOS pos = Marshal.PtrToStructure<NET_DVR_PTZPOS>(ptr);
                p = Bcd2Int(pos.wPanPos);
                t = Bcd2Int(pos.wTiltPos);
                z = Bcd2Int(pos.wZoomPos);
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        public bool XPtzControl_SetPtz(int p, int t, int z)
        {
            if (_userId < 0)
            {
                return false;
            }
            NET_DVR_PTZPOS pos = new NET_DVR_PTZPOS();
            pos.wAction = 1;
            // Int2Bcd clamps each value to 0..9999, so 12345 is sent as 0x9999 and a negative
            // value as 0.
            pos.wPanPos = Int2Bcd(p);
            pos.wTiltPos = Int2Bcd(t);
            pos.wZoomPos = Int2Bcd(z);
            int size = Marshal.SizeOf<NET_DVR_PTZPOS>();
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(pos, ptr, false);
                return HKSDK.NET_DVR_SetDVRConfig(_userId, NET_DVR_SET_PTZPOS, _channel, ptr, (uint)size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        public bool GetSupplementLight(out SupplementLight light)
        {
            light = null;
            // A null xmlIn selects the get path of StdXmlConfig. An empty result only follows a
            // set, so either null or empty means failure here.
            string xml = StdXmlConfig(NET_DVR_GET_SUPPLEMENTLIGHT, null);
            if (string.IsNullOrEmpty(xml))
            {
                return false;
            }
            try
            {
                using (StringReader reader = new StringReader(xml))
                {
                    // Deserialization errors surface as InvalidOperationException and are caught
                    // below; light is then left null.
                    light = (SupplementLight)new XmlSerializer(typeof(SupplementLight)).Deserialize(reader);
                }
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public bool SetSupplementLight(SupplementLight light)
        {
            StringBuilder sb = new StringBuilder();
            // No declaration: the text is sent as UTF-8, not the UTF-16 a StringWriter declares.
            using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(typeof(SupplementLight)).Serialize(writer, light);
            }
            // StdXmlConfig returns "" after a successful set and null on failure, so success is a
            // non-null result.
            return StdXmlConfig(NET_DVR_SET_SUPPLEMENTLIGHT, sb.ToString()) != null;
        }

        /// <summary>
        /// Runs an STD config command on the PTZ channel with XML data; get when xmlIn is null.
        /// Returns the XML read, "" after a set, null on failure.
        /// </summary>
        string StdXmlConfig(uint command, string xmlIn)
        {
            if (_userId < 0)
            {
                return null;
            }
            // The condition buffer holds the channel as a 4-byte integer.
            IntPtr cond = Marshal.AllocHGlobal(4);
            IntPtr xml = Marshal.AllocHGlobal(XmlBufferSize);
            IntPtr status = Marshal.AllocHGlobal(XmlBufferSize);
            try
            {
                Marshal.WriteInt32(cond, _channel);
                // The managed buffer starts zeroed. Input must be shorter than the buffer, so at
                // least one zero byte follows the copied XML.
                byte[] data = new byte[XmlBufferSize];
                // For a get, the full buffer size is passed as the capacity; for a set, the size
                // is the length of the encoded input.
                uint xmlSize = XmlBufferSize;
                if (xmlIn != null)
                {
                    byte[] bs = Encoding.UTF8.GetBytes(xmlIn);
                    if (bs.Length >= XmlBufferSize)
                    {
                        return null;
                    }
                    Array.Copy(bs, data, bs.Length);
                    xmlSize = (uint)bs.Length;
                }
                Marshal.Copy(data, 0, xml, XmlBufferSize);
                NET_DVR_STD_CONFIG cfg = new NET_DVR_STD_CONFIG();
                cfg.lpCondBuffer = cond;
                cfg.dwCondSize = 4;
                cfg.lpXmlBuffer = xml;
                cfg.dwXmlSize = xmlSize;
                cfg.lpStatusBuffer = status;
                cfg.dwStatusSize = XmlBufferSize;
                cfg.byDataType = 1;
                cfg.byRes = new byte[23];
                if (xmlIn != null)
                {
                    // A set returns "" rather than the XML, so callers only need to tell success
                    // from null.
                    return HKSDK.NET_DVR_SetSTDConfig(_userId, command, ref cfg) ? "" : null;
                }
                if (!HKSDK.NET_DVR_GetSTDConfig(_userId, command, ref cfg))
                {
                    return null;
                }
                Marshal.Copy(xml, data, 0, XmlBufferSize);
                // The returned text ends at the first zero byte; with no zero, all 4096 bytes are
                // decoded.
                int len = Array.IndexOf(data, (byte)0);
                return Encoding.UTF8.GetString(data, 0, len < 0 ? XmlBufferSize : len);
            }
            finally
            {
                // All three unmanaged buffers are freed on every path, including the early return
                // for oversized input.
                Marshal.FreeHGlobal(cond);
                Marshal.FreeHGlobal(xml);
                Marshal.FreeHGlobal(status);
            }
        }

        /// <summary>
        /// Each nibble is one decimal digit, so 0x1234 gives 1234.
        /// </summary>
        static int Bcd2Int(ushort v)
        {
            return ((v >> 12) & 0xF) * 1000 + ((v >> 8) & 0xF) * 100 + ((v >> 4) & 0xF) * 10 + (v & 0xF);
        }

        static ushort Int2Bcd(int v)
        {
            // Clamps to the four digits that fit in a ushort; 3600 becomes 0x3600.
            v = Math.Max(0, Math.Min(9999, v));
            return (ushort)(((v / 1000) << 12) | (((v / 100) % 10) << 8) | (((v / 10) % 10) << 4) | (v % 10));
        }
    }
}
