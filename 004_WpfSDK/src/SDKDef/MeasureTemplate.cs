/*
 * Holds a measure template in sequential layout: a head with the frame size and slot flags, one
 * global measure, 16 measure slots and 8 shield slots. Create fills every slot so the arrays
 * marshal at their declared lengths, and Copy copies another template into this one slot by slot.
 */
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
    /// <summary>
    /// Frame size of a template and the bits of its used measure and shield slots.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MeasureTemplateHead
    {
        public ushort Width;
        public ushort Height;
        public int LMOFlags;
        public int ShieldFlags;
    }

    /// <summary>
    /// Measure template: global measure, 16 measures, 8 shields; the camera takes 2872 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 2872)]
    public struct MeasureTemplate
    {
        public MeasureTemplateHead Head;
        public xxxmeasure GMO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public xxxmeasure[] LMOArray;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public xxxshield[] ShieldArray;

        public static MeasureTemplate Create()
        {
            // The default struct has null arrays, which cannot be marshaled as ByValArray, so
            // every slot is created here.
            var mt = new MeasureTemplate();
            mt.GMO = xxxmeasure.Create();
            mt.LMOArray = new xxxmeasure[16];
            for (int i = 0; i < mt.LMOArray.Length; i++) mt.LMOArray[i] = xxxmeasure.Create();
            mt.ShieldArray = new xxxshield[8];
            for (int i = 0; i < mt.ShieldArray.Length; i++) mt.ShieldArray[i] = xxxshield.Create();
            return mt;
        }

        public void Copy(ref MeasureTemplate src)
        {
            // A default struct is first rebuilt with Create so its arrays exist. src is assumed to
            // have at least as many slots as this template.
            if (LMOArray == null) this = Create();
            Head = src.Head;
            // Each slot copies through its own Copy method, so this template's arrays are not
            // replaced by references to src's.
            GMO.Copy(ref src.GMO);
            for (int i = 0; i < LMOArray.Length; i++) LMOArray[i].Copy(ref src.LMOArray[i]);
            for (int i = 0; i < ShieldArray.Length; i++) ShieldArray[i].Copy(ref src.ShieldArray[i]);
        }
    }
}
