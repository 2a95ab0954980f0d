/*
 * Gathers P/Invoke declarations and constants for hosting native windows and for raw memory and
 * file access from managed code. The user32 functions create, size, show and draw a child HWND,
 * and LoadLibrary loads a native DLL by name. The msvcrt functions expose C heap calls and C stdio
 * streams, where each FILE* travels as an IntPtr from _wfopen through reads, writes and seeks
 * until fclose. _ftelli64 is the only managed method: it chains _fileno and _telli64 to get a
 * 64-bit position.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
    /// <summary>
    /// Win32封装，尽于需要为WPF可视化控件托管HWND窗口上
    /// </summary>
    public static class Win32Helper
    {
        /// <summary>
        /// 客户区大小已更改 
        /// </summary>
        public const int WM_SIZE = 0x5;

        /// <summary>
        /// 需要更新窗口的工作区
        /// </summary>
        public const int WM_PAINT = 0xf;

        /// <summary>
        /// fseek origin: end of file
        /// </summary>
        public const int SEEK_END = 2;


        /// <summary>
        /// These are the standard nCmdShow values that go in the second argument of ShowWindow.
        /// </summary>
        public const int SW_HIDE = 0;
        public const int SW_SHOWNORMAL = 1;
        public const int SW_SHOWMINIMIZED = 2;
        public const int SW_SHOWMAXIMIZED = 3;
        public const int SW_SHOWNOACTIVATE = 4;
        public const int SW_SHOW = 5;
        public const int SW_MINIMIZE = 6;
        public const int SW_SHOWMINNOACTIVE = 7;
        public const int SW_SHOWNA = 8;
        public const int SW_RESTORE = 9;
        public const int SW_SHOWDEFAULT = 10;
        public const int SW_FORCEMINIMIZE = 11;


        /// <summary>
        /// 加载dll
        /// </summary>
        /// <param name="dllToLoad"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// 创建HWND窗口
        /// </summary>
        /// <returns></returns>
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateWindowExW(
        WindowStylesEx dwExStyle,
            string lpClassName,
            string lpWindowName,
            WindowStyles dwStyle,
            int x,
            int y,
            int nWidth,
            int nHeight,
            IntPtr hwndParent,
            IntPtr hMenu,
            IntPtr hInstance,
            IntPtr lpParam);

        /// <summary>
        /// 返回窗口矩形
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lpRect"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        public static extern bool GetClientRect(IntPtr hwnd, out RECT lpRect);

        /// <summary>
        /// 重设HWND大小
        /// </summary>
        /// <returns></returns>
        [DllImport("User32.dll")]
        public static extern bool MoveWindow(IntPtr hwnd,
            int x,
            int y,
            int width,
            int height,
            bool redraw);


        /// <summary>
        /// 设置窗口显示模式
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="nCmdShow">SW_HIDE 窗口隐藏  = 0       重画0直接隐藏窗口
        /// SW_SHOWNORMAL 正常大小 = 1      重画 恢复窗口到最原始尺寸，等于 SW.RESTORE
        /// SW_SHOWMINIMIZED 最小化为Icon 关闭了重画   = 2
        /// SW_SHOWMAXIMIZED 显示为最大化窗口 list item focus 重画 = 3
        /// SW_SHOWNOACTIVATE 未实际使用证实 = 4
        /// SW_SHOW 未实际使用证实 = 5
        /// SW_MINIMIZE 最小化为Icon 关闭了重画 = 6
        /// SW_SHOWMINNOACTIVE 最小化为Icon 关闭了重画 = 7
        /// SW_SHOWNA 未实际使用证实 = 8
        /// SW_RESTORE 窗口恢复到原始尺寸 重画 = 9
        /// SW_SHOWDEFAULT 未实际使用证实 = 10
        /// SW_FORCEMINIMIZE 最小化为Icon 关闭了重画 = 11</param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// 获取窗口DC
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hwnd);

        /// <summary>
        /// 释放窗口DC
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="hdc"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        /// <summary>
        /// Copies count bytes from src to dest. Under the C standard the two regions must not
        /// overlap.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern IntPtr memcpy(IntPtr dest, IntPtr src, int count);

        /// <summary>
        /// Fills count bytes at dest with the low byte of c.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memset", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern IntPtr memset(IntPtr dest, int c, int count);

        /// <summary>
        /// Returns IntPtr.Zero on failure. The block belongs to this C runtime's heap, so it is
        /// released with free below, not with Marshal.FreeHGlobal.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern IntPtr malloc(uint size);

        /// <summary>
        /// Allocates count * size bytes, all set to zero.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "calloc", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern IntPtr calloc(uint count, uint size);

        /// <summary>
        /// Passing IntPtr.Zero does nothing, as in standard C.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern void free(IntPtr ptr);

        /// <summary>
        /// CharSet.Unicode sends the path and mode as wide strings, so non-ASCII paths survive. It
        /// returns IntPtr.Zero when the file cannot be opened.
        /// </summary>
        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_wfopen")]
        public static extern IntPtr _wfopen(String filename, String mode);

        /// <summary>
        /// Flushes and closes the stream. The handle must not be used afterwards.
        /// </summary>
        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "fclose")]
        public static extern IntPtr fclose(IntPtr ptr);

        /// <summary>
        /// Returns the number of whole items written. A result below count means an error.
        /// </summary>
        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "fwrite")]
        public static extern uint fwrite(IntPtr buffer, uint size, uint count, IntPtr ptr);

        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "fflush")]
        public static extern int fflush(IntPtr ptr);

        /// <summary>
        /// Returns the number of whole items read. A result below count means end of file or an
        /// error.
        /// </summary>
        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "fread")]
        public static extern uint fread(IntPtr buffer, uint size, uint count, IntPtr ptr);

        /// <summary>
        /// The offset is a 32-bit int and so stays within about ±2 GiB. _fseeki64 below takes a
        /// 64-bit offset. Origin can be SEEK_END (2) to measure from the end.
        /// </summary>
        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "fseek")]
        public static extern int fseek(IntPtr ptr, int offset, int origin);

        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_fseeki64")]
        public static extern int _fseeki64(IntPtr ptr, long offset, int origin);

        /// <summary>
        /// Returns the position as a 32-bit int, or -1 on error.
        /// </summary>
        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ftell")]
        public static extern int ftell(IntPtr ptr);

        /// <summary>
        /// Maps a FILE* stream to its low-level descriptor, which _ftelli64 needs.
        /// </summary>
        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_fileno")]
        public static extern int _fileno(IntPtr ptr);

        [DllImport("msvcrt.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "_telli64")]
        public static extern Int64 _telli64(System.Int32 fd);

        /// <summary>
        /// _telli64 works on descriptors, not streams, so the stream is first turned into its
        /// descriptor and then queried for a 64-bit position.
        /// </summary>
        public static Int64 _ftelli64(IntPtr ptr)
        {
            return _telli64(_fileno(ptr));
        }

        /// <summary>
        ///  RECT结构体
        /// </summary>
        public struct RECT
        {
            //最左坐标
            public int Left;
            //最上坐标
            public int Top;
            //最右坐标
            public int Right;
            //最下坐标
            public int Bottom;
        }


    }
}
