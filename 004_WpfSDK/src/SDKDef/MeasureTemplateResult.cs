using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
    /// <summary>
    /// Results of a measure template: the global result and one per measure slot.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MeasureTemplateResult
    {
        public xxxresult GMR;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public xxxresult[] LMRArray;

        public static MeasureTemplateResult Create()
        {
            var mtr = new MeasureTemplateResult();
            mtr.LMRArray = new xxxresult[16];
            return mtr;
        }
    }
}
