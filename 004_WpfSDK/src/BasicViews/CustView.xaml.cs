/*
 * A user control binds its XAML to a private CustModel. It feeds the item-count slider into the
 * model and forwards Get and Set to the model's device download and upload.
 */
using MVVM;
using System.Windows;
using System.Windows.Controls;
using WpfSDK.SDKDef;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace WpfSDK.BasicViews
{
    public partial class CustView : UserControl
    {
        readonly CustModel _model;

        public CustView()
        {
            InitializeComponent();
            _model = new CustModel();
            this.DataContext = _model;
        }

        private void slider_itemCount_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates the slider's double. The model ignores counts outside its allowed
            // range.
            _model.ItemCount = (int)slider_itemCount.Value;
        }

        public bool Get(int userHandle, int memType)
        {
            return _model.Get(userHandle, memType);
        }

        public bool Set(int userHandle, int memType)
        {
            return _model.Set(userHandle, memType);
        }


    }
}
