/*
 * Point at (x, y) with a radius, as three ushorts.
 */
namespace WpfSDK.SDKDef
{
        public struct xxxpoint
        {
            public ushort x;
            public ushort y;
            public ushort radius;
        }
}
