/*
 * Wraps a SDKDef.SerialPortInfo value in _bin and exposes its usage, Pelco address and serial line
 * settings as bindable properties. CTD registers localized names and descriptions for all six
 * properties, with the grid order taken from each one's position in the key array. Every setter
 * writes into _bin and raises PropertyChanged only when the value differs. Bin2Cls copies a fresh
 * struct in through those setters.
 */
using System;
using System.ComponentModel;
using MVVM;
using System.Collections.Generic;

namespace WpfSDK
{
    public class SerialPortInfo : BaseModel
    {
        public SDKDef.SerialPortInfo _bin;
        public static void CTD()
        {
            Type type = typeof(SerialPortInfo);
            Dictionary<string, Attribute[]> attrList = new Dictionary<string, Attribute[]>();

            // Array position fixes the display order, so Usage is shown first and Parity last,
            // regardless of where the members sit in the class.
            string[] keys = { "Usage", "PelcoAddr", "BaudRate", "DataBits", "StopBits", "Parity" };
            string[] values = new string[keys.Length];
            LanguageManager.GetValues(keys, values);

            // The bound 5 covers all six keys and has to change along with the array.
            for (int i = 0; i <= 5; i++)
            {
                string nm = keys[i];
                string name = values[i];
                string desc = LanguageManager.GetValue(nm + "XXX");

                attrList.Add(nm, new List<Attribute>() { 
                        new Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(i),
                        new DisplayNameAttribute(name),
                        new DescriptionAttribute(desc)
                    }.ToArray());
            }
            
            XTypeDescriptor.SetCTD(type, attrList, null);
        }
        
        public SDKDef.xxxspusage Usage
        {
            get { return this._bin.Usage; }
            set
            {
                if (value != this._bin.Usage)
                {
                    this._bin.Usage = value;
                    OnPropertyChanged("Usage");
                }
            }
        }

        /// <summary>
        /// There is no range check here, so any byte from 0 to 255 is accepted.
        /// </summary>
        public Byte PelcoAddr
        {
            get { return this._bin.PelcoAddr; }
            set
            {
                if (value != this._bin.PelcoAddr)
                {
                    this._bin.PelcoAddr = value;
                    OnPropertyChanged("PelcoAddr");
                }
            }
        }

        public SDKDef.xxxspbaudrate BaudRate
        {
            get { return this._bin.BaudRate; }
            set
            {
                if (value != this._bin.BaudRate)
                {
                    this._bin.BaudRate = value;
                    OnPropertyChanged("BaudRate");
                }
            }
        }

        public SDKDef.xxxspdatabits DataBits
        {
            get { return this._bin.DataBits; }
            set
            {
                if (value != this._bin.DataBits)
                {
                    this._bin.DataBits = value;
                    OnPropertyChanged("DataBits");
                }
            }
        }

        public SDKDef.xxxspstopbits StopBits
        {
            get { return this._bin.StopBits; }
            set
            {
                if (value != this._bin.StopBits)
                {
                    this._bin.StopBits = value;
                    OnPropertyChanged("StopBits");
                }
            }
        }

        public SDKDef.xxxspparity Parity
        {
            get { return this._bin.Parity; }
            set
            {
                if (value != this._bin.Parity)
                {
                    this._bin.Parity = value;
                    OnPropertyChanged("Parity");
                }
            }
        }

        public SerialPortInfo()
        {
        }

        public SerialPortInfo(ref SDKDef.SerialPortInfo bin)
        {
            this._bin = bin;
        }

        /// <summary>
        /// BaudRate is copied before PelcoAddr, unlike the key order. This affects only the order
        /// of PropertyChanged events, not the grid order, and unchanged fields raise no event.
        /// </summary>
        public void Bin2Cls(ref SDKDef.SerialPortInfo bin)
        {
            Usage = bin.Usage;
            BaudRate = bin.BaudRate;
            PelcoAddr = bin.PelcoAddr;
            DataBits = bin.DataBits;
            StopBits = bin.StopBits;
            Parity = bin.Parity;
        }
    }
}
