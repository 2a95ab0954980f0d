/*
 * Provides one reusable dialog that drives a camera's lens focus and zoom. Each button press sends
 * a relative step on a background task. Presses in the same direction within 1000 ms grow the step
 * by 3 up to ±1000, and a pause or a change of direction resets it to ±1. For example, three "far"
 * presses 300 ms apart send 1, 4 and 7. Focus and zoom share one busy flag, so while a command is
 * running any further press is dropped, even though its step state has already changed. ShowConfig
 * must set the camera before any button can send a command.
 */
using MVVM;
using System.ComponentModel;
using System.Windows;
using IRToolPro.CoreDef;
using WpfSDK.SDKDef;
using System;
using System.Threading.Tasks;

namespace IRToolPro.Views
{
    public partial class ConfigXFView : Window
    {
        private static ConfigXFView __instance;
        private bool _forceClose;
        /// <summary>
        /// Busy flag shared by focus and zoom commands; it is set on the UI thread and cleared by a
        /// continuation that also runs there.
        /// </summary>
        private bool _isMoving;
        /// <summary>
        /// Reused control structure passed by ref to SendControlX.
        /// </summary>
        private CtlX _ctlx;
        private DateTime _mf_lastFocus;
        private int _mf_lastDelta;
        private const int _mf_DeltaStep = 3;
        private const int _mf_DeltaMax = 1000;
        private const double _mf_AccMs = 1000.0;//时间递增的毫秒单位

        /// <summary>
        /// Reused control structure passed by ref to SendControl for zoom.
        /// </summary>
        private Ctl _ctl;
        private DateTime _zoom_lastFocus;
        private int _zoom_lastDelta;
        private const int _zoom_DeltaStep = 3;
        private const int _zoom_DeltaMax = 1000;
        private const double _zoom_AccMs = 1000.0;//时间递增的毫秒单位

        private QuarerenCamera _camera;
        public static ConfigXFView Instance
        {
            get
            {
                if (__instance == null)
                {
                    __instance = new ConfigXFView();
                    __instance.Owner = App.Instance.ShellView;
                }
                return __instance;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (_forceClose == false)
            {
                e.Cancel = true;
                this.Hide();
            }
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
        private ConfigXFView()
        {
            MaterialDesignWindow.RegisterCommands(this);
            InitializeComponent();
            Title = string.Format(LanguageManager.GetValue("XF"));
        }

        private void doMove(int movetype, int move)
        {
            if (_isMoving)
                return;

            _isMoving = true;
            // The camera call runs off the UI thread so that a slow device does not freeze the
            // window.
            Task.Factory.StartNew(() =>
            {
                // A movetype of 0 sends an absolute focus position; any other value sends a
                // relative step.
                _ctlx.Type = movetype == 0 ? CtlXType.CtlXType_Xf2AbsMove : CtlXType.CtlXType_XfMove;
                _ctlx.XfMove = move;
                return _camera.SendControlX(ref _ctlx);
            }).ContinueWith(x =>
            {
                _isMoving = false;
                // After a successful call the text box shows the _ctlx.XfMove value; a negative
                // result leaves the text unchanged.
                if (x.Result >= 0)
                    txtCur.Text = _ctlx.XfMove.ToString();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 镜头机芯的远聚焦
        /// </summary>
        private void IR_MfFocusFar()
        {
            DateTime now = DateTime.Now;
            // The step only grows while presses keep coming within 1000 ms of the previous one.
            if ((now - _mf_lastFocus).TotalMilliseconds < _mf_AccMs)
            {
                if (_mf_lastDelta > 0)
                    _mf_lastDelta = Math.Min(_mf_lastDelta + _mf_DeltaStep, _mf_DeltaMax);
                else
                    _mf_lastDelta = 1;
            }
            else
                _mf_lastDelta = 1;
            // The time is recorded even when doMove drops the command because one is already
            // running.
            _mf_lastFocus = now;
            doMove(1, _mf_lastDelta);
        }

        /// <summary>
        /// 镜头机芯近聚焦
        /// </summary>
        private void IR_MfFocusNear()
        {
            DateTime now = DateTime.Now;
            if ((now - _mf_lastFocus).TotalMilliseconds < _mf_AccMs)
            {
                // Mirrors the far case with negative steps: -1, -4, -7 and so on, down to -1000.
                if (_mf_lastDelta < 0)
                    _mf_lastDelta = Math.Max(_mf_lastDelta - _mf_DeltaStep, -_mf_DeltaMax);
                else
                    _mf_lastDelta = -1;
            }
            else
                _mf_lastDelta = -1;
            _mf_lastFocus = now;
            doMove(1, _mf_lastDelta);
        }

        private void btnFocusFar_Click(object sender, RoutedEventArgs e)
        {
            IR_MfFocusFar();
        }

        private void btnFocusNear_Click(object sender, RoutedEventArgs e)
        {
            IR_MfFocusNear();
        }

        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
            int step = 0;
            // Text that is not an integer is ignored; a valid value is sent as an absolute focus
            // position.
            if (int.TryParse(txtCur.Text, out step) == false)
                return;

            doMove(0, step);
        }
        private void doZoom(int delta)
        {
            if (_isMoving)
                return;

            _isMoving = true;
            Task.Factory.StartNew(() =>
            {
                _ctl.Type = CtlType.CtlType_ZoomDelta;
                // The step is at most 1000 in size, so the cast to short does not overflow.
                _ctl.ZoomDelta = (short)delta;
                return _camera.SendControl(ref _ctl);
            }).ContinueWith(x =>
            {
                // The zoom result is not checked; the continuation only clears the busy flag.
                _isMoving = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void IR_ZoomIn()
        {
            DateTime now = DateTime.Now;
            // Uses the same growth rule as focus, with its own timestamp and step, so zoom and
            // focus speed up separately.
            if ((now - _zoom_lastFocus).TotalMilliseconds < _zoom_AccMs)
            {
                if (_zoom_lastDelta > 0)
                    _zoom_lastDelta = Math.Min(_zoom_lastDelta + _zoom_DeltaStep, _zoom_DeltaMax);
                else
                    _zoom_lastDelta = 1;
            }
            else
                _zoom_lastDelta = 1;
            _zoom_lastFocus = now;
            doZoom(_zoom_lastDelta);
        }

        private void IR_ZoomOut()
        {
            DateTime now = DateTime.Now;
            if ((now - _zoom_lastFocus).TotalMilliseconds < _zoom_AccMs)
            {
                if (_zoom_lastDelta < 0)
                    _zoom_lastDelta = Math.Max(_zoom_lastDelta - _zoom_DeltaStep, -_zoom_DeltaMax);
                else
                    _zoom_lastDelta = -1;
            }
            else
                _zoom_lastDelta = -1;
            _zoom_lastFocus = now;
            doZoom(_zoom_lastDelta);
        }
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            IR_ZoomIn();
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            IR_ZoomOut();
        }

        public void ShowConfig(QuarerenCamera camera)
        {
            // The camera is stored before the modal loop starts, because the handlers use it
            // without a null check.
            _camera = camera;
            ShowDialog();
        }
    }
}
