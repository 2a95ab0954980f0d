using MVVM;
using System;
using System.Collections.Generic;

namespace IRToolPro
{
	/// <summary>
	/// Loads the language tables and registers each model's CTD callback with LanguageManager.
	/// </summary>
	class Language
	{
		public static void Load()
		{
			LanguageManager.LoadLanguageType(WpfSDK.AppStatic.Config);
			LanguageManager.Load("lang-WpfSDK");
			LanguageManager.Load("lang-IRToolPro");

			List<Action> listCTD = WpfSDK.Language.GetCTD();
			listCTD.Add(ConfigDef.ClsHead.CTD);
			listCTD.Add(ConfigDef.ClsDevice.CTD);
			listCTD.Add(ConfigDef.ClsSave.CTD);
			listCTD.Add(CoreDef.StreamUtilInfo.CTD);

			LanguageManager.LoadCTD(listCTD);
		}

		public static void Save()
		{
			LanguageManager.SaveLanguageType();
		}
	}
}
