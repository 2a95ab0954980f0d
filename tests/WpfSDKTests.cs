/*
 * Checks the WpfSDK helpers that convert IP text, UTF-8 bytes, MAC addresses and HK160 hex data.
 * It also checks the models that copy to and from native camera structs, the shared hardware
 * config buffer, and struct sizes that must match the native blocks.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using WpfSDK.SDKDef;
using Xunit;

public class WpfSDKTests
{
    [Fact]
    public void IpTextAndUintConvertBothWays()
    {
        // The first octet sits in the lowest byte: 192, 168, 1 and 100 are 0xC0, 0xA8, 0x01 and
        // 0x64, read from low to high.
        Assert.Equal(0x6401A8C0u, QuarerenUtil.str2uint("192.168.1.100"));
        Assert.Equal("192.168.1.100", QuarerenUtil.uint2str(0x6401A8C0u));
        // Fewer than four parts, or an octet above 255, gives 0.
        Assert.Equal(0u, QuarerenUtil.str2uint("192.168.1"));
        Assert.Equal(0u, QuarerenUtil.str2uint("192.168.1.256"));
    }

    [Fact]
    public void Utf8BytesAreCutWholeAndZeroPadded()
    {
        byte[] bs = null;
        // In UTF-8 the character 中 takes three bytes. With a and b already in bytes 0 and 1, it
        // would need the fifth byte, which must stay zero, so the whole character is dropped
        // rather than cut.
        QuarerenUtil.str2bs_utf8("ab中", ref bs, 5);
        Assert.Equal(new byte[] { (byte)'a', (byte)'b', 0, 0, 0 }, bs);
        QuarerenUtil.str2bs_utf8("中x", ref bs, 5);
        Assert.Equal("中x", QuarerenUtil.bs2str_utf8(bs));
        Assert.Equal(0, bs[4]);
        Assert.Equal("", QuarerenUtil.bs2str_utf8(null));
    }

    [Fact]
    public void MacTextAndBytesConvertBothWays()
    {
        var mac = new byte[6];
        // Either dashes or colons, in either letter case, are read; five groups fail.
        Assert.True(WpfSDK.CameraNetworkInfo.Mac_Str2Bytes("0A-1b:2C:3d:4E:5f", ref mac));
        Assert.Equal(new byte[] { 0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F }, mac);
        Assert.False(WpfSDK.CameraNetworkInfo.Mac_Str2Bytes("0A:1B:2C:3D:4E", ref mac));
        string s = null;
        Assert.True(WpfSDK.CameraNetworkInfo.Mac_Bytes2Str(ref mac, ref s));
        Assert.Equal("0a:1b:2c:3d:4e:5f", s);
    }

    [Fact]
    public void HK160DataTextRoundTripsAndFillsTheRegisters()
    {
        var info = FPAInfoHK160.create();
        var sb = new StringBuilder("07 01 2C 40 12 34");
        // Each byte after the sixth is written as its own index in 0x-prefixed hex, so byte 39
        // must read 0x27.
        for (int i = 6; i < FPAInfoHK160.DataSize; i++) sb.Append(" 0x").Append(i.ToString("X2"));
        Assert.True(info.str2data(sb.ToString()));
        Assert.Equal(0x27, info.data[39]);
        Assert.StartsWith("07 01 2C 40 12 34 06", info.data2str());
        info.data2arg();
        // data2arg takes cint from byte 0 and res64 from byte 3, and reads tint and vtemp as
        // big-endian pairs from bytes 1-2 and 4-5.
        Assert.Equal(7, info.cint);
        Assert.Equal(0x012C, info.tint);
        Assert.Equal(0x40, info.res64);
        Assert.Equal(0x1234, info.vtemp);
        // Too few bytes, or a bad hex digit, fails, and data[0] still holds 7 afterwards.
        Assert.False(info.str2data("07 01"));
        Assert.False(info.str2data(sb.ToString().Replace("07 ", "G7 ")));
        Assert.Equal(7, info.data[0]);
    }

    [Fact]
    public void NetworkModelTakesAllFieldsFromTheDevice()
    {
        var bin = CameraNetworkInfo.create();
        bin.UseStaticIp = true;
        bin.StaticIp = QuarerenUtil.str2uint("10.0.0.5");
        bin.SubnetMask = QuarerenUtil.str2uint("255.255.255.0");
        bin.Mtu = 1500;
        bin.MacAddr[5] = 0x42;
        var model = new WpfSDK.CameraNetworkInfo();
        model.Bin2Cls(ref bin);
        Assert.Equal("10.0.0.5", model.StaticIp);
        Assert.Equal("00:00:00:00:00:42", model.MacAddr);
        // Setting Gateway converts the text and writes it straight into _bin; the other fields
        // copied in by Bin2Cls stay as they were.
        model.Gateway = "10.0.0.1";
        Assert.Equal(QuarerenUtil.str2uint("10.0.0.1"), model._bin.Gateway);
        Assert.Equal(bin.SubnetMask, model._bin.SubnetMask);
        Assert.Equal(1500, model._bin.Mtu);
    }

    [Fact]
    public void ULModelWritesEditedRowsBack()
    {
        var bin = FPAInfoUL.Create();
        bin.item_count = 2;
        bin.item_array[1].gsk = 819;
        var model = new WpfSDK.FPAInfoUL();
        model.Bin2Cls(ref bin);
        // A raw gsk of 819 shows as 1.0 when compared to three decimals; item_array1 is row 1.
        Assert.Equal(1.0, model.item_array1.gsk, 3);
        model.item_array1.tint = 33;
        // Writing back changes only tint; gsk and item_count come back as loaded.
        model.Cls2Bin_Internal();
        Assert.Equal(33, model._bin.item_array[1].tint);
        Assert.Equal(819, model._bin.item_array[1].gsk);
        Assert.Equal(2, model._bin.item_count);
    }

    [Fact]
    public void HardwareConfigRoundTripsThroughTheSharedBuffer()
    {
        // Init returns 0 and provides PtrMem, a native buffer that Free releases in the finally
        // block.
        Assert.Equal(0, HWCameraConfig.Init());
        try
        {
            var bin = new HWDConfig { StaticType = (ushort)HWStaticType.R640F_384x288, FormatIndex = 2, EnableFPATemp = 1 };
            Marshal.StructureToPtr(bin, HWCameraConfig.PtrMem, false);
            var model = new HWDConfigCls();
            model.Bin2Cls(HWCameraConfig.PtrMem);
            Assert.Equal(HWStaticType.R640F_384x288, model.StaticType);
            Assert.True(model.EnableFPATemp);
            model.ShutterType = HWShutterType.B;
            // This FormatIndex edit does not reach the buffer, which reads back the 2 stored
            // earlier.
            model.FormatIndex = 10;
            model.Cls2Bin(HWCameraConfig.PtrMem);
            var back = Marshal.PtrToStructure<HWDConfig>(HWCameraConfig.PtrMem);
            Assert.Equal((ushort)HWShutterType.B, back.ShutterType);
            Assert.Equal(2, back.FormatIndex);
            Assert.Equal(bin.StaticType, back.StaticType);

            // GetStaticConfig gives the detector type and frame size for a static type, and null
            // for NONE.
            var s = HWCameraConfig.GetStaticConfig(model.StaticType);
            Assert.Equal(HWDetType.R640F, s.DetType);
            Assert.Equal(384, s.Width);
            Assert.Equal(288, s.Height);
            Assert.Null(HWCameraConfig.GetStaticConfig(HWStaticType.NONE));
        }
        finally { HWCameraConfig.Free(); }
    }

    [Fact]
    public void StructsKeepTheSizesOfTheNativeBlocks()
    {
        Assert.Equal(512, Marshal.SizeOf(typeof(HWDConfig)));
        Assert.Equal(512, Marshal.SizeOf(typeof(HWSConfig)));
        Assert.Equal(128, Marshal.SizeOf(typeof(stream_file_header)));
        Assert.Equal(128, Marshal.SizeOf(typeof(frame_file_header)));
        Assert.Equal(272, Marshal.SizeOf(typeof(CameraOSDInfo)));
        Assert.True(Marshal.SizeOf(typeof(xxxdatetime)) <= 64);
        // The offset of record_ratio plus two bytes must end inside the 128-byte header.
        Assert.True(Marshal.OffsetOf(typeof(stream_file_header), "record_ratio").ToInt32() + 2 <= 128);
    }

    [Fact]
    public void OutputRecordLoadsItsCropWhenTheWidthShrinks()
    {
        var bin = new CameraOutputInfo { CropWidth = 1280, CropHeight = 720 };
        var model = new WpfSDK.CameraOutputInfo();
        model.Bin2Cls(ref bin);
        // The old width of 1280 plus the new CropX of 640 would reach 1920, yet the assertion
        // requires the whole new crop to load.
        bin.CropX = 640; bin.CropWidth = 640; bin.CropY = 360; bin.CropHeight = 352;
        model.Bin2Cls(ref bin);
        Assert.Equal(new[] { 640, 640, 360, 352 }, new int[] { model.CropX, model.CropWidth, model.CropY, model.CropHeight });
    }
}
