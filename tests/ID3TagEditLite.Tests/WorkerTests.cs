/*
 * Runs saving and plugin scripts through the window's menus and checks the resulting files and
 * list marks. Each test waits with WaitFor until WorkingCallback reports idle and the list shows
 * the expected result. Dispose removes the plugin files that the plugin test writes beside the
 * executable, so they do not reach other tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ID3TagEditLite;
using Xunit;

/// <summary>
/// Save and plugin runs go through the window's menu items and finish on a worker thread that
/// calls back into the window.
/// </summary>
public class WorkerTests : TestBase
{
    /// <summary>
    /// Folder of the built program; the plugin test places Plugin.info and the Plugin folder here.
    /// </summary>
    static readonly string exeDir = Path.GetDirectoryName(typeof(Program).Assembly.Location);

    public override void Dispose()
    {
        base.Dispose();
        // Runs after the base cleanup and removes the plugin files even when a test fails.
        File.Delete(Path.Combine(exeDir, "Plugin.info"));
        if (Directory.Exists(Path.Combine(exeDir, "Plugin")))
        {
            Directory.Delete(Path.Combine(exeDir, "Plugin"), true);
        }
    }

    [Fact]
    public void SaveMenuRewritesModifiedFilesRenamesAndClearsTheMark()
    {
        // The same audio sits behind all three tags, so the audio can be compared byte for byte
        // after the rewrite.
        byte[] audio = Mp3.Audio(5000);
        Mp3.Write(PathOf("a.mp3"), audio, Mp3.V1("Old", "Artist", "Album", "1999", "", 1, 17));
        Mp3.Write(PathOf("b.mp3"), audio, Mp3.V1("Keep", "Artist", "Album", "1999", "", 2, 17));
        Mp3.Write(PathOf("c.mp3"), audio, Mp3.V1("Third", "Artist", "Album", "1999", "", 3, 17));
        FormMain fm = OpenWindow(PathOf("a.mp3"), PathOf("b.mp3"), PathOf("c.mp3"));
        TTagItem a = fm.tagMgr.tags[0];
        a.record.SetPropertyOfTitle("New");
        a.record.SetPropertyOfFileName("renamed.mp3");
        a.record.SetPropertyOfVersion(TTagVersion.V_2_3);
        // b.mp3 is taken, so c keeps its own name.
        fm.tagMgr.tags[2].record.SetPropertyOfFileName("b.mp3");
        // Redraws so the "+" mark of the modified tags is shown.
        fm.RedrawListViewMain();
        Assert.Equal("+", List(fm).Items[0].Text);

        Click(fm, "saveToolStripMenuItem");
        WaitFor(() => !fm.WorkingCallback() && List(fm).Items[0].Text == "-");

        Assert.Equal("-", List(fm).Items[0].Text);
        Assert.False(File.Exists(PathOf("a.mp3")));
        TTagItem t = Load(PathOf("renamed.mp3"));
        Assert.Equal("New", t.record.GetTitle());
        Assert.Equal(TTagVersion.V_2_3, t.record.version);
        Assert.Equal(audio, AudioOf(t));
        // b.mp3 was not modified and must be byte-identical to what was written.
        Assert.Equal(Mp3.Concat(audio, Mp3.V1("Keep", "Artist", "Album", "1999", "", 2, 17)), File.ReadAllBytes(PathOf("b.mp3")));
        Assert.Equal(new[] { "b.mp3", "c.mp3", "renamed.mp3" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        // The rename of c to the taken name b.mp3 is skipped, so its path stays the same.
        Assert.Equal(PathOf("c.mp3"), fm.tagMgr.tags[2].filePath);
        Assert.Equal("Third", Load(PathOf("c.mp3")).record.GetTitle());
        Assert.Equal(audio, AudioOf(fm.tagMgr.tags[2]));
    }

    [Fact]
    public void EscStopsARunningSaveAndLeavesTheFilesAsTheyWere()
    {
        // About 3 MB of audio behind a v2.3 tag, so the save is still running when Escape arrives.
        // Touch marks the tag modified.
        byte[] original = Mp3.Concat(Mp3.V2(3, 10, Mp3.Text(3, "TIT2", "Big")), Mp3.Audio(3000000));
        File.WriteAllBytes(PathOf("big.mp3"), original);
        FormMain fm = OpenWindow(dir);
        Click(fm, "touchToolStripMenuItem");

        Click(fm, "saveToolStripMenuItem");
        Assert.True(fm.tagMgr.IsWorking());
        Call(fm, "listViewMain_KeyDown", List(fm), new KeyEventArgs(Keys.Escape));

        Assert.False(fm.tagMgr.IsWorking());
        // After the stop, no extra file is left in the folder and the original bytes are
        // untouched.
        Assert.Equal(new[] { PathOf("big.mp3") }, Directory.GetFiles(dir));
        Assert.Equal(original, File.ReadAllBytes(PathOf("big.mp3")));
        Assert.Equal(Mp3.Audio(3000000), AudioOf(fm.tagMgr.tags[0]));
        // Processes pending worker callbacks; the tag must still show "+" because it was never
        // saved.
        Application.DoEvents();
        Assert.Equal("+", List(fm).Items[0].Text);
    }

    [Fact]
    public void PluginMenuItemRewritesEachSelectedTagWithUndoAndRedo()
    {
        // Registers the .sh plugin type. The script reads nine lines from stdin, echoes them back,
        // uppercases the title and appends "+" to the artist.
        File.WriteAllText(Path.Combine(exeDir, "Plugin.info"), ".sh\t\t\t\n");
        Directory.CreateDirectory(Path.Combine(exeDir, "Plugin"));
        string script = Path.Combine(exeDir, "Plugin", "Upper Title.sh");
        File.WriteAllText(script, "#!/bin/sh\nread path; read track; read name; read title; read album; read artist; read year; read comment; read genre\n" +
            "echo \"$path\"; echo \"$track\"; echo \"$name\"; echo \"$title\" | tr a-z A-Z\necho \"$album\"; echo \"$artist+\"; echo \"$year\"; echo \"$comment\"; echo \"$genre\"\n");
        // Makes the script executable so it can run.
        System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
        foreach (var n in new[] { "a", "b", "c" })
        {
            Mp3.Write(PathOf(n + ".mp3"), Mp3.Audio(100), Mp3.V1("song " + n, "x", "", "", "", 0, 0));
        }
        FormMain fm = OpenWindow(dir);
        // Selects rows 0 and 2 only, so b stays as it was.
        Select(fm, 0, 2);
        var pluginMenu = Get<ToolStripMenuItem>(fm, "pluginToolStripMenuItem");
        var item = pluginMenu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Upper Title");

        item.PerformClick();
        WaitFor(() => !fm.WorkingCallback() && List(fm).Items[2].SubItems[3].Text == "SONG C");

        Assert.Equal(new[] { "SONG A", "song b", "SONG C" }, Titles(fm));
        Assert.Equal(new[] { "x+", "x", "x+" }, fm.tagMgr.tags.Select(t => t.record.GetArtist()).ToArray());
        Assert.Equal(new[] { "+", "-", "+" }, List(fm).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());

        // Undo restores the titles at once, and redo reruns the plugin on the worker.
        Click(fm, "undoToolStripMenuItem");
        Assert.Equal(new[] { "song a", "song b", "song c" }, Titles(fm));

        Click(fm, "redoPluginToolStripMenuItem");
        WaitFor(() => !fm.WorkingCallback() && List(fm).Items[0].SubItems[3].Text == "SONG A");
        Assert.Equal("SONG A", fm.tagMgr.tags[0].record.GetTitle());

        // A plugin that quits without reading breaks the pipe; the run ends and the tag is kept.
        File.WriteAllText(Path.Combine(exeDir, "Plugin", "Quit.sh"), "#!/bin/sh\nexit 0\n");
        System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(exeDir, "Plugin", "Quit.sh") + "\"").WaitForExit();
        fm = OpenWindow(PathOf("b.mp3"));
        // Sets a 200,000-character title, so the write to the exited script fails.
        fm.tagMgr.tags[0].record.SetPropertyOfTitle(new string('t', 200000));
        pluginMenu = Get<ToolStripMenuItem>(fm, "pluginToolStripMenuItem");
        pluginMenu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Quit").PerformClick();
        WaitFor(() => !fm.WorkingCallback());
        Assert.False(fm.WorkingCallback());
        Assert.Equal(200000, fm.tagMgr.tags[0].record.GetTitle().Length);
    }
}
