using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ID3TagEditLite;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the genre table once, as Program.Main does, and gives each test a temporary folder; the
/// windows a test opens are disposed after it.
/// </summary>
public abstract class TestBase : IDisposable
{
    static TestBase()
    {
        Program.theGenre.Setup();
    }

    protected readonly string dir = Path.Combine(Path.GetTempPath(), "id3t-" + Path.GetRandomFileName());

    protected TestBase()
    {
        Directory.CreateDirectory(dir);
    }

    public virtual void Dispose()
    {
        foreach (var form in new List<FormMain>(Program.mainFormList))
        {
            form.Dispose();
        }
        Program.mainFormList.Clear();
        Directory.Delete(dir, true);
    }

    protected string PathOf(string name)
    {
        return Path.Combine(dir, name);
    }

    /// <summary>
    /// Opens a window as Program.Main does and lists the given files or folders in it.
    /// </summary>
    protected static FormMain OpenWindow(params string[] paths)
    {
        FormMain fm = Program.NewFormMain(0, Rectangle.Empty);
        fm.AddMP3Files(paths);
        return fm;
    }

    protected static ListView List(FormMain fm)
    {
        return Get<ListView>(fm, "listViewMain");
    }

    protected static void Select(FormMain fm, params int[] rows)
    {
        foreach (int i in rows)
        {
            List(fm).Items[i].Selected = true;
        }
    }

    protected static void Click(FormMain fm, string menuItem)
    {
        Get<ToolStripMenuItem>(fm, menuItem).PerformClick();
    }

    protected static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    protected static void Call(object o, string method, params object[] args)
    {
        o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
    }

    /// <summary>
    /// Runs drive on the first open T once the modal loop that shows it is running.
    /// </summary>
    protected static void WhenOpen<T>(Action<T> drive) where T : Form
    {
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
            {
                if (f is T && f.Visible && !(f is FormMain))
                {
                    timer.Stop();
                    drive((T)f);
                    return;
                }
            }
        };
        timer.Start();
    }

    /// <summary>
    /// Presses the button of the next message box that bears this text.
    /// </summary>
    protected static void Answer(string button)
    {
        WhenOpen<Form>(box =>
        {
            foreach (Control c in box.Controls)
            {
                if (c is Button && c.Text.Replace("&", "") == button)
                {
                    ((Button)c).PerformClick();
                }
            }
        });
    }

    /// <summary>
    /// Writes name.mp3 with 200 audio bytes and an ID3v1.1 trailer.
    /// </summary>
    protected string Song(string name, string title, int track)
    {
        Mp3.Write(PathOf(name + ".mp3"), Mp3.Audio(200), Mp3.V1(title, "Artist", "Album", "2001", "", track, 17));
        return PathOf(name + ".mp3");
    }

    protected static TTagItem Load(string path)
    {
        var mgr = new TTagManager();
        mgr.LoadTagFiles(path);
        return mgr.tags[0];
    }

    /// <summary>
    /// Saves the modified tags of the tag's manager and waits for the worker thread.
    /// </summary>
    protected static void Save(TTagItem tag)
    {
        tag.container.WorkingCallback = () => false;
        tag.container.SaveFiles();
        while (tag.container.IsWorking())
        {
            System.Threading.Thread.Sleep(10);
        }
    }

    /// <summary>
    /// The bytes of the tag's file that the tag takes for audio.
    /// </summary>
    protected static byte[] AudioOf(TTagItem t)
    {
        byte[] data = File.ReadAllBytes(t.filePath);
        byte[] audio = new byte[t.soundSize];
        Array.Copy(data, t.soundStartPos, audio, 0, t.soundSize);
        return audio;
    }

    protected static string[] Titles(FormMain fm)
    {
        var titles = new List<string>();
        foreach (TTagItem t in fm.tagMgr.tags)
        {
            titles.Add(t.record.GetTitle());
        }
        return titles.ToArray();
    }

    /// <summary>
    /// Pumps messages until done holds, so that callbacks invoked from worker threads run.
    /// </summary>
    protected static void WaitFor(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(20);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
        Application.DoEvents();
    }
}

