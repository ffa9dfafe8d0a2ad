/*
 * Finds plugins and runs the chosen one over the selected tags on a worker thread. Setup reads
 * Plugin.info beside the assembly, registers each file in the Plugin folder whose extension has an
 * entry, and fills the as-is encoding names. ExecutePlugin, called on the main thread, checks the
 * host is idle, takes the selection, stores undo data and starts ExecutePluginThread; the host's
 * callbacks must be assigned first, since it calls them without a null check. Stop asks the thread
 * to end between tags and waits for it.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;

namespace ID3TagEditLite
{
    public class TPluginManager
    {
        private Thread th;
        /// <summary>
        /// IsWorking, IsContinue and Stop take this lock around the flag they read or set.
        /// </summary>
        private object cueLock = new object();
        private bool working = false;
        private bool stopRequest = false;
        /// <summary>
        /// Keyed by plugin file name without extension, which is also the menu text and redoName.
        /// </summary>
        public SortedDictionary<string, TPluginItem> plugins = new SortedDictionary<string, TPluginItem>();
        /// <summary>
        /// Keyed by extension with its leading dot, or "." for none, matched exactly against
        /// GetExtensionForKey.
        /// </summary>
        public SortedDictionary<string, TPluginInfo> pluginInfos = new SortedDictionary<string, TPluginInfo>();
        /// <summary>
        /// Lower-case encoding names that mean the ANSI code page; callers lower-case the name
        /// before looking it up.
        /// </summary>
        public List<string> asis = new List<string>();

        public string redoName = "";

        public ProgressHandler ProgressCallback;
        public RedrawHandler RedrawCallback;
        public GetSelectedTagItemsHandler GetSelectedTagItemsCallback;
        public SetUndoHandler SetUndoCallback;
        public WorkingHandler WorkingCallback;

        /// <summary>
        /// Selection taken at the start of a run, shared with the worker thread and redrawn by
        /// Stop.
        /// </summary>
        public List<TTagItem> tags = new List<TTagItem>();
        private TPluginItem currentPlugin;

        public void Setup()
        {
            string processPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string basePath = Path.GetDirectoryName(processPath);
            string infoFilePath = Path.Combine(basePath, "Plugin.info");
            this.LoadPluginInfoFile(infoFilePath);
            string dirPath = Path.Combine(basePath, "Plugin");
            this.ListupPluginDirectory(dirPath);

            this.asis.Add("asis");
            this.asis.Add("as_is");
            this.asis.Add("as is");
            this.asis.Add("as-is");
            this.asis.Add("ansi");
            this.asis.Add("ascii");
            this.asis.Add("jis");
            this.asis.Add("sjis");
            this.asis.Add("shift jis");
            this.asis.Add("shiftjis");
            this.asis.Add("shift_jis");
            this.asis.Add("shift-jis");
            this.asis.Add("windows31j");
            this.asis.Add("nihongo");
            this.asis.Add("kanji");
        }

        /// <summary>
        /// Each line holds tab-separated columns: extensions split on commas or spaces, then
        /// program, arguments and encoding, with absent columns left empty. A line ".a
        /// .b&lt;TAB&gt;run.exe&lt;TAB&gt;-q&lt;TAB&gt;ansi" adds two entries with the same
        /// settings.
        /// </summary>
        public bool LoadPluginInfoFile(string filePath)
        {
            if (File.Exists(filePath) == false) return false;

            FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            if (stream == null) return false;
            StreamReader reader = new StreamReader(stream);
            char[] delim = { '\t' };
            char[] delim2 = { ',', ' ' };
            while (true)
            {
                string line = reader.ReadLine();
                if (line == null) break;
                if (line.Length == 0) continue;
                string[] columns = line.Split(delim);
                if (columns.Length == 0) continue;
                string[] exts = columns[0].Split(delim2, StringSplitOptions.RemoveEmptyEntries);
                List<TPluginInfo> infoItems = new List<TPluginInfo>();
                foreach (string ext in exts)
                {
                    TPluginInfo item = new TPluginInfo();
                    item.m_ext = ext;
                    infoItems.Add(item);
                }
                if (columns.Length > 1)
                {
                    foreach (TPluginInfo item in infoItems)
                    {
                        item.m_exe = columns[1];
                    }
                }
                if (columns.Length > 2)
                {
                    foreach (TPluginInfo item in infoItems)
                    {
                        item.m_param = columns[2];
                    }
                }
                if (columns.Length > 3)
                {
                    foreach (TPluginInfo item in infoItems)
                    {
                        item.m_encoding = columns[3];
                    }
                }
                foreach (TPluginInfo item in infoItems)
                {
                    // An extension that appears twice, across lines or within one line, takes the
                    // later entry.
                    this.pluginInfos[item.m_ext] = item;
                }
            }
            reader.Close();
            stream.Close();
            return true;
        }

        /// <summary>
        /// "x.y" gives ".y"; a file with no extension gives ".", so a "." entry can match such
        /// files.
        /// </summary>
        public string GetExtensionForKey(string path)
        {
            string ext = Path.GetExtension(path);
            if (ext.Length == 0) ext = ".";
            return ext;
        }

        /// <summary>
        /// Only files whose extension has an info entry become plugins, so Plugin.info must be
        /// loaded first; two files sharing a base name, such as a.x and a.y, make Add throw.
        /// </summary>
        private bool ListupPluginDirectory(string dirPath)
        {
            if (Directory.Exists(dirPath) == false) return false;

            string[] filePaths = Directory.GetFiles(dirPath);
            foreach (string filePath in filePaths)
            {
                string ext = this.GetExtensionForKey(filePath);
                if (this.pluginInfos.ContainsKey(ext))
                {
                    TPluginItem item = new TPluginItem();
                    item.filePath = filePath;
                    item.mgr = this;
                    string name = item.GetNameForMenu();
                    this.plugins.Add(name, item);
                }
            }
            return true;
        }

        /// <summary>
        /// Reruns the last started plugin through the same path as a menu click, so the busy and
        /// empty-selection checks apply again; an unknown or empty name does nothing.
        /// </summary>
        public void Redo()
        {
            if (this.redoName.Length == 0) return;
            if (this.plugins.ContainsKey(this.redoName) == false) return;
            this.plugins[this.redoName].OnClick(null, null);
        }

        private TPluginItem GetPluginItemByMenuName(string name)
        {
            return this.plugins[name];
        }


        #region Thread

        /// <summary>
        /// Both report helpers stay silent once a stop is requested; Stop then makes its own final
        /// calls.
        /// </summary>
        public void Redraw(List<TTagItem> tags)
        {
            if (this.IsContinue())
            {
                if (this.RedrawCallback != null)
                {
                    this.RedrawCallback(tags);
                }
            }
        }

        public void Progress(int percent)
        {
            if (this.IsContinue())
            {
                if (this.ProgressCallback != null)
                {
                    this.ProgressCallback(percent);
                }
            }
        }

        public bool IsWorking()
        {
            lock (cueLock)
            {
                return this.working;
            }
        }

        /// <summary>
        /// The flag is only checked between tags, so Join waits for the current plugin process to
        /// finish. Afterwards progress is reset and all run tags are redrawn, because the worker's
        /// own final Redraw is skipped once the flag is set.
        /// </summary>
        public void Stop()
        {
            lock (cueLock)
            {
                this.stopRequest = true;
            }
            if (this.th != null)
            {
                this.th.Join();
            }
            if (this.ProgressCallback != null)
            {
                this.ProgressCallback(0);
            }
            if (this.RedrawCallback != null)
            {
                this.RedrawCallback(this.tags);
            }
        }

        private bool IsContinue()
        {
            lock (cueLock)
            {
                return !this.stopRequest;
            }
        }

        private void ExecutePluginThread()
        {
            int percent = 0;
            this.Progress(0);

            int count = 0;
            foreach (TTagItem tag in this.tags)
            {
                if (!this.IsContinue()) break;
                count++;
                // Integer percentage of tags started: with three tags it reports 33, 66 and 100,
                // each before that tag's plugin runs.
                percent = 100 * count / this.tags.Count;
                this.Progress(percent);

                this.currentPlugin.Execute(tag);
            }
            this.Progress(0);

            this.Redraw(this.tags);

            // Cleared last, after the final redraw request, so IsWorking stays true for the whole
            // run.
            this.working = false;
        }

        public void ExecutePlugin(TPluginItem plugin)
        {
            // main thread only
            if (this.WorkingCallback())
            {
                // can not alter while loading, saving, converting
                return;
            }

            this.tags = this.GetSelectedTagItemsCallback();
            if (this.tags.Count <= 0)
            {
                return;
            }

            // The undo snapshot is taken before the thread starts, so before any tag is changed.
            this.SetUndoCallback(this.tags);

            this.currentPlugin = plugin;
            this.redoName = this.currentPlugin.GetNameForMenu();

            // Cleared before the new thread starts so an earlier Stop does not end this run at
            // once; working is set before Start so IsWorking is true as soon as this returns.
            this.stopRequest = false;
            this.th = new System.Threading.Thread(this.ExecutePluginThread);
            this.working = true;
            this.th.Start();
        }

        #endregion
    }
}
