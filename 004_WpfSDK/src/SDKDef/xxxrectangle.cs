/*
 * Rectangle bounds stored as four ushorts in sequential order.
 */
namespace WpfSDK.SDKDef
{
        public struct xxxrectangle
        {
            public ushort xmin;
            public ushort ymin;
            public ushort xmax;
            public ushort ymax;
        }
}
