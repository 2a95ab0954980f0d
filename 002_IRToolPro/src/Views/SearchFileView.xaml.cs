/*
 * Browses image and stream files by folder. A tree holds two fixed data folders plus root folders
 * kept by the config service, and subfolders load lazily when an item is expanded. Selecting a
 * folder makes FilePager list that folder's .jpg, .bmp, .stream and .str files, newest first. The
 * page control then pulls one page at a time, and TempFileInfo objects are built on demand and
 * cached by full path. Adding or removing a root folder updates _dirDic and saves the list, and a
 * double-click opens a file in the frame or stream viewer according to its type.
 */
using WpfSDK;
using WpfSDK.FileDef;
using WpfSDK.SDKDef;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IRToolPro.BasicViews;
using IRToolPro.ConfigDef;
using IRToolPro.ResourceDef;
using MVVM;
using MVVM.Controls;

namespace IRToolPro.Views
{
    /// <summary>
    /// SearchFileView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchFileView : System.Windows.Controls.UserControl
    {
        public SearchFileView()
        {
            InitializeComponent();

            // In the designer the constructor returns before it touches App.Instance or creates
            // the native playback object.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            _dcService = App.Instance.configService;
            // FilePager throws if the native playback object can't be created, so the view fails
            // to construct as well.
            _filePager = new FilePager();
            _dirDic = new Dictionary<string, TreeViewItem>();

            this.pageControl.PageContract = _filePager;

            InitDirs();
        }

        private void InitDirs()
        {
            // Every unexpanded item gets this one shared placeholder child so that it shows an
            // expander; tvDir_Expanded swaps it for the real subfolders on first expansion.
            _dummyNode = new object();

            //数据\手动抓图
            var item = new TreeViewItem();
            item.Header = LanguageManager.GetValue("DataManual");
            item.Tag = new DirTag(AppStatic.DataManual);
            item.Expanded += tvDir_Expanded;
            item.Items.Add(_dummyNode);
            this.tvDir.Items.Add(item);
            //数据\报警录像
            item = new TreeViewItem();
            item.Header = LanguageManager.GetValue("DataAlarm");
            item.Tag = new DirTag(AppStatic.DataAlarm);
            item.Expanded += tvDir_Expanded;
            item.Items.Add(_dummyNode);
            this.tvDir.Items.Add(item);
            //添加根目录
            foreach (var dir in _dcService.GetDirs())
            {
                // The header is the last path segment: "D:\Data\Shots" shows "Shots", while "D:\"
                // gives an empty segment and shows the whole path.
                int posNdx = dir.LastIndexOf('\\');
                string name = dir.Substring(posNdx + 1);
                if (string.IsNullOrEmpty(name))
                {
                    name = dir;
                }
                item = new TreeViewItem();
                item.Header = name;
                item.Tag = new DirTag(dir);
                item.Expanded += tvDir_Expanded;
                item.Items.Add(_dummyNode);
                this.tvDir.Items.Add(item);

                // GetDirs must not return the same path twice, because Dictionary.Add throws on a
                // duplicate key.
                _dirDic.Add(dir, item);
            }

            tvDir.SelectedItemChanged += tvDir_SelectedItemChanged;
        }

        private void tvDir_Expanded(object sender, RoutedEventArgs e)
        {
            var ti = (sender as TreeViewItem);
            var tag = (ti.Tag as DirTag);
            try
            {
                // Expanded bubbles, so every ancestor's handler also runs when a child expands.
                // The placeholder check makes loading happen once per item and makes ancestors
                // whose placeholder is already gone do nothing.
                if (ti.Items.Contains(_dummyNode))
                {
                    ti.Items.Remove(_dummyNode);
                    var dirInfo = new DirectoryInfo(tag.Path);
                    // Hidden subfolders are left out of the tree.
                    var subDirs = dirInfo.GetDirectories().Where((x) => { return (x.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden; });
                    foreach (var sub in subDirs)
                    {
                        var nti = new TreeViewItem();
                        nti.Header = sub.Name;
                        nti.Tag = new DirTag(sub.FullName);
                        nti.Expanded += tvDir_Expanded;
                        nti.Items.Add(_dummyNode);
                        ti.Items.Add(nti);
                    }
                }
            }
            catch (Exception ex)
            {
                // If reading the folder fails (for example, access denied), the placeholder is
                // already gone, so the item stays expanded with no children.
                LogUtil.Error(ex.Message);
            }
        }

        /// <summary>
        /// 文件目录选择发生改变
        /// </summary>
        private void tvDir_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var tviNew = e.NewValue as TreeViewItem;
            // When the selection is cleared _selectedDir becomes null, and the file list keeps its
            // previous pages.
            _selectedDir = tviNew == null ? null : tviNew.Tag as DirTag;
            if (_selectedDir != null)
            {
                // The file list must be rebuilt before RefreshContract, because the page control
                // reads the count and records from _filePager.
                _filePager.InitDir(_selectedDir.Path);
                pageControl.RefreshContract();
            }
        }

        private void lvFile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// 截图、录像双击打开播放
        /// </summary>
        private void lvi_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var fi = (sender as System.Windows.Controls.ListViewItem).Content as TempFileInfo;
            if (fi == null)
                return;
            // Both jpg and frame files open in FrameFileView; any other type is ignored.
            if (fi.Filetype == (int)xxxfile_type.xxxfile_type_jpg)
            {
                FrameFileView.Instance.ShowFile(fi);
            }
            else if (fi.Filetype == (int)xxxfile_type.xxxfile_type_frame)
            {
                FrameFileView.Instance.ShowFile(fi);
            }
            else if (fi.Filetype == (int)xxxfile_type.xxxfile_type_stream)
            {
                StreamFileView.Instance.ShowFile(fi);
            }
        }

