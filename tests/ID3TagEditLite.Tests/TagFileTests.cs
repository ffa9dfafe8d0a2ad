/*
 * Builds MP3 files byte by byte with Mp3, loads them through TTagManager, edits and saves them,
 * and checks what comes back. The cases cover ID3v2.2 to 2.4 tags, including footer and
 * extended-header flags, v1.0 and v1.1 trailers, frames kept without being edited, and genre text
 * given as a number or a name.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ID3TagEditLite;
using Xunit;

/// <summary>
/// Reading and writing tag files through TTagManager, as the window's load and save do.
/// </summary>
public class TagFileTests : TestBase
{
    /// <summary>
    /// Picks the three-letter v2.2 frame id or the four-letter id of later versions.
    /// </summary>
    static string Id(int major, string v22, string v23)
    {
        return major == 2 ? v22 : v23;
    }

    [Theory]
    [InlineData(2, 0)]
    [InlineData(3, 0)]
    [InlineData(4, 0)]
    [InlineData(4, TID3V2Head.TAG_V2_HEAD_FLAG_FOOTER)]
    [InlineData(4, 0x40)]
    public void V2TagSavedTwiceKeepsTheAudioAndEveryField(int major, int flags)
    {
        byte[] audio = Mp3.Audio(1000);
        // The album frame body is 201 bytes, stored as 00 00 01 49 in v2.4's 7-bit sizes against
        // 00 00 00 C9 in plain bytes.
        string album = new string('a', 200);
        bool footer = flags == TID3V2Head.TAG_V2_HEAD_FLAG_FOOTER;
        // A v2.4 extended header of 6 bytes, its size counting its own 4 size bytes.
        byte[] extended = flags == 0x40 ? new byte[] { 0, 0, 0, 6, 1, 0 } : new byte[0];
        // No padding with a footer, as v2.4 does not allow both; otherwise 30 zero bytes follow
        // the frames.
        byte[] tag = Mp3.V2(major, footer ? 0 : 30, extended,
            Mp3.Text(major, Id(major, "TT2", "TIT2"), "Title"),
            Mp3.Text(major, Id(major, "TP1", "TPE1"), "Artist"),
            Mp3.Text(major, Id(major, "TAL", "TALB"), album),
            Mp3.Text(major, Id(major, "TYE", "TYER"), "1999"),
            Mp3.Text(major, Id(major, "TCO", "TCON"), "(9)"),
            Mp3.Text(major, Id(major, "TRK", "TRCK"), "3/12"),
            Mp3.Frame(major, Id(major, "COM", "COMM"), Mp3.Concat(new byte[] { 0 }, Mp3.Latin1.GetBytes("eng\0note"))));
        // Byte 5 is the header's flags byte, which V2 writes as zero.
        tag[5] = (byte)flags;
        if (footer)
        {
            // The footer repeats the header after the frames, starting "3DI".
            tag = Mp3.Concat(tag, Mp3.Latin1.GetBytes("3DI"), tag.Skip(3).Take(7).ToArray());
        }
        Mp3.Write(PathOf("a.mp3"), tag, audio);

        // Two rounds check that a file the app has itself written still loads with its audio
        // intact.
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
        // The table gives track, file name, title, album, artist, year, comment and genre, with
        // genre 9 as "(9)".
        Assert.Equal(new[] { "3", "a.mp3", "Title 2", album, "Artist", "1999", "note", "(9)" }, r.record.getTagStringCallbackHandlerTable.Select(f => f()).ToArray());
        Assert.Equal(12, r.record.trackMax);
        // None of the seven frames is left over as unknown.
        Assert.Empty(r.record.other);
        // The saved file still starts with an ID3v2 header.
        Assert.Equal(Mp3.Latin1.GetBytes("ID3"), File.ReadAllBytes(PathOf("a.mp3")).Take(3).ToArray());
    }

    [Fact]
    public void ReadsV10AndV11TrailersAndSavesV1InPlace()
    {
        Mp3.Write(PathOf("a.mp3"), Mp3.Audio(300), Mp3.V1("Title", "Artist", "Album", "1999", "Note", 5, 9));
        // A negative track makes V1 write v1.0, with all 30 comment bytes used.
        Mp3.Write(PathOf("b.mp3"), Mp3.Audio(300), Mp3.V1("Title", "Artist", "Album", "1999", new string('c', 30), -1, 9));

        TTagRecord a = Load(PathOf("a.mp3")).record;
        Assert.Equal(TTagVersion.V_1_1, a.version);
        Assert.Equal(new[] { "5", "a.mp3", "Title", "Album", "Artist", "1999", "Note", "(9)" }, a.getTagStringCallbackHandlerTable.Select(f => f()).ToArray());
        TTagItem b = Load(PathOf("b.mp3"));
        Assert.Equal(TTagVersion.V_1_0, b.record.version);
        Assert.Equal(new string('c', 30), b.record.GetComment());
        Assert.Equal(0, b.record.track);
        // soundSize counts only the 300 audio bytes, not the 128-byte trailer.
        Assert.Equal(300, b.soundSize);

        b.record.SetPropertyOfTitle("New");
        Save(b);
        // The saved file must equal the same audio followed by the new trailer, byte for byte.
        Assert.Equal(Mp3.Concat(Mp3.Audio(300), Mp3.V1("New", "Artist", "Album", "1999", new string('c', 30), -1, 9)), File.ReadAllBytes(PathOf("b.mp3")));
    }

    [Fact]
    public void ReadsV2FramesAndWritesBackTheOnesItDoesNotEdit()
    {
        byte[] front = { 9, 8, 7 }, back = { 6, 5 };
        // The described comment, the second picture and the TXXX frame are not edited by the app
        // and must survive a save.
        Mp3.Write(PathOf("a.mp3"), Mp3.V2(3, 0,
            Mp3.Text(3, "TIT2", "\u03a9mega", true),
            Mp3.Text(3, "TRCK", "3/12"),
            Mp3.Frame(3, "TPE1", Mp3.Concat(new byte[] { 1 }, Encoding.BigEndianUnicode.GetPreamble(), Encoding.BigEndianUnicode.GetBytes("Big"))),
            Mp3.Frame(3, "COMM", Mp3.Concat(new byte[] { 0 }, Mp3.Latin1.GetBytes("engdesc\0kept"))),
            Mp3.Frame(3, "COMM", Mp3.Concat(new byte[] { 0 }, Mp3.Latin1.GetBytes("eng\0note"))),
            Mp3.Frame(3, "APIC", Mp3.Concat(Mp3.Latin1.GetBytes("\0image/png\0\u0003\0"), front)),
            Mp3.Frame(3, "APIC", Mp3.Concat(Mp3.Latin1.GetBytes("\0image/jpeg\0\u0004\0"), back)),
            Mp3.Text(3, "TXXX", "extra")), Mp3.Audio(50));

        TTagItem t = Load(PathOf("a.mp3"));
        Assert.Equal("\u03a9mega", t.record.GetTitle());
        Assert.Equal(TTagEncoding.UTF16, t.record.loadEnc);
        Assert.Equal("3/12", t.record.GetTrackAndTrackMaxString());
        Assert.Equal("Big", t.record.GetArtist());
        Assert.Equal("note", t.record.GetComment());
        Assert.Equal(front, t.record.picture.pictureData);
        Assert.Equal("PNG", t.record.picture.imageFormat);
        // The described comment goes to systemComment and the plain one becomes the editable
        // comment; the first picture is the cover and the second goes to otherPicture.
        Assert.Equal(new[] { "COMM" }, t.record.systemComment.Select(f => f.frameId).ToArray());
        Assert.Equal(back, t.record.otherPicture[0].GetAsTagPicture().pictureData);
        Assert.Equal(new[] { "TXXX" }, t.record.other.Select(f => f.frameId).ToArray());

        // Forces the save to write the tag although no field changed.
        t.record.bModify = true;
        Save(t);
        TTagRecord r = Load(PathOf("a.mp3")).record;
        Assert.Equal("\u03a9mega", r.GetTitle());
        Assert.Equal("kept", r.systemComment[0].GetAsID3V2Comment().text.GetDecodeString());
        Assert.Equal(back, r.otherPicture[0].GetAsTagPicture().pictureData);
        Assert.Equal("extra", r.other[0].GetAsTagString().GetDecodeString());
        Assert.Equal(front, r.picture.pictureData);
        // The 50 audio bytes after the rewritten tag must stay as they were.
        Assert.Equal(Mp3.Audio(50), AudioOf(Load(PathOf("a.mp3"))));
    }

    [Theory]
    [InlineData("(9)Metal")]
    [InlineData("metal")]
    [InlineData("Unknown/Metal")]
    public void ReadsTheGenreAsANumberOrAName(string tcon)
    {
        // Each form must give genre 9: a number in parentheses, a name in any case, or a name
        // after a slash.
        Mp3.Write(PathOf("a.mp3"), Mp3.V2(4, 0, Mp3.Text(4, "TCON", tcon)), Mp3.Audio(10));
        Assert.Equal(9, Load(PathOf("a.mp3")).record.genre);
    }
}
