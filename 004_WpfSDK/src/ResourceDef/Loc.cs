/*
 * Holds the library version string as a compile-time constant.
 */
namespace WpfSDK.ResourceDef
{
    internal class Loc
    {
        public const string WpfSDK_Version = "1.6.0.0831";
    }
}
