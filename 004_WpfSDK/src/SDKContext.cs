/*
 * Process-wide SDK setup: Init starts the native SDK, then turns the palette table it returns into
 * InfraredPalette objects, and Free releases both native buffers and shuts the SDK down. Palette
 * state lives in static fields, so Palettes is null and PaletteCount is 0 until a successful Init.
 * Each InfraredPalette keeps a pointer into the native block plus a 1×256 bitmap built from a
 * reversed copy of its colors.
 */
using System;
using System.Runtime.InteropServices;
using WpfSDK.SDKDef;

namespace WpfSDK
{
    public static class SDKContext
    {
        public const int Const_PixelsMin = 160 * 120;
        public const int Const_PixelsMax = 3000 * 2000;

        public const int Const_CoverImageSizeMax = 24000000;

        #region --调色板处理--
        static IntPtr _ptrPaletteData;
        static int _paletteCount = 0;

        static IntPtr _ptrPaletteTmp;

        static InfraredPalette[] _palettes;
        public static int PaletteCount { get { return _paletteCount; } }
        public static InfraredPalette[] Palettes { get { return _palettes; } }

        /// <summary>
        /// Entries are 1056 bytes each, a 32-byte ANSI name then 256 four-byte colors, so entry n
        /// starts at n × 1056. One scratch buffer serves every entry, because WritePixels copies it
        /// into each bitmap before the next InversePalette overwrites it. Returns -1 if either
        /// allocation returns null.
        /// </summary>
        static int _createPalette()
        {
            _ptrPaletteData = QuarerenAlg.Quareren_AllocPaletteData(ref _paletteCount);
            _ptrPaletteTmp = Win32Helper.malloc(1024); //256*4

            if (_ptrPaletteData != IntPtr.Zero && _ptrPaletteTmp != IntPtr.Zero)
            {
                _palettes = new InfraredPalette[_paletteCount];
                IntPtr ptr = _ptrPaletteData;
                for (int n = 0; n < _paletteCount; n++)
                {
                    //名称
                    string name = Marshal.PtrToStringAnsi(ptr);
                    ptr = ptr + 32;

                    //调色板BGRA
                    InfraredPalette.InversePalette(ptr, _ptrPaletteTmp);
                    //调色板实例（RGBA）
                    _palettes[n] = new InfraredPalette(n, name, ptr, _ptrPaletteTmp);

                    ptr = ptr + 1024;
                }
                return 0;
            }

            return -1;
        }

        #endregion

        #region --整体初始化--
        /// <summary>
        /// 初始化（可重入）
        /// </summary>
        /// <returns></returns>
        public static int Init()
        {
            // A non-null palette block marks a completed Init, so later calls return 0 without
            // touching the SDK. If the palette step fails, Free undoes the SDK init and -1 is
            // returned.
            if (_ptrPaletteData != IntPtr.Zero) return 0;

            //初始化SDK
            int nRet = QuarerenSDK.Quareren_InitSDK();
            if (nRet != 0) return nRet;

            //调色板
            nRet = _createPalette();
            if (nRet == 0) return nRet;

            Free();

            return nRet;
        }

        /// <summary>
        /// 释放内部资源（可重入）
        /// </summary>
        public static void Free()
        {
            // Each buffer is released only if set, while Quareren_FreeSDK is called every time.
            if (_ptrPaletteData != IntPtr.Zero)
            {
                QuarerenAlg.Quareren_FreePaletteData(ref _ptrPaletteData);
            }
            if (_ptrPaletteTmp != IntPtr.Zero)
            {
                Win32Helper.free(_ptrPaletteTmp);
                _ptrPaletteTmp = IntPtr.Zero;
            }

            QuarerenSDK.Quareren_FreeSDK();
        }
        #endregion
    }

    #region --调色板--
    public class InfraredPalette
    {
        //原调色板是从0编码到255，可用HTML调色板直接使用
        //需要倒置调色板数据
        #region --倒置--
        public unsafe static void InversePalette(IntPtr src, IntPtr dst)
        {
            // Copies 256 32-bit colors in reverse, src[0] to dst[255] and src[255] to dst[0]; both
            // buffers need at least 1024 bytes and must not overlap.
            int* pSrc = (int*)src.ToPointer();
            int* pEnd = pSrc + 256;
            int* pDst = ((int*)dst.ToPointer()) + 255;
            while (pSrc < pEnd)
            {
                *pDst = *pSrc;
                pSrc++;
                pDst--;
            }
        }
        #endregion

        #region --属性--
        public int Type { get; private set; }
        public String Name { get; private set; }
        public IntPtr Data { get; private set; }
        public System.Windows.Media.Imaging.WriteableBitmap wb { get; private set; }
        #endregion

        #region --构造--
        public InfraredPalette(int type, String name, IntPtr data, IntPtr dataInverse)
        {
            Type = type;
            Name = name;
            Data = data;
            // One pixel wide and 256 rows with stride 4, so the top row gets the last color of the
            // native table; Bgr32 ignores each color's fourth byte.
            wb = new System.Windows.Media.Imaging.WriteableBitmap(1, 256, 96, 96,
                System.Windows.Media.PixelFormats.Bgr32, null);
            wb.WritePixels(PaletteRect, dataInverse, 1024, 4);
        }
        #endregion

        public static readonly System.Windows.Int32Rect PaletteRect = new System.Windows.Int32Rect(0, 0, 1, 256);
    }
    #endregion
}
