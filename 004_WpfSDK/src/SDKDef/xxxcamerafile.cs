/*
 * File kinds numbered 0 to 11 with no gaps; the numeric values are what callers exchange.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxcamerafile
        {
            bin = (0),
            cali = (1),
            com = (2),
            log = (3),
            cali2 = (4),
            cali3 = (5),
            bad = (6),
            c2m = (7),
            c2m2 = (8),
            cust = (9),
            cust2 = (10),
            gaowen = (11),
        }
}
