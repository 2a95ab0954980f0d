/*
 * Exercises the text tables and saved language choice of LanguageManager, and how XTypeDescriptor
 * replaces attributes. Both keep static state, which is why parallel test runs are turned off for
 * the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using MVVM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LanguageManagerTests
{
    /// <summary>
    /// Puts the table file name.txt in the Lang folder under the test base directory, where Load
    /// then finds it by name.
    /// </summary>
    static void WriteTable(string name, string text)
    {
        var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, name + ".txt"), text);
    }

    [Fact]
    public void TableGivesTextsOfTheChosenLanguage()
    {
        // Each row is a key, the Chinese text and the English text, separated by tabs; one line
        // starting with # sits among the rows.
        WriteTable("lang-Test", "# comment\nSuccess\t成功\tSuccess!\nCameraOSDInfo_Title\t标题\tTitle\n");
        LanguageManager.LanguageType = ELanguage.English;
        LanguageManager.Load("lang-Test");
        Assert.Equal("Success!", LanguageManager.GetValue("Success"));
        // A key that is missing from the table comes back unchanged.
        Assert.Equal("NoSuchKeyXXX", LanguageManager.GetValue("NoSuchKeyXXX"));
        // The prefix goes before the key for the lookup, so Title finds the row
        // CameraOSDInfo_Title.
        Assert.Equal("Title", LanguageManager.GetValue("Title", "CameraOSDInfo_"));
        var values = new string[2];
        LanguageManager.GetValues(new[] { "Title", "Other" }, values, "CameraOSDInfo_");
        // A miss with a prefix gives back the prefixed key, not the bare one.
        Assert.Equal(new[] { "Title", "CameraOSDInfo_Other" }, values);
        LanguageManager.GetValues(new[] { "Success" }, values);
        Assert.Equal("Success!", values[0]);

        LanguageManager.LanguageType = ELanguage.Chinese;
        // After the switch, Load is called again, so texts come from the Chinese column.
        LanguageManager.Load("lang-Test");
        Assert.Equal("成功", LanguageManager.GetValue("Success"));
    }

    [Fact]
    public void LanguageTypeIsSavedAndReadBack()
    {
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // A new folder with no saved choice gives Chinese. SaveLanguageType then writes to the
        // folder given here, and the second load reads that choice back.
        LanguageManager.LoadLanguageType(dir);
        Assert.Equal(ELanguage.Chinese, LanguageManager.LanguageType);
        LanguageManager.LanguageType = ELanguage.English;
        LanguageManager.SaveLanguageType();
        LanguageManager.LanguageType = ELanguage.Chinese;
        LanguageManager.LoadLanguageType(dir);
        Assert.Equal(ELanguage.English, LanguageManager.LanguageType);
    }

    class Sample
    {
        public int Gain { get; set; }
        [Browsable(false)]
        public int Hidden { get; set; }
    }

    [Fact]
    public void SetCtdLocalizesPropertiesAndKeepsTheirOwnAttributes()
    {
        var attrs = new Dictionary<string, Attribute[]>
        {
            { "Gain", new Attribute[] { new DisplayNameAttribute("增益"), new CategoryAttribute("Image"), new DescriptionAttribute("d") } },
            { "Hidden", new Attribute[] { new DisplayNameAttribute("h") } },
            { "NoProperty", new Attribute[] { new DisplayNameAttribute("x") } },
        };
        // Attributes are matched to properties by name. NoProperty matches none and is passed
        // over, Hidden keeps its own Browsable(false), and the third argument adds attributes at
        // type level.
        XTypeDescriptor.SetCTD(typeof(Sample), attrs, new Attribute[] { new DescriptionAttribute("type") });
        var props = TypeDescriptor.GetProperties(typeof(Sample));
        Assert.Equal("增益", props["Gain"].DisplayName);
        Assert.Equal("Image", props["Gain"].Category);
        Assert.False(props["Hidden"].IsBrowsable);
        Assert.Equal("type", ((DescriptionAttribute)TypeDescriptor.GetAttributes(typeof(Sample))[typeof(DescriptionAttribute)]).Description);

        attrs["Gain"] = new Attribute[] { new DisplayNameAttribute("Gain") };
        // A second call replaces the display name set by the first.
        XTypeDescriptor.SetCTD(typeof(Sample), attrs);
        Assert.Equal("Gain", TypeDescriptor.GetProperties(typeof(Sample))["Gain"].DisplayName);
    }
}
