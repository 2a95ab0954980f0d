/*
 * Byte-sized alarm modes, where none is zero and the rest run from 1 to 5.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxalarmtype : byte
        {
            none = (0),
            max = (1),
            min = (2),
            mid = (3),
            exmid = (4),
            maxmid = (5),
        }
}
