/*
 * Offers maintenance actions for one remote camera over an SDK user handle: factory restore,
 * restart, file upload after checking the file, and download of device files into a local folder.
 * ShowDebug stores the handle and the camera's basic info, passes the handle and software id to
 * the embedded debug view, then opens the window modally. The upload and download handlers rely on
 * that stored basic info for the camera id, data size and software id. As with the config window,
 * one instance is reused: closing logs out the handle and only hides the window unless ForceClose
 * is used.
 */
using Microsoft.Win32;
using MVVM;
using System;
using System.ComponentModel;
using System.Windows;
using WpfSDK.SDKDef;
using static WpfSDK.SDKDef.QuarerenAlg;
using static WpfSDK.SDKDef.QuarerenSDK;

namespace WpfSDK.BasicViews
{
    public partial class RemoteDebugView : Window
    {
        private static RemoteDebugView __instance;
        public static RemoteDebugView Instance
        {
            get
            {
                if (__instance == null)
                    __instance = new RemoteDebugView();
                return __instance;
            }
        }

        private bool _forceClose;
        private int _userHandle;
        /// <summary>
        /// Copy of the camera info given to ShowDebug; the upload check and download paths read
        /// from it.
        /// </summary>
        private SDKDef.CameraBasicInfo _basicInfo;
        private Ctl _ctl;

        /// <summary>
        /// Logs out the handle once, then cancels the close and hides the window unless ForceClose
        /// asked for a real close.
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
        /// Sets the flag so OnClosing lets the close go through, then drops the instance because a
        /// closed window cannot be shown again.
        /// </summary>
        public static void ForceClose()
        {
            if (__instance == null)
                return;

            __instance._forceClose = true;
            __instance.Close();
            __instance = null;
        }

        private RemoteDebugView()
        {
            MaterialDesignWindow.RegisterCommands(this);
            InitializeComponent();
        }
        public void ShowDebug(int userHandle, ref SDKDef.CameraBasicInfo basicInfo)
        {
            _userHandle = userHandle;
            _basicInfo = basicInfo;
            debugCustView.Init(userHandle, basicInfo.SoftwareId);
            this.Title = String.Format("{0}, {1}, {2}", LanguageManager.GetValue("MaintenDevice"), basicInfo.CameraName, basicInfo.CameraId);
            this.ShowDialog();
        }

