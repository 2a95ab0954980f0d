/*
 * Lets the user view and edit a remote camera's settings page by page, and sends GPIO and shutter
 * commands, over an SDK user handle it logs out when the window closes. ShowConfig resets per-page
 * flags, loads the basic page and opens the window modally. Picking a tree item calls getInfo,
 * which fetches that page from the device once and shows it in the property grid. Edits raise
 * PropertyChanged, which marks the page in _changeArray. OK and Apply call setInfo for the page on
 * display, which writes only a marked page and clears or resets the flags by the result. One
 * instance is reused: closing only hides it unless ForceClose is used.
 */
using MVVM;
using System;
using System.ComponentModel;
using System.Windows;
using WpfSDK.SDKDef;
using static WpfSDK.SDKDef.QuarerenSDK;

namespace WpfSDK.BasicViews
{
    public partial class RemoteConfigView : Window
    {
        /// <summary>
        /// Backing field for the single shared window. ForceClose sets it back to null so the next
        /// Instance call builds a new window.
        /// </summary>
        private static RemoteConfigView __instance;
        /// <summary>
        /// Creates the window on first use and returns the same one until ForceClose runs.
        /// </summary>
        public static RemoteConfigView Instance
        {
            get
            {
                if (__instance == null)
                    __instance = new RemoteConfigView();
                return __instance;
            }
        }

        /// <summary>
        /// Set only by ForceClose; while false, OnClosing cancels the close and hides the window
        /// instead.
        /// </summary>
        private bool _forceClose;
        /// <summary>
        /// Editable page objects shown in the property grid; their PropertyChanged events feed
        /// _changeArray, and setInfo sends their _bin structs.
        /// </summary>
        private readonly CameraInfo _cameraInfo;
        /// <summary>
        /// Receives the raw structs read by the SDK get calls before Bin2Cls copies them into
        /// _cameraInfo.
        /// </summary>
        private readonly CameraInfo _tmpCameraInfo;
        /// <summary>
        /// Per-page flag, indexed by the CameraInfoType value, true once that page was read with a
        /// non-negative result; it also decides whether the grid is editable.
        /// </summary>
        private readonly bool[] _getArray;
        /// <summary>
        /// Per-page flag, indexed like _getArray, true while the page has edits not yet written to
        /// the device.
        /// </summary>
        private readonly bool[] _changeArray;
        /// <summary>
        /// SDK handle owned by this window while shown; -1 after logout.
        /// </summary>
        private int _userHandle;
        /// <summary>
        /// Page shown last, which OK and Apply write back.
        /// </summary>
        private CameraInfoType _infoType;
        private GpioOutput _gpioOutput;
        private CtlX _ctlx;
        private Ctl _ctl;

