/*
 * A bindable point made of bbTemp, bbMeasure, bbEmissivity and a display index. Each setter raises
 * PropertyChanged only on a real change. IsValid checks emissivity, the bbTemp range and how far
 * bbMeasure lies from bbTemp.
 */
using MVVM;

namespace WpfSDK.BasicViews
{
    public class CustPoint : BaseModel
    {
        private int _edit_index;
        public int edit_index
        {
            get
            {
                return _edit_index;
            }
            set
            {
                if (value != _edit_index)
                {
                    _edit_index = value;
                    OnPropertyChanged();
                }
            }
        }

        private float _bbTemp;
        public float bbTemp
        {
            get
            {
                return _bbTemp;
            }
            set
            {
                if (value != _bbTemp)
                {
                    _bbTemp = value;
                    OnPropertyChanged();
                }
            }
        }

        private float _bbMeasure;
        public float bbMeasure
        {
            get
            {
                return _bbMeasure;
            }
            set
            {
                if (value != _bbMeasure)
                {
                    _bbMeasure = value;
                    OnPropertyChanged();
                }
            }
        }

        private float _bbEmissivity;
        public float bbEmissivity
        {
            get
            {
                return _bbEmissivity;
            }
            set
            {
                if (value != _bbEmissivity)
                {
                    _bbEmissivity = value;
                    OnPropertyChanged();
                }
            }
        }

        public CustPoint()
        {
            // Defaults emissivity to 0.97; edit_index stays 0 in every constructor.
            bbEmissivity = 0.97f;
        }
        public CustPoint(float bbTemp,float bbMeasure,float bbEmissivity)
        {
            this.bbTemp = bbTemp;
            this.bbMeasure = bbMeasure;
            this.bbEmissivity = bbEmissivity;
        }
        /// <summary>
        /// Copies the three values but not edit_index.
        /// </summary>
        public CustPoint(CustPoint p)
        {
            this.bbTemp = p.bbTemp;
            this.bbEmissivity = p.bbEmissivity;
            this.bbMeasure = p.bbMeasure;
        }
        public bool IsValid
        {
            get
            {
                // Emissivity must be in 0.5-1 and bbTemp in -20 to 1600, both inclusive.
                bool valid = this.bbEmissivity >= 0.5f && this.bbEmissivity <= 1f && this.bbTemp >= -20f && this.bbTemp <= 1600f;
                float abs = this.bbMeasure - this.bbTemp;
                if (abs < 0f)
                {
                    abs = -abs;
                }
                // Below 100 the allowed gap is a fixed 20. For example, bbTemp 50 with bbMeasure
                // 75 gives a gap of 25, which is invalid.
                if (this.bbTemp < 100f)
                {
                    valid = (valid && abs <= 20f);
                }
                else
                {
                    // From 100 up the allowed gap is 40% of bbTemp, so the limit jumps from 20 to
                    // 40 at 100. For bbTemp 500, a bbMeasure of 650 (gap 150) passes, but 750 (gap
                    // 250 > 200) fails.
                    valid = (valid && abs <= this.bbTemp * 0.4);
                }
                return valid;
            }
        }

    }
}
