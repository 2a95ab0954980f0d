/*
 * Wraps a CameraOSDInfo record held in _bin as a bindable model. Each property reads and writes
 * one field of _bin and raises a change event only when the stored value changes. The name and the
 * color also keep decoded copies (_loc_name, _color) beside their encoded forms in _bin, so their
 * getters never decode. CTD is separate: it attaches order, display name and description
 * attributes to the eight properties. A record comes in either through the ref constructor, which
 * fills the caches silently, or through Bin2Cls, which goes through the setters so that only
 * changed fields notify.
 */
using MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using WpfSDK.SDKDef;

namespace WpfSDK
{
    public class CameraOSDInfo : MVVM.BaseModel
    {
        /// <summary>
        /// Builds the attribute table that orders and labels the properties. Display names are
        /// fetched in one batch. Each description is looked up under the property name with XXX
        /// appended. Both lookups use the CameraOSDInfo_ prefix. The loop index doubles as the
        /// display order, so the order of pname_array is the order shown. The fixed bound of 7
        /// covers exactly the eight names, so adding a name means changing both the array and the
        /// bound.
        /// </summary>
        static public void CTD()
        {
            Type t = typeof(CameraOSDInfo);
            var dict = new Dictionary<string, Attribute[]>();

            var pname_array = new string[] { "loc_enable", "loc_x", "loc_y", "loc_name", "time_enable", "time_x", "time_y", "color" };
            var dname_array = new string[pname_array.Length];
            LanguageManager.GetValues(pname_array, dname_array, "CameraOSDInfo_");

            for (int i = 0; i <= 7; i++)
            {
                var pname = pname_array[i];
                var dname = dname_array[i];
                var desc = LanguageManager.GetValue(pname + "XXX", "CameraOSDInfo_");
                var attribute_array = new System.Collections.Generic.List<Attribute>() {
                                new PropertyOrderAttribute(i),
                                new DisplayNameAttribute(dname),
                                new DescriptionAttribute(desc)
                            }.ToArray();
                // Dictionary.Add throws on a duplicate key, so every entry of pname_array must be
                // distinct.
                dict.Add(pname, attribute_array);
            }

            XTypeDescriptor.SetCTD(t, dict);
        }

        public SDKDef.CameraOSDInfo _bin;

        /// <summary>
        /// Stored as a ushort flag. The getter treats any nonzero value as true, and the setter
        /// writes 1 or 0. So a stored 2 reads as true, and setting true then replaces it with 1 and
        /// raises an event.
        /// </summary>
        public bool loc_enable
        {
            get { return _bin.loc_enable != 0; }
            set
            {
                ushort newvalue = value ? (ushort)1 : (ushort)0;
                if (newvalue != _bin.loc_enable)
                {
                    _bin.loc_enable = newvalue;
                    OnPropertyChanged();
                }
            }
        }
        public ushort loc_x
        {
            get { return _bin.loc_x; }
            set
            {
                if (value != _bin.loc_x)
                {
                    _bin.loc_x = value;
                    OnPropertyChanged();
                }
            }
        }
        public ushort loc_y
        {
            get { return _bin.loc_y; }
            set
            {
                if (value != _bin.loc_y)
                {
                    _bin.loc_y = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Decoded copy of _bin.loc_name. The getter returns it without reading the buffer, so the
        /// two must always be updated together.
        /// </summary>
        string _loc_name;
        public string loc_name
        {
            get { return _loc_name; }
            set
            {
                if (value != _loc_name)
                {
                    _loc_name = value;
                    // Encodes the new text as UTF-8 into the loc_name buffer, passing a limit of
                    // 128 to the helper, while _loc_name keeps the string exactly as given.
                    QuarerenUtil.str2bs_utf8(value, ref _bin.loc_name, 128);
                    OnPropertyChanged();
                }
            }
        }

        public bool time_enable
        {
            get { return _bin.time_enable != 0; }
            set
            {
                ushort newvalue = value ? (ushort)1 : (ushort)0;
                if (newvalue != _bin.time_enable)
                {
                    _bin.time_enable = newvalue;
                    OnPropertyChanged();
                }
            }
        }
        public ushort time_x
        {
            get { return _bin.time_x; }
            set
            {
                if (value != _bin.time_x)
                {
                    _bin.time_x = value;
                    OnPropertyChanged();
                }
            }
        }
        public ushort time_y
        {
            get { return _bin.time_y; }
            set
            {
                if (value != _bin.time_y)
                {
                    _bin.time_y = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Cached Color matching the packed integer in _bin.color. The setter converts once with
        /// color2int, so the getter never unpacks.
        /// </summary>
        Color _color;
        public Color color
        {
            get { return _color; }
            set
            {
                // An equal color returns early: _bin.color is not rewritten and no event is
                // raised.
                if (value == _color)
                    return;
                _bin.color = QuarerenUtil.color2int(value);
                _color = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A default Color has alpha 0, while the packed 0 in _bin.color is opaque black, so alpha
        /// is set to 255 to make the cache match.
        /// </summary>
        public CameraOSDInfo() { _color.A = 255; }

        /// <summary>
        /// Takes an initial record and decodes its name buffer and color into the caches. This
        /// constructor raises no change events.
        /// </summary>
        public CameraOSDInfo(ref SDKDef.CameraOSDInfo bin)
        {
            _bin = bin;
            _loc_name = QuarerenUtil.bs2str_utf8(bin.loc_name);
            _color = QuarerenUtil.int2color(bin.color);
        }

        /// <summary>
        /// Applies a record through the setters, so each differing field raises its own change
        /// event and unchanged fields stay silent.
        /// </summary>
        public void Bin2Cls(ref SDKDef.CameraOSDInfo bin)
        {
            loc_enable = (bin.loc_enable != 0);
            loc_x = bin.loc_x;
            loc_y = bin.loc_y;
            time_enable = (bin.time_enable != 0);
            time_x = bin.time_x;
            time_y = bin.time_y;

            // The decoded name goes through the setter, which re-encodes it into _bin.loc_name and
            // notifies only if the text differs from _loc_name.
            this.loc_name = QuarerenUtil.bs2str_utf8(bin.loc_name);

            // Color is compared on the packed integers; the packed value and the cached Color are
            // both updated, with a manual change event.
            if (this._bin.color != bin.color)
            {
                this._bin.color = bin.color;
                _color = QuarerenUtil.int2color(bin.color);
                OnPropertyChanged("color");
            }

        }
    }
}
