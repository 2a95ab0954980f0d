/*
 * Provides one reusable settings window that shows three sections of the shared configuration
 * service, head, device and save, in three property grids. The grids edit the service's own
 * section objects. Every close, whether it only hides the window or is a real close, calls
 * SaveRefresh on the service.
 */
namespace IRToolPro.Views
{
    using System.Windows;
    using MVVM;
    using IRToolPro.ConfigDef;
    using System.ComponentModel;

    public partial class ConfigSystemView : Window
    {
        /// <summary>
        /// Shared window, built on first access and cleared only by ForceClose.
        /// </summary>
        private static ConfigSystemView __instance;
        private bool _forceClose;
        private readonly ConfigService _configService;
        private readonly ClsHead _clsHead;
        private readonly ClsDevice _clsDevice;
        private readonly ClsSave _clsSave;

        public static ConfigSystemView Instance
        {
            get
            {
                if (__instance == null)
                {
                    __instance = new ConfigSystemView();
                    __instance.Owner = App.Instance.ShellView;
                }
                return __instance;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (_forceClose == false)
            {
                // Moves focus to the first tab before hiding the window.
                rbTab1.Focus();
                e.Cancel = true;
                this.Hide();
            }
            // Runs on both the hide and the real close, so edits are saved each time the window
            // closes.
            _configService.SaveRefresh();
            base.OnClosing(e);
        }

        public static void ForceClose()
        {
            if (__instance == null)
                return;
            __instance._forceClose = true;
            __instance.Close();
            __instance = null;
        }
        private ConfigSystemView()
        {
            MaterialDesignWindow.RegisterCommands(this);
            InitializeComponent();
            Owner = App.Instance.ShellView;

            _configService = App.Instance.configService;
            // These are the service's own section objects, so grid edits change the live
            // configuration.
            _clsHead = _configService._clsHead;
            _clsDevice = _configService._clsDevice;
            _clsSave = _configService._clsSave;

            pgHead.SelectedObject = _clsHead;
            pgDevice.SelectedObject = _clsDevice;
            pgSave.SelectedObject = _clsSave;
            Title = string.Format(LanguageManager.GetValue("ConfigSystem"));
        }
    }
}
