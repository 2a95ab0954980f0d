/*
 * Eight byte-sized settings whose suffix matches their value, from 0 to 7.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxfpacint : byte
        {
            fpacint_0 = (0),
            fpacint_1 = (1),
            fpacint_2 = (2),
            fpacint_3 = (3),
            fpacint_4 = (4),
            fpacint_5 = (5),
            fpacint_6 = (6),
            fpacint_7 = (7),
        }
}
