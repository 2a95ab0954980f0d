/*
 * Keeps the program's binary settings file as one fixed 14336-byte image: head, device and save
 * blocks of 4096 bytes each at offsets 0, 4096 and 8192, then eight 256-byte UTF-16 directory
 * slots from 12288. The constructor reads the file into a native buffer or creates it, writes
 * defaults when the stored head version differs from ConstBinHead_FileVersion, and unmarshals each
 * block into its wrapper. Wrapper property changes only set dirty flags, and SaveRefresh later
 * writes each dirty block alone at its offset. SetDirs writes the slots at once, and SaveConfig
 * flushes, closes the file and frees the buffer, so it comes last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using WpfSDK.SDKDef;

namespace IRToolPro.ConfigDef
{
    public class ConfigService
    {
        public const int ConstBinHead_FileVersion = 20250905;
        public const int ConstBinHead_Size = 4096;
        public const int ConstBinDevice_Size = 4096;
        public const int ConstBinSave_Size = 4096;

        /// <summary>
        /// The directory slots start after the three blocks at 4096 * 3 = 12288. With 8 * 256 =
        /// 2048 bytes of slots, Const_FileSize comes to 14336.
        /// </summary>
        private const int ConstDir_Offset = ConstBinHead_Size + ConstBinDevice_Size + ConstBinSave_Size;
        private const int ConstDir_SizePerDir = 256;
        private const int ConstDir_Count = 8;
        private const int ConstDir_SizeAll = ConstDir_SizePerDir * ConstDir_Count;
        private const int Const_FileSize = ConstDir_Offset + ConstDir_SizeAll;

        /// <summary>
        /// C runtime FILE handle from _wfopen, kept open until SaveConfig and positioned with fseek
        /// before each write.
        /// </summary>
        private IntPtr _ptrFile;
        /// <summary>
        /// Native image of the whole file; every block is marshalled here first and written to disk
        /// from here.
        /// </summary>
        private IntPtr _ptrBuffer;
        internal readonly ClsHead _clsHead;
        internal readonly ClsDevice _clsDevice;
        internal readonly ClsSave _clsSave;
        /// <summary>
        /// Set by the wrappers' PropertyChanged handlers and cleared once the matching block has
        /// been written.
        /// </summary>
        private bool _isHeadChanged;
        private bool _isDeviceChanged;
        private bool _isSaveChanged;

        /// <summary>
        /// Zeroes all 14336 bytes, so the directory slots come out empty, then resets and marshals
        /// each block at its offset. It writes the whole image at the current file position, which
        /// is 0 because the constructor seeks back after reading or the file was just created.
        /// </summary>
        private void resetConfig()
        {
            IntPtr ptrCurr = _ptrBuffer;
            Win32Helper.memset(ptrCurr, 0, Const_FileSize);

            _clsHead._bin.Reset();
            Marshal.StructureToPtr(_clsHead._bin, ptrCurr, false);
            ptrCurr += ConstBinHead_Size;

            _clsDevice._bin.Reset();
            Marshal.StructureToPtr(_clsDevice._bin, ptrCurr, false);
            ptrCurr += ConstBinDevice_Size;

            _clsSave._bin.Reset();
            Marshal.StructureToPtr(_clsSave._bin, ptrCurr, false);

            Win32Helper.fwrite(_ptrBuffer, Const_FileSize, 1, _ptrFile);
        }

        public ConfigService()
        {
            _ptrBuffer = Win32Helper.calloc(1, Const_FileSize);
            // "rb+" fails when the file is absent; "wb+" then creates an empty file and leaves the
            // calloc'd buffer all zero.
            _ptrFile = Win32Helper._wfopen(AppStatic.FileBin, "rb+");
            if (IntPtr.Zero == _ptrFile)
            {
                _ptrFile = Win32Helper._wfopen(AppStatic.FileBin, "wb+");
            }
            else
            {
                Win32Helper.fread(_ptrBuffer, Const_FileSize, 1, _ptrFile);
                // Reading moves the file position past the image; seeking back to 0 lets
                // resetConfig overwrite from the start.
                Win32Helper.fseek(_ptrFile, 0, 0);
            }

            if (IntPtr.Zero == _ptrBuffer || IntPtr.Zero == _ptrFile)
            {
                throw new Exception(string.Format("load {0} error.", AppStatic.FileBin));
            }

            _clsHead = new ClsHead();
            _clsDevice = new ClsDevice();
            _clsSave = new ClsSave();
            _clsHead._bin = (BinHead)Marshal.PtrToStructure(_ptrBuffer, typeof(BinHead));
            // A newly created file leaves the buffer zeroed, so its version cannot equal the
            // nonzero constant. Both a new file and a differently stamped one are rewritten with
            // defaults before any block is used.
            if (_clsHead._bin.FileVersion != ConstBinHead_FileVersion)
            {
                resetConfig();
            }

            IntPtr pb = _ptrBuffer;

            // The head is unmarshalled again because resetConfig may have just rewritten the
            // buffer.
            _clsHead._bin = (BinHead)Marshal.PtrToStructure(pb, typeof(BinHead));
            _clsHead.InitColors();
            _clsHead.PropertyChanged += _clsHead_PropertyChanged;
            pb += ConstBinHead_Size;

            _clsDevice._bin = (BinDevice)Marshal.PtrToStructure(pb, typeof(BinDevice));
            _clsDevice.PropertyChanged += _clsDevice_PropertyChanged;
            pb += ConstBinDevice_Size;

            _clsSave._bin = (BinSave)Marshal.PtrToStructure(pb, typeof(BinSave));
            _clsSave.PropertyChanged += _clsSave_PropertyChanged;

            initAppStatic();
        }

        private void _clsHead_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _isHeadChanged = true;
        }

        /// <summary>
        /// Stamps the current version into the head before marshalling it, so the file passes the
        /// version check on the next load. Only the 4096-byte head is written, at offset 0. If
        /// fseek fails nothing is written, but the flag is still cleared.
        /// </summary>
        private void ChangeHead()
        {
            if (!_isHeadChanged)
            {
                return;
            }

            int fileOffsetPos = 0;
            IntPtr ptrSrc = _ptrBuffer;

            _clsHead._bin.FileVersion = ConfigService.ConstBinHead_FileVersion;
            Marshal.StructureToPtr(_clsHead._bin, ptrSrc, false);

            int rslt = Win32Helper.fseek(_ptrFile, fileOffsetPos, 0);
            if (0 == rslt)
            {
                Win32Helper.fwrite(ptrSrc, ConstBinHead_Size, 1, _ptrFile);
                Win32Helper.fflush(_ptrFile);
            }

            _isHeadChanged = false;
        }

        private void _clsDevice_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _isDeviceChanged = true;
        }

        /// <summary>
        /// Same pattern as ChangeHead, for the device block at offset 4096.
        /// </summary>
        private void ChangeDevice()
        {
            if (!_isDeviceChanged)
            {
                return;
            }

            int fileOffsetPos = ConstBinHead_Size;
            IntPtr ptrSrc = _ptrBuffer + fileOffsetPos;

            Marshal.StructureToPtr(_clsDevice._bin, ptrSrc, false);

            int rslt = Win32Helper.fseek(_ptrFile, fileOffsetPos, 0);
            if (0 == rslt)
            {
                Win32Helper.fwrite(ptrSrc, ConstBinHead_Size, 1, _ptrFile);
                Win32Helper.fflush(_ptrFile);
            }

            _isDeviceChanged = false;
        }

        private void _clsSave_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _isSaveChanged = true;
        }

        /// <summary>
        /// Writes the save block at offset 8192, then reruns initAppStatic so AppStatic reflects
        /// the value just stored.
        /// </summary>
        private void ChangeSave()
        {
            if (!_isSaveChanged)
            {
                return;
            }

            int fileOffsetPos = ConstBinHead_Size + ConstBinDevice_Size;
            IntPtr ptrSrc = _ptrBuffer + fileOffsetPos;

            Marshal.StructureToPtr(_clsSave._bin, ptrSrc, false);

            int rslt = Win32Helper.fseek(_ptrFile, fileOffsetPos, 0);
            if (0 == rslt)
            {
                Win32Helper.fwrite(ptrSrc, ConstBinHead_Size, 1, _ptrFile);
                Win32Helper.fflush(_ptrFile);
            }

            _isSaveChanged = false;

            initAppStatic();
        }

        /// <summary>
        /// Reads each of the eight slots as a null-terminated UTF-16 string and keeps only paths
        /// that exist now, in slot order. An empty slot gives an empty string, which
        /// Directory.Exists rejects, so the list can hold fewer than eight entries.
        /// </summary>
        public List<string> GetDirs()
        {
            List<string> list = new List<string>();

            IntPtr ptrCurr = _ptrBuffer + ConstDir_Offset;
            for (int i=0; i<ConstDir_Count; ++i)
            {
                string dir = Marshal.PtrToStringUni(ptrCurr);
                if (Directory.Exists(dir))
                {
                    list.Add(dir);
                }
                ptrCurr += ConstDir_SizePerDir;
            }

            return list;
        }

        /// <summary>
        /// Replaces the directory area in both buffer and file. Every slot is cleared, the first
        /// eight entries are copied in order and any further entries are ignored. All 2048 bytes
        /// are then written at offset 12288, and the method returns 0 in every case.
        /// </summary>
        public int SetDirs(List<string> dirs)
        {
            int nlen = dirs.Count;
            if (nlen > ConstDir_Count)
            {
                nlen = ConstDir_Count;
            }

            IntPtr ptrCurr = _ptrBuffer + ConstDir_Offset;
            Win32Helper.memset(ptrCurr, 0, ConstDir_SizeAll);
            for (int i = 0; i < nlen; ++i)
            {
                byte[] buf = Encoding.Unicode.GetBytes(dirs[i]);
                int nSize = buf.Length;
                // Caps the copy at 254 bytes so the zeroed last two bytes remain in the slot as a
                // UTF-16 terminator. A path longer than 127 UTF-16 chars is cut off.
                if (nSize >= ConstDir_SizePerDir - 1)
                {
                    nSize = (ConstDir_SizePerDir - 2);
                }
                Marshal.Copy(buf, 0, ptrCurr, nSize);
                ptrCurr += ConstDir_SizePerDir;
            }

            ptrCurr = _ptrBuffer + ConstDir_Offset;
            int rslt = Win32Helper.fseek(_ptrFile, ConstDir_Offset, 0);
            if (0 == rslt)
            {
                Win32Helper.fwrite(ptrCurr, ConstDir_SizeAll, 1, _ptrFile);
                Win32Helper.fflush(_ptrFile);
            }

            return 0;
        }

        /// <summary>
        /// Writes each block whose flag is set, in the order head, device, save.
        /// </summary>
        public void SaveRefresh()
        {
            if (_isHeadChanged)
            {
                ChangeHead();
                _isHeadChanged = false;
            }

            if (_isDeviceChanged)
            {
                ChangeDevice();
                _isDeviceChanged = false;
            }

            if (_isSaveChanged)
            {
                ChangeSave();
                _isSaveChanged = false;
            }
        }

        /// <summary>
        /// After flushing pending blocks it closes the file and frees the buffer; clearing _ptrFile
        /// makes any later call stop at the guard.
        /// </summary>
        public void SaveConfig()
        {
            if (_ptrFile == IntPtr.Zero)
            {
                return;
            }

            SaveRefresh();

            Win32Helper.fclose(_ptrFile);
            Win32Helper.free(_ptrBuffer);
            _ptrFile = IntPtr.Zero;
        }

        /// <summary>
        /// Clamps the saved DisplayFpsMax into 10..100 before publishing it, so 0 becomes 10 and
        /// 250 becomes 100.
        /// </summary>
        private void initAppStatic()
        {
            uint nVal = this._clsSave.DisplayFpsMax;
            if (nVal < 10)
            {
                nVal = 10;
            }
            else if (nVal > 100)
            {
                nVal = 100;
            }

            // set appstatic..
            AppStatic.DisplayFpsMax = nVal;
        }
    }
}
