/*
 * Covers window behaviour: how a folder is listed, the single-instance lock, the Window menu, drag
 * and drop, the unsaved-changes prompts, preferences, and the edit, genre and about dialogs. Each
 * test opens windows through the shared base helpers. Answer queues the reply to the next message
 * box, and WhenOpen scripts the next dialog before the click that shows it. Program.mainFormList
 * and Program.thePref are static and shared between tests, so tests that change preferences
 * restore them in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ID3TagEditLite;
using Xunit;

public class WindowTests : TestBase
{
    [Fact]
    public void StartListsTheFolderMp3FilesByTrackUnderTheFolderName()
    {
        // The files are written out of name order, with tracks 2, 3 and 1, so the expected "One,
        // Two, Three" proves the list is sorted by track and not by file name. notes.txt and
        // sub/d.mp3 must both be left out, which gives the count of 3.
        Mp3.Write(PathOf("b.mp3"), Mp3.Audio(300), Mp3.V1("Two", "A", "Al", "2001", "", 2, 17));
        Mp3.Write(PathOf("a.mp3"), Mp3.Audio(300), Mp3.V1("Three", "A", "Al", "2001", "", 3, 17));
        Mp3.Write(PathOf("c.mp3"), Mp3.Audio(300), Mp3.V1("One", "A", "Al", "2001", "", 1, 17));
        File.WriteAllText(PathOf("notes.txt"), "x");
        Directory.CreateDirectory(PathOf("sub"));
        Mp3.Write(PathOf("sub/d.mp3"), Mp3.Audio(300));

        FormMain fm = OpenWindow(dir);

        ListView list = List(fm);
        Assert.Equal(3, list.Items.Count);
        // SubItems[3] is the title column; the preferences test below ties Columns[3] to
        // columnWidthTitle.
        Assert.Equal(new[] { "One", "Two", "Three" }, new[] { list.Items[0].SubItems[3].Text, list.Items[1].SubItems[3].Text, list.Items[2].SubItems[3].Text });
        // Genre number 17 is shown by name in column 8.
        Assert.Equal("Rock", list.Items[0].SubItems[8].Text);
        Assert.EndsWith(" : " + Path.GetFileName(dir), fm.Text);
    }

    [Fact]
    public void SecondInstanceExitsAtOnce()
    {
        Func<System.Diagnostics.Process> start = () =>
        {
            // Starts the built program under mono with the test folder as its argument.
            // XDG_CONFIG_HOME points at the test folder, so this process reads and writes its
            // preferences there.
            var psi = new System.Diagnostics.ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" \"" + dir + "\"") { UseShellExecute = false };
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = dir;
            return System.Diagnostics.Process.Start(psi);
        };
        var first = start();
        try
        {
            string lockPath = Path.Combine(Path.GetTempPath(), "ID3TagEditLite.lock");
            // Polls until the lock file in the temp folder can no longer be locked, which means
            // the first instance holds it. A successful trial lock returns false and is released
            // again by the using block. Only then is the second instance started.
            WaitFor(() =>
            {
                try
                {
                    using (var fs = new FileStream(lockPath, FileMode.OpenOrCreate)) { fs.Lock(0, 1); }
                    return false;
                }
                catch (IOException)
                {
                    return true;
                }
            });
            var second = start();
            // The second instance must quit within 10 seconds while the first keeps running.
            Assert.True(second.WaitForExit(10000));
            Assert.False(first.HasExited);
        }
        finally
        {
            // The kill sits in finally so that a failed assertion does not leave the first process
            // running.
            first.Kill();
        }
    }

    [Fact]
    public void NewWindowIsListedInTheWindowMenuAndExitClosesEveryWindowThatAgrees()
    {
        FormMain first = OpenWindow(Song("a", "Alpha", 1));
        first.DesktopBounds = new System.Drawing.Rectangle(0, 0, 500, 400);
        Click(first, "newToolStripMenuItem");
        FormMain second = Program.mainFormList[1];
        // The new window keeps the first window's size and is shifted by 20 pixels in x and y.
        Assert.Equal(new System.Drawing.Rectangle(20, 20, 500, 400), second.DesktopBounds);
        var windows = Get<ToolStripMenuItem>(first, "windowToolStripMenuItem").DropDownItems;
        // The Window menu names the first window after its folder and the empty new one
        // "untitled".
        Assert.Equal(new[] { Path.GetFileName(dir), "untitled" }, new[] { windows[0].Text, windows[1].Text });
        windows[1].PerformClick();

        // Only the first window has a modified tag. Cancel at its prompt keeps it open, while the
        // unmodified second window closes.
        first.tagMgr.tags[0].record.SetPropertyOfTitle("Changed");
        Answer("Cancel");
        Click(second, "exitToolStripMenuItem");

        Assert.True(second.IsDisposed);
        Assert.Equal(new[] { first }, Program.mainFormList);
    }

    [Fact]
    public void DroppedFoldersAreListedAndADroppedTsvIsImported()
    {
        Song("a", "Alpha", 1);
        FormMain fm = OpenWindow();
        Action<string> drop = path =>
        {
            var data = new DataObject(DataFormats.FileDrop, new[] { path });
            // Calls the drag-drop handler directly, with a FileDrop data object holding one path.
            Call(fm, "MainForm_DragDrop", fm, new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
        };

        drop(dir);
        Assert.Equal(new[] { "Alpha" }, Titles(fm));
        // Each TSV row holds a track, a file name and a title. The row for a.mp3 sets its track to
        // 7 and its title to "Imported".
        File.WriteAllText(PathOf("t.tsv"), "7\ta.mp3\tImported\n");
        drop(PathOf("t.tsv"));
        Assert.Equal(new[] { "Imported" }, Titles(fm));
        Assert.Equal(7, fm.tagMgr.tags[0].record.track);
    }

    [Fact]
    public void ClearFileListAsksFirstWhenTagsAreModified()
    {
        FormMain fm = OpenWindow(Song("a", "Alpha", 1));
        fm.tagMgr.tags[0].record.SetPropertyOfTitle("Changed");
        // "No" discards the change: the list empties and the caption falls back to "untitled".
        Answer("No");
        Click(fm, "clearFileListToolStripMenuItem");

        Assert.Empty(fm.tagMgr.tags);
        Assert.Empty(List(fm).Items);
        Assert.EndsWith(" : untitled", fm.Text);
    }

    [Fact]
    public void ClosingWithUnsavedChangesSavesOnYesThenCloses()
    {
        FormMain keep = OpenWindow();
        FormMain fm = OpenWindow(Song("a", "Alpha", 1));
        fm.tagMgr.tags[0].record.SetPropertyOfTitle("Saved");
        // "Yes" saves before closing. The window is disposed only after the save, so the test
        // waits for it.
        Answer("Yes");
        Click(fm, "closeToolStripMenuItem");
        WaitFor(() => fm.IsDisposed);

        Assert.True(fm.IsDisposed);
        Assert.Equal(new[] { keep }, Program.mainFormList);
        Assert.Equal("Saved", Load(PathOf("a.mp3")).record.GetTitle());
    }

    [Fact]
    public void PreferencesOfTheFirstWindowAreWrittenAtExitAndReadAtStart()
    {
        string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        // Sends the preference file into the test folder. The finally block restores the variable
        // and the title width, because thePref is shared.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        try
        {
            FormMain keep = OpenWindow();
            FormMain fm = OpenWindow();
            // Preferences are taken only from the window flagged as first, so this window is
            // marked by hand.
            fm.bFirstWindow = true;
            List(fm).Columns[3].Width = 123;
            Click(fm, "closeToolStripMenuItem");
            // Writes the preferences that closing the window stored; a fresh Preferences object
            // then reads them back.
            Program.thePref.Ending();

            var read = new Preferences();
            Assert.True(read.Beginning());
            Assert.Equal(123, read.columnWidthTitle);
            Assert.Equal(fm.DesktopBounds, read.userBounds);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
            Program.thePref.columnWidthTitle = 100;
        }
    }

    [Fact]
    public void PreferencesOkAppliesTheCodePageToEveryListedTag()
    {
        Mp3.Write(PathOf("a.mp3"), Mp3.Audio(10), Mp3.V1("\u00e9", "", "", "", "", 1, 0));
        FormMain fm = OpenWindow(dir);
        Assert.Equal("\u00e9", List(fm).Items[0].SubItems[3].Text);
        try
        {
            WhenOpen<FormPreferencesDlg>(dlg =>
            {
                var pages = Get<ComboBox>(dlg, "cbxCodePage");
                pages.SelectedIndex = pages.Items.IndexOf(pages.Items.Cast<string>().First(n => n.StartsWith("CP1251 ")));
                Get<CheckBox>(dlg, "chkAutoAppendCoverImage").Checked = true;
                Get<Button>(dlg, "btnOK").PerformClick();
            });
            Click(fm, "preferencesToolStripMenuItem");

            Assert.Equal(1251, Program.thePref.ansiCodePage);
            Assert.True(Program.thePref.autoAppendCoverImage);
            Assert.Equal("\u0439", List(fm).Items[0].SubItems[3].Text);
            // A one-byte b.png beside b.mp3 is attached as the cover when auto-append is on, and
            // that marks the tag modified ("+").
            File.WriteAllBytes(PathOf("b.png"), new byte[] { 1 });
            fm.AddMP3Files(new[] { Song("b", "Beta", 2) });
            Assert.Equal(new byte[] { 1 }, fm.tagMgr.tags[1].record.picture.pictureData);
            Assert.Equal("+", List(fm).Items[1].Text);

            // A saved code page that the list lacks selects nothing, and OK keeps it.
            Program.thePref.ansiCodePage = 65001;
            WhenOpen<FormPreferencesDlg>(dlg =>
            {
                Get<CheckBox>(dlg, "chkAutoAppendCoverImage").Checked = false;
                Get<Button>(dlg, "btnOK").PerformClick();
            });
            Click(fm, "preferencesToolStripMenuItem");
            Assert.Equal(65001, Program.thePref.ansiCodePage);
            Assert.False(Program.thePref.autoAppendCoverImage);
        }
        finally
        {
            // Restores the shared preferences for later tests.
            Program.thePref.ansiCodePage = 1252;
            Program.thePref.autoAppendCoverImage = false;
        }
    }

    [Fact]
    public void EditDialogWritesTheEditedFieldsBackOnOk()
    {
        var rec = new TTagRecord();
        rec.fileName = "a.mp3";
        rec.title.str = "Old";
        rec.track = 4;
        var dlg = new FormEditDlg();
        dlg.Setup(rec, PathOf("a.mp3"), false);
        Get<TextBox>(dlg, "edtTitle").Text = "New";
        Get<TextBox>(dlg, "edtTrackMax").Text = "12";
        // The genre combo follows the key order of genres, so IndexOfKey(9) selects genre 9.
        Get<ComboBox>(dlg, "cbxGenre").SelectedIndex = Program.theGenre.genres.IndexOfKey(9);

        Call(dlg, "btnOK_Click", null, EventArgs.Empty);

        TTagRecord r = dlg.GetTagRecord();
        Assert.Equal(DialogResult.OK, dlg.DialogResult);
        Assert.Equal("New", r.GetTitle());
        // The track 4 set on the record is kept and the entered maximum is appended, giving
        // "4/12".
        Assert.Equal("4/12", r.GetTrackAndTrackMaxString());
        Assert.Equal(9, r.genre);
        Assert.True(r.bModify);
    }

    [Fact]
    public void GenreDialogKeepsBoxAndListInStepAndReturnsTheNumber()
    {
        var dlg = new FormGenreDlg();
        dlg.Setup(17);
        var box = Get<TextBox>(dlg, "edtGenre");
        var list = Get<ComboBox>(dlg, "cbxGenre");
        Assert.Equal("17:Rock", list.SelectedItem);

        list.SelectedIndex = Program.theGenre.genres.IndexOfKey(9);
        Assert.Equal("9", box.Text);
        Call(dlg, "btnOK_Click", null, EventArgs.Empty);
        Assert.Equal(9, dlg.GetGenre());

        // Typing a number in the box moves the list to that entry. 200 has no entry, yet OK still
        // returns it.
        box.Text = "0";
        Assert.Equal("0:Blues", list.SelectedItem);
        box.Text = "200";
        Call(dlg, "btnOK_Click", null, EventArgs.Empty);
        Assert.Equal(200, dlg.GetGenre());
    }

    [Fact]
    public void GenreTableIsReadFromBesideTheExe()
    {
        // Reads the genre table again. It holds 148 names, with 17 as "Rock" and 147 found from
        // "synthpop".
        Program.theGenre.Setup(); // read a second time, as the static setup already did
        string name = "";
        int number = -1;
        Assert.True(Program.theGenre.GetGenreNameByGenreNumber(ref name, 17));
        Assert.Equal("Rock", name);
        Assert.Equal(148, Program.theGenre.genres.Count);
        Assert.True(Program.theGenre.SearchGenreNumberByGenreName(ref number, "synthpop"));
        Assert.Equal(147, number);
    }

    [Fact]
    public void HelpAboutShowsTheProgramName()
    {
        FormMain fm = OpenWindow();
        string shown = null;
        WhenOpen<FormAboutDlg>(dlg =>
        {
            // Keeps the text of the last Label in the dialog's top-level controls.
            foreach (Control c in dlg.Controls)
            {
                if (c is Label) shown = c.Text;
            }
            ((Button)dlg.AcceptButton).PerformClick();
        });

        Click(fm, "aboutToolStripMenuItem");

        Assert.Equal(Program.theApName, shown);
    }
}