/// <summary>
/// Builds MP3 files byte by byte: audio bytes, an ID3v1 trailer and ID3v2 headers and frames.
/// </summary>
public static class Mp3
{
    public static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

    public static byte[] Audio(int length)
    {
        var a = new byte[length];
        for (int i = 0; i < length; i++)
        {
            a[i] = (byte)(i * 7 + 1);
        }
        return a;
    }

    /// <summary>
    /// An ID3v1.1 trailer, or v1.0 (a 30-byte comment, no track) when track is negative.
    /// </summary>
    public static byte[] V1(string title, string artist, string album, string year, string comment, int track, int genre)
    {
        var ms = new MemoryStream();
        ms.Write(Latin1.GetBytes("TAG"), 0, 3);
        foreach (var f in new[] { Tuple.Create(title, 30), Tuple.Create(artist, 30), Tuple.Create(album, 30), Tuple.Create(year, 4), Tuple.Create(comment, track < 0 ? 30 : 28) })
        {
            byte[] b = Latin1.GetBytes(f.Item1.PadRight(f.Item2));
            ms.Write(b, 0, f.Item2);
        }
        if (track >= 0)
        {
            ms.WriteByte(0);
            ms.WriteByte((byte)track);
        }
        ms.WriteByte((byte)genre);
        return ms.ToArray();
    }

    /// <summary>
    /// An ID3v2 header of the given major version, its frames, then padding bytes.
    /// </summary>
    public static byte[] V2(int major, int padding, params byte[][] frames)
    {
        var body = new MemoryStream();
        foreach (var f in frames)
        {
            body.Write(f, 0, f.Length);
        }
        body.Write(new byte[padding], 0, padding);
        int size = (int)body.Length;
        var ms = new MemoryStream();
        ms.Write(Latin1.GetBytes("ID3"), 0, 3);
        ms.Write(new byte[] { (byte)major, 0, 0, (byte)(size >> 21 & 0x7f), (byte)(size >> 14 & 0x7f), (byte)(size >> 7 & 0x7f), (byte)(size & 0x7f) }, 0, 7);
        body.WriteTo(ms);
        return ms.ToArray();
    }

    /// <summary>
    /// A frame whose size is plain big-endian, or 7 bits a byte for v2.4.
    /// </summary>
    public static byte[] Frame(int major, string id, byte[] body)
    {
        var ms = new MemoryStream();
        ms.Write(Latin1.GetBytes(id), 0, id.Length);
        int n = major == 2 ? 3 : 4, bits = major == 4 ? 7 : 8;
        for (int i = n - 1; i >= 0; i--)
        {
            ms.WriteByte((byte)(body.Length >> (bits * i) & ((1 << bits) - 1)));
        }
        if (major > 2)
        {
            ms.Write(new byte[2], 0, 2);
        }
        ms.Write(body, 0, body.Length);
        return ms.ToArray();
    }

    /// <summary>
    /// A text frame body: encoding 0 and Latin-1 text, or encoding 1 and UTF-16 with a BOM.
    /// </summary>
    public static byte[] Text(int major, string id, string s, bool utf16 = false)
    {
        byte[] t = utf16 ? Encoding.Unicode.GetPreamble() : new byte[0];
        t = Concat(new byte[] { (byte)(utf16 ? 1 : 0) }, t, (utf16 ? Encoding.Unicode : Latin1).GetBytes(s));
        return Frame(major, id, t);
    }

    public static byte[] Concat(params byte[][] parts)
    {
        var ms = new MemoryStream();
        foreach (var p in parts)
        {
            ms.Write(p, 0, p.Length);
        }
        return ms.ToArray();
    }

    public static void Write(string path, params byte[][] parts)
    {
        File.WriteAllBytes(path, Concat(parts));
    }
}
