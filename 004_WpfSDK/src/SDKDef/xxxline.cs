/*
 * Line from (x0, y0) to (x1, y1) with a radius, as five ushorts.
 */
namespace WpfSDK.SDKDef
{
        public struct xxxline
        {
            public ushort x0;
            public ushort y0;
            public ushort x1;
            public ushort y1;
            public ushort radius;
        }
}
