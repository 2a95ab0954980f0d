/*
 * Delegate used to report a newly selected item.
 */
namespace WpfSDK.WardenCanvasDef
{
    public delegate void Callback_SelectedItemChanged(object item);
}
