/*
 * Exercises BatchTool's parts against temporary folders and unmanaged buffers. It covers device
 * list deduplication and sorting, the binary settings file ConfigService keeps, and the internal
 * flag read from BatchTool.json. It also covers per-device static addresses from IpInfo, binary
 * round trips of the GB28181 and plugin settings, the text of a device report, and the firmware
 * file name check. AppConfigReadsInternalFlagFromJson changes static state in WpfSDK.AppStatic and
 * AppConfig, and later code in the same process sees that change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using BatchTool;
using BatchTool.ConfigDef;
using Xunit;

public class BatchToolTests
{
    /// <summary>
    /// Each call makes a new, empty folder under the system temp path, named from a fresh GUID, so
    /// tests never read each other's files.
    /// </summary>
    static string TempDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "bt-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void DiscoveredDevicesAreDeduplicatedAndOrderedById()
    {
        // Two entries share the Id C3 with different addresses. Distinct keeps the first one it
        // meets, so the last assert shows that DeviceInfo equality goes by Id alone and that Sort
        // orders by Id.
        var list = new List<DeviceInfo> { new DeviceInfo("10.0.0.3", "C3"), new DeviceInfo("10.0.0.1", "A1"), new DeviceInfo("10.0.0.9", "C3"), new DeviceInfo("10.0.0.2", "B2") };
        list = list.Distinct().ToList();
        list.Sort();
        Assert.Equal(new[] { "A1", "B2", "C3" }, list.Select(x => x.Id));
        Assert.Equal("10.0.0.3", list[2].Ip);
    }

    [Fact]
    public void SettingsFileKeepsManualIpsAcrossSaveAndLoad()
    {
        // The Config subfolder does not exist yet. The value set through the first ConfigService
        // reaches the second only through the file, so Dispose has to write it and create the
        // folder. The semicolon-separated string comes back split and trimmed in ManualIpList2.
        var file = Path.Combine(TempDir(), "Config", "BatchTool.bin");
        var cs = new ConfigService(file);
        cs._clsHead.ManualIpList = "192.168.1.10; 192.168.1.11";
        cs.Dispose();
        Assert.Equal(new[] { "192.168.1.10", "192.168.1.11" }, new ConfigService(file)._clsHead.ManualIpList2);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("not a settings file")]
    public void MissingOrMalformedSettingsFileGivesDefaults(string content)
    {
        var file = Path.Combine(TempDir(), "BatchTool.bin");
        if (content != null)
        {
            File.WriteAllText(file, content);
        }
        // With no file (null) or a file of plain text, the constructor falls back to an empty IP
        // list instead of failing. Dispose then leaves a file exactly ConstBinHead_Size bytes
        // long.
        var cs = new ConfigService(file);
        Assert.Empty(cs._clsHead.ManualIpList2);
        cs.Dispose();
        Assert.Equal(ConfigService.ConstBinHead_Size, new FileInfo(file).Length);
    }

    [Theory]
    [InlineData("{\"isInternal\":1}", true)]
    [InlineData("{\"isInternal\":0}", false)]
    [InlineData("{isInternal", false)]
    public void AppConfigReadsInternalFlagFromJson(string json, bool expected)
    {
        var dir = TempDir();
        // The private static field _exe of AppStatic sets the folder AppConfig.Load looks in.
        // Pointing it at the temp folder makes Load read the file written on the next line, whose
        // path is joined with a backslash as on Windows. Truncated JSON gives false rather than an
        // exception.
        typeof(WpfSDK.AppStatic).GetField("_exe", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dir);
        File.WriteAllText(dir + "\\BatchTool.json", json);
        AppConfig.Load();
        Assert.Equal(expected, AppConfig.__isInternal);
    }

    [Theory]
    [InlineData(false, new[] { "192.168.1.250", "192.168.1.251", "192.168.1.252" })]
    [InlineData(true, new[] { "192.168.1.250", "192.168.1.250", "192.168.1.250" })]
    public void IpInfoGivesEachTickedDeviceItsAddress(bool useSameIp, string[] expected)
    {
        // With UseSameIp false, device i gets StaticIp raised by i in its last part (250, 251, 252
        // for i = 0, 1, 2). With it true, every device gets 250. The gateway must equal whatever
        // ipInfo.Gateway holds.
        var ipInfo = new IpInfo { UseStaticIp = true, StaticIp = "192.168.1.250", UseSameIp = useSameIp };
        for (var i = 0; i < expected.Length; i++)
        {
            // A fresh CameraNetworkInfo for each device, so nothing written for an earlier index
            // can carry over.
            var bin = WpfSDK.SDKDef.CameraNetworkInfo.create();
            ipInfo.ToNetworkInfo(ref bin, i);
            Assert.True(bin.UseStaticIp);
            Assert.Equal(expected[i], WpfSDK.SDKDef.QuarerenUtil.uint2str(bin.StaticIp));
            Assert.Equal(ipInfo.Gateway, WpfSDK.SDKDef.QuarerenUtil.uint2str(bin.Gateway));
        }
    }

    [Fact]
    public void GB28181InfoRoundTripsItsBinaryForm()
    {
        var info = new GB28181Info { Head_Enable = true, ServerId = "34020000002000000001", ServerIp = "10.1.2.3", ServerPort = 5060, DeviceId = "34020000001320000001", KeepAliveInterval = 30 };
        // The buffer is BinGB28181.ConstSize bytes. Bin2Mem fills it, and Mem2Bin reads it back
        // into a separate object.
        var ptr = Marshal.AllocHGlobal(BinGB28181.ConstSize);
        info.Bin2Mem(ptr);
        var back = new GB28181Info();
        back.Mem2Bin(ptr);
        Marshal.FreeHGlobal(ptr);
        Assert.True(back.Head_Enable);
        Assert.Equal("34020000002000000001", back.ServerId);
        Assert.Equal("10.1.2.3", back.ServerIp);
        Assert.Equal(5060, back.ServerPort);
        Assert.Equal("34020000001320000001", back.DeviceId);
        Assert.Equal(30, back.KeepAliveInterval);
    }

    [Fact]
    public void PluginInfoRoundTripsItsBinaryForm()
    {
        // h5_enable is never set, so it has to come back false. _bin goes through StructureToPtr
        // and PtrToStructure so the round trip covers its unmanaged layout, and then Bin2Cls fills
        // a new object from the result.
        var info = new CameraPluginInfo { onvif_enable = true, gige_enable = true, modbus_update = 5, Username = "admin", Password = "pw" };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WpfSDK.SDKDef.CameraPluginInfo)));
        Marshal.StructureToPtr(info._bin, ptr, false);
        var bin = Marshal.PtrToStructure<WpfSDK.SDKDef.CameraPluginInfo>(ptr);
        Marshal.FreeHGlobal(ptr);
        var back = new CameraPluginInfo();
        back.Bin2Cls(ref bin);
        Assert.True(back.onvif_enable);
        Assert.False(back.h5_enable);
        Assert.True(back.gige_enable);
        Assert.Equal(5, back.modbus_update);
        Assert.Equal("admin", back.Username);
        Assert.Equal("pw", back.Password);
    }

    [Fact]
    public void ExportReportHoldsTheDeviceFields()
    {
        // The report is the two structs' ToString texts joined. Only byte 5 of the MAC is set, so
        // the report must show 00:00:00:00:00:78, with two hex digits per byte joined by colons
        // and the other bytes zero.
        var basic = new WpfSDK.SDKDef.CameraBasicInfo { CameraId = "X384A0001234", SoftwareId = "TM6HS-SWX-01", FPAId = "FPA7" };
        var net = WpfSDK.SDKDef.CameraNetworkInfo.create();
        net.StaticIp = WpfSDK.SDKDef.QuarerenUtil.str2uint("192.168.1.201");
        net.MacAddr[5] = 0x78;
        var report = basic.ToString() + "NetworkInfo: " + net;
        foreach (var field in new[] { "X384A0001234", "TM6HS-SWX-01", "FPA7", "192.168.1.201", "00:00:00:00:00:78" })
        {
            Assert.Contains(field, report);
        }
    }

    [Theory]
    [InlineData(@"C:\fw\TM6HS_1.2.bin", true)]
    [InlineData(@"C:\fw\IRAPP_1.2.bin", true)]
    [InlineData(@"C:\fw\TM7XX_1.2.bin", false)]
    public void FirmwareUploadChecksTheFileNameAgainstTheCamera(string fn, bool expected)
    {
        // fileCheckBin is private and static, and takes the camera's software id and then the file
        // path. For a TM6HS id, a file named TM6HS_ or IRAPP_ passes and one named TM7XX_ does
        // not.
        var check = typeof(CameraUtil).GetMethod("fileCheckBin", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.Equal(expected, (bool)check.Invoke(null, new object[] { "TM6HS-SWX-01", fn }));
    }
}
