/*
 * Tests how BusiManager reports alarms to an IBusiView through SaveAlarm, and how
 * ClsDevice.ChangeTo loads a crop. Each alarm test builds its own manager and uses a fake view
 * that records every saved time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using IRToolPro.BusiDef;
using Xunit;

public class IRToolProTests
{
    class AlarmView : IBusiView
    {
        public readonly List<DateTime> Saved = new List<DateTime>();
        public int SaveAlarm(DateTime dt) { Saved.Add(dt); return 0; }
    }

    static readonly DateTime T0 = new DateTime(2026, 1, 1, 10, 0, 0);

    /// <summary>
    /// Writes a header and 160 zero bytes to a unique temp file. It stores that path in the private
    /// static AppStatic._fileAlarmAudio before the manager is constructed.
    /// </summary>
    static BusiManager NewBusiManager()
    {
        var wav = Path.Combine(Path.GetTempPath(), "irtp-" + Guid.NewGuid().ToString("N") + ".wav");
        using (var w = new BinaryWriter(File.Create(wav)))
        {
            w.Write(0x46464952); w.Write(36 + 160); w.Write(0x45564157);
            w.Write(0x20746d66); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(0x61746164); w.Write(160); w.Write(new byte[160]);
        }
        typeof(BusiManager).Assembly.GetType("IRToolPro.AppStatic").GetField("_fileAlarmAudio", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, wav);
        return new BusiManager();
    }

    [Fact]
    public void AlarmIsSavedOnceOnTheChangeToAlarmed()
    {
        var bm = NewBusiManager();
        var view = new AlarmView();
        bm.UpdateState(T0, false, view);
        // Only the step from false to true saves; the true at two seconds adds nothing.
        bm.UpdateState(T0.AddSeconds(1), true, view);
        bm.UpdateState(T0.AddSeconds(2), true, view);
        Assert.Equal(new[] { T0.AddSeconds(1) }, view.Saved);
    }

    [Fact]
    public void AlarmStaysForTheIntervalAndClearsAfterIt()
    {
        var bm = NewBusiManager();
        var view = new AlarmView();
        bm.UpdateState(T0, true, view);
        // A false three seconds after the alarm does not clear it, so the true at four seconds
        // saves nothing. After the false at six seconds, the true at seven counts as a new alarm.
        bm.UpdateState(T0.AddSeconds(3), false, view);
        bm.UpdateState(T0.AddSeconds(4), true, view);
        bm.UpdateState(T0.AddSeconds(6), false, view);
        bm.UpdateState(T0.AddSeconds(7), true, view);
        Assert.Equal(new[] { T0, T0.AddSeconds(7) }, view.Saved);
    }

    [Fact]
    public void DeviceRecordLoadsItsWholeCropWhateverTheOldCorners()
    {
        var device = new IRToolPro.ConfigDef.ClsDevice();
        var bin = new IRToolPro.ConfigDef.BinDevice();
        bin.Reset();
        bin.VIS_CropX1 = 800; bin.VIS_CropY1 = 100;
        device.ChangeTo(ref bin);
        // The new near corners lie at or beyond the old far corners.
        bin.VIS_CropX0 = 900; bin.VIS_CropX1 = 1000; bin.VIS_CropY0 = 200; bin.VIS_CropY1 = 300;
        device.ChangeTo(ref bin);
        // Had X0 been checked against the stored X1 of 800 before X1 moved to 1000, the 900 would
        // have been dropped; the assertion requires all four new values.
        Assert.Equal(new short[] { 900, 200, 1000, 300 }, new[] { device.VIS_CropX0, device.VIS_CropY0, device.VIS_CropX1, device.VIS_CropY1 });
    }
}
