/*
 * Checks two types from WpfSDK.BasicViews. CustModel.ItemCount takes 0 through 16 and keeps its
 * previous value when given 17 or -1. CustPoint.IsValid depends on the emissivity, on the
 * blackbody temperature, and on how far the measurement lies from that temperature.
 */
using WpfSDK.BasicViews;
using Xunit;

public class BasicViewsTests
{
    [Fact]
    public void CustModelTakesItemCountsFrom0To16Only()
    {
        using (var m = new CustModel())
        {
            m.ItemCount = 16;
            Assert.Equal(16, m.ItemCount);
            m.ItemCount = 17;
            Assert.Equal(16, m.ItemCount);
            m.ItemCount = -1;
            Assert.Equal(16, m.ItemCount);
            m.ItemCount = 0;
            Assert.Equal(0, m.ItemCount);
        }
    }

    /// <summary>
    /// A gap of 20 passes at 50 but 20.5 fails, and 200 passes at 500 but 201 fails. Emissivity 0.4
    /// fails even with no gap, and so does a temperature of 1601.
    /// </summary>
    [Theory]
    [InlineData(50f, 70f, 0.97f, true)]
    [InlineData(50f, 70.5f, 0.97f, false)]
    [InlineData(500f, 700f, 0.97f, true)]
    [InlineData(500f, 701f, 0.97f, false)]
    [InlineData(50f, 50f, 0.4f, false)]
    [InlineData(1601f, 1601f, 0.97f, false)]
    public void CustPointIsValidChecksEmissivityRangeAndDeviation(float bbTemp, float bbMeasure, float emissivity, bool valid)
    {
        Assert.Equal(valid, new CustPoint(bbTemp, bbMeasure, emissivity).IsValid);
    }
}
