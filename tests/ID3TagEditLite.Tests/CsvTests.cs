/*
 * Round-trips tags through a temporary CSV or TSV file with TTagManager's Export and Import.
 * Import writes each line onto the tag already listed in the same position, and a TSV import stops
 * at the first empty line.
 */
using System.IO;
using ID3TagEditLite;
using Xunit;

public class CsvTests
{
    [Fact]
    public void ExportedCsvLineImportsBackFieldForField()
    {
        var mgr = new TTagManager();
        var tag = new TTagItem(mgr);
        tag.record.fileName = "a.mp3";
        // The comma and the quotes are what a CSV field must quote; the asserts below expect them
        // back unchanged.
        tag.record.title.str = "Hello, \"World\"";
        tag.record.artist.str = "";
        tag.record.track = 3;
        mgr.tags.Add(tag);

        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
        mgr.Export(path, ".csv");
        // A fresh record with a different artist shows that import also sets an empty field.
        tag.record = new TTagRecord();
        tag.record.artist.str = "old";
        mgr.Import(path, ".csv");

        Assert.Equal("Hello, \"World\"", tag.record.GetTitle());
        Assert.Equal("", tag.record.GetArtist());
        Assert.Equal(3, tag.record.track);
        Assert.Equal("a.mp3", tag.record.fileName);

        // Text after a closing quote stays in that field, and the next comma ends it.
        File.WriteAllText(path, "4,\"b\" side.mp3,Next\n");
        mgr.Import(path, ".csv");
        File.Delete(path);
        Assert.Equal("b side.mp3", tag.record.fileName);
        Assert.Equal("Next", tag.record.GetTitle());
    }

    [Fact]
    public void TsvExportWritesALinePerTagAndImportStopsAtTheFirstEmptyLine()
    {
        var mgr = new TTagManager();
        foreach (string title in new[] { "One", "Two", "Three" })
        {
            var tag = new TTagItem(mgr);
            tag.record.title.str = title;
            mgr.tags.Add(tag);
        }
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tsv");
        mgr.Export(path, ".tsv");
        string[] lines = File.ReadAllLines(path);
        // Fields run track, file name, title, album, artist, year, comment, genre; a new record
        // exports track 0 as empty and genre 0 as "(0)".
        Assert.Equal(new[] { "\t\tOne\t\t\t\t\t(0)", "\t\tTwo\t\t\t\t\t(0)", "\t\tThree\t\t\t\t\t(0)" }, lines);

        File.WriteAllLines(path, new[] { "1\tx.mp3\tFirst", "", "3\tz.mp3\tThird" });
        // Only the first line is applied, so tags 1 and 2 keep Two and Three.
        mgr.Import(path, ".tsv");
        File.Delete(path);

        Assert.Equal("First", mgr.tags[0].record.GetTitle());
        Assert.Equal("x.mp3", mgr.tags[0].record.fileName);
        Assert.Equal("Two", mgr.tags[1].record.GetTitle());
        Assert.Equal("Three", mgr.tags[2].record.GetTitle());
    }
}
