/*
 * Assigns each model a fixed integer code, with each series starting its own hundreds block and
 * leaving room for later models in that series.
 */
namespace WpfSDK.SDKDef
{
    public enum HTType
    {
        /// <summary>
        /// Zero, so an unassigned HTType defaults to HT_NULL.
        /// </summary>
        HT_NULL = 0,

        HT_U384A = 100,
        HT_U384B,
        HT_U640B,
        HT_S384A,

        //X SERIES
        HT_X384B = 200,
        HT_X640A,
        HT_X640B,
        HT_X384D,
        HT_X640D,
        HT_X640E,
        HT_X384C,
        HT_X160A,
        HT_X384A,

        /// <summary>
        /// Numbering continues from HT_X384A, making HT_X1024B 209 and HT_X640E_GDX 212.
        /// </summary>
        HT_X1024B,
        HT_X1280B,
        HT_X1024C,
        HT_X640E_GDX,

        //M SERIES
        HT_M384B = 300,
        HT_M640A,
        HT_M384D,
        HT_M640D,
        HT_M160A,
        HT_M384F,
        HT_M640F,
        HT_M384G,

        //H SERIES
        HT_H160A = 400,
        HT_H384D,
        HT_H640D,
        HT_H384F,
        HT_H640F,
        HT_H384G,

        //R SERIES
        HT_R1280A = 500,
        HT_R384F,
        HT_R640F,
        HT_R384H,
        HT_R640H,
        HT_R1280F,
        HT_R1280H,
        HT_R384G,
        /// <summary>
        /// HT_CLW01 through HT_CLW05 count on within the 500 block, as 508 to 512.
        /// </summary>
        HT_CLW01,
        HT_CLW02,
        HT_CLW03,
        HT_CLW04,
        HT_CLW05,

        //Cold Traps SERIES
        HT_CLW11 = 600,
        HT_CLW12,
        HT_CLW13,
        HT_CLW14,
        HT_CLW15,

    };
}
