/*
 * Holds the pointers and header of one data frame, the cover-image buffer, and a marshalled copy
 * of the settings block at PtrCustom. ReadCustom fills StructCustom from that memory, resetting it
 * to defaults when the version stamp differs, and WriteCustom copies it back; TempCanvas reads and
 * edits StructCustom in between.
 */
using System;
using System.Runtime.InteropServices;
using WpfSDK.SDKDef;
namespace WpfSDK.TempCanvasDef
{
    public class TempCanvasData
    {
        public IntPtr PtrCoverImage;
        public int CoverImageSize;

        public IntPtr PtrCustom;
        public TempCanvasData()
        {
            StructCustom.mt = MeasureTemplate.Create();
        }

        public ptc_custom StructCustom;

        /// <summary>
        /// Does nothing when PtrCustom is zero. The stamp is the block's first int; any other value
        /// zeroes 16384 bytes, marshals the zeroed block and sets the default palette 5 and stretch
        /// values.
        /// </summary>
        public void ReadCustom()
        {
            if (PtrCustom == IntPtr.Zero)
                return;
            StructCustom.version = Marshal.ReadInt32(PtrCustom);
            if (StructCustom.version != 20191204)
            {
                Win32Helper.memset(PtrCustom, 0, 16384);
                StructCustom = (ptc_custom)Marshal.PtrToStructure(PtrCustom, typeof(ptc_custom));
                StructCustom.version = 20191204;
                StructCustom.palette = 5;
                StructCustom.sc.StrechType = StrechType.StrechType_PHE;
                StructCustom.sc.Gain = 2.0f;
                StructCustom.sc.Temp2Gray = 0;
                StructCustom.sc.ManTemp0 = 200;
                StructCustom.sc.ManTemp1 = 400;
                StructCustom.sc.ManEnable = 0;
            }
            else
            {
                StructCustom = (ptc_custom)Marshal.PtrToStructure(PtrCustom, typeof(ptc_custom));
            }
            // Flags are set on both paths, so every listed stretch setting is marked for use.
            StructCustom.sc.flags = StrechControlFlags.SCF_StrechType
                | StrechControlFlags.SCF_PHEGain
                | StrechControlFlags.SCF_Temp2Gray
                | StrechControlFlags.SCF_DDELevel
                | StrechControlFlags.SCF_ColorTemp
                | StrechControlFlags.SCF_ManEnable
                | StrechControlFlags.SCF_ManTemp0
                | StrechControlFlags.SCF_ManTemp1
                | StrechControlFlags.SCF_SmallTarget;
        }

        /// <summary>
        /// Stamps the version so the next ReadCustom keeps the data; false means the old block
        /// contents are not freed first.
        /// </summary>
        public void WriteCustom()
        {
            if (PtrCustom == IntPtr.Zero)
                return;
            StructCustom.version = 20191204;
            Marshal.StructureToPtr(StructCustom, PtrCustom, false);
        }

        public IntPtr PtrDfh;
        public IntPtr PtrDfd;
        public IntPtr PtrBfd;
        public DataFrameHeader Dfh;
    }
}
