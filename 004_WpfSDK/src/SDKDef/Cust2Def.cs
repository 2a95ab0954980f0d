/*
 * Defines fixed-size marshaling layouts for a custom curve file, laid out field by field so a
 * Cust2File maps byte-for-byte onto native memory.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
    public enum strech_type : Byte
    {
        STRECH_TYPE_PHE     = 1,
        STRECH_TYPE_LINEAR  = 2,
        STRECH_TYPE_PHE2023 = 3,
    }
    /// <summary>
    /// Size pads each item to 24 bytes, though its two floats use only 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Cust2Item
    {
        public float b;
        public float t;
    }
    [StructLayout(LayoutKind.Sequential, Size = Cust2File.Cust2_FileSize)]
    public struct Cust2File
    {
        public const int Cust2_ItemCountMax = 16;
        /// <summary>
        /// Matches the fields: 8 + 256 + 4 + 4 + 16 × 24 = 656.
        /// </summary>
        public const int Cust2_FileSize = 656;
        public System.Int64 timestamp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] note;
        public System.Int32 editEnable;
        public System.Int32 itemCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Cust2File.Cust2_ItemCountMax)]
        public Cust2Item[] itemArray;
    }
}
