using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Settings of the HK160 detector: named fields plus the raw register block data, which is
	/// edited as text of DataSize hex bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FPAInfoHK160
	{
		public const Int32 DataSize = 40;
		/// <summary>Register offsets in data that the named fields are read from by data2arg.</summary>
		public const Int32 Reg_Cint = 0, Reg_Tint = 1, Reg_Res64 = 3, Reg_Vtemp = 4;

		public byte cint;
		public byte res64;
		public byte bias;
		public byte pad;
		public UInt16 tint;
		public UInt16 vtemp;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = DataSize)]
		public byte[] data;

		public static FPAInfoHK160 create()
		{
			FPAInfoHK160 info = new FPAInfoHK160();
			info.data = new byte[DataSize];
			return info;
		}

		/// <summary>
		/// Parses DataSize hex bytes separated by spaces, commas or line breaks into data; false,
		/// and data unchanged, for any other text.
		/// </summary>
		public bool str2data(string s)
		{
			if (s == null)
			{
				return false;
			}
			string[] items = s.Split(new char[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			if (items.Length != DataSize)
			{
				return false;
			}
			byte[] bs = new byte[DataSize];
			for (int i = 0; i < DataSize; i++)
			{
				string item = items[i].StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? items[i].Substring(2) : items[i];
				if (item.Length == 0 || item.Length > 2 || !byte.TryParse(item, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bs[i]))
				{
					return false;
				}
			}
			if (data == null)
			{
				data = new byte[DataSize];
			}
			Array.Copy(bs, data, DataSize);
			return true;
		}

		public string data2str()
		{
			if (data == null)
			{
				return "";
			}
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < data.Length; i++)
			{
				if (i > 0)
				{
					sb.Append(' ');
				}
				sb.Append(data[i].ToString("X2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads cint, tint, res64 and vtemp from their registers in data (16-bit values high byte
		/// first).
		/// </summary>
		public void data2arg()
		{
			if (data == null)
			{
				return;
			}
			cint = data[Reg_Cint];
			tint = (UInt16)((data[Reg_Tint] << 8) | data[Reg_Tint + 1]);
			res64 = data[Reg_Res64];
			vtemp = (UInt16)((data[Reg_Vtemp] << 8) | data[Reg_Vtemp + 1]);
		}

		public override string ToString()
		{
			return string.Format("cint: {0}, tint: {1}, res64: {2}, vtemp: {3}, bias: {4}, data: {5}\n", cint, tint, res64, vtemp, bias, data2str());
		}
	}
}