        private void btnAddDir_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            var dir = dialog.SelectedPath;
            // The duplicate check compares exact strings, so a path that differs only in letter
            // case counts as a new folder.
            if (_dirDic.Keys.Contains(dir) || dir == AppStatic.DataManual)
            {
                return;
            }

            int posNdx = dir.LastIndexOf('\\');
            string name = dir.Substring(posNdx + 1);
            if (string.IsNullOrEmpty(name))
            {
                name = dir;
            }
            var ti = new TreeViewItem();
            ti.Header = name;
            ti.Tag = new DirTag(dir);
            ti.Items.Add(_dummyNode);
            ti.Expanded += tvDir_Expanded;
            this.tvDir.Items.Add(ti);
            _dirDic.Add(dir, ti);
            // The flag is set before SaveDirs because SaveDirs writes only when the list has
            // changed.
            _isDirChanged = true;
            SaveDirs();
        }

        private void btnDelDir_Click(object sender, RoutedEventArgs e)
        {
            var ti = tvDir.SelectedItem as TreeViewItem;
            if (ti == null)
                return;
            var tag = ti.Tag as DirTag;
            // Only root folders taken from _dirDic can be removed. A subfolder, or a fixed entry,
            // is either missing from the dictionary or mapped to a different item, so nothing
            // happens.
            if (!_dirDic.Keys.Contains(tag.Path) || _dirDic[tag.Path] != ti)
                return;
            tvDir.Items.Remove(ti);
            _dirDic.Remove(tag.Path);
            _isDirChanged = true;
            SaveDirs();
        }

        private void btnRefreshDir_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedDir == null)
                return;
            _filePager.InitDir(_selectedDir.Path);
            pageControl.RefreshContract();
        }

        /// <summary>
        /// 视图持久化
        /// </summary>
        public void SaveDirs()
        {
            // Being public, this can be called at any time; without a pending change it writes
            // nothing.
            if (_isDirChanged)
            {
                // The saved order is the dictionary's key order.
                var dirs = _dirDic.Keys.ToList();
                _dcService.SetDirs(dirs);
                _isDirChanged = false;
            }
        }

        private void pageControl_PreviewPageChange(object sender, PageChangedEventArgs args)
        {
            var fileItems = pageControl.ItemsSource as System.Collections.ObjectModel.ObservableCollection<object>;
            var fis = fileItems.ToList();
            var count=fis.Count;
        }

        private void pageControl_PageChanged(object sender, PageChangedEventArgs args)
        {
            var fileItems = pageControl.ItemsSource as System.Collections.ObjectModel.ObservableCollection<object>;
            var fis = fileItems.ToList();
            var count=fis.Count;
        }

        private readonly ConfigDef.ConfigService _dcService;
        private readonly FilePager _filePager;
        private readonly Dictionary<string, TreeViewItem> _dirDic;

        private object _dummyNode;
        private DirTag _selectedDir;
        private bool _isDirChanged;


    }


    /// <summary>
    /// 数据源TreeViewItem标记
    /// </summary>
    public class DirTag
    {
        public string Path { get; private set; }

        public DirTag(string path)
        {
            Path = path;
        }
    }

    /// <summary>
    /// Page source for the file list: InitDir fixes which files exist, and GetRecordsBy turns a
    /// slice of them into TempFileInfo objects.
    /// </summary>
    class FilePager : IPageControlContract, IDisposable
    {
        public FilePager()
        {
            _fileDic = new Dictionary<string, TempFileInfo>();
            // One native playback handle is shared by every TempFileInfo.Create call; Dispose
            // frees it, and _isDisposed keeps it from being freed twice.
            _ptrPlayback = QuarerenPlayback.QuarerenPlayback_Create();
            if (_ptrPlayback == IntPtr.Zero)
            {
                throw new Exception("_ptrPlayback, null");
            }

            _fis = new FileInfo[0];
        }

        public void Dispose()
        {
            if (!_isDisposed)
            {
                QuarerenPlayback.QuarerenPlayback_Free(ref _ptrPlayback);
                _isDisposed = true;
            }
        }

        /// <summary>
        /// On failure _fis is emptied, so the pages show no files for this folder.
        /// </summary>
        public void InitDir(string dirName)
        {
            try
            {
                var di = new DirectoryInfo(dirName);
                this._fis = di.GetFiles()
                    .Where((x) =>
                    {
                        // The extension match is exact, so "A.JPG" is not listed.
                        return x.Extension == ".jpg" || x.Extension == ".bmp"
                        || x.Extension == ".stream" || x.Extension == ".str";
                    })
                    .OrderByDescending((x) => { return x.CreationTime; })
                    .ToArray();
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message);
                this._fis = new FileInfo[0];
            }
        }

        public int GetTotalCount()
        {
            return _fis.Length;
        }

        /// <summary>
        /// Returns the files from StartingIndex up to StartingIndex + NumberOfRecords, clamped to
        /// the list length. With 25 files, a start of 20 and a page size of 10, the end clamps to
        /// 25 and indexes 20–24 give 5 items. FilterTag is not used.
        /// </summary>
        public System.Collections.Generic.ICollection<object> GetRecordsBy(int StartingIndex, int NumberOfRecords, object FilterTag)
        {
            var items = new System.Collections.Generic.List<object>();
            int index = StartingIndex;
            int count = StartingIndex + NumberOfRecords;
            if (count > _fis.Length)
                count = _fis.Length;
            while (index < count)
            {
                var fi = _fis[index];
                string key = fi.FullName;
                TempFileInfo tfi = null;
                // A cached entry is reused; otherwise one is created from the extension. The cache
                // is not cleared by InitDir, so entries survive a change of folder.
                if (!_fileDic.Keys.Contains(key))
                {
                    if (key.EndsWith(".jpg"))
                    {
                        tfi = TempFileInfo.Create(_ptrPlayback, key,
                            (int)xxxfile_type.xxxfile_type_jpg);
                    }
                    else if (key.EndsWith(".bmp"))
                    {
                        tfi = TempFileInfo.Create(_ptrPlayback, key,
                            (int)xxxfile_type.xxxfile_type_frame);
                    }
                    else if (key.EndsWith(".stream") || key.EndsWith(".str"))
                    {
                        tfi = TempFileInfo.Create(_ptrPlayback, key,
                            (int)xxxfile_type.xxxfile_type_stream);
                    }
                    // A null result from Create is not cached, so the file is tried again the next
                    // time its page is requested, and it is left out of this page.
                    if (tfi != null)
                        _fileDic.Add(key, tfi);
                }
                else
                {
                    tfi = _fileDic[key];
                }

                if (tfi != null)
                    items.Add(tfi);

                ++index;
            }
            return items;
        }

        /// <summary>
        /// Cache of built entries keyed by full file path.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, TempFileInfo> _fileDic;
        private IntPtr _ptrPlayback;
        /// <summary>
        /// Current folder's matching files, newest first; it is empty until InitDir succeeds.
        /// </summary>
        private System.IO.FileInfo[] _fis;
        private bool _isDisposed;
    }
}
