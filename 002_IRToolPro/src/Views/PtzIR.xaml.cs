/*
 * Controls a camera's pan-tilt head and lights from a panel. Direction buttons start motion on
 * mouse down and stop it on mouse up at the slider's speed, and preset rows send a goto or set
 * with their preset id. Two light groups exist: one sets a supplement light through the HK device
 * and keeps its state in _visLight, the other sends a light mode as a preset-goto code and sets
 * brightness through the device. Calls that may block run on a worker task and re-enable their
 * controls on the UI thread through the captured synchronization context, and the pan-tilt read
 * and set buttons share the one record in _ctlx.
 */
namespace IRToolPro.Views
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using CoreDef;
    using WpfSDK.HKDef;
    using WpfSDK.SDKDef;

    /// <summary>
    /// PtzIR.xaml 的交互逻辑
    /// </summary>
    public partial class PtzIR : UserControl
    {
        /// <summary>
        /// _device takes the pan-tilt, preset and control commands; _hkDevice is the device's
        /// visHKDevice and is used only for the supplement light.
        /// </summary>
        private readonly QuarerenWarden _device;
        private readonly HKDevice _hkDevice;
        /// <summary>
        /// Set while either brightness slider is being dragged and cleared when the drag ends.
        /// </summary>
        private bool _isSliderDragStarted;
        /// <summary>
        /// The speed sent with every move and stop command; it starts at 32 and follows the slider.
        /// </summary>
        private byte _ptzSpeed;
        /// <summary>
        /// Fields set by one command stay in this record until another command overwrites them.
        /// </summary>
        private CtlX _ctlx;

        /// <summary>
        /// Bound to gridPTZInfo: curP and curT show the position that was read, and toP and toT
        /// hold the targets to send.
        /// </summary>
        private readonly PtzInfo _ptzInfo;

        public PtzIR(QuarerenWarden device)
        {
            InitializeComponent();
            _device = device;
            _hkDevice = device.visHKDevice;
            // The slider is set before its handler is attached, so the start value does not go
            // through sliderSpeed_ValueChanged.
            _ptzSpeed = 32;
            sliderSpeed.Value = _ptzSpeed;
            sliderSpeed.ValueChanged += sliderSpeed_ValueChanged;

            _ptzInfo = new PtzInfo();
            gridPTZInfo.DataContext = _ptzInfo;

            // The preset grid shows the shared PresetInfo.Infos list; the buttons in each row get
            // their preset from their DataContext.
            dgPreset.ItemsSource = PresetInfo.Infos;
            // Created once and reused for every get and set of the supplement light.
            _visLight = new SupplementLight { version = "2.0" };
            // Localized in this order so that index 0 is auto, 1 is open and 2 is close, matching
            // the codes chosen in the selection handler.
            string[] texts = new string[] { "LightModeAuto", "LightModeOpen", "LightModeClose" };
            string[] texts1 = new string[texts.Length];
            MVVM.LanguageManager.GetValues(texts, texts1);
            yrh600ef_cmbLightMode.ItemsSource = texts1;
            // Selected before the handler is attached, so the start value sends no command to the
            // device.
            yrh600ef_cmbLightMode.SelectedIndex = 2;
            yrh600ef_cmbLightMode.SelectionChanged += yrh600ef_cmbLightMode_SelectionChanged;

        }


        #region yrh600cd.70

        private readonly SupplementLight _visLight;


        private void yrh600cd_setVisLight()
        {
            // Both controls stay disabled until the device call returns, so no second change is
            // sent in the meantime.
            yrh600cd_cbLightEnable.IsEnabled = false;
            yrh600cd_sliderLightBrightness.IsEnabled = false;
            // Every send sets brightness regulation to manual, along with the mode and brightness
            // already in _visLight.
            _visLight.mixedLightBrightnessRegulatMode =
                SupplementLight.RegulatMode.manual;
            Task.Factory.StartNew(new Func<bool>(() =>
            {
                return _hkDevice.SetSupplementLight(_visLight);
            })).ContinueWith(new Action<Task<bool>>(x =>
            {
                // Runs on the UI thread and re-enables the controls whatever the call returned.
                yrh600cd_cbLightEnable.IsEnabled = true;
                yrh600cd_sliderLightBrightness.IsEnabled = true;
            }), TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Reads the light on a worker and copies only the mode, white brightness and IR brightness
        /// into _visLight; its other fields keep their values.
        /// </summary>
        public void yrh600cd_getVisLight()
        {
            yrh600cd_cbLightEnable.IsEnabled = false;
            yrh600cd_sliderLightBrightness.IsEnabled = false;
            Task.Factory.StartNew(new Func<bool>(() =>
            {
                SupplementLight light;
                var getResult = _hkDevice.GetSupplementLight(out light);
                if (getResult)
                {
                    _visLight.supplementLightMode = light.supplementLightMode;
                    _visLight.whiteLightBrightness = light.whiteLightBrightness;
                    _visLight.irLightBrightness = light.irLightBrightness;
                }

                return getResult;
            })).ContinueWith(new Action<Task<bool>>(x =>
            {
                // On a failed read the controls keep their previous values.
                if (x.Result)
                {
                    yrh600cd_sliderLightBrightness.Value = _visLight.whiteLightBrightness;
                    // The box is ticked only for the colorVuWhiteLight mode; any other mode shows
                    // it unticked.
                    var checkValue = _visLight.supplementLightMode == SupplementLight.SupplementMode.colorVuWhiteLight;
                    yrh600cd_cbLightEnable.IsChecked = checkValue;
                }

                yrh600cd_cbLightEnable.IsEnabled = true;
                yrh600cd_sliderLightBrightness.IsEnabled = true;
            }), TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void yrh600cd_cbLightEnable_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate box counts as unticked and selects the close mode.
            var isChecked = yrh600cd_cbLightEnable.IsChecked ?? false;
            _visLight.supplementLightMode = isChecked
                ? SupplementLight.SupplementMode.colorVuWhiteLight
                : SupplementLight.SupplementMode.close;

            yrh600cd_setVisLight();
        }

        private void yrh600cd_sliderLightBrightness_DragStarted(object sender, DragStartedEventArgs e)
        {
            _isSliderDragStarted = true;
        }

        private void yrh600cd_sliderLightBrightness_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var brightness = Convert.ToInt32(yrh600cd_sliderLightBrightness.Value);
            var doubleBrightness = yrh600cd_sliderLightBrightness.Value;

            // The value sent comes from the (int) cast, which truncates; for example 49.7 gives
            // 49.
            _visLight.whiteLightBrightness = (int)doubleBrightness;
            yrh600cd_setVisLight();

            _isSliderDragStarted = false;
        }

        #endregion

        #region yrh600ef.4XX

        private void yrh600ef_sliderLightBrightness_DragStarted(object sender, DragStartedEventArgs e)
        {
            _isSliderDragStarted = true;
        }


        private void yrh600ef_sliderLightBrightness_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var brightness = Convert.ToInt32(yrh600ef_sliderLightBrightness.Value);
            var doubleBrightness = yrh600ef_sliderLightBrightness.Value;

            // The cast truncates, for example 128.9 gives 128, and the value goes to the device as
            // one byte.
            yrh600ef_setVisLight((byte)doubleBrightness);

            _isSliderDragStarted = false;
        }

        private void yrh600ef_setVisLight(byte bri)
        {
            yrh600ef_sliderLightBrightness.IsEnabled = false;
            // Only this slider is disabled during the call, and the continuation re-enables it
            // whatever the result.
            Task.Factory.StartNew(new Func<int>(() =>
            {
                return _device.yrh600ef_setVisLight(bri);
            })).ContinueWith(new Action<Task<int>>(x =>
            {
                yrh600ef_sliderLightBrightness.IsEnabled = true;
            }), TaskScheduler.FromCurrentSynchronizationContext());
        }


        private void yrh600ef_cmbLightMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //S_AUTO = 131,  #自动（黑夜开启灯光）
            //        S_OPEN = 132,  #总是打开灯光
            //        S_CLOSE = 133
            var mode = yrh600ef_cmbLightMode.SelectedIndex;
            // Index 0 sends 131, index 1 sends 132 and any other index sends 133, each as a
            // preset-goto number.
            byte act = 0x00;
            if (mode == 0)
            {
                act = 131;
            }
            else if (1 == mode)
            {
                act = 132;
            }
            else
            {
                act = 133;
            }
            // Sent straight away on the UI thread on each change.
            _device.PtzControl(ePtzAction.PresetGoto, act);
        }

        #endregion


        #region Ptz

        private void sliderSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates, so for example a slider value of 40.6 gives speed 40.
            _ptzSpeed = (byte)sliderSpeed.Value;
        }

        private void ptz_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The button's Tag names the direction; a tag not listed sends nothing, yet the press
            // is still marked handled.
            var tag = (sender as Button).Tag as string;
            switch (tag)
            {
                case "Left":
                    _device.PtzControl(ePtzAction.MoveLeft, _ptzSpeed); break;
                case "Right":
                    _device.PtzControl(ePtzAction.MoveRight, _ptzSpeed); break;
                case "Up":
                    _device.PtzControl(ePtzAction.MoveUp, _ptzSpeed); break;
                case "Down":
                    _device.PtzControl(ePtzAction.MoveDown, _ptzSpeed); break;
                case "LeftUp":
                    _device.PtzControl(ePtzAction.MoveLeftUp, _ptzSpeed); break;
                case "RightUp":
                    _device.PtzControl(ePtzAction.MoveRightUp, _ptzSpeed); break;
                case "LeftDown":
                    _device.PtzControl(ePtzAction.MoveLeftDown, _ptzSpeed); break;
                case "RightDown":
                    _device.PtzControl(ePtzAction.MoveRightDown, _ptzSpeed); break;
            }
            // Marking the press handled keeps it from reaching the button's own mouse handling.
            e.Handled = true;
        }

        private void ptz_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Uses the same tag mapping as the press handler, so the stop names the same action
            // that was started.
            var tag = (sender as Button).Tag as string;
            switch (tag)
            {
                case "Left":
                    _device.PtzControl_Stop(ePtzAction.MoveLeft, _ptzSpeed); break;
                case "Right":
                    _device.PtzControl_Stop(ePtzAction.MoveRight, _ptzSpeed); break;
                case "Up":
                    _device.PtzControl_Stop(ePtzAction.MoveUp, _ptzSpeed); break;
                case "Down":
                    _device.PtzControl_Stop(ePtzAction.MoveDown, _ptzSpeed); break;
                case "LeftUp":
                    _device.PtzControl_Stop(ePtzAction.MoveLeftUp, _ptzSpeed); break;
                case "RightUp":
                    _device.PtzControl_Stop(ePtzAction.MoveRightUp, _ptzSpeed); break;
                case "LeftDown":
                    _device.PtzControl_Stop(ePtzAction.MoveLeftDown, _ptzSpeed); break;
                case "RightDown":
                    _device.PtzControl_Stop(ePtzAction.MoveRightDown, _ptzSpeed); break;
            }
            e.Handled = true;
        }


        private void btnPresetGoto_Click(object sender, RoutedEventArgs e)
        {
            // Each preset row's button has that row's PresetInfo as its DataContext; anything else
            // returns without sending a command.
            var presetInfo = (sender as FrameworkElement).DataContext as PresetInfo;
            if (presetInfo == null)
                return;

            // The preset id goes to the device as one byte.
            _device.PtzControl(ePtzAction.PresetGoto, (byte)presetInfo.PresetId);
        }

        private void btnPresetSet_Click(object sender, RoutedEventArgs e)
        {

            var presetInfo = (sender as FrameworkElement).DataContext as PresetInfo;
            if (presetInfo == null)
                return;

            // Same lookup as the goto button, but with the PresetSet action.
            _device.PtzControl(ePtzAction.PresetSet, (byte)presetInfo.PresetId);
        }


        private void btnGetPtz_Click(object sender, RoutedEventArgs e)
        {
            // Only the type and act code are set here; the pan and tilt left in _ctlx by an
            // earlier set go along unchanged.
            _ctlx.Type = CtlXType.CtlXType_ExecutePtz;
            _ctlx.PtzCmd.act = 18;
            // Disables the whole panel until the reply, so no other button here reuses _ctlx in
            // the meantime.
            IsEnabled = false;
            Task.Factory.StartNew(new Func<int>(() =>
            {
                // _ctlx is passed by reference from the worker, so the reply written into it is
                // read by the continuation.
                return _device.SendControlX(ref _ctlx);
            })).ContinueWith(new Action<Task<int>>(x =>
            {
                // A result of 0 means success; the returned pan and tilt are then shown, otherwise
                // the old values stay.
                if (x.Result == 0)
                {
                    _ptzInfo.curP = _ctlx.PtzCmd.pan;
                    _ptzInfo.curT = _ctlx.PtzCmd.tilt;
                }
                IsEnabled = true;
            }), TaskScheduler.FromCurrentSynchronizationContext());

        }

        private void btnSetPtz_Pan_Click(object sender, RoutedEventArgs e)
        {
            _ctlx.Type = CtlXType.CtlXType_ExecutePtz;
            // Sends the pan target with tilt set to -1; the tilt button sends the reverse.
            _ctlx.PtzCmd.act = 19;
            _ctlx.PtzCmd.pan = _ptzInfo.toP;
            _ctlx.PtzCmd.tilt = -1;
            IsEnabled = false;
            Task.Factory.StartNew(new Func<int>(() =>
            {
                return _device.SendControlX(ref _ctlx);
            })).ContinueWith(new Action<Task<int>>(x =>
            {
                // Re-enables the panel whatever the result; nothing is shown for a failure.
                IsEnabled = true;
            }), TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void btnSetPtz_Tilt_Click(object sender, RoutedEventArgs e)
        {
            _ctlx.Type = CtlXType.CtlXType_ExecutePtz;
            // Same as the pan button, with pan set to -1 and the tilt target taken from toT.
            _ctlx.PtzCmd.act = 19;
            _ctlx.PtzCmd.pan = -1;
            _ctlx.PtzCmd.tilt = _ptzInfo.toT;
            IsEnabled = false;
            Task.Factory.StartNew(new Func<int>(() =>
            {
                return _device.SendControlX(ref _ctlx);
            })).ContinueWith(new Action<Task<int>>(x =>
            {
                IsEnabled = true;
            }), TaskScheduler.FromCurrentSynchronizationContext());
        }

        #endregion
    }
}
