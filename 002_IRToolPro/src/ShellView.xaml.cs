/*
 * Hosts four views behind radio-button tabs, creating each view the first time its tab is chosen
 * and keeping it in _subArray so that later switches reuse it. Button captions in the markup are
 * resource keys and are replaced by their localized text at construction. On close, every created
 * view that implements IDisposable is disposed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MVVM;
using IRToolPro.ResourceDef;

namespace IRToolPro
{
	/// <summary>
	/// Main window: the four views as tabs, each built on first use and kept, and the system settings button.
	/// </summary>
	public partial class ShellView : Window
	{
		private const int ConstSubCount = 4;
		private readonly Control[] _subArray;
		private readonly RadioButton[] _rbArray;

		public ShellView()
		{
			MaterialDesignWindow.RegisterCommands(this);
			this.InitializeComponent();
			Title = Loc.AppName;

			_subArray = new Control[ConstSubCount];
			_rbArray = new RadioButton[] { rbTab0, rbTab1, rbTab2, rbTab3 };
			foreach (var rb in _rbArray)
			{
				rb.Content = LanguageManager.GetValue((string)rb.Content);
				rb.Click += rb_Click;
			}
			btnSystem.Content = LanguageManager.GetValue((string)btnSystem.Content);
			// Shows the first tab at start; rb_Click does not use the event args, so null is
			// passed.
			rb_Click(_rbArray[0], null);
		}

		private Control GetControl(int id)
		{
			var c = _subArray[id];
			if (null != c)
			{
				return c;
			}
			// Any id other than 0, 1 or 2 gets SearchFileView.
			if (0 == id)
			{
				c = new Views.TempView();
			}
			else if (1 == id)
			{
				c = new Views.VideoView();
			}
			else if (2 == id)
			{
				c = new Views.WardenView();
			}
			else
			{
				c = new Views.SearchFileView();
			}
			_subArray[id] = c;
			return c;
		}

		private void rb_Click(object sender, RoutedEventArgs e)
		{
			// The button's position in _rbArray is the slot, so rbTab0 to rbTab3 map to 0 to 3.
			var id = Array.IndexOf(_rbArray, sender as RadioButton);
			this.ccContent.Content = GetControl(id);
		}

		private void btnSystem_Click(object sender, RoutedEventArgs e)
		{
			Views.ConfigSystemView.Instance.Show();
		}

		protected override void OnClosed(EventArgs e)
		{
			// Slots of tabs never opened are null and are skipped by the null-conditional call.
			foreach (var c in _subArray)
			{
				(c as IDisposable)?.Dispose();
			}
			base.OnClosed(e);
		}
	}
}
