/*
 * Modal window for reading and writing a camera's hardware config memory through QuarerenSDK.
 * ShowConfig stores the login handle and starts a download into the buffer _memData, which Bin2Cls
 * turns into the editable _hwdConfig; the static config shown beside it is looked up from its
 * StaticType. Set serializes _hwdConfig back into the same buffer and uploads it. The window is a
 * lazy singleton that hides instead of closing and logs the handle out on every close. Only
 * ForceClose really closes it.
 */
using System.Windows;

namespace BatchTool.ViewDef
{
    using MVVM;
    using WpfSDK.SDKDef;
    using System.Threading.Tasks;

    public partial class HWCameraConfigView : Window
    {
        private static HWCameraConfigView __instance;

        public static HWCameraConfigView Instance
        {
            get
            {
                if (__instance == null)
                {
                    // Created on first access with the shell as owner. After ForceClose clears the
                    // field, the next access builds a fresh window.
                    __instance = new HWCameraConfigView { Owner = App.Instance.ShellView };
                }

                return __instance;
            }
        }

        private bool _forceClose;

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Runs on a hide as well as on a real close, so each later ShowConfig must pass a
            // handle from a new login. Setting -1 keeps a second close from logging out twice.
            if (_userHandle >= 0)
            {
                QuarerenSDK.Quareren_Logout(_userHandle);
                _userHandle = -1;
            }

            if (!_forceClose)
            {
                e.Cancel = true;
                Hide();
            }

            base.OnClosing(e);
        }

        public static void ForceClose()
        {
            if (__instance == null)
            {
                return;
            }

            // Set before Close so that OnClosing lets the close go through instead of hiding the
            // window.
            __instance._forceClose = true;
            __instance.Close();
            __instance = null;
        }

        private readonly int _memType = (int)xxxcameramem.hwconfig; 

        private HWSConfigCls _hwsConfig;
        private readonly HWDConfigCls _hwdConfig;

        /// <summary>
        /// One buffer from HWCameraConfig.PtrMem serves both download and upload. GetMem and SetMem
        /// disable all three buttons while their task runs, so a Get and a Set cannot overlap on
        /// it.
        /// </summary>
        private readonly System.IntPtr _memData;

        private int _userHandle;
        /// <summary>
        /// Never assigned in this class, so the restart control is sent with default values apart
        /// from Type.
        /// </summary>
        private Ctl _ctl;

        private HWCameraConfigView()
        {
            MaterialDesignWindow.RegisterCommands(this);

            InitializeComponent();

            _memData = HWCameraConfig.PtrMem;
            _hwsConfig = null;
            _hwdConfig = new HWDConfigCls();

            pgHWSConfig.SelectedObject = _hwsConfig;
            pgHWDConfig.SelectedObject = _hwdConfig;

            _userHandle = -1;

            _hwdConfig.PropertyChanged += _hwdConfig_PropertyChanged;
        }

        private void _hwdConfig_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changing StaticType in the grid swaps the second grid to the static config for the
            // new type.
            if (e.PropertyName == "StaticType")
            {
                _hwsConfig = HWCameraConfig.GetStaticConfig(_hwdConfig.StaticType);
                pgHWSConfig.SelectedObject = _hwsConfig;
            }
        }

        public void ShowConfig(int userHandle, ref CameraBasicInfo basicInfo)
        {
            _userHandle = userHandle;
            GetMem();
            Title = $"{LanguageManager.GetValue("HWCameraConfig")}: {basicInfo.CameraId}";
            // ShowDialog blocks until the window hides. The download started by GetMem finishes in
            // the background and fills the grids on the UI thread.
            this.ShowDialog();
        }

        private void GetMem()
        {
            btnGet.IsEnabled = false;
            btnSet.IsEnabled = false;
            btnRestart.IsEnabled = false;
            Task.Factory.StartNew(() =>
                {
                    int memLen = HWDConfig.ConstSize;
                    // memLen is passed by ref, starting at the buffer size; a return of 0 means
                    // success.
                    return QuarerenSDK.Quareren_DownloadMem(_userHandle, _memType, _memData, ref memLen);
                })
                .ContinueWith(x =>
                {
                    // On failure the static grid is cleared and Set stays disabled, so nothing
                    // from an unread buffer can be uploaded. Get and Restart are re-enabled either
                    // way.
                    bool b = x.Result == 0;
                    if (b)
                    {
                        _hwdConfig.Bin2Cls(_memData);
                        _hwsConfig = HWCameraConfig.GetStaticConfig(_hwdConfig.StaticType);
                    }
                    else
                    {
                        _hwsConfig = null;
                    }
                    pgHWSConfig.SelectedObject = _hwsConfig;
                    btnGet.IsEnabled = true;
                    btnSet.IsEnabled = b;
                    btnRestart.IsEnabled = true;
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void SetMem()
        {
            btnGet.IsEnabled = false;
            btnSet.IsEnabled = false;
            btnRestart.IsEnabled = false;

            // Serialized on the UI thread before the task starts, so the worker only reads the
            // buffer.
            _hwdConfig.Cls2Bin(_memData);
            int memLen = HWDConfig.ConstSize;
            Task.Factory.StartNew(() => QuarerenSDK.Quareren_UploadMem(_userHandle, _memType, _memData, memLen))
                .ContinueWith(x =>
                {
                    // Reading Result rethrows any fault from the upload on the UI thread.
                    MessageBox.Show(string.Format("{0}, {1}", LanguageManager.GetValue("HWCameraConfig"), LanguageManager.GetValue(x.Result < 0 ? "Fail" : "Success")));
                    btnGet.IsEnabled = true;
                    btnSet.IsEnabled = true;
                    btnRestart.IsEnabled = true;
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void btnGet_Click(object sender, RoutedEventArgs e)
        {
            GetMem();
        }

        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
            SetMem();
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            _ctl.Type = CtlType.CtlType_RestartCamera;
            // Sent directly on the UI thread, unlike Get and Set.
            QuarerenSDK.Quareren_SendControl(_userHandle, ref _ctl);
        }
    }
}
