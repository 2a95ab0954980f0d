/*
 * Twenty-four-byte measurement result: alarm level, max and min coordinates, and max, min and
 * average values.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace WpfSDK.SDKDef
{
        /// <summary>
        /// int 4 + four ushorts 8 + three floats 12 = 24, which matches Size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        public struct xxxresult
        {
            #region 内部使用~C++ver:4*6
            public int alarmLevel;
            public ushort maxX;
            public ushort maxY;
            public ushort minX;
            public ushort minY;

            public float max;
            public float min;
            public float avg;
            #endregion
        }
}
