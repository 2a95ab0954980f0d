/*
 * Byte-sized measurement shape kinds, numbered from point at 0 to polygon at 5.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxmeasuretype : byte
        {
            /// <summary>
            /// measure_line with one point
            /// </summary>
            point = 0,
            /// <summary>
            /// Values 1 to 5 follow point with no gaps.
            /// </summary>
            line = 1,
            rectangle = 2,
            ellipse = 3,
            polyline = 4,
            polygon = 5,
        }

}
