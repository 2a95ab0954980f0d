/*
 * Keeps the head settings in a fixed-layout struct and shows them in a property grid through a
 * model that raises change notices. BinHead is laid out in order with Unicode strings so it can be
 * marshalled to and from a byte block, and ClsHead wraps one copy in _bin, which code in this
 * assembly reads and replaces directly. CTD gives the grid localized attributes, and ManualIpList2
 * splits the stored text into single addresses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using MVVM;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace BatchTool.ConfigDef
{
    /// <summary>
    /// Fixed-layout head of the settings file.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct BinHead
    {
        public int FileVersion;

        /// <summary>
        /// Marshalled as a fixed buffer of 1024 UTF-16 characters inside the struct, so the struct
        /// keeps one size and at most 1023 characters plus the closing null are stored.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string ManualIpList;

        public void Reset()
        {
            this.FileVersion = ConfigService.ConstBinHead_FileVersion;
            this.ManualIpList = "";
        }
    }

    /// <summary>
    /// View model over BinHead for the System window: the manual camera addresses.
    /// </summary>
    public class ClsHead : BaseModel
    {
        /// <summary>
        /// Held by value inside the model; it is read and written whole when the head is loaded or
        /// saved.
        /// </summary>
        internal BinHead _bin;

        static public void CTD()
        {
            var host = typeof(ClsHead);
            var attribs = new Dictionary<string, Attribute[]>();
            // Index 0 is the category key and the rest are property names; GetValues fills vals
            // with the localized text at the same indexes.
            string[] strs = new string[] { "Basic", "ManualIpList" };
            string[] vals = new string[strs.Length];
            LanguageManager.GetValues(strs, vals);
            // Starts at 1 so only properties get attributes: ManualIpList gets category vals[0],
            // order 1 and display name vals[1], and its description comes from the key
            // ManualIpListXXX.
            for (int i = 1; i < strs.Length; i++)
            {
                attribs.Add(strs[i], new List<Attribute>() {
                    new CategoryAttribute(vals[0]),
                    new PropertyOrderAttribute(i),
                    new DisplayNameAttribute(vals[i]),
                    new DescriptionAttribute(LanguageManager.GetValue(strs[i] + "XXX"))
                    }.ToArray());
            }
            XTypeDescriptor.SetCTD(host, attribs, new Attribute[] { new CategoryOrderAttribute(vals[0], 0) });
        }

        /// <summary>
        /// Addresses separated by ',', ';' or spaces, e.g. "192.168.1.201;192.168.1.202".
        /// </summary>
        public string ManualIpList
        {
            get { return _bin.ManualIpList; }
            set
            {
                if (value != _bin.ManualIpList)
                {
                    _bin.ManualIpList = value;
                    OnPropertyChanged("ManualIpList");
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid because it is only a derived view of ManualIpList.
        /// </summary>
        [Browsable(false)]
        public List<string> ManualIpList2
        {
            // Null reads as empty and empty pieces are dropped, so "a;;b , c" gives a, b and c.
            get { return (_bin.ManualIpList ?? "").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }
        }
    }
}
