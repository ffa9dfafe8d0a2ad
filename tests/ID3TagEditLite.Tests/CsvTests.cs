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
        tag.record.title.str = "Hello, \"World\"";
        tag.record.artist.str = "";
        tag.record.track = 3;
        mgr.tags.Add(tag);

        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
        mgr.Export(path, ".csv");
        tag.record = new TTagRecord();
        tag.record.artist.str = "old";
        mgr.Import(path, ".csv");
        File.Delete(path);

        Assert.Equal("Hello, \"World\"", tag.record.GetTitle());
        Assert.Equal("", tag.record.GetArtist());
        Assert.Equal(3, tag.record.track);
        Assert.Equal("a.mp3", tag.record.fileName);
    }
}
