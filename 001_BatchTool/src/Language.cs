/*
 * Loads the language type from the config folder, then the WpfSDK and BatchTool string tables,
 * then the CTD actions. Save persists only the language type.
 */
using MVVM;
using System;
using System.Collections.Generic;

namespace BatchTool
{
    class Language
    {
        public static void Load()
        {
            LanguageManager.LoadLanguageType(WpfSDK.AppStatic.Config);
            LanguageManager.Load("lang-WpfSDK");
            LanguageManager.Load("lang-BatchTool");

            // This tool's CTD actions are appended after the ones WpfSDK returns, and the combined
            // list goes to LoadCTD.
            List<Action> listCTD = WpfSDK.Language.GetCTD();

            listCTD.Add(ConfigDef.ClsHead.CTD);
            listCTD.Add(IpInfo.CTD);
            listCTD.Add(CameraPluginInfo.CTD);
            listCTD.Add(GB28181Info.CTD);
            listCTD.Add(CoreInfo.CTD);
            listCTD.Add(ExportInfo.CTD);
            
            LanguageManager.LoadCTD(listCTD);
        }

        public static void Save()
        {
            LanguageManager.SaveLanguageType();
        }
    }
}