        /// <summary>
        /// Every close attempt logs out the handle and sets it to -1, so a second close does not
        /// log out again. Without ForceClose the close is cancelled and the window hidden, so it
        /// can be shown again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_userHandle >= 0) {
                Quareren_Logout(_userHandle);
                _userHandle = -1;
            }
            if (!_forceClose) {
                e.Cancel = true;
                this.Hide();
            }
            base.OnClosing(e);
        }
        /// <summary>
        /// A WPF window that has really closed cannot be shown again, so the instance is dropped
        /// and Instance will build a new one.
        /// </summary>
        public static void ForceClose()
        {
            if (__instance == null)
                return;

            __instance._forceClose = true;
            __instance.Close();
            __instance = null;
        }

        /// <summary>
        /// Both arrays hold CameraInfoType.Max entries so any page value below Max can index them.
        /// The same handler is attached to each of the twelve page objects and tells them apart by
        /// the sender's type.
        /// </summary>
        private RemoteConfigView()
        {
            MaterialDesignWindow.RegisterCommands(this);
            InitializeComponent();
            _cameraInfo = new CameraInfo();
            _tmpCameraInfo = new CameraInfo();
            _changeArray = new bool[(int)CameraInfoType.Max];
            _getArray = new bool[(int)CameraInfoType.Max];
            _cameraInfo.BasicInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.FixInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.NetworkInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.TimeInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.TvoutInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.OSDInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.SerialPortInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.GpioInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.OutputInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.FFCInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.DestripInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _cameraInfo.DenoiseInfo.PropertyChanged += CameraInfo_PropertyChanged;
            _gpioOutput = new GpioOutput();
            gridGpioOutput.DataContext = _gpioOutput;
        }
        /// <summary>
        /// Maps the sender's type to its page index and marks that page as changed; senders of
        /// other types change nothing.
        /// </summary>
        private void CameraInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is CameraBasicInfo)
                _changeArray[(int)CameraInfoType.BasicInfo] = true;
            else if (sender is FixInfo)
                _changeArray[(int)CameraInfoType.FixInfo] = true;
            else if (sender is CameraNetworkInfo)
                _changeArray[(int)CameraInfoType.NetworkInfo] = true;
            else if (sender is CameraTimeInfo)
                _changeArray[(int)CameraInfoType.TimeInfo] = true;
            else if (sender is TvoutInfo)
                _changeArray[(int)CameraInfoType.TvoutInfo] = true;
            else if (sender is CameraOSDInfo)
                _changeArray[(int)CameraInfoType.OSDInfo] = true;
            else if (sender is SerialPortInfo)
                _changeArray[(int)CameraInfoType.SerialPortInfo] = true;
            else if (sender is GpioInfo)
                _changeArray[(int)CameraInfoType.GpioInfo] = true;
            else if (sender is CameraOutputInfo)
                _changeArray[(int)CameraInfoType.OutputInfo] = true;
            else if (sender is FFCInfo)
                _changeArray[(int)CameraInfoType.FFCInfo] = true;
            else if (sender is IRDestripConfig)
                _changeArray[(int)CameraInfoType.DestripInfo] = true;
            else if (sender is IRDenoiseConfig)
                _changeArray[(int)CameraInfoType.DenoiseInfo] = true;
        }
        /// <summary>
        /// Callers must pass a handle already logged in; this window logs it out when closed. Both
        /// flag arrays are cleared, so every page is read again from the device and edits from an
        /// earlier session are not sent. The tree handler is detached while the grid is cleared and
        /// the basic page loaded, then attached again before the window opens modally.
        /// </summary>
        public void ShowConfig(int userHandle, ref SDKDef.CameraBasicInfo basicInfo)
        {
            _userHandle = userHandle;
            tviDefault.IsSelected = true;
            for (int ci = 0; ci < (int)CameraInfoType.Max; ci++) {
                _getArray[ci] = false;
                _changeArray[ci] = false;
            }
            tvConfig.SelectedItemChanged -= tvConfig_SelectedItemChanged;
            pgConfig.SelectedObject = null;
            getInfo(CameraInfoType.BasicInfo);
            tvConfig.SelectedItemChanged += tvConfig_SelectedItemChanged;
            this.Title = String.Format("{0}, {1}, {2}", LanguageManager.GetValue("ConfigDevice"), basicInfo.CameraName, basicInfo.CameraId);
            this.ShowDialog();
        }

        /// <summary>
        /// Only the page on display is written; changes marked on other pages are not sent from
        /// here. The close then hides the window and logs out.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            setInfo(_infoType);
            this.Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Writes the page on display and keeps the window open.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            setInfo(_infoType);
        }

        /// <summary>
        /// ret starts at -1, so a page already read is not fetched again and keeps its edited
        /// values. Each case calls the SDK getter for that page, and only a return of 0 copies the
        /// raw struct into the editable object. Example: the first visit to NetworkInfo with return
        /// 0 fills the grid and sets its _getArray flag; a second visit skips the call, leaves the
        /// flag true and shows the same object.
        /// </summary>
        private void getInfo(CameraInfoType infoType)
        {
            int ret = -1;
            object objectInfo = null;
            bool getted = _getArray[(int)infoType];
            switch (infoType)
            {
                case CameraInfoType.BasicInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetCameraBasicInfo(_userHandle, ref _tmpCameraInfo.BasicInfo._bin);
                        if (ret == 0)
                            _cameraInfo.BasicInfo.Bin2Cls(ref _tmpCameraInfo.BasicInfo._bin);
                        objectInfo = _cameraInfo.BasicInfo;
                    }
                    break;
                case CameraInfoType.FixInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetFixInfo(_userHandle, ref _tmpCameraInfo.FixInfo._bin);
                        if (ret == 0)
                            _cameraInfo.FixInfo.Bin2Cls(ref _tmpCameraInfo.FixInfo._bin);
                        objectInfo = _cameraInfo.FixInfo;
                    }
                    break;
                case CameraInfoType.NetworkInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetCameraNetworkInfo(_userHandle, ref _tmpCameraInfo.NetworkInfo._bin);
                        if (ret == 0)
                            _cameraInfo.NetworkInfo.Bin2Cls(ref _tmpCameraInfo.NetworkInfo._bin);
                        objectInfo = _cameraInfo.NetworkInfo;
                    }
                    break;
                case CameraInfoType.TimeInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetCameraTimeInfo(_userHandle, ref _tmpCameraInfo.TimeInfo._bin);
                        if (ret == 0)
                            _cameraInfo.TimeInfo.Bin2Cls(ref _tmpCameraInfo.TimeInfo._bin);
                        objectInfo = _cameraInfo.TimeInfo;
                    }
                    break;
                case CameraInfoType.TvoutInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetTvoutInfo(_userHandle, ref _tmpCameraInfo.TvoutInfo._bin);
                        if (ret == 0)
                            _cameraInfo.TvoutInfo.Bin2Cls(ref _tmpCameraInfo.TvoutInfo._bin);
                        objectInfo = _cameraInfo.TvoutInfo;
                    }
                    break;
                case CameraInfoType.OSDInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetCameraOSDInfo(_userHandle, ref _tmpCameraInfo.OSDInfo._bin);
                        if (ret == 0)
                            _cameraInfo.OSDInfo.Bin2Cls(ref _tmpCameraInfo.OSDInfo._bin);
                        objectInfo = _cameraInfo.OSDInfo;
                    }
                    break;
                case CameraInfoType.OutputInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetCameraOutputInfo(_userHandle, ref _tmpCameraInfo.OutputInfo._bin);
                        if (ret == 0)
                            _cameraInfo.OutputInfo.Bin2Cls(ref _tmpCameraInfo.OutputInfo._bin);
                        objectInfo = _cameraInfo.OutputInfo;
                    }
                    break;
                case CameraInfoType.SerialPortInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetSerialPortInfo(_userHandle, ref _tmpCameraInfo.SerialPortInfo._bin);
                        if (ret == 0)
                            _cameraInfo.SerialPortInfo.Bin2Cls(ref _tmpCameraInfo.SerialPortInfo._bin);
                        objectInfo = _cameraInfo.SerialPortInfo;
                    }
                    break;
                case CameraInfoType.GpioInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetGpioInfo(_userHandle, ref _tmpCameraInfo.GpioInfo._bin);
                        if (ret == 0)
                            _cameraInfo.GpioInfo.Bin2Cls(ref _tmpCameraInfo.GpioInfo._bin);
                        objectInfo = _cameraInfo.GpioInfo;
                    }
                    break;
                case CameraInfoType.FFCInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetFFCInfo(_userHandle, ref _tmpCameraInfo.FFCInfo._bin);
                        if (ret == 0)
                            _cameraInfo.FFCInfo.Bin2Cls(ref _tmpCameraInfo.FFCInfo._bin);
                        objectInfo = _cameraInfo.FFCInfo;
                    }
                    break;
                case CameraInfoType.DestripInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetDestripInfo(_userHandle, ref _tmpCameraInfo.DestripInfo._bin);
                        if (ret == 0)
                            _cameraInfo.DestripInfo.Bin2Cls(ref _tmpCameraInfo.DestripInfo._bin);
                        objectInfo = _cameraInfo.DestripInfo;
                    }
                    break;
                case CameraInfoType.DenoiseInfo:
                    {
                        if (!getted)
                            ret = Quareren_GetDenoiseInfo(_userHandle, ref _tmpCameraInfo.DenoiseInfo._bin);
                        if (ret == 0)
                            _cameraInfo.DenoiseInfo.Bin2Cls(ref _tmpCameraInfo.DenoiseInfo._bin);
                        objectInfo = _cameraInfo.DenoiseInfo;
                    }
                    break;
            }
            // A non-negative return marks the page as read; a negative one leaves it unread so the
            // next visit tries again.
            if (ret >= 0)
                _getArray[(int)infoType] = true;
            _infoType = infoType;
            // The Test page has no case above and no settings object; it swaps the property grid
            // for the test panel instead.
            if (infoType == CameraInfoType.Test) {
                pgConfig.Visibility = Visibility.Collapsed;
                gridTest.Visibility = Visibility.Visible;
            }
            else {
                pgConfig.Visibility = Visibility.Visible;
                gridTest.Visibility = Visibility.Collapsed;
                pgConfig.SelectedObject = objectInfo;
                // A page whose read failed is shown disabled, so no edits can be made to values
                // not loaded from the device.
                pgConfig.IsEnabled = _getArray[(int)infoType];
            }
        }
        /// <summary>
        /// A page with no pending edits makes no SDK call. Each case sends the edited object's raw
        /// struct with the matching SDK setter.
        /// </summary>
        private void setInfo(CameraInfoType infoType)
        {
            if (!_changeArray[(int)infoType])
                return;
            int ret = -1;
            switch (infoType)
            {
                case CameraInfoType.BasicInfo:
                    ret = Quareren_SetCameraBasicInfo(_userHandle, ref _cameraInfo.BasicInfo._bin);
                    break;
                case CameraInfoType.FixInfo:
                    ret = Quareren_SetFixInfo(_userHandle, ref _cameraInfo.FixInfo._bin);
                    break;
                case CameraInfoType.NetworkInfo:
                    ret = Quareren_SetCameraNetworkInfo(_userHandle, ref _cameraInfo.NetworkInfo._bin);
                    break;
                case CameraInfoType.TimeInfo:
                    ret = Quareren_SetCameraTimeInfo(_userHandle, ref _cameraInfo.TimeInfo._bin);
                    break;
                case CameraInfoType.TvoutInfo:
                    ret = Quareren_SetTvoutInfo(_userHandle, ref _cameraInfo.TvoutInfo._bin);
                    break;
                case CameraInfoType.OSDInfo:
                    ret = Quareren_SetCameraOSDInfo(_userHandle, ref _cameraInfo.OSDInfo._bin);
                    break;
                case CameraInfoType.SerialPortInfo:
                    ret = Quareren_SetSerialPortInfo(_userHandle, ref _cameraInfo.SerialPortInfo._bin);
                    break;
                case CameraInfoType.GpioInfo:
                    ret = Quareren_SetGpioInfo(_userHandle, ref _cameraInfo.GpioInfo._bin);
                    break;
                case CameraInfoType.OutputInfo:
                    ret = Quareren_SetCameraOutputInfo(_userHandle, ref _cameraInfo.OutputInfo._bin);
                    break;
                case CameraInfoType.FFCInfo:
                    ret = Quareren_SetFFCInfo(_userHandle, ref _cameraInfo.FFCInfo._bin);
                    break;
                case CameraInfoType.DestripInfo:
                    ret = Quareren_SetDestripInfo(_userHandle, ref _cameraInfo.DestripInfo._bin);
                    break;
                case CameraInfoType.DenoiseInfo:
                    ret = Quareren_SetDenoiseInfo(_userHandle, ref _cameraInfo.DenoiseInfo._bin);
                    break;
            }
            // On success the page is no longer marked changed. On failure it is marked unread and
            // the grid is disabled, so the next visit to the page reads it again from the device.
            if (ret >= 0)
                _changeArray[(int)infoType] = false;
            else
            {
                _getArray[(int)infoType] = false;
                pgConfig.IsEnabled = false;
            }
        }
        /// <summary>
        /// The tree item's Tag must hold a CameraInfoType; selecting nothing does nothing.
        /// </summary>
        private void tvConfig_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var tviSelect = tvConfig.SelectedItem as System.Windows.Controls.TreeViewItem;
            if (tviSelect == null)
                return;
            CameraInfoType infoType = (CameraInfoType)tviSelect.Tag;
            getInfo(infoType);
        }

        /// <summary>
        /// _gpioOutput is bound to the GPIO panel, so its _bin holds what the user entered. Only
        /// the type and GPIO member of the reused _ctlx are set; the SDK result is not checked.
        /// </summary>
        private void btnSetGpioOutput_Click(object sender, RoutedEventArgs e)
        {
            _ctlx.Type = CtlXType.CtlXType_SetGpioOutput;
            _ctlx.GpioOutput = _gpioOutput._bin;
            Quareren_SendControlX(_userHandle, ref _ctlx);
        }
        /// <summary>
        /// Reuses _ctl and sets only the control type and shutter state; the result of the call is
        /// not checked.
        /// </summary>
        private void btnShutterOpen_Click(object sender, RoutedEventArgs e)
        {
            _ctl.Type = CtlType.CtlType_MoveShutter;
            _ctl.ShutterState = (int)ShutterState.open;
            Quareren_SendControl(_userHandle, ref _ctl);
        }
        private void btnShutterClose_Click(object sender, RoutedEventArgs e)
        {
            _ctl.Type = CtlType.CtlType_MoveShutter;
            _ctl.ShutterState = (int)ShutterState.shut;
            Quareren_SendControl(_userHandle, ref _ctl);
        }
    }
}
