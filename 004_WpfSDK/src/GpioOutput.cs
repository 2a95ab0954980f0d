/*
 * Presents five outputs as bool properties over one bit mask in _bin.value: Light is bit 0, Ledy
 * bit 1, Ledb bit 2, Alarm bit 3 and Buzz bit 4. Each setter sets or clears only its own bit,
 * leaves the others as they were, and raises a change notification only when the mask actually
 * changes.
 */
namespace WpfSDK
{
    public class GpioOutput : MVVM.BaseModel
    {
        #region member variable
        public SDKDef.xxxgpiooutput _bin;
        #endregion

        public bool Light
        {
            get
            {
                return (_bin.value & (1 << 0)) != 0;
            }
            set
            {
                // Works on a copy so the new mask can be compared before it is stored. Example:
                // with value 5, setting Ledy true gives 5 | 2 = 7 and notifies. Setting Light true
                // leaves 5 and raises nothing.
                int temp = _bin.value;
                if (value) temp |= (1 << 0);
                else temp &= ~(1 << 0);
                if (temp != _bin.value)
                {
                    _bin.value = temp;
                    OnPropertyChanged("Light");
                }
            }
        }

        public bool Ledy
        {
            get
            {
                return (_bin.value & (1 << 1)) != 0;
            }
            set
            {
                int temp = _bin.value;
                if (value) temp |= (1 << 1);
                else temp &= ~(1 << 1);
                if (temp != _bin.value)
                {
                    _bin.value = temp;
                    OnPropertyChanged("Ledy");
                }
            }
        }

        public bool Ledb
        {
            get
            {
                return (_bin.value & (1 << 2)) != 0;
            }
            set
            {
                int temp = _bin.value;
                if (value) temp |= (1 << 2);
                else temp &= ~(1 << 2);
                if (temp != _bin.value)
                {
                    _bin.value = temp;
                    OnPropertyChanged("Ledb");
                }
            }
        }

        public bool Alarm
        {
            get
            {
                return (_bin.value & (1 << 3)) != 0;
            }
            set
            {
                int temp = _bin.value;
                if (value) temp |= (1 << 3);
                else temp &= ~(1 << 3);
                if (temp != _bin.value)
                {
                    _bin.value = temp;
                    OnPropertyChanged("Alarm");
                }
            }
        }

        public bool Buzz
        {
            get
            {
                return (_bin.value & (1 << 4)) != 0;
            }
            set
            {
                int temp = _bin.value;
                if (value) temp |= (1 << 4);
                else temp &= ~(1 << 4);
                if (temp != _bin.value)
                {
                    _bin.value = temp;
                    OnPropertyChanged("Buzz");
                }
            }
        }

        /// <summary>
        /// Starts with _bin.flags set to 0xffff and every output bit in value cleared, so all five
        /// properties read false.
        /// </summary>
        public GpioOutput()
        {
            _bin.flags = 0xffff;
            _bin.value = 0;
        }
    }
}
