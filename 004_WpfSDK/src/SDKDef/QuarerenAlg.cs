using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
    /// <summary>
    /// Every import is Cdecl from QuarerenSDK.dll. Handles from Quareren_AllocPaletteData and
    /// mtCreate go back through their matching free call, which takes the pointer by ref, so pass
    /// the variable holding the handle rather than a copy. mtReload2 and mtCheck2 bind the same
    /// native exports as mtReload and mtCheck through EntryPoint, but take a struct by ref instead
    /// of a raw pointer. Both forms must describe the same memory layout. mtCheck returns 1 when an
    /// alarm triggers and 0 otherwise. Alg_ScaleTemp writes into dstData, which must hold the
    /// enlarged frame: with scale 2 and a 384x288 source, that is 768x576 values. The file-check
    /// functions marshal file names and camera ids as ANSI strings, unlike the UTF-8 paths used for
    /// playback and muxing.
    /// </summary>
    public static class QuarerenAlg
    {
        /// <summary>分配伪彩参数指针</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Quareren_AllocPaletteData(ref Int32 paletteCount);

        /// <summary>释放伪彩参数指针</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Quareren_FreePaletteData(ref IntPtr pp);

        /// <summary>测量结果生成民品常用数据结构</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 mtGetResult(IntPtr dfh, IntPtr dfd, ref xxxmeasure mea, ref xxxresult result);

        /// <summary>测量结果生成工业常用数据结构</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 mtGetResult_GMO(IntPtr dfh, IntPtr dfd, ref xxxresult result);

        /// <summary>创建测量模板，返回的指针释放时，调用mtFree()函数</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr mtCreate(Int32 width, Int32 height);

        /// <summary>释放一个mtCreate创建的测量模板指针</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void mtFree(ref IntPtr pp);

        ///<summary>通过mtReload重载一个Measure模板，返回0表示TempFrame数据传入正确</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 mtReload(IntPtr context, IntPtr ptrMT);

        /// <summary>通过mtReload重载一个Measure模板，返回0表示TempFrame数据传入正确</summary>
        [DllImport("QuarerenSDK.dll", EntryPoint = "mtReload", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 mtReload2(IntPtr context, ref MeasureTemplate mt);

        /// <summary>校验一个MT测量模板，如果Alarm被触发返回1，未触发返回0，警戒线状态实时记录在 ptrMTR 结构体中，也实时存储在MT中(用了一个新的地址，是为了与测量字符串分开)</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 mtCheck(IntPtr context, IntPtr dfh, IntPtr dfd, IntPtr ptrMTR);

        /// <summary>校验一个MT测量模板，如果Alarm被触发返回1，未触发返回0，警戒线状态实时记录在 ptrMTR 结构体中，也实时存储在MT中(用了一个新的地址，是为了与测量字符串分开)</summary>
        [DllImport("QuarerenSDK.dll", EntryPoint = "mtCheck", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 mtCheck2(IntPtr context, IntPtr dfh, IntPtr dfd, ref MeasureTemplateResult mtr);




        /// <summary>原始温度按比例放大</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Alg_ScaleTemp(Int32 scale, UInt16 srcWidth, UInt16 srcHeight, IntPtr srcData, IntPtr dstData);

        /// <summary>测温图像的转换</summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Alg_Transform(IntPtr dfh, IntPtr dfd, IntPtr tmp, Int32 transformType);

        /// <summary>判断Cali后缀文件是否匹配相机</summary>
        [DllImport("QuarerenSDK.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Cali_CheckFile(String filename, String camera_id);

        /// <summary>判断Com后缀文件是否匹配相机</summary>
        [DllImport("QuarerenSDK.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Com_CheckFile(String filename, ref bad_file_header bfh);

        /// <summary>判断C2m后缀文件是否匹配相机</summary>
        [DllImport("QuarerenSDK.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 C2m_CheckFile(String filename, String camera_id);

        /// <summary>判断GaoWen后缀文件是否匹配相机</summary>
        [DllImport("QuarerenSDK.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GaoWen_CheckFile(String filename, String camera_id);
    }
}
