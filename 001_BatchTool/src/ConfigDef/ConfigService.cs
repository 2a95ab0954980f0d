using System;
using System.IO;
using System.Runtime.InteropServices;

namespace BatchTool.ConfigDef
{
    /// <summary>
    /// Settings kept in one fixed-layout binary file: the head section of ConstBinHead_Size bytes.
    /// </summary>
    public class ConfigService : IDisposable
    {
        /// <summary>
        /// A stored head whose FileVersion differs, or a file of another size, is reset to defaults.
        /// </summary>
        public const int ConstBinHead_FileVersion = 20250905;
        public const int ConstBinHead_Size = 4096;

        private readonly string _file;
        internal readonly ClsHead _clsHead;

        public ConfigService() : this(AppStatic.FileBin)
        {
        }

        internal ConfigService(string file)
        {
            _file = file;
            _clsHead = new ClsHead();
            byte[] buf = File.Exists(file) ? File.ReadAllBytes(file) : null;
            if (buf != null && buf.Length == ConstBinHead_Size && BitConverter.ToInt32(buf, 0) == ConstBinHead_FileVersion)
            {
                IntPtr ptr = Marshal.AllocHGlobal(ConstBinHead_Size);
                Marshal.Copy(buf, 0, ptr, ConstBinHead_Size);
                _clsHead._bin = (BinHead)Marshal.PtrToStructure(ptr, typeof(BinHead));
                Marshal.FreeHGlobal(ptr);
            }
            else
            {
                _clsHead._bin.Reset();
            }
        }

        /// <summary>
        /// Writes the head back to the file, creating its folder when needed.
        /// </summary>
        public void Dispose()
        {
            byte[] buf = new byte[ConstBinHead_Size];
            IntPtr ptr = Marshal.AllocHGlobal(ConstBinHead_Size);
            Marshal.Copy(buf, 0, ptr, ConstBinHead_Size);
            _clsHead._bin.FileVersion = ConstBinHead_FileVersion;
            Marshal.StructureToPtr(_clsHead._bin, ptr, false);
            Marshal.Copy(ptr, buf, 0, ConstBinHead_Size);
            Marshal.FreeHGlobal(ptr);
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllBytes(_file, buf);
        }
    }
}
