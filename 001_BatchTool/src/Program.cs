/*
 * Entry point that ends any other process whose window title starts with the app name, sets up the
 * shared layer, probes the discovery port and then runs the app. The probe result picks the
 * discovery flags, and a negative result asks the user whether to continue anyway.
 */
using BatchTool.ConfigDef;
using BatchTool.CoreDef;
using BatchTool.ResourceDef;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using WpfSDK;
using WpfSDK.SDKDef;

namespace BatchTool
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			try
			{
				LogUtil.Init();
				Guard();
				AppStatic.Init();
				var flags = QuarerenSDK.Quareren_DiscoverConfigIP2(IntPtr.Zero);
				if (0 <= flags || MessageBox.Show(MVVM.LanguageManager.GetValue("DiscoverPortInUse"), MVVM.LanguageManager.GetValue("Continue?"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					// Zero selects NoHeartFreqRestriction. Any other accepted result, whether
					// positive or negative after a yes, selects ConfigIp.
					App.Instance.DiscoverFlags = (0 == flags) ? DiscoverFlags.NoHeartFreqRestriction : DiscoverFlags.ConfigIp;
					App.Instance.DoMain();
				}
				AppStatic.Free();
			}
			catch (Exception ex)
			{
				LogUtil.Error(ex.Message);
				MessageBox.Show(ex.Message);
			}
		}

		private static void Guard()
		{
			System.Diagnostics.Process[] allProcesses = System.Diagnostics.Process.GetProcesses();
			var current = System.Diagnostics.Process.GetCurrentProcess();
			var list = allProcesses.Where(x => x.ProcessName == current.ProcessName && x.MainWindowTitle.StartsWith($"{Loc.AppName}")).ToArray();
			var count = 0;
			for (var i = 0; i < list.Length; i++)
			{
				var process = list[i];
				if (process.Id != current.Id)
				{
					try
					{
						process.Kill();
					}
					catch (Exception ex)
					{
						LogUtil.Error(ex.Message);
						continue;
					}
					// A short pause follows each kill before the next one.
					Thread.Sleep(100);
					count++;
				}
			}
			if (0 < count)
			{
				LogUtil.Info("auto stop count, {0}", count);
			}
		}
	}
}
