/*
 * Checks the measurement-template structs of WpfSDK.SDKDef. It covers the byte sizes they marshal
 * to and whether a ptc_custom block written to unmanaged memory comes back through
 * TempCanvasData.ReadCustom. It also covers what QuarerenUtil.IsValid accepts for a measurement's
 * type, point count and vertices in a 160 by 120 frame, and whether the Create and Copy helpers
 * make copies that share no arrays.
 */
using System;
using System.Runtime.InteropServices;
using WpfSDK.SDKDef;
using Xunit;

public class CanvasTests
{
    /// <summary>
    /// Starts from xxxmeasure.Create and copies the given coordinates, x and y alternating, into
    /// the front of xydata. Entries past them keep what Create gave. Passing more coordinates than
    /// xydata holds makes Array.Copy throw.
    /// </summary>
    static xxxmeasure Measure(xxxmeasuretype type, byte points, params ushort[] xy)
    {
        var mo = xxxmeasure.Create();
        mo.measuretype = type;
        mo.points = points;
        Array.Copy(xy, mo.xydata, xy.Length);
        return mo;
    }

    [Fact]
    public void TemplateMarshalsToTheSizesTheCameraTakes()
    {
        // Marshal.SizeOf gives 2872 bytes for MeasureTemplate and 16384 for ptc_custom. Adding,
        // removing or resizing any field changes these numbers and fails the test.
        Assert.Equal(2872, Marshal.SizeOf(typeof(MeasureTemplate)));
        Assert.Equal(16384, Marshal.SizeOf(typeof(ptc_custom)));
    }

    [Fact]
    public void CustomBlockFromCreateKeepsItsTemplateThroughReadCustom()
    {
        var custom = ptc_custom.Create();
        custom.palette = 3;
        custom.mt.Head.LMOFlags = 0x8001;
        // High indexes in LMOArray, in its xydata and in ShieldArray are set so that an array
        // marshalled too short or at a shifted offset shows up in the asserts.
        custom.mt.LMOArray[15] = Measure(xxxmeasuretype.polygon, 3, 1, 2, 3, 4, 5, 6);
        custom.mt.LMOArray[15].xydata[63] = 99;
        custom.mt.ShieldArray[7].xydata[7] = 7;
        var data = new WpfSDK.TempCanvasDef.TempCanvasData { PtrCustom = Marshal.AllocHGlobal(16384) };
        try
        {
            // Mono cannot marshal the 16384-byte block whole, so it is written field by field.
            Marshal.WriteInt32(data.PtrCustom, custom.version);
            // version goes at offset 0 and palette at offset 4, then mt at the offset
            // Marshal.OffsetOf reports. Any other bytes of the block keep whatever AllocHGlobal
            // left there.
            Marshal.WriteInt32(data.PtrCustom, 4, custom.palette);
            int mtOffset = Marshal.OffsetOf(typeof(ptc_custom), "mt").ToInt32();
            Marshal.StructureToPtr(custom.mt, data.PtrCustom + mtOffset, false);
            // ReadCustom has to rebuild StructCustom from the bytes at PtrCustom, which the
            // asserts then read field by field.
            data.ReadCustom();
            var back = data.StructCustom;
            Assert.Equal(3, back.palette);
            Assert.Equal(0x8001, back.mt.Head.LMOFlags);
            Assert.Equal(xxxmeasuretype.polygon, back.mt.LMOArray[15].measuretype);
            Assert.Equal(99, back.mt.LMOArray[15].xydata[63]);
            Assert.Equal(7, back.mt.ShieldArray[7].xydata[7]);
        }
        finally { Marshal.FreeHGlobal(data.PtrCustom); }
    }

    [Theory]
    [InlineData(xxxmeasuretype.point, 0, true)]
    [InlineData(xxxmeasuretype.rectangle, 0, true)]
    [InlineData(xxxmeasuretype.polyline, 3, true)]
    [InlineData(xxxmeasuretype.polyline, 1, false)]
    [InlineData(xxxmeasuretype.polygon, 2, false)]
    public void IsValidWantsACountThatSuitsTheType(xxxmeasuretype type, byte points, bool valid)
    {
        // The coordinates give three vertices: (10,10), (20,20) and (30,5). Point and rectangle
        // pass with a count of 0, so the count is not checked for them. A polyline passes with 3
        // and fails with 1, and a polygon fails with 2.
        var mo = Measure(type, points, 10, 10, 20, 20, 30, 5);
        Assert.Equal(valid, QuarerenUtil.IsValid(ref mo, 160, 120));
    }

    [Fact]
    public void IsValidWantsEveryVertexInsideTheFrame()
    {
        // In a 160 by 120 frame, x may reach 159 and y may reach 119. x = 160 fails the line and y
        // = 120 fails the polygon. The line's count is 0, yet its second vertex is still checked.
        var inside = Measure(xxxmeasuretype.polygon, 3, 0, 0, 159, 0, 159, 119);
        var outsideX = Measure(xxxmeasuretype.line, 0, 10, 10, 160, 20);
        var outsideY = Measure(xxxmeasuretype.polygon, 3, 0, 0, 10, 0, 10, 120);
        Assert.True(QuarerenUtil.IsValid(ref inside, 160, 120));
        Assert.False(QuarerenUtil.IsValid(ref outsideX, 160, 120));
        Assert.False(QuarerenUtil.IsValid(ref outsideY, 160, 120));
    }

    [Fact]
    public void CreateAndCopyMakeDeepCopies()
    {
        // Each copy is taken and then the source is changed. The copy still holding the old values
        // shows that Create(ref) and Copy duplicate xydata, alarmdata, the shield data and
        // LMOArray instead of sharing them. NotSame checks the LMOArray reference itself.
        var mo = Measure(xxxmeasuretype.line, 0, 1, 2, 3, 4);
        mo.alarmdata[0] = 50;
        var copy = xxxmeasure.Create(ref mo);
        mo.xydata[0] = 100;
        mo.alarmdata[0] = 60;
        Assert.Equal(1, copy.xydata[0]);
        Assert.Equal(50, copy.alarmdata[0]);

        var shield = xxxshield.Create();
        shield.xydata[0] = 5;
        var shieldCopy = xxxshield.Create(ref shield);
        shield.xydata[0] = 6;
        Assert.Equal(5, shieldCopy.xydata[0]);

        var src = MeasureTemplate.Create();
        src.Head.ShieldFlags = 1;
        src.GMO.measureflags = xxxmeasureflags.track_max;
        src.LMOArray[3].xydata[5] = 7;
        var dst = MeasureTemplate.Create();
        dst.Copy(ref src);
        src.LMOArray[3].xydata[5] = 8;
        src.GMO.measureflags = 0;
        Assert.Equal(1, dst.Head.ShieldFlags);
        Assert.Equal(xxxmeasureflags.track_max, dst.GMO.measureflags);
        Assert.Equal(7, dst.LMOArray[3].xydata[5]);
        Assert.NotSame(src.LMOArray, dst.LMOArray);
    }
}
