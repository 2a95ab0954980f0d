using System;
using System.Windows;
using IRToolPro.ResourceDef;

namespace IRToolPro
{
	/// <summary>
	/// Entry point: sets up the shared layer, runs the app and frees the layer again.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			try
			{
				LogUtil.Init();
				AppStatic.Init();
				App.Instance.DoMain();
				AppStatic.Free();
			}
			catch (Exception ex)
			{
				LogUtil.Error(ex.Message);
				MessageBox.Show(ex.Message);
			}
		}
	}
}
