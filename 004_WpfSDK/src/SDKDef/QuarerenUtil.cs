using System;
using System.Text;
using System.Windows.Media;

namespace WpfSDK.SDKDef
{
	/// <summary>
	/// Conversions between SDK record fields and display values, and the measure range check.
	/// </summary>
	public static class QuarerenUtil
	{
		/// <summary>
		/// IPv4 held with the first octet in the low byte: 0x0100A8C0 is "192.168.0.1".
		/// </summary>
		public static string uint2str(uint ip)
		{
			return string.Format("{0}.{1}.{2}.{3}", ip & 0xFF, (ip >> 8) & 0xFF, (ip >> 16) & 0xFF, (ip >> 24) & 0xFF);
		}

		/// <summary>
		/// Dotted IPv4 text to the uint form of uint2str; 0 for text that is not four octets.
		/// </summary>
		public static uint str2uint(string s)
		{
			if (s == null)
			{
				return 0;
			}
			string[] parts = s.Trim().Split('.');
			if (parts.Length != 4)
			{
				return 0;
			}
			uint ip = 0;
			for (int i = 0; i < 4; i++)
			{
				byte b;
				if (!byte.TryParse(parts[i], out b))
				{
					return 0;
				}
				ip |= (uint)b << (8 * i);
			}
			return ip;
		}

		/// <summary>
		/// Writes s as UTF-8 into bs of n bytes (allocated when null), cut so a terminating zero
		/// fits and no character is split; the rest is zero-filled.
		/// </summary>
		public static void str2bs_utf8(string s, ref byte[] bs, int n)
		{
			if (bs == null || bs.Length < n)
			{
				bs = new byte[n];
			}
			byte[] src = Encoding.UTF8.GetBytes(s ?? "");
			int len = Math.Min(src.Length, n - 1);
			// Step back over continuation bytes (10xxxxxx) so a multi-byte character is not cut.
			if (len < src.Length)
			{
				while (len > 0 && (src[len] & 0xC0) == 0x80)
				{
					len--;
				}
			}
			Array.Copy(src, bs, len);
			Array.Clear(bs, len, n - len);
		}

		/// <summary>
		/// UTF-8 bytes up to the first zero as text; "" for null.
		/// </summary>
		public static string bs2str_utf8(byte[] bs)
		{
			if (bs == null)
			{
				return "";
			}
			int len = Array.IndexOf(bs, (byte)0);
			if (len < 0)
			{
				len = bs.Length;
			}
			return Encoding.UTF8.GetString(bs, 0, len);
		}

		/// <summary>
		/// Colour packed as 0x00RRGGBB; alpha is dropped.
		/// </summary>
		public static int color2int(Color c)
		{
			return c.B + (c.G << 8) + (c.R << 16);
		}

		public static Color int2color(int v)
		{
			return Color.FromRgb((byte)((v >> 16) & 0xFF), (byte)((v >> 8) & 0xFF), (byte)(v & 0xFF));
		}

		/// <summary>
		/// True when the measure has a vertex count that suits its type (point 1; line, rectangle
		/// and ellipse 2; polyline 2 to 32; polygon 3 to 32) and every vertex lies in w x h.
		/// </summary>
		public static bool IsValid(ref xxxmeasure mo, ushort w, ushort h)
		{
			if (mo.xydata == null)
			{
				return false;
			}
			int max = mo.xydata.Length / 2;
			int count;
			switch (mo.measuretype)
			{
				case xxxmeasuretype.point: count = 1; break;
				case xxxmeasuretype.line:
				case xxxmeasuretype.rectangle:
				case xxxmeasuretype.ellipse: count = 2; break;
				case xxxmeasuretype.polyline: count = mo.points < 2 ? -1 : mo.points; break;
				case xxxmeasuretype.polygon: count = mo.points < 3 ? -1 : mo.points; break;
				default: count = -1; break;
			}
			if (count < 0 || count > max)
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (mo.xydata[2 * i] >= w || mo.xydata[2 * i + 1] >= h)
				{
					return false;
				}
			}
			return true;
		}
	}
}
