using System;
using System.IO;
using System.Linq;
using System.Threading;
using ID3TagEditLite;
using Xunit;

/// <summary>
/// Reading and writing tag files through TTagManager, as the window's load and save do.
/// </summary>
public class TagFileTests : TestBase
{
    static TTagItem Load(string path)
    {
        var mgr = new TTagManager();
        Assert.Equal(1, mgr.LoadTagFiles(path));
        return mgr.tags[0];
    }

    static void Save(TTagItem tag)
    {
        tag.container.WorkingCallback = () => false;
        tag.container.SaveFiles();
        while (tag.container.IsWorking())
        {
            Thread.Sleep(10);
        }
    }

    static byte[] AudioOf(TTagItem t)
    {
        return File.ReadAllBytes(t.filePath).Skip((int)t.soundStartPos).Take((int)t.soundSize).ToArray();
    }

    static string Id(int major, string v22, string v23)
    {
        return major == 2 ? v22 : v23;
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void V2TagSavedTwiceKeepsTheAudioAndEveryField(int major)
    {
        byte[] audio = Mp3.Audio(1000);
        Mp3.Write(PathOf("a.mp3"), Mp3.V2(major, 30,
            Mp3.Text(major, Id(major, "TT2", "TIT2"), "Title"),
            Mp3.Text(major, Id(major, "TP1", "TPE1"), "Artist"),
            Mp3.Text(major, Id(major, "TAL", "TALB"), "Album"),
            Mp3.Text(major, Id(major, "TYE", "TYER"), "1999"),
            Mp3.Text(major, Id(major, "TCO", "TCON"), "(9)"),
            Mp3.Text(major, Id(major, "TRK", "TRCK"), "3/12"),
            Mp3.Frame(major, Id(major, "COM", "COMM"), Mp3.Concat(new byte[] { 0 }, Mp3.Latin1.GetBytes("eng\0note")))), audio);

        for (int round = 1; round <= 2; round++)
        {
            TTagItem t = Load(PathOf("a.mp3"));
            Assert.Equal(audio, AudioOf(t));
            t.record.SetPropertyOfTitle("Title " + round);
            Save(t);
        }

        TTagItem r = Load(PathOf("a.mp3"));
        Assert.Equal(audio, AudioOf(r));
        Assert.Equal((TTagVersion)major, r.record.version);
        Assert.Equal(new[] { "3", "a.mp3", "Title 2", "Album", "Artist", "1999", "note", "(9)" }, r.record.getTagStringCallbackHandlerTable.Select(f => f()).ToArray());
        Assert.Equal(12, r.record.trackMax);
        Assert.Equal(Mp3.Latin1.GetBytes("ID3"), File.ReadAllBytes(PathOf("a.mp3")).Take(3).ToArray());
    }
}
