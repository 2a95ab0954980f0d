/*
 * Core tab that applies one set of core settings, edited in a property grid, to every ticked
 * device on a worker task. The button stays disabled until the run ends.
 */
using BatchTool.ResourceDef;
using MVVM;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BatchTool.ViewDef
{
	/// <summary>
	/// CoreInfoView.xaml 的互動邏輯
	/// </summary>
	public partial class CoreInfoView : UserControl
	{
		private readonly ObservableCollection<DeviceInfo> _deviceInfos;
		private readonly CoreInfo _coreInfo;

		public CoreInfoView(ObservableCollection<DeviceInfo> deviceInfos)
		{
			this.InitializeComponent();
			_deviceInfos = deviceInfos;
			_coreInfo = new CoreInfo();
			pgCoreInfo.SelectedObject = _coreInfo;
		}

		private void btnChangeCore_Click(object sender, RoutedEventArgs e)
		{
			var list = _deviceInfos.Where(x => x.IsSelected).ToList();
			if (0 == list.Count)
			{
				return;
			}
			// When automatic ids are on, the run goes ahead only after the user presses OK.
			if (_coreInfo.EnableAutoId && System.Windows.MessageBox.Show(LanguageManager.GetValue("EnableAutoId"), "", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
			{
				return;
			}
			// InitEcho runs on the UI thread, before the worker starts.
			CameraUtil.InitEcho(list);
			btnChangeCore.IsEnabled = false;
			Task.Factory.StartNew(() =>
			{
				// Each device gets the next id in list order: starting at 10 with three ticked
				// devices, they get 10, 11 and 12.
				var autoId = _coreInfo.AutoId;
				for(var i = 0; i < list.Count; i++)
				{
					CameraUtil.ChangeCore(list[i], _coreInfo, autoId);
					autoId++;
				}
			}).ContinueWith(x =>
			{
				if (x.IsFaulted)
				{
					System.Windows.MessageBox.Show(x.Exception.GetBaseException().Message);
				}
				btnChangeCore.IsEnabled = true;
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
	}
}
