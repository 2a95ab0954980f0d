/*
 * Enable bits, where Default is zero and Old2019 uses bit 0.
 */
namespace WpfSDK.SDKDef
{
        public enum xxxypdatavm_enable : int
        {
            /// <summary>
            /// P.ConstDataVM_Enable_None
            /// </summary>
            Default = 0,
            /// <summary>
            /// P.ConstDataVM_Enable_Old2019
            /// </summary>
            Old2019 = (1 << 0),
        }
}
