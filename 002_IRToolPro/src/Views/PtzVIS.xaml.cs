/*
 * Drives a pan-tilt-zoom head through the device's visHKDevice and sends manual focus steps to the
 * device itself. Direction, zoom, focus and iris buttons send a start command on press and a stop
 * command on release, both at the slider speed. Toggle buttons switch light or wiper, and preset
 * rows go to or store a preset by id. Reading and writing absolute P/T/Z values runs on a worker
 * task; the control stays disabled until the call ends, and the bound PtzInfo is then updated on
 * the UI thread.
 */
using WpfSDK;
using WpfSDK.SDKDef;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IRToolPro.CoreDef;
using MVVM;

namespace IRToolPro.Views
{
    /// <summary>
    /// PtzVIS.xaml 的交互逻辑
    /// </summary>
    public partial class PtzVIS : UserControl
    {
        /// <summary>
        /// Keeps both handles: PTZ commands go to _hkDevice, while IR focus commands go through
        /// _device.SendControl.
        /// </summary>
        public PtzVIS(QuarerenWarden device)
        {
            InitializeComponent();

            _device = device;
            _hkDevice = device.visHKDevice;
            dgPreset.ItemsSource = PresetInfo.Infos;
            _ptzInfo = new PtzInfo();
            gridPTZInfo.DataContext = _ptzInfo;

            this._ptzSpeed = 32;
            this.sliderSpeed.Value = _ptzSpeed;
            // The handler is attached only after the slider is set, so it does not run for the
            // initial value; _ptzSpeed was already set to the same 32.
            this.sliderSpeed.ValueChanged += sliderSpeed_ValueChanged;
        }

        private void sliderSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast to byte drops the fraction, so a slider value of 45.7 becomes a speed of
            // 45.
            _ptzSpeed = (byte)this.sliderSpeed.Value;
        }

        #region
        /// <summary>
        /// Sends the start command named by the button's Tag. The release handler must list the
        /// same tags, because motion stops only when the matching stop is sent; an unknown tag
        /// sends nothing.
        /// </summary>
        private void ptz_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var tag = (sender as System.Windows.Controls.Button).Tag as string;
            switch (tag)
            {
                case "Left":
                    this._hkDevice.XPtzControl(ePtzAction.MoveLeft, _ptzSpeed);
                    break;
                case "Right":
                    this._hkDevice.XPtzControl(ePtzAction.MoveRight, _ptzSpeed);
                    break;
                case "Up":
                    this._hkDevice.XPtzControl(ePtzAction.MoveUp, _ptzSpeed);
                    break;
                case "Down":
                    this._hkDevice.XPtzControl(ePtzAction.MoveDown, _ptzSpeed);
                    break;
                case "LeftUp":
                    this._hkDevice.XPtzControl(ePtzAction.MoveLeftUp, _ptzSpeed);
                    break;
                case "RightUp":
                    this._hkDevice.XPtzControl(ePtzAction.MoveRightUp, _ptzSpeed);
                    break;
                case "LeftDown":
                    this._hkDevice.XPtzControl(ePtzAction.MoveLeftDown, _ptzSpeed);
                    break;
                case "RightDown":
                    this._hkDevice.XPtzControl(ePtzAction.MoveRightDown, _ptzSpeed);
                    break;
                case "ZoomOut":
                    this._hkDevice.XPtzControl(ePtzAction.ZoomOut, _ptzSpeed);
                    break;
                case "ZoomIn":
                    this._hkDevice.XPtzControl(ePtzAction.ZoomIn, _ptzSpeed);
                    break;
                case "FocusNear":
                    this._hkDevice.XPtzControl(ePtzAction.FocusNear, _ptzSpeed);
                    break;
                case "FocusFar":
                    this._hkDevice.XPtzControl(ePtzAction.FocusFar, _ptzSpeed);
                    break;
                case "IrisClose":
                    this._hkDevice.XPtzControl(ePtzAction.IrisClose, _ptzSpeed);
                    break;
                case "IrisOpen":
                    this._hkDevice.XPtzControl(ePtzAction.IrisOpen, _ptzSpeed);
                    break;
            }
            
