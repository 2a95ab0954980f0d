/*
 * Runs camera operations from a tab: Set buttons send the IP change, the time and settings edited
 * in property grids to every ticked device, Get buttons read from the one device selected in the
 * grid, and Export writes each ticked device's text to a chosen file. The four settings objects
 * are bound to their grids in the constructor and are shared by the Get and Set operations.
 * RunTicked and RunSelected both disable the tab, run the device calls on a worker task, and then,
 * on the UI thread through the captured synchronization context, re-enable the tab and run the
 * follow-up; they must therefore be called from the UI thread.
 */
using System.Windows.Controls;
using WpfSDK.SDKDef;

namespace BatchTool.ViewDef
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// Network tab: change IP, plugin, GB28181, time and export on the ticked devices; the Get
    /// buttons read from the device selected in the grid.
    /// </summary>
    public partial class NetworkInfoView : UserControl
    {
        /// <summary>
        /// The shared device list whose IsSelected flags choose the targets of Set operations;
        /// _dgDevice supplies the single target for Get operations.
        /// </summary>
        private readonly ObservableCollection<DeviceInfo> _deviceInfos;
        private readonly DataGrid _dgDevice;
        /// <summary>
        /// Each settings object is shown in its own property grid; Set operations read from it and
        /// Get operations fill it.
        /// </summary>
        private readonly IpInfo _ipInfo = new IpInfo();
        private readonly CameraPluginInfo _pluginInfo = new CameraPluginInfo();
        private readonly GB28181Info _gb28181Info = new GB28181Info();
        private readonly ExportInfo _exportInfo = new ExportInfo();

        public NetworkInfoView(ObservableCollection<DeviceInfo> deviceInfos, DataGrid dgDevice)
        {
            this.InitializeComponent();
            _deviceInfos = deviceInfos;
            _dgDevice = dgDevice;
            pgIpInfo.SelectedObject = _ipInfo;
            pgPluginInfo.SelectedObject = _pluginInfo;
            pgGB28181Info.SelectedObject = _gb28181Info;
            pgExportInfo.SelectedObject = _exportInfo;
        }

        /// <summary>
        /// Runs job on each ticked device on a worker task, with the tab disabled until it ends.
        /// </summary>
        private void RunTicked(Action<DeviceInfo, int> job, Action done = null)
        {
            // ToList takes a snapshot, so ticking devices while the job runs does not change its
            // targets.
            var items = _deviceInfos.Where(x => x.IsSelected).ToList();
            if (items.Count == 0)
            {
                // With nothing ticked it returns before touching the tab, and done is not called.
                return;
            }

            CameraUtil.InitEcho(items);
            grid.IsEnabled = false;
            Task.Factory.StartNew(() =>
            {
                // Devices are handled one after another; i is the device's position among the
                // ticked ones, which the IP job passes to ToNetworkInfo.
                for (var i = 0; i < items.Count; i++)
                {
                    job(items[i], i);
                }
            }).ContinueWith(x =>
            {
                // An exception ends the loop, so later devices are skipped; only the innermost
                // message is shown, and the tab is re-enabled and done runs either way.
                if (x.IsFaulted)
                {
                    MessageBox.Show(x.Exception.GetBaseException().Message);
                }
                grid.IsEnabled = true;
                done?.Invoke();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Runs job on the device selected in the grid; done gets the result on the UI thread.
        /// </summary>
        private void RunSelected(Func<DeviceInfo, OperateError> job, Action<OperateError> done)
        {
            var device = _dgDevice.SelectedItem as DeviceInfo;
            if (null == device)
            {
                return;
            }

            CameraUtil.InitEcho(new List<DeviceInfo> { device });
            grid.IsEnabled = false;
            // done receives the job's return value on the UI thread after the tab is re-enabled.
            Task.Factory.StartNew(() => job(device)).ContinueWith(x =>
            {
                grid.IsEnabled = true;
                done(x.Result);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void btnChangeIp_Click(object sender, RoutedEventArgs e)
        {
            RunTicked((d, i) =>
            {
                var req = new ConfigIPReq { CameraId = d.Id, NetworkInfo = CameraNetworkInfo.create() };
                _ipInfo.ToNetworkInfo(ref req.NetworkInfo, i);
                CameraUtil.ChangeIP(d, ref req);
            });
        }

        private void btnGetPlugin_Click(object sender, RoutedEventArgs e)
        {
            // The lambda fills bin by reference on the worker; Bin2Cls copies it into the grid's
            // model only when the read succeeded.
            var bin = _pluginInfo._bin;
            RunSelected(d => CameraUtil.GetPluginInfo(d, ref bin), err =>
            {
                if (err == OperateError.None)
                {
                    _pluginInfo.Bin2Cls(ref bin);
                }
            });
        }

        private void btnSetPlugin_Click(object sender, RoutedEventArgs e)
        {
            // bin is read once on the UI thread, and the same value is sent to every ticked
            // device.
            var bin = _pluginInfo._bin;
            RunTicked((d, i) => CameraUtil.SetPluginInfo(d, ref bin));
        }

        private void btnGetGB28181_Click(object sender, RoutedEventArgs e)
        {
            // The call writes into _gb28181Info directly, so the grid is refreshed afterwards
            // whatever the result.
            RunSelected(d => CameraUtil.GetGB28181(d, _gb28181Info), err => _gb28181Info.Refresh());
        }

        private void btnSetGB28181_Click(object sender, RoutedEventArgs e)
        {
            RunTicked((d, i) => CameraUtil.SetGB28181(d, _gb28181Info));
        }

        private void btnGetTime_Click(object sender, RoutedEventArgs e)
        {
            var dt = new xxxdatetime();
            RunSelected(d => CameraUtil.GetTime(d, ref dt), err =>
            {
                // A failed read clears the box instead of leaving an old time.
                txtTime.Text = (err == OperateError.None) ? dt.ToString() : "";
            });
        }

        private void btnSetTime_Click(object sender, RoutedEventArgs e)
        {
            RunTicked((d, i) =>
            {
                // The clock is read per device, so each one gets the time of its own call rather
                // than the time of the click.
                var dt = xxxdatetime.FromDateTime(DateTime.Now);
                CameraUtil.SetTime(d, ref dt);
            });
        }

        private void btnSetTimeNTP_Click(object sender, RoutedEventArgs e)
        {
            RunTicked((d, i) => CameraUtil.SetTimeNTP(d));
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Checked before the dialog so nothing is asked when no device would run.
            if (!_deviceInfos.Any(x => x.IsSelected))
            {
                return;
            }

            // The default name is the app name plus a yyyyMMddHHmmss timestamp.
            var fn = MVVM.Helpers.DialogHelper.SaveFileDialog($"{ResourceDef.Loc.AppName}_{DateTime.Now:yyyyMMddHHmmss}", ".txt", "text(*.txt)|*.txt");
            if (string.IsNullOrEmpty(fn))
            {
                return;
            }

            var sb = new StringBuilder();
            // Each device adds its address line and then its export text; the file is written from
            // done on the UI thread after the loop ends, also after a failure, with whatever was
            // gathered.
            RunTicked((d, i) => sb.AppendLine(d.Ip).AppendLine(CameraUtil.ExportInfo(d, _exportInfo)), () => File.WriteAllText(fn, sb.ToString()));
        }
    }
}
