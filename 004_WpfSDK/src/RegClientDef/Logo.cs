/*
 * Loads branding details (app id and name, company name and URL, phone number) from an encrypted
 * trailer at the end of app.logo in a config directory, and exposes them as bindable properties.
 * Init runs LoadLogo, loads the same file as the logo image, parses the company URL, and replaces
 * the app name when the stored app id differs from the caller's. A 1 MB native buffer allocated in
 * the constructor is reused for every read and is released by Dispose.
 */
using MVVM;
using MVVM.UtilDef;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Media.Imaging;

namespace WpfSDK.RegClientDef
{
	public class Logo : BaseModel, IDisposable
	{
		public const string ConstKey = "KEY_PLACEHOLDER_00000000";
		private const int ConstLogo_SizeMax = 1024 * 1024;
		private const int ConstLogo_XmlSizeMax = 1024;
		private const int ConstLogo_ImageSizeMax = ConstLogo_SizeMax - ConstLogo_XmlSizeMax;
		private Xml_Logo _xml;
		private IntPtr _ptrBuffer;

		public String AppId
		{
			get
			{
				return _xml.AppId;
			}
		}

		public String AppName
		{
			get
			{
				return _xml.AppName;
			}
			set
			{
				if (value != _xml.AppName)
				{
					_xml.AppName = value;
					OnPropertyChanged("AppName");
				}
			}
		}

		public String CompanyName
		{
			get
			{
				return _xml.CompanyName;
			}
			set
			{
				if (value != _xml.CompanyName)
				{
					_xml.CompanyName = value;
					OnPropertyChanged("CompanyName");
				}
			}
		}

		public String CompanyUrl
		{
			get
			{
				return _xml.CompanyUrl;
			}
			set
			{
				if (value != _xml.CompanyUrl)
				{
					_xml.CompanyUrl = value;
					OnPropertyChanged("CompanyUrl");
				}
			}
		}

		public Uri CompanyUrl2 {get; private set;}

		public String MobileNumber
		{
			get
			{
				return _xml.MobileNumber;
			}
			set
			{
				if (value != _xml.MobileNumber)
				{
					_xml.MobileNumber = value;
					OnPropertyChanged("MobileNumber");
				}
			}
		}

		public BitmapImage Image {get; private set;}

		public void Dispose()
		{
			if (_ptrBuffer == IntPtr.Zero)
			{
				return;
			}
			SDKDef.Win32Helper.free(_ptrBuffer);
			_ptrBuffer = IntPtr.Zero;
		}

		public Logo()
		{
			// Allocation failure throws. Dispose frees the buffer once, and later calls do
			// nothing.
			_ptrBuffer = SDKDef.Win32Helper.malloc(ConstLogo_SizeMax);
			if (_ptrBuffer == IntPtr.Zero)
			{
				throw new Exception("malloc");
			}
			_xml = new Xml_Logo();
		}

		private Xml_Logo Dec(String code)
		{
			// Decrypts with ConstKey and deserializes the UTF-8 result as Xml_Logo. A failed
			// decrypt returns null.
			byte[] who = CryptUtil.Decrypt2(code, ConstKey);
			if (who == null)
			{
				return null;
			}
			return XmlUtil.Deserialize<Xml_Logo>(Encoding.UTF8.GetString(who));
		}

		public int LoadLogo(String fnLogo)
		{
			// The trailer is laid out as [N bytes of encrypted text][N as a 4-byte int]. Example:
			// for N = 300 the text spans from 304 to 4 bytes before the end. Results: 0 success,
			// -1 open failed, -2 length unread, -3 N outside 1..1024, -4 text unread, -5 decrypt
			// or parse failed. Once the file is open, every path closes it.
			int errCode = 0;
			IntPtr pFrom = IntPtr.Zero;
			pFrom = SDKDef.Win32Helper._wfopen(fnLogo, "rb");
			if (IntPtr.Zero == pFrom)
			{
				return -1;
			}
			SDKDef.Win32Helper.fseek(pFrom, -4, SDKDef.Win32Helper.SEEK_END);
			if (SDKDef.Win32Helper.fread(_ptrBuffer, 4, 1, pFrom) != 1)
			{
				errCode = -2;
			}
			else
			{
				int size = Marshal.ReadInt32(_ptrBuffer);
				if (size > ConstLogo_XmlSizeMax || size <= 0)
				{
					errCode = -3;
				}
				else
				{
					SDKDef.Win32Helper.fseek(pFrom, -4 - size, SDKDef.Win32Helper.SEEK_END);
					if (SDKDef.Win32Helper.fread(_ptrBuffer, (uint)size, 1, pFrom) != 1)
					{
						errCode = -4;
					}
					else
					{
						byte[] bytes = new byte[size];
						Marshal.Copy(_ptrBuffer, bytes, 0, size);
						String xmlCode = Encoding.UTF8.GetString(bytes);
						Xml_Logo xmlLogo = Dec(xmlCode);
						if (xmlLogo == null)
						{
							errCode = -5;
						}
						else
						{
							_xml = xmlLogo;
							OnPropertyChanged("AppName");
							OnPropertyChanged("CompanyName");
							OnPropertyChanged("CompanyUrl");
							OnPropertyChanged("MobileNumber");
						}
					}
				}
			}
			if (IntPtr.Zero != pFrom)
			{
				SDKDef.Win32Helper.fclose(pFrom);
			}
			return errCode;
		}

		public int Init(String appId, String configDir)
		{
			String fnLogo = String.Format("{0}\\app.logo", configDir);
			int ec = LoadLogo(fnLogo);
			// The image is loaded from the whole file, whatever LoadLogo returned.
			if (File.Exists(fnLogo))
			{
				Image = new BitmapImage(new Uri(fnLogo));
			}
			String us = _xml.CompanyUrl;
			// CompanyUrl2 is set only for a well-formed absolute URL. Otherwise it keeps its
			// earlier value, which starts as null.
			if (Uri.IsWellFormedUriString(us, UriKind.Absolute))
			{
				CompanyUrl2 = new Uri(us);
			}
			String as_ = _xml.AppId;
			// When both ids are present and differ, AppName becomes the caller's id, with no
			// change notification.
			if (as_ != null && appId != null && as_ != appId)
			{
				_xml.AppName = appId;
			}
			return ec;
		}

		/// <summary>
		/// Uses AppStatic.Config as the directory.
		/// </summary>
		public int Init(String appId)
		{
			return Init(appId, AppStatic.Config);
		}
	}
}
