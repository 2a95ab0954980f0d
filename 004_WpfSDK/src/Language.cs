/*
 * Gathers the static CTD methods of the SDK's configuration and canvas item types into one list of
 * Action delegates, so a caller can run them all in a single pass.
 */
using System;
using System.Collections.Generic;

namespace WpfSDK
{
    public class Language
    {
        /// <summary>
        /// Each call builds a new list of method-group delegates in the order written here and
        /// invokes none of them; a type whose CTD must also run needs its own entry added.
        /// </summary>
        public static List<Action> GetCTD()
        {
            return new List<Action>
            {
                CameraBasicInfo.CTD,
                FixInfo.CTD,
                CameraNetworkInfo.CTD,
                FPAInfo.CTD,
                FPAInfoHK160.CTD,
                FPAInfoAK.CTD,
                AKItem.CTD,
                FPAInfoGD.CTD,
                FPAInfoCLW.CTD,
                FPAInfoUL.CTD,
                ULItem.CTD,
                CameraTimeInfo.CTD,
                TvoutInfo.CTD,
                GpioInfo.CTD,
                SerialPortInfo.CTD,
                CameraOutputInfo.CTD,
                FFCInfo.CTD,
                CameraOSDInfo.CTD,
                WpfSDK.BasicViews.ClsAlgStrech.CTD,

                WpfSDK.WardenCanvasDef.MainItem.CTD,
                WpfSDK.WardenCanvasDef.MeasureItem.CTD,

                WpfSDK.TempCanvasDef.MainItem.CTD,
                WpfSDK.TempCanvasDef.MeasureItem.CTD,
                WpfSDK.FileDef.TempFileInfo.CTD,

                WpfSDK.BbCanvasDef.ExtBbConfig.CTD,

                IRDestripConfig.CTD,
                IRDenoiseConfig.CTD,

                WpfSDK.SDKDef.HWSConfigCls.CTD,
                WpfSDK.SDKDef.HWDConfigCls.CTD,
            };
        }
    }
}