        private void btnChooseFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = false;
            ofd.DefaultExt = ".bin";
            ofd.Filter = "(*.bin, *.bad)|*.bin;*.bad";
            var result = ofd.ShowDialog();
            if (result.HasValue && result.Value)
                txtFile.Text = ofd.FileName;
        }
        /// <summary>
        /// Asks for confirmation first; a negative SDK result is reported as failure, anything else
        /// as success.
        /// </summary>
        private void btnRestoreFactory_Click(object sender, RoutedEventArgs e)
        {
            string[] msgArray = new string[] { "RestoreFactory", "Success", "Failure" };
            string[] valArray = new string[msgArray.Length];
            LanguageManager.GetValues(msgArray, valArray);
            if (MessageBox.Show(valArray[0], "", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                return;
            _ctl.Type = CtlType.CtlType_RestoreFactory;
            var ret = Quareren_SendControl(_userHandle, ref _ctl);
            MessageBox.Show(String.Format("{0}, {1}", valArray[0], ret < 0 ? valArray[2] : valArray[1]));
        }
        /// <summary>
        /// The message appears only when the SDK returns 0; any other result shows nothing.
        /// </summary>
        private void btnRestartCamera_Click(object sender, RoutedEventArgs e)
        {
            string[] msgArray = new string[] { "RestartDevice", "Waiting" };
            string[] valArray = new string[msgArray.Length];
            LanguageManager.GetValues(msgArray, valArray);
            _ctl.Type = CtlType.CtlType_RestartCamera;
            var ret = Quareren_SendControl(_userHandle, ref _ctl);
            if (ret == 0)
                MessageBox.Show(String.Format("{0}, {1}", valArray[0], valArray[1]));
        }
        /// <summary>
        /// valArray index 3 is the message for an unknown file type, 4 for a firmware name mismatch
        /// and 5 for a failed .bad check. cs stays -1 unless a check passes, and then the upload is
        /// skipped. The suffix test is case-sensitive, so ".BIN" counts as an unknown type.
        /// </summary>
        private void btnUploadFile_Click(object sender, RoutedEventArgs e)
        {
            string[] msgArray = new string[] { "UploadFile", "Success", "Failure", "InvalidFile", "InvalidBin", "InvalidBad", "InvalidCust", "InvalidCust2" };
            string[] valArray = new string[msgArray.Length];
            LanguageManager.GetValues(msgArray, valArray);
            string value = txtFile.Text;
            int cs = -1;
            string msgInfo = valArray[3];
            if (value.EndsWith(".bin"))
            {
                string softId = value.Substring(value.LastIndexOf("\\") + 1, 5), cameraSoftId = _basicInfo.SoftwareId.Substring(0, 5);
                int r;
                if (softId.StartsWith("IRAPP"))
                    r = 0;
                else if (softId == cameraSoftId)
                    r = 0;
                else
                    r = -8;
                if (r == 0)
                    cs = 0;
                else
                    msgInfo = valArray[4];
            }
            else if (value.EndsWith(".bad"))
            {
                // The header is filled with this camera's id and data size, so Com_CheckFile must
                // return 0 for the file to be taken for this camera.
                var bf = new bad_file_header();
                bf.camera_id = _basicInfo.CameraId;
                bf.width = (UInt16)_basicInfo.DataWidth;
                bf.height = (UInt16)_basicInfo.DataHeight;
                if (Com_CheckFile(value, ref bf) == 0)
                {
                    cs = (int)xxxcamerafile.bad;
                }
                else
                    msgInfo = valArray[5];
            }
            if (cs < 0)
            {
                MessageBox.Show(msgInfo);
                return;
            }
            int ret = Quareren_UploadFile(_userHandle, value, cs);
            msgInfo = String.Format("{0}, {1}", valArray[0], ret < 0 ? valArray[2] : valArray[1]);
            MessageBox.Show(msgInfo);
        }

        /// <summary>
        /// Builds the path as DataManual\CameraId with an extension chosen by the file type; any
        /// other type leaves the path empty and nothing happens. CreateDirectory is a no-op when
        /// the folder exists. Only a return of exactly 0 counts as success, and the result goes to
        /// txtEcho, not a message box.
        /// </summary>
        private void downloadFile(xxxcamerafile ft)
        {
            string[] msgArray = new string[] { "Download", "Success", "Fail" };
            string[] valArray = new string[msgArray.Length];
            LanguageManager.GetValues(msgArray, valArray);
            int ret;
            string path = "";
            if (xxxcamerafile.log == ft)
                path = String.Format("{0}\\{1}.log", AppStatic.DataManual, _basicInfo.CameraId);
            else if (xxxcamerafile.bad == ft)
                path = String.Format("{0}\\{1}.bad", AppStatic.DataManual, _basicInfo.CameraId);
            else if (xxxcamerafile.cust == ft)
                path = String.Format("{0}\\{1}.cust", AppStatic.DataManual, _basicInfo.CameraId);
            else if (xxxcamerafile.cust2 == ft)
                path = String.Format("{0}\\{1}.cust2", AppStatic.DataManual, _basicInfo.CameraId);
            if (path != "")
            {
                System.IO.Directory.CreateDirectory(AppStatic.DataManual);
                ret = Quareren_DownloadFile(_userHandle, path, (int)ft);
                var msg = String.Format("{0}, {1}, {2}", valArray[0], ret == 0 ? valArray[1] : valArray[2], path);
                txtEcho.Text = msg;
            }
        }
        private void btnDownloadLog_Click(object sender, RoutedEventArgs e)
        {
            downloadFile(xxxcamerafile.log);
        }
        private void btnDownloadCust_Click(object sender, RoutedEventArgs e)
        {
            downloadFile(xxxcamerafile.cust);
        }
        private void btnDownloadCust2_Click(object sender, RoutedEventArgs e)
        {
            downloadFile(xxxcamerafile.cust2);
        }
        private void btnDownloadBad_Click(object sender, RoutedEventArgs e)
        {
            downloadFile(xxxcamerafile.bad);
        }
    }
}
