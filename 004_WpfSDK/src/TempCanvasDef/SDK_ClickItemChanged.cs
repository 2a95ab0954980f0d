/*
 * Delegate used to report a newly selected item.
 */
namespace WpfSDK.TempCanvasDef
{
    public delegate void Callback_SelectedItemChanged(object item);
}
