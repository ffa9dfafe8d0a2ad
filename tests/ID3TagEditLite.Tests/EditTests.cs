/*
 * Drives the main window's Edit and ID3 menus and its list keys on three songs, each written by
 * Song with an ID3v1.1 trailer holding artist Artist, album Album, year 2001 and genre 17. Menu
 * items are clicked, and private handlers are invoked by reflection. A modal dialog is driven from
 * a timer that WhenOpen starts before the action that opens it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ID3TagEditLite;
using Xunit;

/// <summary>
/// The Edit and ID3 menus and the list's keys, run on a window listing songs a, b, c (tracks 1 to
/// 3).
/// </summary>
public class EditTests : TestBase
{
    /// <summary>
    /// Opened on the test folder, so rows 0 to 2 hold songs a, b and c.
    /// </summary>
    FormMain fm;

    public EditTests()
    {
        Song("a", "Alpha", 1);
        Song("b", "Beta", 2);
        Song("c", "Gamma", 3);
        fm = OpenWindow(dir);
    }

    TTagRecord Rec(int i)
    {
        return fm.tagMgr.tags[i].record;
    }

    /// <summary>
    /// Sends the key straight to the list's private KeyDown handler.
    /// </summary>
    void Key(Keys key)
    {
        Call(fm, "listViewMain_KeyDown", List(fm), new KeyEventArgs(key));
    }

    [Fact]
    public void EnterEditsTheSharedFieldsOfTheSelectionAndShiftEnterOfAll()
    {
        Select(fm, 0, 1);
        // This must be set up before the key press, because the dialog runs modally and the press
        // returns only once it closes.
        WhenOpen<FormEditDlg>(dlg =>
        {
            // With two rows selected the title box is expected to be disabled, while album and
            // track max are set on both.
            Assert.False(Get<TextBox>(dlg, "edtTitle").Enabled);
            Get<TextBox>(dlg, "edtAlbum").Text = "Shared";
            Get<TextBox>(dlg, "edtTrackMax").Text = "9";
            Get<ComboBox>(dlg, "cbxVersion").SelectedIndex = (int)TTagVersion.V_2_3;
            Get<Button>(dlg, "btnOK").PerformClick();
        });
        Key(Keys.Return);

        // Row 2 was not selected, so it keeps Album and a track of 3 with no maximum.
        Assert.Equal(new[] { "Shared", "Shared", "Album" }, fm.tagMgr.tags.Select(t => t.record.GetAlbum()).ToArray());
        Assert.Equal(new[] { "1/9", "2/9", "3" }, fm.tagMgr.tags.Select(t => t.record.GetTrackAndTrackMaxString()).ToArray());
        Assert.Equal(TTagVersion.V_2_3, Rec(1).version);
        Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Titles(fm));
        // Sub-item 4 is the album column, expected to show the edit at once.
        Assert.Equal("Shared", List(fm).Items[1].SubItems[4].Text);

        WhenOpen<FormEditDlg>(dlg =>
        {
            Get<TextBox>(dlg, "edtYear").Text = "1980";
            Get<Button>(dlg, "btnOK").PerformClick();
        });
        // Shift+Enter edits every tag whatever the selection, so all three get the year.
        Key(Keys.Return | Keys.Shift);

        Assert.Equal(new[] { "1980", "1980", "1980" }, fm.tagMgr.tags.Select(t => t.record.GetYear()).ToArray());
        Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Titles(fm));
    }

    [Fact]
    public void GenreMenuSetsTheChosenNumberOnEverySelectedTag()
    {
        Select(fm, 0, 2);
        WhenOpen<FormGenreDlg>(dlg =>
        {
            // The box starts at 17, the genre every song was written with.
            Assert.Equal("17", Get<TextBox>(dlg, "edtGenre").Text);
            Get<TextBox>(dlg, "edtGenre").Text = "9";
            Get<Button>(dlg, "btnOK").PerformClick();
        });
        Click(fm, "genreToolStripMenuItem");

        // Row 1 was not selected and keeps 17; row 2's genre column shows the name for 9.
        Assert.Equal(new[] { 9, 17, 9 }, fm.tagMgr.tags.Select(t => t.record.genre).ToArray());
        Assert.Equal("Metal", List(fm).Items[2].SubItems[8].Text);
    }

    [Fact]
    public void Utf16RaisesV1ToV22AndV1ResetsTheEncodingToAnsi()
    {
        // UTF-16 is expected to raise a v1.1 tag to 2.2, and choosing v1.0 afterwards puts the
        // encoding back to ANSI.
        Select(fm, 0);
        Click(fm, "saveEncUnicodeToolStripMenuItem");
        Assert.Equal(TTagEncoding.UTF16, Rec(0).saveEnc);
        Assert.Equal(TTagVersion.V_2_2, Rec(0).version);

        Click(fm, "v10ToolStripMenuItem");
        Assert.Equal(TTagEncoding.ANSI, Rec(0).saveEnc);
        Assert.Equal(TTagVersion.V_1_0, Rec(0).version);

        Click(fm, "saveEncUnicodeToolStripMenuItem");
        // Going to 2.4 keeps UTF-16, and row 1, never selected, stays at 1.1.
        Click(fm, "v24ToolStripMenuItem");
        Assert.Equal(TTagVersion.V_2_4, Rec(0).version);
        Assert.Equal(TTagEncoding.UTF16, Rec(0).saveEnc);
        Assert.Equal(TTagVersion.V_1_1, Rec(1).version);

        // A non-Latin title shows that the saved file carries UTF-16 text.
        Rec(0).SetPropertyOfTitle("Ωmega");
        Save(fm.tagMgr.tags[0]);
        TTagItem r = Load(PathOf("a.mp3"));
        Assert.Equal("Ωmega", r.record.GetTitle());
        Assert.Equal(TTagEncoding.UTF16, r.record.loadEnc);
    }

    [Fact]
    public void AppendCoverTakesTheFirstImageInLookupOrderAndRemoveClearsIt()
    {
        // Distinct bytes per image show which file each song took: song a takes a.jpg, named like
        // it, while song b takes folder.jpg over both cover.png and the empty b.png.
        byte[] same = { 1 }, folder = { 2 }, cover = { 3, 3 };
        File.WriteAllBytes(PathOf("cover.png"), cover);
        File.WriteAllBytes(PathOf("folder.jpg"), folder);
        File.WriteAllBytes(PathOf("a.jpg"), same);
        File.WriteAllBytes(PathOf("b.png"), new byte[0]);
        Select(fm, 0, 1);

        Click(fm, "appendCoverImageToolStripMenuItem");
        Assert.Equal(same, Rec(0).picture.pictureData);
        Assert.Equal(folder, Rec(1).picture.pictureData);
        File.Delete(PathOf("folder.jpg"));
        // With folder.jpg gone, song b falls back to cover.png, whose format is read as PNG.
        Click(fm, "appendCoverImageToolStripMenuItem");
        Assert.Equal(cover, Rec(1).picture.pictureData);
        Assert.Equal("PNG", Rec(1).picture.imageFormat);

        // Saving as 2.3 writes the picture into the file, so loading it back must give the same
        // bytes and format.
        Click(fm, "v23ToolStripMenuItem");
        Save(fm.tagMgr.tags[1]);
        TTagPicture saved = Load(PathOf("b.mp3")).record.picture;
        Assert.Equal(cover, saved.pictureData);
        Assert.Equal("PNG", saved.imageFormat);

        Click(fm, "removeCoverImageToolStripMenuItem");
        Assert.True(Rec(0).picture.IsNull() && Rec(1).picture.IsNull());
        // Removing the cover counts as a change, so the tag is marked modified.
        Assert.True(Rec(1).bModify);
    }

    [Fact]
    public void UndoAndRedoSwapTheLastChange()
    {
        Select(fm, 0);
        // One change gives one undo step; the same menu item then toggles between Undo and Redo,
        // so a third click undoes again.
        Click(fm, "v24ToolStripMenuItem");
        var undo = Get<ToolStripMenuItem>(fm, "undoToolStripMenuItem");

        undo.PerformClick();
        Assert.Equal(TTagVersion.V_1_1, Rec(0).version);
        Assert.Equal("Redo", undo.Text);
        undo.PerformClick();
        Assert.Equal(TTagVersion.V_2_4, Rec(0).version);
        Assert.Equal("Undo", undo.Text);
        undo.PerformClick();
        Assert.Equal(TTagVersion.V_1_1, Rec(0).version);
    }

    [Fact]
    public void CopyGivesCsvLinesAndPasteWritesFromTheFirstSelectedRow()
    {
        Select(fm, 0, 1);
        Click(fm, "copyToolStripMenuItem");
        // Each selected row is copied as its CSV line plus a newline.
        Assert.Equal(Rec(0).GetCSVLine() + "\n" + Rec(1).GetCSVLine() + "\n", Clipboard.GetText());

        List(fm).SelectedItems.Clear();
        Select(fm, 2);
        // The clipboard holds two lines; the first lands on row 2, the only selected row, and no
        // row follows it for the second.
        Click(fm, "pasteToolStripMenuItem");
        Assert.Equal(new[] { "Alpha", "Beta", "Alpha" }, Titles(fm));
        Assert.Equal("a.mp3", Rec(2).fileName);

        Song("d", "Delta", 4);
        var files = new System.Collections.Specialized.StringCollection();
        files.Add(PathOf("d.mp3"));
        Clipboard.SetFileDropList(files);
        // A file drop list is pasted as new songs, so d.mp3 becomes row 3.
        Click(fm, "pasteToolStripMenuItem");
        Assert.Equal("Delta", Rec(3).GetTitle());

        // The preference is shared by every test, so the finally puts it back.
        Program.thePref.copyOnlyTitleAndArtist = true;
        try
        {
            Click(fm, "copyToolStripMenuItem");
        }
        finally
        {
            Program.thePref.copyOnlyTitleAndArtist = false;
        }
        Assert.Equal("Alpha Artist\n", Clipboard.GetText());
    }

    [Fact]
    public void SelectAllTouchAndAutoTrackNumberInListOrder()
    {
        Click(fm, "selectAllToolStripMenuItem");
        Assert.Equal(3, List(fm).SelectedItems.Count);
        Click(fm, "touchToolStripMenuItem");
        Assert.True(fm.tagMgr.tags.All(t => t.record.bModify));

        // Column 3 is the title; both clicks give ascending order, the second after Alpha is
        // renamed Zeta.
        Call(fm, "listViewMain_ColumnClick", List(fm), new ColumnClickEventArgs(3));
        Rec(0).SetPropertyOfTitle("Zeta");
        Call(fm, "listViewMain_ColumnClick", List(fm), new ColumnClickEventArgs(3));
        Assert.Equal(new[] { "Beta", "Gamma", "Zeta" }, Titles(fm));
        // Numbers follow the new list order, so Zeta, first written with track 1, becomes track 3.
        Click(fm, "autoTrackNumberToolStripMenuItem");
        Assert.Equal(new[] { 1, 2, 3 }, fm.tagMgr.tags.Select(t => t.record.track).ToArray());
        Assert.Equal("3", List(fm).Items[2].SubItems[1].Text);
    }

    [Fact]
    public void FontMenuSetsTheListFontOfEveryWindow()
    {
        // A second window shows the font reaching every open window, not just the one whose menu
        // was used.
        FormMain other = OpenWindow();
        float old = Program.thePref.fontSize;
        List(fm).Font = new System.Drawing.Font(List(fm).Font.FontFamily, 20);
        try
        {
            // Pressing OK keeps the size 20 just set on the list.
            Answer("OK");
            Click(fm, "fontToolStripMenuItem");
            Assert.Equal(20, Program.thePref.fontSize);
            Assert.Equal(20, List(other).Font.Size);
        }
        finally
        {
            Program.thePref.fontSize = old;
        }
    }

    [Fact]
    public void ColumnClickSortsByThatColumnWithTiesByFileNameThenTitle()
    {
        Rec(0).SetPropertyOfFileName("z.mp3");
        Rec(1).SetPropertyOfTitle("Alpha");
        Rec(1).SetPropertyOfFileName("z.mp3");
        // All albums are equal, so c.mp3 leads and the two z.mp3 rows, both titled Alpha, keep
        // tracks 1 then 2.
        Call(fm, "listViewMain_ColumnClick", List(fm), new ColumnClickEventArgs(4));

        Assert.Equal(new[] { "c.mp3", "z.mp3", "z.mp3" }, fm.tagMgr.tags.Select(t => t.record.fileName).ToArray());
        Assert.Equal(new[] { 3, 1, 2 }, fm.tagMgr.tags.Select(t => t.record.track).ToArray());
        Assert.Equal("Gamma", List(fm).Items[0].SubItems[3].Text);
    }

    [Fact]
    public void NothingSelectedCountsAsAllOnlyWithThePreference()
    {
        // No row is selected, yet every tag is touched while nothingIsAll is on.
        Click(fm, "touchToolStripMenuItem");
        Assert.True(fm.tagMgr.tags.All(t => t.record.bModify));

        // Opened on one file; with the preference off, touching with nothing selected changes
        // nothing.
        FormMain other = OpenWindow(PathOf("a.mp3"));
        Program.thePref.nothingIsAll = false;
        try
        {
            Click(other, "touchToolStripMenuItem");
        }
        finally
        {
            Program.thePref.nothingIsAll = true;
        }
        Assert.False(other.tagMgr.tags[0].record.bModify);
    }
}
