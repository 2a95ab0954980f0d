/*
 * Holds the stored display settings: version stamp, palette, image stretch, and the chart's point
 * buffer, vertical axis range and tick spacing.
 */
using System;
using WpfSDK.SDKDef;

namespace IRToolPro.ConfigDef
{
    /// <summary>
    /// Fixed-layout head record of the settings file: version stamp, palette, image stretch and chart range.
    /// </summary>
    public struct BinHead
    {
        public Int32 FileVersion;
        public Int32 PaletteType;
        public strech_control StrechControl;
        public Int32 Chart_CacheCount;
        public bool Chart_AutoRange;
        public Int32 Chart_Min;
        public Int32 Chart_Max;
        public Int32 Chart_MinorDelta;
        public Int32 Chart_MajorDelta;

        /// <summary>
        /// Defaults: iron-bow palette, reset stretch, 300 buffered chart points and auto range on,
        /// with a fixed range of 0 to 100, minor ticks every 5 and major ticks every 20.
        /// </summary>
        public void Reset()
        {
            this.FileVersion = ConfigService.ConstBinHead_FileVersion;
            this.PaletteType = (int)xxxpalette.IronBow;
            this.StrechControl.Reset();
            this.Chart_CacheCount = 300;
            this.Chart_AutoRange = true;
            this.Chart_Min = 0;
            this.Chart_Max = 100;
            this.Chart_MinorDelta = 5;
            this.Chart_MajorDelta = 20;
        }
    }
}