            // Marking the preview event handled stops it before the Button's own mouse-down
            // handling, so no Click is raised for these buttons.
            e.Handled = true;
        }

        private void ptz_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var tag = (sender as System.Windows.Controls.Button).Tag as string;
            switch (tag)
            {
                case "Left":
                    // The stop is sent with the same action and speed as the start, so each
                    // press/release pair affects one motion.
                    this._hkDevice.XPtzControl_Stop(ePtzAction.MoveLeft, _ptzSpeed);
                    break;
                case "Right":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.MoveRight, _ptzSpeed);
                    break;
                case "Up":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.MoveUp, _ptzSpeed);
                    break;
                case "Down":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.MoveDown, _ptzSpeed);
                    break;
                case "LeftUp":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.MoveLeftUp, _ptzSpeed);
                    break;
                case "RightUp":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.MoveRightUp, _ptzSpeed);
                    break;
                case "LeftDown":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.MoveLeftDown, _ptzSpeed);
                    break;
                case "RightDown":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.MoveRightDown, _ptzSpeed);
                    break;
                case "ZoomOut":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.ZoomOut, _ptzSpeed);
                    break;
                case "ZoomIn":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.ZoomIn, _ptzSpeed);
                    break;
                case "FocusNear":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.FocusNear, _ptzSpeed);
                    break;
                case "FocusFar":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.FocusFar, _ptzSpeed);
                    break;
                case "IrisClose":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.IrisClose, _ptzSpeed);
                    break;
                case "IrisOpen":
                    this._hkDevice.XPtzControl_Stop(ePtzAction.IrisOpen, _ptzSpeed);
                    break;
            }

            e.Handled = true;
        }

        private void gridVIS_Click(object sender, RoutedEventArgs e)
        {
            // The handler sits on the grid and receives Click events that bubble up from its
            // ToggleButtons; OriginalSource is the button that was clicked.
            var button = e.OriginalSource as System.Windows.Controls.Primitives.ToggleButton;
            var tag = button.Tag as string;
            // ePtzAction has no fan or heater command, so FanPower, HeaterPower and any other tag
            // return without sending.
            ePtzAction action = ePtzAction.SwitchLightPowerOff;
            // A null IsChecked (indeterminate) counts as unchecked and so selects the Off command.
            var IsChecked = button.IsChecked.HasValue && button.IsChecked.Value;
            switch (tag)
            {
                case "LightPower":
                    action = IsChecked ? ePtzAction.SwitchLightPowerOn : ePtzAction.SwitchLightPowerOff;
                    break;
                case "WiperPower":
                    action = IsChecked ? ePtzAction.SwitchWiperPowerOn : ePtzAction.SwitchWiperPowerOff;
                    break;
                case "FanPower":
                case "HeaterPower":
                    return;
                default:
                    return;
            }

            // Switch commands carry no speed, so 0 is passed.
            _hkDevice.XPtzControl(action, 0);
        }

        /// <summary>
        /// Acts on the row whose button was clicked: the button's DataContext is that row.
        /// </summary>
        private void btnPresetGoto_Click(object sender, RoutedEventArgs e)
        {
            var ptzInfo = (sender as FrameworkElement).DataContext as PresetInfo;
            if (ptzInfo == null) return;

            // Only the low 8 bits of PresetId are sent, so an id of 300 would reach the device as
            // 44.
            _hkDevice.XPtzControl(ePtzAction.PresetGoto, (byte)ptzInfo.PresetId);
        }

        private void btnPresetSet_Click(object sender, RoutedEventArgs e)
        {
            var ptzInfo = (sender as FrameworkElement).DataContext as PresetInfo;
            if (ptzInfo == null) return;

            _hkDevice.XPtzControl(ePtzAction.PresetSet, (byte)ptzInfo.PresetId);
        }
        #endregion

        private void btnGetPtz_Click(object sender, RoutedEventArgs e)
        {
            // These locals are captured by the lambda, so the values written through ref on the
            // worker thread are read later by the continuation.
            int p = 0, t = 0, z = 0;
            // Disabling the whole control blocks further clicks while the device call is in
            // flight.
            this.IsEnabled = false;
            // StartNew keeps the blocking SDK call off the UI thread.
            // FromCurrentSynchronizationContext, taken here on the UI thread, makes the
            // continuation run back on it so bound properties and IsEnabled can be touched.
            Task.Factory.StartNew(() => { return this._hkDevice.XPtzControl_GetPtz(ref p, ref t, ref z); })
                .ContinueWith((x) =>
                {
                    // When the call reports failure, the current values shown stay as they were.
                    if (x.Result)
                    {
                        this._ptzInfo.curP = p;
                        this._ptzInfo.curT = t;
                        this._ptzInfo.curZ = z;
                    }
                    this.IsEnabled = true;
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void btnSetPtz_Click(object sender, RoutedEventArgs e)
        {
            // The target values are copied on the UI thread, so the worker task never reads the
            // bound object.
            int p = _ptzInfo.toP,
                t = _ptzInfo.toT,
                z = _ptzInfo.toZ;
            this.IsEnabled = false;
            Task.Factory.StartNew(() => { this._hkDevice.XPtzControl_SetPtz(p, t, z); })
                .ContinueWith((x) =>
                {
                    // The control is re-enabled whatever the call did; the result of SetPtz is not
                    // inspected.
                    this.IsEnabled = true;
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Each click sends a positive focus delta that grows while clicks keep coming. Far clicks
        /// under 1000 ms apart send 1, 4, 7, … up to 1000, which is reached after 333 steps since 1
        /// + 333×3 = 1000. A pause of a second or more, or a previous Near step (negative delta),
        /// restarts the sequence at 1.
        /// </summary>
        private void IR_MfFocusFar()
        {
            DateTime tm = DateTime.Now;
            if ((tm - _mf_lastFocus).TotalMilliseconds < _mf_AccMs)
            {
                if (_mf_lastDelta > 0)
                {
                    _mf_lastDelta = Math.Min(_mf_lastDelta + (short)_mf_DeltaStep, 
                        _mf_DeltaMax);
                }
                else
                {
                    _mf_lastDelta = 1;
                }
            }
            else
            {
                _mf_lastDelta = 1;
            }
            // The time is stored on every click, so the one-second window is measured from the
            // last click, not from the first.
            _mf_lastFocus = tm;
            // The same _ctl field is reused on every call, and only Type and FocusDelta are set
            // here.
            _ctl.Type = CtlType.CtlType_FocusManual;
            // The magnitude is capped at 1000, so the value fits in a short.
            _ctl.FocusDelta = (short)_mf_lastDelta;
            _device.SendControl(ref _ctl);
        }

        /// <summary>
        /// Mirror of IR_MfFocusFar with negative deltas: -1, -4, -7, … down to -1000. A previous
        /// positive delta or a pause restarts the sequence at -1.
        /// </summary>
        private void IR_MfFocusNear()
        {
            DateTime tm = DateTime.Now;
            if ((tm - _mf_lastFocus).TotalMilliseconds < _mf_AccMs)
            {
                if (_mf_lastDelta < 0)
                {
                    _mf_lastDelta = Math.Max(_mf_lastDelta - (short)_mf_DeltaStep,
                        -_mf_DeltaMax);
                }
                else
                {
                    _mf_lastDelta = -1;
                }
            }
            else
            {
                _mf_lastDelta = -1;
            }
            _mf_lastFocus = tm;
            _ctl.Type = CtlType.CtlType_FocusManual;
            _ctl.FocusDelta = (short)_mf_lastDelta;
            _device.SendControl(ref _ctl);
        }

        private void gridIR_Click(object sender, RoutedEventArgs e)
        {
            // Clicks bubble up from the buttons in the IR grid; the Tag picks the focus direction,
            // and other tags are ignored.
            var tag = (e.OriginalSource as Button).Tag as string;

            switch (tag)
            {
                case "IR_MfFocusNear":
                    IR_MfFocusNear();
                    break;
                case "IR_MfFocusFar":
                    IR_MfFocusFar();
                    break;
            }
        }

        private readonly IRToolPro.CoreDef.QuarerenWarden _device;
        private readonly HKDevice _hkDevice;
        private Ctl _ctl;//UI控制client->server
        private byte _ptzSpeed;
        private readonly PtzInfo _ptzInfo;
        /// <summary>
        /// Starts as DateTime.MinValue, so the first click always falls outside the window and
        /// sends ±1.
        /// </summary>
        private DateTime _mf_lastFocus;
        /// <summary>
        /// The sign records the last direction: positive for far, negative for near.
        /// </summary>
        private int _mf_lastDelta;
        private const int _mf_DeltaStep = 3;
        private const int _mf_DeltaMax = 1000;
        /// <summary>
        /// Clicks closer together than this many milliseconds keep accelerating the focus step.
        /// </summary>
        private const double _mf_AccMs = 1000.0;
    }
}
