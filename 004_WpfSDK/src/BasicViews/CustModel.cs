/*
 * Holds the CustPoint entries, count, timestamp and note for one device memory block, and
 * transfers them as a CustFile through an unmanaged buffer. Get downloads the block with
 * QuarerenSDK, marshals it into _file and copies its fields into the bindable properties and list.
 * Set copies those values back into the same _file, marshals it and uploads it. The buffer is
 * allocated in the constructor and released by Dispose.
 */
using MVVM;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using WpfSDK.SDKDef;

namespace WpfSDK.BasicViews
{
    public class CustModel : BaseModel, IDisposable
    {
        /// <summary>
        /// The list always holds exactly Cust_ItemCountMax entries. ItemCount only says how many of
        /// them count; Get and Set copy all of them regardless.
        /// </summary>
        readonly List<CustPoint> _itemList;
        public IEnumerable<CustPoint> ItemList { get { return _itemList; } }

        private int _itemCount;
        public int ItemCount
        {
            get
            {
                return _itemCount;
            }
            set
            {
                // A value outside 0 to Cust_ItemCountMax is ignored, with no notification.
                if (value >=0 && value<= CustFile.Cust_ItemCountMax && value != _itemCount)
                {
                    _itemCount = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _timestamp;
        public string Timestamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                if (value != _timestamp)
                {
                    _timestamp = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _note;
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                if (value != _note)
                {
                    _note = value;
                    OnPropertyChanged();
                }
            }
        }


        public CustModel()
        {
            _itemList = new List<CustPoint>();

            for (int i = 0; i < CustFile.Cust_ItemCountMax; i++)
                _itemList.Add(new CustPoint());

            _itemCount = 0;
            _timestamp = "";
            _note = "";
            // Get and Set both pass this buffer with size Cust_FileSize, so it must be at least
            // that large.
            _file_mem = Win32Helper.malloc(16 * 1204);
        }


        /// <summary>
        /// _file is kept between calls. Set rewrites only the count, note, timestamp and item
        /// values, so every other field goes up as the last Get left it, or as defaults if Get was
        /// never called.
        /// </summary>
        CustFile _file;
        IntPtr _file_mem = IntPtr.Zero;
        int _file_size;

        /// <summary>
        /// Zeroing the pointer makes a second Dispose call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_file_mem != IntPtr.Zero)
            {
                Win32Helper.free(_file_mem);
                _file_mem = IntPtr.Zero;
            }
        }



        /// <summary>
        /// user store0, user store 1
        /// </summary>
        public bool Get(int userHandle, int memType)
        {
            // Any memType other than 3 is treated as 4.
            if (memType != 3)
                memType = 4;
            _file_size = CustFile.Cust_FileSize;
            var ret = QuarerenSDK.Quareren_DownloadMem(userHandle, memType, _file_mem, ref _file_size);
            // On failure the model keeps its previous contents.
            if (ret < 0)
                return false;

            _file = (CustFile)Marshal.PtrToStructure(_file_mem, typeof(CustFile));
            ItemCount = _file.itemCount;
            // The device stores a Windows file time, which FromFileTime turns into local time
            // before formatting.
            Timestamp = DateTime.FromFileTime(_file.timestamp).ToString("yyyy-MM-dd HH:mm:ss");
            Note = QuarerenUtil.bs2str_utf8(_file.note);
            var ia = _file.itemArray;
            for (int i = 0; i < CustFile.Cust_ItemCountMax; i++)
            {
                var u = _itemList[i];
                // Indices are 1-based for display. bbEmissivity is not part of the transfer and
                // keeps its current value.
                u.edit_index = i + 1;
                u.bbTemp = ia[i].b;
                u.bbMeasure = ia[i].t;
            }
            return true;
        }

        public bool Set(int userHandle, int memType)
        {
            if (memType != 3)
                memType = 4;
            _file.itemCount = _itemCount;
            QuarerenUtil.str2bs_utf8(_note, ref _file.note, 256);
            var ts = DateTime.Now;
            _file.timestamp = ts.ToFileTime();
            var ia = _file.itemArray;
            for (int i = 0; i < CustFile.Cust_ItemCountMax; i++)
            {
                var u = _itemList[i];
                ia[i].b = u.bbTemp;
                ia[i].t = u.bbMeasure;
            }
            // fDeleteOld is false, so nothing previously marshalled into the buffer is released
            // before it is overwritten.
            Marshal.StructureToPtr(_file, _file_mem, false);
            _file_size = CustFile.Cust_FileSize;
            var ret = QuarerenSDK.Quareren_UploadMem(userHandle, memType, _file_mem, _file_size);
            // _file has already changed even if the upload fails; only the displayed Timestamp
            // waits for success.
            if (ret >= 0)
                Timestamp = ts.ToString("yyyy-MM-dd HH:mm:ss");
            return (ret >= 0);
        }
    }
}
