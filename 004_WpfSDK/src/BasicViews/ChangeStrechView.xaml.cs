/*
 * A single reusable dialog edits stretch settings and a palette through a ClsAlgStrech shown in a
 * property grid. Each change is passed to the caller's callback. Instance creates the window
 * lazily. A user close only hides it. ForceClose truly closes it and drops the reference so a
 * later Instance access rebuilds it. ShowStrech detaches the handler, copies the caller's struct
 * and palette into the shared _clsAlgStrech, attaches the new callback, then blocks in ShowDialog.
 */
using MVVM;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using WpfSDK.SDKDef;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace WpfSDK.BasicViews
{
    public partial class ChangeStrechView : Window
    {
        private static ChangeStrechView __instance = null;
        private bool _forceClose = false;
        /// <summary>
        /// Cancelling the close and hiding keeps _clsAlgStrech and its grid binding alive for the
        /// next ShowStrech; only ForceClose lets a real close through.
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
        public static ChangeStrechView Instance
        {
            get
            {
                if (__instance == null)
                {
                    __instance = new ChangeStrechView();
                    __instance.Title = LanguageManager.GetValue("ConfigImage");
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
            __instance = null;
        }


        private readonly ClsAlgStrech _clsAlgStrech;
        private Callback_ChangeStrech _callbackChangeStrech;


        private ChangeStrechView()
        {
            this.RegisterCommands();

            InitializeComponent();

            _clsAlgStrech = new ClsAlgStrech();

            pgAlgStrech.SelectedObject = _clsAlgStrech;
        }

        private void _clsAlgStrech_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The callback gets the edited struct by ref. Its flags field names the property the
            // last setter changed. PaletteType2 supplies the palette as its raw int.
            if (_callbackChangeStrech != null)
                _callbackChangeStrech(ref _clsAlgStrech._strechControl, _clsAlgStrech.PaletteType2);
        }
        public void ShowStrech(ref strech_control strechControl, int paletteType, Callback_ChangeStrech callbackChangeStrech)
        {

            // Change runs the model's setters, which raise PropertyChanged. With the handler
            // detached, loading a new state reaches no callback, and the handler is never attached
            // twice.
            _clsAlgStrech.PropertyChanged -= _clsAlgStrech_PropertyChanged;

            _clsAlgStrech.Change(ref strechControl, paletteType);
            _callbackChangeStrech  = callbackChangeStrech;

            _clsAlgStrech.PropertyChanged += _clsAlgStrech_PropertyChanged;

            ShowDialog();
        }
    }
}
