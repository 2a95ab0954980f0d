/*
 * BinGB28181 mirrors a native settings block with sequential layout. It holds two header ints, six
 * fixed 32-character ANSI strings, five more ints and 64 reserved bytes, 280 bytes in all.
 * GB28181Info keeps one such struct and exposes its fields as properties for a property grid. CTD
 * registers grid attributes for those properties. The expected order is: Mem2Bin reads the struct
 * from unmanaged memory, Refresh notifies bound views, setters edit _bin, and Bin2Mem writes it
 * back to memory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MVVM;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace BatchTool
{
    // 参考客户端代码 xxx_info.h

    [StructLayout(LayoutKind.Sequential)]
    public struct BinGB28181
    {
        /// <summary>
        /// Nothing in this file reads ConstVersion or compares it with Head_Version.
        /// </summary>
        public static readonly int ConstVersion = 20230222;
        /// <summary>
        /// Computed once when the type initializes: 24 bytes of ints, 6 × 32 bytes of strings and
        /// 64 reserved bytes make 280. Memory passed to Bin2Mem or Mem2Bin needs at least this many
        /// bytes.
        /// </summary>
        public static readonly int ConstSize = Marshal.SizeOf<BinGB28181>();

        public int Head_Version;
        public int Head_Enable; /**< 包含此功能 */

        /// <summary>
        /// ByValTStr with SizeConst 32 is a fixed inline buffer that includes the terminator, so at
        /// most 31 characters survive marshalling and longer strings are cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string ServerId; /**< 平台 ID(22)   */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string ServerIp; /**< 服务器 IP    */
        public int ServerPort; /**< 服务器端口  */

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceId; /**< 设备 ID(15)   */
        public int DevicePort; /**< 本地端口    */
        public int DevicePortRtp; /**< 本地端口    */

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string StreamId; /**< 设备视频码流的 ID    */

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Username; /**< Digest认证用户名 */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Password; /**< Digest认证密码 */

        public int KeepAliveInterval; /**< 心跳间隔:秒 no|1-30秒 */

        /// <summary>
        /// This field is private and has no property, but it still takes 64 bytes in the marshalled
        /// layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        private byte[] Reserved; /**< 保留字段 */
    };

    public class GB28181Info : BaseModel
    {
        /// <summary>
        /// Stays at its default (zeros and null strings) until Mem2Bin fills it.
        /// </summary>
        BinGB28181 _bin;

        public static void CTD()
        {
            Type t = typeof(GB28181Info);
            Dictionary<string, Attribute[]> dict = new Dictionary<string, Attribute[]>();
            string[] properties = new string[] { "Head_Version", "Head_Enable", "ServerId", "ServerIp", "ServerPort", "DeviceId", "DevicePort", "DevicePortRtp", "StreamId", "Username", "Password", "KeepAliveInterval" };
            string[] displayNames = new string[properties.Length];
            LanguageManager.GetValues(properties, displayNames);
            // The bound 11 matches the twelve names; it must change together with the array.
            for (int i = 0; i <= 11; i++)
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
        public int Head_Version
        {
            // Has no setter, so the header version only changes through Mem2Bin.
            get { return _bin.Head_Version; }
        }
        public bool Head_Enable
        {
            get { return _bin.Head_Enable != 0; }
            set
            {
                // Stored as an int 1 or 0; any nonzero value read from memory shows as true.
                int v = value ? 1 : 0;
                if (v != _bin.Head_Enable)
                {
                    _bin.Head_Enable = v;
                    OnPropertyChanged("Head_Enable");
                }
            }
        }
        public string ServerId
        {
            get { return _bin.ServerId; }
            set
            {
                if (value != _bin.ServerId)
                {
                    _bin.ServerId = value;
                    OnPropertyChanged("ServerId");
                }
            }
        }
        public string ServerIp
        {
            get { return _bin.ServerIp; }
            set
            {
                if (value != _bin.ServerIp)
                {
                    _bin.ServerIp = value;
                    OnPropertyChanged("ServerIp");
                }
            }
        }
        public int ServerPort
        {
            get { return _bin.ServerPort; }
            set
            {
                // Ports and the keep-alive interval are stored as given, with no range check.
                if (value != _bin.ServerPort)
                {
                    _bin.ServerPort = value;
                    OnPropertyChanged("ServerPort");
                }
            }
        }
        public string DeviceId
        {
            get { return _bin.DeviceId; }
            set
            {
                if (value != _bin.DeviceId)
                {
                    _bin.DeviceId = value;
                    OnPropertyChanged("DeviceId");
                }
            }
        }
        public int DevicePort
        {
            get { return _bin.DevicePort; }
            set
            {
                if (value != _bin.DevicePort)
                {
                    _bin.DevicePort = value;
                    OnPropertyChanged("DevicePort");
                }
            }
        }
        public int DevicePortRtp
        {
            get { return _bin.DevicePortRtp; }
            set
            {
                if (value != _bin.DevicePortRtp)
                {
                    _bin.DevicePortRtp = value;
                    OnPropertyChanged("DevicePortRtp");
                }
            }
        }
        public string StreamId
        {
            get { return _bin.StreamId; }
            set
            {
                if (value != _bin.StreamId)
                {
                    _bin.StreamId = value;
                    OnPropertyChanged("StreamId");
                }
            }
        }
        public string Username
        {
            get { return _bin.Username; }
            set
            {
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
        public int KeepAliveInterval
        {
            get { return _bin.KeepAliveInterval; }
            set
            {
                if (value != _bin.KeepAliveInterval)
                {
                    _bin.KeepAliveInterval = value;
                    OnPropertyChanged("KeepAliveInterval");
                }
            }
        }

        public void Bin2Mem(IntPtr ptr)
        {
            // fDeleteOld is false, so nothing already at ptr is freed first; the caller owns ptr
            // and must size it to at least ConstSize.
            Marshal.StructureToPtr(_bin, ptr, false);
        }

        public void Mem2Bin(IntPtr ptr)
        {
            // Replaces the whole struct at once without raising any notification, so Refresh has
            // to follow for bound views to update.
            _bin = Marshal.PtrToStructure<BinGB28181>(ptr);
        }

        /// <summary>
        /// Raises all twelve property names that CTD registers, so the whole grid rereads _bin.
        /// </summary>
        public void Refresh()
        {
            OnPropertyChanged("Head_Version");
            OnPropertyChanged("Head_Enable");
            OnPropertyChanged("ServerId");
            OnPropertyChanged("ServerIp");
            OnPropertyChanged("ServerPort");
            OnPropertyChanged("DeviceId");
            OnPropertyChanged("DevicePort");
            OnPropertyChanged("DevicePortRtp");
            OnPropertyChanged("StreamId");
            OnPropertyChanged("Username");
            OnPropertyChanged("Password");
            OnPropertyChanged("KeepAliveInterval");
        }
    }
}
