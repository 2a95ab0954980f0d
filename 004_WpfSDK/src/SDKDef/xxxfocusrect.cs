/*
 * Rectangle bounds stored as four ushorts in sequential order.
 */
namespace WpfSDK.SDKDef
{
        public struct xxxfocusrect
        {
            public ushort xmin;
            public ushort ymin;
            public ushort xmax;
            public ushort ymax;
        }
}
