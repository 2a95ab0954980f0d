/*
 * Checks that FilePager's InitDir, reached by reflection, lists only the image and stream files of
 * a folder and empties its list for a missing folder. The test uses a fresh temporary folder and
 * deletes it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

public class IRToolProFilesTests
{
    [Fact]
    public void FilePagerListsOnlyImageAndStreamFiles()
    {
        var dir = Path.Combine(Path.GetTempPath(), "filepager-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            foreach (var n in new[] { "a.jpg", "b.bmp", "c.stream", "d.str", "e.txt", "f.png", "g.csv" })
                File.WriteAllText(Path.Combine(dir, n), "");
            // The constructor opens the native playback library; listing a folder uses none of it.
            var type = Type.GetType("IRToolPro.Views.FilePager, IRToolPro", true);
            // GetUninitializedObject runs no constructor, so the pager's fields keep their
            // defaults until InitDir fills them.
            var pager = FormatterServices.GetUninitializedObject(type);
            type.GetMethod("InitDir").Invoke(pager, new object[] { dir });
            Assert.Equal(4, type.GetMethod("GetTotalCount").Invoke(pager, null));
            var fis = (FileInfo[])type.GetField("_fis", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pager);
            // Of the seven files, only the .jpg, .bmp, .stream and .str ones are kept. The names
            // are sorted so that listing order does not matter.
            Assert.Equal(new[] { "a.jpg", "b.bmp", "c.stream", "d.str" }, fis.Select(x => x.Name).OrderBy(x => x));
            // A missing folder empties the list.
            type.GetMethod("InitDir").Invoke(pager, new object[] { Path.Combine(dir, "none") });
            Assert.Equal(0, type.GetMethod("GetTotalCount").Invoke(pager, null));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
