using System;
using System.IO;
using System.Windows.Forms;
using ID3TagEditLite;
using Xunit;

public class WindowTests : TestBase
{
    [Fact]
    public void StartListsTheFolderMp3FilesByTrackUnderTheFolderName()
    {
        Mp3.Write(PathOf("b.mp3"), Mp3.Audio(300), Mp3.V1("Two", "A", "Al", "2001", "", 2, 17));
        Mp3.Write(PathOf("a.mp3"), Mp3.Audio(300), Mp3.V1("Three", "A", "Al", "2001", "", 3, 17));
        Mp3.Write(PathOf("c.mp3"), Mp3.Audio(300), Mp3.V1("One", "A", "Al", "2001", "", 1, 17));
        File.WriteAllText(PathOf("notes.txt"), "x");
        Directory.CreateDirectory(PathOf("sub"));
        Mp3.Write(PathOf("sub/d.mp3"), Mp3.Audio(300));

        FormMain fm = OpenWindow(dir);

        ListView list = List(fm);
        Assert.Equal(3, list.Items.Count);
        Assert.Equal(new[] { "One", "Two", "Three" }, new[] { list.Items[0].SubItems[3].Text, list.Items[1].SubItems[3].Text, list.Items[2].SubItems[3].Text });
        Assert.Equal("Rock", list.Items[0].SubItems[8].Text);
        Assert.EndsWith(" : " + Path.GetFileName(dir), fm.Text);
    }

    [Fact]
    public void SecondInstanceExitsAtOnce()
    {
        Func<System.Diagnostics.Process> start = () =>
        {
            var psi = new System.Diagnostics.ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" \"" + dir + "\"") { UseShellExecute = false };
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = dir;
            return System.Diagnostics.Process.Start(psi);
        };
        var first = start();
        try
        {
            string lockPath = Path.Combine(Path.GetTempPath(), "ID3TagEditLite.lock");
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
            Assert.True(second.WaitForExit(10000));
            Assert.False(first.HasExited);
        }
        finally
        {
            first.Kill();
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
        Get<ComboBox>(dlg, "cbxGenre").SelectedIndex = Program.theGenre.genres.IndexOfKey(9);

        Call(dlg, "btnOK_Click", null, EventArgs.Empty);

        TTagRecord r = dlg.GetTagRecord();
        Assert.Equal(DialogResult.OK, dlg.DialogResult);
        Assert.Equal("New", r.GetTitle());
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

        box.Text = "0";
        Assert.Equal("0:Blues", list.SelectedItem);
        box.Text = "200";
        Call(dlg, "btnOK_Click", null, EventArgs.Empty);
        Assert.Equal(200, dlg.GetGenre());
    }

    [Fact]
    public void GenreTableIsReadFromBesideTheExe()
    {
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
