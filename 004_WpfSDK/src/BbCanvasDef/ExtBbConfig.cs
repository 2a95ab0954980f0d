/*
 * Wraps the native ExtBbConfig struct as a bindable model for a property grid, converting its
 * fields to bool, float and ushort and raising change notifications. CTD registers localized
 * display names, descriptions and order for the five properties. Bin2Cls loads values from a
 * native struct, and Cls2Bin copies the current struct out.
 */
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace WpfSDK.BbCanvasDef
{
	public class ExtBbConfig : MVVM.BaseModel
	{
		private SDKDef.ExtBbConfig _bin;

		public static void CTD()
		{
			Type type = typeof(ExtBbConfig);
			var allAttributes = new Dictionary<string, Attribute[]>();
			var ss = new[]{
				"ExtBbConfigEnable",
				"ExtBbConfigTemp",
				"ExtBbConfigX",
				"ExtBbConfigY",
				"ExtBbConfigRadius"
			};
			var vv = new string[ss.Length];
			LanguageManager.GetValues(ss, vv);
			// The bound of 4 covers the five keys. Each description is looked up under its key
			// with the suffix "XXX".
			for (int i = 0; i <= 4; i++)
			{
				string key = ss[i];
				string valueKey = vv[i];
				string valueDesc = LanguageManager.GetValue(key + "XXX");
				allAttributes.Add(key, new List<Attribute>(){
						new PropertyOrderAttribute(i),
						new DisplayNameAttribute(valueKey),
						new DescriptionAttribute(valueDesc),
					}.ToArray());
			}
			XTypeDescriptor.SetCTD(type, allAttributes, null);
		}

		public bool ExtBbConfigEnable
		{
			get
			{
				return _bin.ExtBbConfigEnable != 0;
			}
			set
			{
				int v = value ? 1 : 0;
				if (v != _bin.ExtBbConfigEnable)
				{
					_bin.ExtBbConfigEnable = (ushort)v;
					OnPropertyChanged("ExtBbConfigEnable");
				}
			}
		}

		public float ExtBbConfigTemp
		{
			get
			{
				// Stored in tenths: raw 255 reads as 25.5.
				return _bin.ExtBbConfigTemp / 10.0f;
			}
			set
			{
				// 25.5 stores 255. Values whose tenths fall outside the Int16 range are dropped. A
				// valid value raises a change even when it is unchanged.
				float v = value * 10;
				if (v > Int16.MaxValue || v < Int16.MinValue)
				{
					return;
				}
				_bin.ExtBbConfigTemp = Convert.ToInt16(v);
				OnPropertyChanged("ExtBbConfigTemp");
			}
		}

		public ushort ExtBbConfigX
		{
			get
			{
				return _bin.ExtBbConfigX;
			}
			set
			{
				if (value != _bin.ExtBbConfigX)
				{
					_bin.ExtBbConfigX = value;
					OnPropertyChanged("ExtBbConfigX");
				}
			}
		}

		public ushort ExtBbConfigY
		{
			get
			{
				return _bin.ExtBbConfigY;
			}
			set
			{
				if (value != _bin.ExtBbConfigY)
				{
					_bin.ExtBbConfigY = value;
					OnPropertyChanged("ExtBbConfigY");
				}
			}
		}

		public ushort ExtBbConfigRadius
		{
			get
			{
				return _bin.ExtBbConfigRadius;
			}
			set
			{
				// Zero is rejected, so the radius never drops below the 1 set in the constructor.
				if (value <= 0 || value == _bin.ExtBbConfigRadius)
				{
					return;
				}
				_bin.ExtBbConfigRadius = value;
				OnPropertyChanged("ExtBbConfigRadius");
			}
		}

		public ExtBbConfig()
		{
			_bin.ExtBbConfigRadius = 1;
		}

		public void Bin2Cls(ref SDKDef.ExtBbConfig bin)
		{
			// Enable and Temp are written directly and always notified. X, Y and Radius go through
			// their setters, so they notify only on change and a radius of 0 is skipped.
			_bin.ExtBbConfigEnable = bin.ExtBbConfigEnable;
			OnPropertyChanged("ExtBbConfigEnable");
			_bin.ExtBbConfigTemp = bin.ExtBbConfigTemp;
			OnPropertyChanged("ExtBbConfigTemp");
			ExtBbConfigX = bin.ExtBbConfigX;
			ExtBbConfigY = bin.ExtBbConfigY;
			ExtBbConfigRadius = bin.ExtBbConfigRadius;
		}

		public void Cls2Bin(ref SDKDef.ExtBbConfig bin)
		{
			// Assigns the whole struct to the caller's variable in one step.
			bin = _bin;
		}
	}
}
