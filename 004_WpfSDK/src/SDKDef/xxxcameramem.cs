/*
 * Memory area kinds numbered 0 to 6, where measure is zero.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxcameramem
        {
            measure = (0),//手动采集
            daba = (1),
            gb28181 = (2),
            cust = (3),
            cust2 = (4),
            weiju = (5),
            hwconfig = (6),
        }
}
