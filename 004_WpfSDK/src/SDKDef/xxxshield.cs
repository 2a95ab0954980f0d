/*
 * A shield is an id plus eight ushorts for four x/y vertices, marshalled inline; Create allocates
 * the array and Create(ref) fills a fresh one from a source.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
    /// <summary>
    /// A shielded area of a template: four x/y vertices.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct xxxshield
    {
        public byte id;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public ushort[] xydata;

        public static xxxshield Create()
        {
            var shield = new xxxshield();
            shield.xydata = new ushort[8];
            return shield;
        }

        public static xxxshield Create(ref xxxshield src)
        {
            var shield = Create();
            shield.Copy(ref src);
            return shield;
        }

        public void Copy(ref xxxshield src)
        {
            id = src.id;
            if (xydata == null) xydata = new ushort[8];
            // This copies eight elements, the length of this array, so a source array shorter than
            // that throws.
            if (src.xydata != null) System.Array.Copy(src.xydata, xydata, xydata.Length);
        }
    }
}
