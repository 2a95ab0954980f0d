/*
 * Describes one measure in sequential layout, where the two arrays are marshalled as fixed-size
 * inline blocks. A default struct has null arrays, so Create allocates them and sets emmi to 97.
 * Create(ref) builds such a value and fills it element by element from a source.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
    /// <summary>
    /// One measure of a template: xydata holds up to 32 x/y pairs (for a point, [2] is the radius).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct xxxmeasure
    {
        public byte id;
        public xxxmeasuretype measuretype;
        public byte points;
        public xxxmeasureflags measureflags;
        public byte emmi;
        public xxxtextpos textpos;
        public xxxalarmtype alarmtype;
        /// <summary>
        /// Create allocates exactly SizeConst elements (2 here and 64 below), so each array fills
        /// its inline block.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public float[] alarmdata;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ushort[] xydata;

        public static xxxmeasure Create()
        {
            var mo = new xxxmeasure();
            mo.emmi = 97;
            mo.alarmdata = new float[2];
            mo.xydata = new ushort[64];
            return mo;
        }

        public static xxxmeasure Create(ref xxxmeasure src)
        {
            var mo = Create();
            mo.Copy(ref src);
            return mo;
        }

        /// <summary>
        /// Copy keeps this value's own arrays, allocating them only when null, and copies as many
        /// elements as this array holds; a shorter source array makes Array.Copy throw.
        /// </summary>
        public void Copy(ref xxxmeasure src)
        {
            id = src.id;
            measuretype = src.measuretype;
            points = src.points;
            measureflags = src.measureflags;
            emmi = src.emmi;
            textpos = src.textpos;
            alarmtype = src.alarmtype;
            if (alarmdata == null) alarmdata = new float[2];
            if (xydata == null) xydata = new ushort[64];
            if (src.alarmdata != null) System.Array.Copy(src.alarmdata, alarmdata, alarmdata.Length);
            if (src.xydata != null) System.Array.Copy(src.xydata, xydata, xydata.Length);
        }
    }
}
