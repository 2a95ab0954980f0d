/*
 * Main window that lists cameras and shows the firmware, network and core batch tabs beside the
 * list. Discovery runs on a worker task. Its continuation runs back on the UI thread and rebuilds
 * the shared device collection, which the grid and every tab view hold by reference. The config,
 * maintenance and hardware buttons log into the selected device on a worker task. They open their
 * dialog only if the returned handle is zero or more.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WpfSDK.SDKDef;

namespace BatchTool
{
	/// <summary>
	/// ShellView.xaml 的互動邏輯
	/// </summary>
	public partial class ShellView : Window
	{
		private readonly BatchTool.ConfigDef.ClsHead _clsHead;
		/// <summary>
		/// One collection is bound to the grid and passed to each tab view, so the selection flags
		/// set here are the ones the tabs act on.
		/// </summary>
		private readonly ObservableCollection<DeviceInfo> _deviceInfos;
		private const int ConstSubCount = 3;
		/// <summary>
		/// Tab views by index, built on first use and then reused, so each keeps its own state
		/// across tab switches.
		/// </summary>
		private readonly Control[] _subArray;
		private readonly RadioButton[] _rbArray;
		private QuarerenLoginInfo _loginInfo;
		private CameraBasicInfo _basicInfo;

		public ShellView()
		{
			MVVM.MaterialDesignWindow.RegisterCommands(this);
			this.InitializeComponent();
			Title = BatchTool.ResourceDef.Loc.AppName2;
			_clsHead = BatchTool.CoreDef.Core.configService._clsHead;
			_deviceInfos = new ObservableCollection<DeviceInfo>();
			this.dgDevice.ItemsSource = _deviceInfos;

			// Set before the first tab view is built further down in this constructor.
			CameraUtil._dispatcher = Dispatcher;

			_subArray = new Control[ConstSubCount];
			_rbArray = new RadioButton[ConstSubCount];
			_rbArray[0] = rbTab0;
			_rbArray[1] = rbTab1;
			_rbArray[2] = rbTab2;
			for (var i = 0; i < ConstSubCount; i++)
			{
				var rb = _rbArray[i];
				rb.Click += rb_Click;
			}
			// The XAML IsChecked does not raise Click, so the first tab is shown by calling the
			// handler directly.
			rb_Click(_rbArray[0], null);
			HackView();
			Loaded += ShellView_Loaded;
		}

		private void ShellView_Loaded(object sender, RoutedEventArgs e)
		{
			// Discovery runs once on its own when the window has loaded.
			btnDiscover_Click(null, null);
		}

		private Control GetControl(int id)
		{
			// A cached view is returned as is. Otherwise ids 0, 1 and 2 map to the firmware,
			// network and core views, and only the network view also gets the grid.
			var c = _subArray[id];
			if (null != c)
			{
				return c;
			}
			else
			{
				if (0 == id)
				{
					c = new BatchTool.ViewDef.FwInfoView(_deviceInfos);
				}
				else if (1 == id)
				{
					c = new BatchTool.ViewDef.NetworkInfoView(_deviceInfos, dgDevice);
				}
				else if (2 == id)
				{
					c = new BatchTool.ViewDef.CoreInfoView(_deviceInfos);
				}
			}
			_subArray[id] = c;
			return c;
		}

		private void rb_Click(object sender, RoutedEventArgs e)
		{
			var rb = sender as RadioButton;
			var id = 0;
			// Finds the index of the clicked button in _rbArray, and that index picks the view
			// shown in ccContent.
			for (; id < ConstSubCount; id++)
			{
				if (rb == _rbArray[id])
				{
					break;
				}
			}
			this.ccContent.Content = GetControl(id);
		}

		private void btnDiscover_Click(object sender, RoutedEventArgs e)
		{
			// The header box is cleared because the rows it ticked are about to be replaced.
			this.cbSelectAll.IsChecked = false;
			this.btnDiscover.IsEnabled = false;
			Task.Factory.StartNew(() =>
			{
				var replies = QuarerenSDK.Quareren_DiscoverCameras2(App.Instance.DiscoverFlags);
				return replies.Select(x => new DeviceInfo(ref x)).ToList();
			}).ContinueWith(x =>
			{
				this.btnDiscover.IsEnabled = true;
				var list = x.Result;
				// Duplicates are dropped and the list is ordered by DeviceInfo's own equality and
				// comparison.
				list = list.Distinct().ToList();
				list.Sort();
				_deviceInfos.Clear();
				{
					// Manual addresses from the settings come first, then discovered devices,
					// numbered in one run: with 2 manual and 3 found, Index runs 1, 2 and then 3,
					// 4, 5.
					var index = 1;
					for (var i = 0; i < _clsHead.ManualIpList2.Count; i++)
					{
						var device = new DeviceInfo(_clsHead.ManualIpList2[i]);
						device.Index = index++;
						_deviceInfos.Add(device);
					}
					for (var i = 0; i < list.Count; i++)
					{
						var device = list[i];
						device.Index = index++;
						_deviceInfos.Add(device);
					}
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void btnConfig_Click(object sender, RoutedEventArgs e)
		{
			var device = this.dgDevice.SelectedItem as DeviceInfo;
			if (null == device)
			{
				return;
			}
			this.btnConfig.IsEnabled = false;
			// Login info and basic info are per-click copies; the login call fills them and the
			// dialog receives basic info by ref.
			var loginInfo = _loginInfo;
			var basicInfo = _basicInfo;
			loginInfo.CameraAddr = device.Ip;
			loginInfo.Username = "";
			loginInfo.Password = "";
			Task.Factory.StartNew(() =>
			{
				return QuarerenSDK.Quareren_Login(ref loginInfo, ref basicInfo);
			}).ContinueWith(x =>
			{
				var handle = x.Result;
				this.btnConfig.IsEnabled = true;
				// A negative handle means the login failed. The button is re-enabled either way,
				// and nothing opens.
				if (0 <= handle)
				{
					WpfSDK.BasicViews.RemoteConfigView.Instance.ShowConfig(handle, ref basicInfo);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void btnMainten_Click(object sender, RoutedEventArgs e)
		{
			var device = this.dgDevice.SelectedItem as DeviceInfo;
			if (null == device)
			{
				return;
			}
			this.btnMainten.IsEnabled = false;
			var loginInfo = _loginInfo;
			var basicInfo = _basicInfo;
			loginInfo.CameraAddr = device.Ip;
			loginInfo.Username = "";
			loginInfo.Password = "";
			Task.Factory.StartNew(() =>
			{
				return QuarerenSDK.Quareren_Login(ref loginInfo, ref basicInfo);
			}).ContinueWith(x =>
			{
				var handle = x.Result;
				this.btnMainten.IsEnabled = true;
				if (0 <= handle)
				{
					WpfSDK.BasicViews.RemoteDebugView.Instance.ShowDebug(handle, ref basicInfo);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void btnHWCameraConfig_Click(object sender, RoutedEventArgs e)
		{
			var device = this.dgDevice.SelectedItem as DeviceInfo;
			if (null == device)
			{
				return;
			}
			this.btnHWCameraConfig.IsEnabled = false;
			var loginInfo = _loginInfo;
			var basicInfo = _basicInfo;
			loginInfo.CameraAddr = device.Ip;
			loginInfo.Username = "";
			loginInfo.Password = "";
			Task.Factory.StartNew(() =>
			{
				return QuarerenSDK.Quareren_Login(ref loginInfo, ref basicInfo);
			}).ContinueWith(x =>
			{
				var handle = x.Result;
				this.btnHWCameraConfig.IsEnabled = true;
				if (0 <= handle)
				{
					ViewDef.HWCameraConfigView.Instance.Owner = this;
					ViewDef.HWCameraConfigView.Instance.ShowConfig(handle, ref basicInfo);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void cbSelectAll_Click(object sender, RoutedEventArgs e)
		{
			// A null check state counts as unchecked, so every device is cleared.
			var flag = (sender as CheckBox).IsChecked ?? false;
			foreach (var d in _deviceInfos)
			{
				d.IsSelected = flag;
			}
		}

		private void btnSystem_Click(object sender, RoutedEventArgs e)
		{
			var view = ViewDef.ConfigSystemView.Instance;
			view.Title = MVVM.LanguageManager.GetValue("ConfigSystem");
			view.ShowConfig();
		}

		private void HackView()
		{
			// Outside internal builds the core tab and the hardware config button are hidden.
			if (!AppConfig.__isInternal)
			{
				this.rbTab2.Visibility = Visibility.Hidden;
				this.btnHWCameraConfig.Visibility = Visibility.Hidden;
			}
		}
	}
}
