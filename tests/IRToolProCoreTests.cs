using IRToolPro.CoreDef;
using Xunit;

public class IRToolProCoreTests
{
    [Fact]
    public void StreamUtilInfoKeepsFrameBeginBelowFrameEnd()
    {
        var info = new StreamUtilInfo();
        info.FrameBegin = 5;      // above the default end of 1: ignored
        Assert.Equal(0, (int)info.FrameBegin);
        info.FrameEnd = 10;
        info.FrameBegin = 5;
        Assert.Equal(5, (int)info.FrameBegin);
        info.FrameEnd = 5;        // not above the begin: ignored
        Assert.Equal(10, (int)info.FrameEnd);
    }
}
