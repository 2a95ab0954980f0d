/*
 * A plain XML-serializable record with root element Logo that holds the branding fields Logo
 * decrypts and deserializes. ToString prints one field per line.
 */
using System;
using System.Xml.Serialization;

namespace WpfSDK.RegClientDef
{
	[XmlRoot("Logo")]
	public class Xml_Logo
	{
		public String AppId;
		public String AppName;
		public String CompanyName;
		public String CompanyUrl;
		public String MobileNumber;

		public override String ToString()
		{
			return String.Format(
				"AppId: {0}\nAppName: {1}\nCompanyName: {2}\nCompanyUrl: {3:yyyy-MM-dd HH:mm:ss}\nMobileNumber: {4:yyyy-MM-dd HH:mm:ss}\n"
				, AppId, AppName, CompanyName, CompanyUrl, MobileNumber
			);
		}
	}
}
