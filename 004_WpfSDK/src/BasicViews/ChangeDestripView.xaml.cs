/*
 * A single reusable dialog edits an IRDestripConfig in a property grid and passes every edit to a
 * caller's callback. Instance creates the window on first use. A user close only hides it, so the
 * window and its _config are reused. ForceClose really closes it and clears the reference.
 * ShowConfig rebinds the change handler around loading the caller's data, then blocks in
 * ShowDialog.
 */
using MVVM;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using WpfSDK.SDKDef;

namespace WpfSDK.BasicViews
{
    public partial class ChangeDestripView : Window
    {
        private static ChangeDestripView __instance = null;
        private bool _forceClose = false;
        /// <summary>
        /// A user close is cancelled and turned into a hide. Only ForceClose, which sets
        /// _forceClose before calling Close, lets the window actually close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_forceClose)
            {
                e.Cancel = true;
                this.Hide();
            }
            base.OnClosing(e);
        }
        public static ChangeDestripView Instance
        {
            get
            {
                if (__instance == null)
                {
                    __instance = new ChangeDestripView();
                    __instance.Title = LanguageManager.GetValue("ConfigDestrip");
                }
                return __instance;
            }
        }
        public static void ForceClose()
        {
            if (__instance == null)
                return;
            __instance._forceClose = true;
            __instance.Close();
            // With the reference cleared, the next Instance access builds a new window.
            __instance = null;
        }


        private readonly IRDestripConfig _config;
        private Callback_ChangeDestrip _callback;


        private ChangeDestripView()
        {
            this.RegisterCommands();

            InitializeComponent();

            _config = new IRDestripConfig();

            // The grid edits this one object for the window's whole lifetime, so ShowConfig
            // refills it in place rather than replacing it.
            pgConfig.SelectedObject = _config;
        }

        private void _config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_callback != null)
                _callback(_config);
        }
        public void ShowConfig(IRDestripConfig config, Callback_ChangeDestrip callback)
        {
            // Detaching first keeps notifications raised while _config is refilled from reaching
            // the previous callback. Pairing -= with += also keeps the handler attached only once,
            // however often ShowConfig runs.
            _config.PropertyChanged -= _config_PropertyChanged;

            _config.Bin2Cls(ref config._bin);
            _callback = callback;

            _config.PropertyChanged += _config_PropertyChanged;

            ShowDialog();
        }
    }
}
