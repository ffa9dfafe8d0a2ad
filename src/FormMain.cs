using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ID3TagEditLite
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Only the window with this flag set writes its bounds and column widths back to
        /// Program.thePref, in MainForm_SizeChanged and MainForm_FormClosed.
        /// </summary>
        public bool bFirstWindow = false;
        /// <summary>
        /// Starting bounds of this form, clamped to the primary working area. CalcNewWindowRect
        /// returns it when a requested rectangle does not fit on screen.
        /// </summary>
        private Rectangle defaultRect;
        /// <summary>
        /// Bounds computed by SetupNewWindowRect before the form is shown. MainForm_Load applies
        /// them only when they are not empty.
        /// </summary>
        private Rectangle setupRect;

        /// <summary>
        /// Holds the loaded tags. Index n of tagMgr.tags is always the tag drawn in row n of
        /// listViewMain, and the row lookups in this class depend on that.
        /// </summary>
        public TTagManager tagMgr = new TTagManager();
        public TPluginManager pluginMgr = new TPluginManager();

        /// <summary>
        /// Base title for a window with no files. clearFileListToolStripMenuItem_Click also sets it
        /// back after emptying the list.
        /// </summary>
        public const string UNTITLED = "untitled";
        /// <summary>
        /// Captured from the designer text in the constructor, before ChangeTitle appends anything,
        /// so each retitle starts from the bare form name.
        /// </summary>
        public string originalFormName = "";
        /// <summary>
        /// Short name of this window's contents. It is used in the caption, the Window menu, the
        /// save prompts and as the fallback export file name.
        /// </summary>
        public string titleBaseName = UNTITLED;

        /// <summary>
        /// Tags touched by the last undoable action. Each SetUndo call replaces the list, so only
        /// one step can be undone or redone.
        /// </summary>
        List<TTagItem> undoTargets;
        /// <summary>
        /// Says whether the Undo item restores the undo copies (UNDO) or the redo copies (REDO).
        /// </summary>
        UndoMode undoMode;
        /// <summary>
        /// Carried from one edit dialog to the next, so the dialog can reopen at the control last
        /// changed.
        /// </summary>
        string lastModControlName = "";
        /// <summary>
        /// Set when a close is postponed until an asynchronous save ends. SaveEndCallback then
        /// performs the close.
        /// </summary>
        public bool    bCloseRequested = false;
        public Control dispather;

        public FormMain()
        {
            // Fonts are set after InitializeComponent so they override the designer resource
            // values. Each top-level menu item is set one by one.
            InitializeComponent();
            Font = System.Drawing.SystemFonts.MessageBoxFont;
            menuStripMain.Font = System.Windows.Forms.SystemInformation.MenuFont;
            fileToolStripMenuItem.Font = System.Windows.Forms.SystemInformation.MenuFont;
            editToolStripMenuItem.Font = System.Windows.Forms.SystemInformation.MenuFont;
            iD3ToolStripMenuItem.Font = System.Windows.Forms.SystemInformation.MenuFont;
            pluginToolStripMenuItem.Font = System.Windows.Forms.SystemInformation.MenuFont;
            windowToolStripMenuItem.Font = System.Windows.Forms.SystemInformation.MenuFont;
            helpToolStripMenuItem.Font = System.Windows.Forms.SystemInformation.MenuFont;

            // Text still holds only the resource title here; ChangeTitle adds " : name" to it
            // later.
            originalFormName = Text;
            // The tag manager gets these delegates so it can report progress, ask for redraws,
            // signal the end of a save and ask whether any work is running.
            tagMgr.ProgressCallback = new ProgressHandler(ProgressCallback);
            tagMgr.RedrawCallback = new RedrawHandler(RedrawCallback);
            tagMgr.SaveEndCallback = new SaveEndHandler(SaveEndCallback);
            tagMgr.WorkingCallback = new WorkingHandler(WorkingCallback);

            // If the designer bounds do not fit inside the primary working area, the whole working
            // area is used as the fallback rectangle.
            defaultRect = DesktopBounds;
            if (!Screen.PrimaryScreen.WorkingArea.Contains(defaultRect))
            {
                defaultRect = Screen.PrimaryScreen.WorkingArea;
            }
            statusMessage.Text = "";
            // The plugin manager also gets selection and undo hooks, so plugins work on the same
            // targets as the menu commands and can be undone the same way.
            pluginMgr.ProgressCallback = new ProgressHandler(ProgressCallback);
            pluginMgr.RedrawCallback = new RedrawHandler(RedrawCallback);
            pluginMgr.GetSelectedTagItemsCallback = new GetSelectedTagItemsHandler(GetSelectedTagItemsCallback);
            pluginMgr.SetUndoCallback = new SetUndoHandler(SetUndoCallback);
            pluginMgr.WorkingCallback = new WorkingHandler(WorkingCallback);
            // This window marshals the UI updates of manager callbacks raised from worker threads
            // back to its own thread.
            dispather = this;

            // These column Names are the keys that listViewMain_ColumnClick copies into
            // tagMgr.sortMethod. The Index lookups mean the keys follow the columns even though
            // the designer adds `modify` first and `album` before `artist`.
            listViewMain.Columns[modify.Index].Name = "modify";
            listViewMain.Columns[track.Index].Name = "track";
            listViewMain.Columns[fileName.Index].Name = "file-name";
            listViewMain.Columns[title.Index].Name = "title";
            listViewMain.Columns[artist.Index].Name = "artist";
            listViewMain.Columns[album.Index].Name = "album";
            listViewMain.Columns[year.Index].Name = "year";
            listViewMain.Columns[comment.Index].Name = "comment";
            listViewMain.Columns[genre.Index].Name = "genre";
            listViewMain.Columns[version.Index].Name = "version";
            listViewMain.Columns[loadEncode.Index].Name = "load-encode";
            listViewMain.Columns[saveEncode.Index].Name = "save-encode";

            // Column widths are restored from preferences. MainForm_FormClosed writes them back,
            // but only for the first window.
            listViewMain.Columns[modify.Index].Width  = Program.thePref.columnWidthModify;
            listViewMain.Columns[track.Index].Width = Program.thePref.columnWidthTrack;
            listViewMain.Columns[fileName.Index].Width = Program.thePref.columnWidthFileName;
            listViewMain.Columns[title.Index].Width = Program.thePref.columnWidthTitle;
            listViewMain.Columns[artist.Index].Width = Program.thePref.columnWidthArtist;
            listViewMain.Columns[album.Index].Width = Program.thePref.columnWidthAlbum;
            listViewMain.Columns[year.Index].Width = Program.thePref.columnWidthYear;
            listViewMain.Columns[comment.Index].Width = Program.thePref.columnWidthComment;
            listViewMain.Columns[genre.Index].Width = Program.thePref.columnWidthGenre;
            listViewMain.Columns[version.Index].Width = Program.thePref.columnWidthVersion;
            listViewMain.Columns[loadEncode.Index].Width = Program.thePref.columnWidthSourceEncode;
            listViewMain.Columns[saveEncode.Index].Width = Program.thePref.columnWidthTargetEncode;

            // The list view uses the font stored in preferences, while the rest of the form keeps
            // the system message box font.
            listViewMain.Font = new Font(Program.thePref.fontFamily, Program.thePref.fontSize);
        }

        /// <summary>
        /// Load runs when the form is first shown, so SetupNewWindowRect has already stored
        /// setupRect by this point.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            if (!setupRect.IsEmpty)
            {
                DesktopBounds = setupRect;
            }
            // Each plugin becomes a menu item after the designer's redo item and separator, and
            // its click handler is bound directly to the plugin's OnClick.
            pluginMgr.Setup();
            foreach (var it in pluginMgr.plugins.Values)
            {
                var item = new ToolStripMenuItem(it.GetNameForMenu(), null, new EventHandler(it.OnClick));
                pluginToolStripMenuItem.DropDownItems.Add(item);
            }
            saveEncAnsiToolStripMenuItem.Text = "&" + TTagRecord.GetEncodingString(TTagEncoding.ANSI);
            saveEncUnicodeToolStripMenuItem.Text = "&" + TTagRecord.GetEncodingString(TTagEncoding.UTF16);
            saveEncAnsiToolStripMenuItem.Tag = TTagEncoding.ANSI;
            saveEncUnicodeToolStripMenuItem.Tag = TTagEncoding.UTF16;
            v10ToolStripMenuItem.Tag = TTagVersion.V_1_0;
            v11ToolStripMenuItem.Tag = TTagVersion.V_1_1;
            v22ToolStripMenuItem.Tag = TTagVersion.V_2_2;
            v23ToolStripMenuItem.Tag = TTagVersion.V_2_3;
            v24ToolStripMenuItem.Tag = TTagVersion.V_2_4;

            // The caption, menu states and Window list are built once the plugins and Tags are in
            // place.
            ChangeTitle(titleBaseName);
            FixMenu();
            FixWindowMenu();
        }

        /// <summary>
        /// Settings are saved only from the first window, and the bounds only in Normal state, so a
        /// maximized or minimized size is never stored as the user's bounds.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (bFirstWindow)
            {
                if (WindowState == FormWindowState.Normal)
                {
                    Program.thePref.userBounds = DesktopBounds;
                }
                Program.thePref.columnWidthModify = listViewMain.Columns[modify.Index].Width;
                Program.thePref.columnWidthTrack = listViewMain.Columns[track.Index].Width;
                Program.thePref.columnWidthFileName = listViewMain.Columns[fileName.Index].Width;
                Program.thePref.columnWidthTitle = listViewMain.Columns[title.Index].Width;
                Program.thePref.columnWidthArtist = listViewMain.Columns[artist.Index].Width;
                Program.thePref.columnWidthAlbum = listViewMain.Columns[album.Index].Width;
                Program.thePref.columnWidthYear = listViewMain.Columns[year.Index].Width;
                Program.thePref.columnWidthComment = listViewMain.Columns[comment.Index].Width;
                Program.thePref.columnWidthGenre = listViewMain.Columns[genre.Index].Width;
                Program.thePref.columnWidthVersion = listViewMain.Columns[version.Index].Width;
                Program.thePref.columnWidthSourceEncode = listViewMain.Columns[loadEncode.Index].Width;
                Program.thePref.columnWidthTargetEncode = listViewMain.Columns[saveEncode.Index].Width;
            }
            // Hands this form to Program for cleanup after the preferences are copied.
            Program.DisposeFormMain(this);
        }

        /// <summary>
        /// Closes every main window. Each close still runs MainForm_FormClosing, so a window with
        /// unsaved changes can prompt and stay open.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The loop runs over a copy, so it is unaffected if closing a form changes
            // Program.mainFormList during the foreach.
            var l = new List<FormMain>(Program.mainFormList);
            foreach (var form in l)
            {
                form.Close();
            }
        }

        /// <summary>
        /// Example: if the original text is "Editor" and the title is "Album", the caption becomes
        /// "Editor : Album".
        /// </summary>
        private void ChangeTitle(string title)
        {
            titleBaseName = title;
            Text = originalFormName + " : " + titleBaseName;
        }

        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            // Dropped data is assumed to be a file list, since MainForm_DragEnter allows drops
            // only when that format is present.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            OnLoadAnyFiles(files);
        }

        /// <summary>
        /// Sorts dropped or pasted paths. Existing directories and .mp3 files are collected, and
        /// other files and missing paths are ignored. The extension check is lower-cased, so ".MP3"
        /// is also accepted.
        /// </summary>
        private void OnLoadAnyFiles(string[] files)
        {
            var paths = new List<string>();

            foreach (var path in files)
            {
                if (!File.Exists(path))
                {
                    if (Directory.Exists(path))
                    {
                        paths.Add(path);
                    }
                }
                else
                {
                    string ext = Path.GetExtension(path).ToLower();
                    if (ext.Equals(".mp3"))
                    {
                        paths.Add(path);
                    }
                    else if (ext.Equals(".tsv") || ext.Equals(".csv"))
                    {
                        Import(path);
                        return;
                    }
                }
            }
            // Nothing is added when no path qualifies, which also keeps AddMP3Files' empty-array
            // return from being reached here.
            if(paths.Count > 0)
            {
                AddMP3Files(paths.ToArray());
            }
            FixMenu();
        }

        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            // Any file drop is accepted here; OnLoadAnyFiles filters the paths later.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
        }

        /// <summary>
        /// Returns the chosen paths, or null if the dialog is cancelled. The folder of the first
        /// chosen file is stored as the next starting directory.
        /// </summary>
        private string[] SelectAudioFiles()
        {
            openFileDialog.InitialDirectory = Program.thePref.loadDir;
            openFileDialog.Filter = "MP3 (*.mp3)|*.mp3|All files (*.*)|*.*";
            openFileDialog.DefaultExt = "mp3";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The folder of the chosen files becomes the last load directory.
                Program.thePref.loadDir = Path.GetDirectoryName(openFileDialog.FileName);
                return openFileDialog.FileNames;
            }
            return null;
        }

        /// <summary>
        /// Opened files go to a new window from Program.NewFormMain instead of this one. Every
        /// window's Window menu is then rebuilt so it lists the new window.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string[] files = SelectAudioFiles();
            if ((files != null) && (files.Length != 0))
            {
                Program.NewFormMain(1, DesktopBounds).AddMP3Files(files);
                FixWindowMenuAll();
            }
            FixMenu();
        }

        /// <summary>
        /// Appends the chosen files to this window's list. A cancelled dialog or an empty selection
        /// changes nothing.
        /// </summary>
        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string[] files = SelectAudioFiles();
            if ((files != null) && (files.Length != 0))
            {
                AddMP3Files(files);
            }
            FixMenu();
        }

        /// <summary>
        /// Adds files or folders to the list. The list view gets as many blank rows as
        /// tagMgr.AppendFiles reports, and then every row is redrawn from tagMgr.tags.
        /// </summary>
        public void AddMP3Files(string[] s)
        {
            if(s.Length == 0)
            {
                return;
            }
            // Recorded before AppendFiles grows the list. The sort by TTagComparer is applied only
            // to a list that started empty, so later additions stay in the order they were
            // appended.
            bool bNewList = (tagMgr.tags.Count == 0);
            List<string> paths = new List<string>(s);
            // Input paths are sorted by ordinal-culture string order first, so s[0] below is the
            // alphabetically first path.
            paths.Sort();
            s = paths.ToArray();
            if (tagMgr.tags.Count == 0)
            {
                // Titles a new list: a folder gives its own name, and a file gives its parent
                // folder's name. For example, C:\m\Album\01.mp3 and C:\m\Album both give "Album".
                string path = s[0];
                string name = "";
                if(!File.Exists(path) && Directory.Exists(path))
                {
                    name = Path.GetFileName(path);
                }else
                {
                    name = Path.GetFileName(Path.GetDirectoryName(path));
                }
                ChangeTitle(name);
                FixWindowMenuAll();
            }
            // The number of blank rows added must equal the number of tags added, or row indexes
            // would no longer match tagMgr.tags.
            int numLoaded = tagMgr.AppendFiles(s);
            if (bNewList)
            {
                tagMgr.tags.Sort(new TTagComparer());
            }
            IncreaseListViewMain(numLoaded);
            RedrawListViewMain();
        }

        /// <summary>
        /// Finds the row by the tag's position in tagMgr.tags. A tag that is not in the list is
        /// skipped, so the redraw overloads are safe to call on removed tags.
        /// </summary>
        public void RedrawListViewMainSub(TTagItem t)
        {
            int n = tagMgr.tags.IndexOf(t);
            if(n<0)
            {
                return;
            }
            var item = listViewMain.Items[n];
            item.SubItems[modify.Index].Text = t.record.GetModifyString();
            item.SubItems[track.Index].Text = t.record.GetTrackString();
            item.SubItems[fileName.Index].Text = t.record.fileName;
            item.SubItems[title.Index].Text = t.record.title.str;
            item.SubItems[artist.Index].Text = t.record.artist.str;
            item.SubItems[album.Index].Text = t.record.album.str;
            item.SubItems[year.Index].Text = t.record.year;
            item.SubItems[comment.Index].Text = t.record.comment.str;
            item.SubItems[genre.Index].Text = t.record.GetGenreString();
            item.SubItems[version.Index].Text = t.record.GetVersionString();
            item.SubItems[loadEncode.Index].Text = TTagRecord.GetEncodingString(t.record.loadEnc);
            item.SubItems[saveEncode.Index].Text = TTagRecord.GetEncodingString(t.record.saveEnc);
        }

        /// <summary>
        /// Blanks every cell of row n. The caller must pass an index that exists in
        /// listViewMain.Items.
        /// </summary>
        public void ClearListViewMainSub(int n)
        {
            var item = listViewMain.Items[n];
            item.SubItems[modify.Index].Text = "";
            item.SubItems[track.Index].Text = "";
            item.SubItems[fileName.Index].Text = "";
            item.SubItems[title.Index].Text = "";
            item.SubItems[artist.Index].Text = "";
            item.SubItems[album.Index].Text = "";
            item.SubItems[year.Index].Text = "";
            item.SubItems[comment.Index].Text = "";
            item.SubItems[genre.Index].Text = "";
            item.SubItems[version.Index].Text = "";
            item.SubItems[loadEncode.Index].Text = "";
            item.SubItems[saveEncode.Index].Text = "";
        }

        public void RedrawListViewMain(TTagItem t)
        {
            listViewMain.BeginUpdate();
            RedrawListViewMainSub(t);
            listViewMain.EndUpdate();
            FixMenu();
        }

        public void RedrawListViewMain(List<TTagItem> tags)
        {
            listViewMain.BeginUpdate();
            foreach (TTagItem t in tags)
            {
                RedrawListViewMainSub(t);
            }
            listViewMain.EndUpdate();
            FixMenu();
        }

        /// <summary>
        /// Redraws every row. This is needed after sorting or importing, because rows are matched
        /// to tags only by index.
        /// </summary>
        public void RedrawListViewMain()
        {
            RedrawListViewMain(tagMgr.tags);
        }

        /// <summary>
        /// The item text fills the first column, so the loop adds Columns.Count - 1 empty subitems.
        /// That gives each row one cell per column, which RedrawListViewMainSub indexes by column
        /// Index.
        /// </summary>
        private void IncreaseListViewMain(int n)
        {
            for (int i = 0; i < n; i++)
            {
                var item = new ListViewItem("");
                for (int j = 1; j < listViewMain.Columns.Count; j++)
                {
                    item.SubItems.Add("");
                }
                listViewMain.Items.Add(item);
            }
        }

        private void listViewMain_DoubleClick(object sender, EventArgs e)
        {
            editTagToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Edits a clone of the first tag's record, so cancelling leaves every record unchanged. An
        /// empty file path and the multi flag put the dialog into group mode when more than one tag
        /// is passed.
        /// </summary>
        private void EditWithDlg(List<TTagItem> tags)
        {
            if((tags == null) || (tags.Count <= 0))
            {
                return;
            }
            FormEditDlg dlg = new FormEditDlg();
            dlg.lastModControlName = lastModControlName;
            dlg.localLocation = Program.thePref.editDlgLocation;
            dlg.parentDesktopLocation = DesktopLocation;
            dlg.Setup(tags[0].record.Clone(), (tags.Count==1)?tags[0].filePath:"", (tags.Count>1));

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                TTagRecord tr = dlg.GetTagRecord();
                // Undo copies are taken only after OK and before any record is changed, so Undo
                // returns the exact state from before the edit.
                SetUndo(tags);
                if (tags.Count > 1)
                {
                    // In group mode only album, genre, artist, track total, year, both encodings
                    // and version are copied to each tag. Title, comment and track number keep
                    // their own values.
                    foreach (var t in tags)
                    {
                        t.record.SetPropertyOfAlbum(tr.GetAlbum());
                        t.record.SetPropertyOfGenre(tr.GetGenreNumberString());
                        t.record.SetPropertyOfArtist(tr.GetArtist());
                        t.record.SetPropertyOfTrackMax(tr.GetTrackMaxString());
                        t.record.SetPropertyOfYear(tr.GetYear());
                        t.record.SetPropertyOfLoadEnc(tr.loadEnc);
                        t.record.SetPropertyOfSaveEnc(tr.saveEnc);
                        t.record.SetPropertyOfVersion(tr.version);
                    }
                }
                else
                {
                    var t = tags[0];
                    // With a single tag, the whole record is replaced by the dialog's result.
                    t.record = tr;
                }
                RedrawListViewMain(tags);
            }

            // The last changed control and the dialog position are kept whether the dialog was
            // accepted or cancelled.
            lastModControlName = dlg.lastModControlName;
            Program.thePref.editDlgLocation = dlg.localLocation;
        }

        /// <summary>
        /// Edits the selected tags. With nothing selected, this means all tags when the
        /// nothingIsAll preference is set.
        /// </summary>
        private void editTagToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var tags = GetSelectedTagItems();
            if ((tags == null) || (tags.Count <= 0))
            {
                return;
            }
            EditWithDlg(tags);
            FixMenu();
        }

        private void editAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tagMgr.tags.Count <= 0)
            {
                return;
            }
            EditWithDlg(tagMgr.tags);
            FixMenu();
        }

        /// <summary>
        /// Starts saving through the tag manager. Progress and completion come back through
        /// ProgressCallback and SaveEndCallback.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tagMgr.SaveFiles();
            FixMenu();
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.NewFormMain(1, DesktopBounds);
            FixWindowMenuAll();
            FixMenu();
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Stores the rectangle and then shows the form. Showing raises Load, which applies
        /// setupRect, so the rectangle must be set before Visible changes.
        /// </summary>
        public void SetupNewWindowRect(int gap, Rectangle userRect)
        {
            setupRect = CalcNewWindowRect(gap, userRect);
            Visible = true;
        }

        /// <summary>
        /// Offsets userRect by gap steps of 20 pixels. If that does not fit, the offset wraps
        /// within the number of steps that do fit. A rectangle already off the work area gives
        /// defaultRect.
        /// </summary>
        public Rectangle CalcNewWindowRect(int gap, Rectangle userRect)
        {
            int dx = 20;
            int dy = 20;
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            if (!wa.Contains(userRect))
            {
                return defaultRect;
            }
            Rectangle r = userRect;
            r.Offset(dx * gap, dy * gap);
            if (wa.Contains(r))
            {
                return r;
            }
            // Counts i, the number of extra 20-pixel steps that still fit. Example: if the 20 and
            // 40 offsets fit but 60 does not, then i = 2, and gap 5 becomes 5 % 3 = 2, an offset
            // of 40,40. If no step fits, gap % 1 = 0 and userRect is returned as it is.
            r = userRect;
            int i = 0;
            while (true)
            {
                r.Offset(dx, dy);
                if(!wa.Contains(r))
                {
                    break;
                }
                i++;
            }
            gap %= (i+1);
            r = userRect;
            r.Offset(dx * gap, dy * gap);
            return r;
        }

        private void MainForm_Move(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The first window keeps preferences up to date while it is resized in Normal state, not
        /// only when it closes.
        /// </summary>
        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            if (bFirstWindow && (WindowState == FormWindowState.Normal))
            {
                Program.thePref.userBounds = DesktopBounds;
            }
        }

        /// <summary>
        /// Maps a 1-based dialog filter index to a default extension: 2 is the CSV filter, and 1
        /// (TSV) or 3 (All files) give "tsv".
        /// </summary>
        private string GetExportExtByIndex(int n)
        {
            if (n == 2)
            {
                return "csv";
            }
            return "tsv";
        }

        /// <summary>
        /// Asks whether a save that is still running should be stopped. Yes is the default button.
        /// </summary>
        private DialogResult StopSaveConfirm()
        {
            return MessageBox.Show(this,
                "Do You Stop Save? \"" + titleBaseName + "\"",
                "Confirm",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
        }
        /// <summary>
        /// Asks whether unsaved changes should be saved: Yes saves, No discards, and Cancel aborts
        /// the close or clear. Yes is the default button.
        /// </summary>
        private DialogResult SaveConfirm()
        {
            return MessageBox.Show(this,
                "Do You Save? \"" + titleBaseName + "\"",
                "Confirm",
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
        }


        /// <summary>
        /// Running plugin work is stopped without asking. A running save asks whether to stop it.
        /// Otherwise, unsaved changes ask whether to save.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (pluginMgr.IsWorking())
            {
                pluginMgr.Stop();
            }
            if (tagMgr.IsWorking())
            {
                DialogResult res = StopSaveConfirm();
                // No keeps the window open while the save continues. Yes stops the save and lets
                // the close go ahead.
                if (res == DialogResult.No)
                {
                    e.Cancel = true;
                    FixMenu();
                    return;
                }
                else if(res==DialogResult.Yes)
                {
                    tagMgr.Stop();
                    return;
                }
            }
            else if(tagMgr.IsModified())
            {
                DialogResult res = SaveConfirm();
                // Cancel keeps the window open, and No lets it close without saving.
                if (res == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    FixMenu();
                    return;
                }
                else if (res == DialogResult.Yes)
                {
                    // The save is asynchronous, so this close is cancelled and bCloseRequested is
                    // set. SaveEndCallback then closes the window once saving finishes.
                    tagMgr.SaveFiles();
                    e.Cancel = true;
                    bCloseRequested = true;
                    FixMenu();
                }
            }
        }

        /// <summary>
        /// Maps each selected row to tagMgr.tags by row index. With no selection and nothingIsAll
        /// set, it returns the tagMgr.tags list object itself, not a copy.
        /// </summary>
        public List<TTagItem> GetSelectedTagItems()
        {
            var items = listViewMain.SelectedItems.GetEnumerator();
            List<TTagItem> tags = new List<TTagItem>();
            while (items.MoveNext())
            {
                ListViewItem item = (ListViewItem)items.Current;
                int j = listViewMain.Items.IndexOf(item);
                tags.Add(tagMgr.tags[j]);
            }
            if ((tags.Count == 0) && Program.thePref.nothingIsAll)
            {
                return tagMgr.tags;
            }
            return tags;
        }

        /// <summary>
        /// Keeps the given list as the undo targets and copies each tag's current record into its
        /// undo slot. It also switches the Undo item back to undo mode for the next click.
        /// </summary>
        public void SetUndo(List<TTagItem> tags)
        {
            undoTargets = tags;
            foreach (var t in undoTargets)
            {
                t.CopyToUndoRecord();
            }
            undoMode = UndoMode.UNDO;
        }

        /// <summary>
        /// Toggles between the two states. Undo saves the current record as redo and restores the
        /// undo copy. Redo saves the current record as undo and restores the redo copy. The menu
        /// text shows which one comes next.
        /// </summary>
        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (undoMode == UndoMode.UNDO)
            {
                foreach (var t in undoTargets)
                {
                    t.CopyToRedoRecord();
                    t.CopyFromUndoRecord();
                }
                undoMode = UndoMode.REDO;
                undoToolStripMenuItem.Text = "Redo";
            }
            else if(undoMode == UndoMode.REDO)
            {
                foreach (var t in undoTargets)
                {
                    t.CopyToUndoRecord();
                    t.CopyFromRedoRecord();
                }
                undoMode = UndoMode.UNDO;
                undoToolStripMenuItem.Text = "Undo";
            }
            RedrawListViewMain(undoTargets);
        }


        /// <summary>
        /// Uses the clicked column's Name from the constructor, for example "file-name", as the
        /// sort key. The sort is followed by a full redraw, since rows are matched to tags by
        /// index.
        /// </summary>
        private void listViewMain_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            tagMgr.sortMethod = listViewMain.Columns[e.Column].Name;
            tagMgr.tags.Sort(new TTagComparer());
            RedrawListViewMain();
        }

        /// <summary>
        /// Numbers every tag in the current list order, whatever is selected. For example, three
        /// tags get "1", "2" and "3".
        /// </summary>
        private void autoTrackNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int track = 1;
            foreach (var t in tagMgr.tags)
            {
                t.record.SetPropertyOfTrack(track.ToString());
                track++;
            }
            RedrawListViewMain();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<TTagItem> tags = GetSelectedTagItems();
            if ((tags == null) || (tags.Count == 0))
            {
                return;
            }
            // Builds one line per target, each ending in "\n". A line is either "title artist"
            // with a single space between them or the record's CSV line, depending on the
            // copyOnlyTitleAndArtist preference.
            string str = "";
            if (Program.thePref.copyOnlyTitleAndArtist)
            {
                foreach (var it in tags)
                {
                    str = str + it.record.GetTitle() + " " + it.record.GetArtist();
                    str += "\n";
                }
            }
            else
            {
                foreach (var it in tags)
                {
                    str += it.record.GetCSVLine();
                    str += "\n";
                }
            }
            try
            {
                // Clipboard failures are caught and shown in the status bar, so a failed copy does
                // not stop the command.
                Clipboard.Clear();
                Clipboard.SetText(str, TextDataFormat.UnicodeText);
            }
            catch(Exception c)
            {
                statusMessage.Text = c.Message;
            }
            FixMenu();
        }

        /// <summary>
        /// Text on the clipboard is checked first and pasted into records. A file drop list is only
        /// used when there is no text, and it is then loaded like dropped files.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Clipboard.ContainsText())
            {
                OnPasteText();
                return;
            }
            if (Clipboard.ContainsFileDropList())
            {
                var l = Clipboard.GetFileDropList();
                string[] sa = new string[l.Count];
                for(int i=0; i<l.Count; i++)
                {
                    sa[i] = l[i];
                }
                OnLoadAnyFiles(sa);

                return;
            }
        }

        /// <summary>
        /// Writes one clipboard line into each consecutive tag, starting at the first selected tag,
        /// or at index 0 when nothing is selected.
        /// </summary>
        private void OnPasteText()
        {
            string text = Clipboard.GetText();
            char[] delimiters = new char[] { '\n', '\r' };
            // Splitting on both CR and LF with RemoveEmptyEntries makes CRLF line ends work the
            // same as LF, but blank lines are dropped instead of skipping a row.
            string[] lines = text.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
            if ((lines == null) || (lines.Length == 0))
            {
                return;
            }
            int n = 0;
            List<TTagItem> tags = GetSelectedTagItems();
            if (tags.Count > 0)
            {
                n = tagMgr.tags.IndexOf(tags[0]);
            }
            List<TTagItem> targets = new List<TTagItem>();
            // Stops at whichever runs out first, the lines or the tags. Example: three lines
            // pasted from row 5 of a 7-row list fill rows 5 and 6 only.
            for (int i = 0; (i < lines.Length) && (n < tagMgr.tags.Count); i++, n++)
            {
                targets.Add(tagMgr.tags[n]);
            }
            if (targets.Count == 0)
            {
                return;
            }
            SetUndo(targets);
            for (int j = 0; j < targets.Count; j++)
            {
                targets[j].record.SetCSVLine(lines[j]);
            }
            RedrawListViewMain(targets);
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for(int i=0; i<listViewMain.Items.Count; i++)
            {
                listViewMain.Items[i].Selected = true;
            }
            FixMenu();
        }

        /// <summary>
        /// Clicking the status bar clears the message, for example a clipboard error left there by
        /// the copy command.
        /// </summary>
        private void statusStripMain_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            statusMessage.Text = "";
            FixMenu();
        }

        /// <summary>
        /// The default export name is the first tag's album, or the window title when the album is
        /// empty.
        /// </summary>
        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tagMgr.tags.Count == 0)
            {
                return;
            }
            exportFileDialog.InitialDirectory = Program.thePref.exportDir;
            exportFileDialog.Filter = "TSV (*.tsv)|*.tsv|CSV (*.csv)|*.csv|All files (*.*)|*.*";
            exportFileDialog.FilterIndex = Program.thePref.exportIndex;
            exportFileDialog.DefaultExt = GetExportExtByIndex(exportFileDialog.FilterIndex);
            exportFileDialog.FileName = tagMgr.tags[0].record.GetAlbum();
            if(exportFileDialog.FileName.Length == 0)
            {
                exportFileDialog.FileName = titleBaseName;
            }
            DialogResult res;
            // If showing the dialog with the album-based name throws, the dialog is shown again
            // with the window title as the file name.
            try
            {
                res = exportFileDialog.ShowDialog();
            }
            catch
            {
                exportFileDialog.FileName = titleBaseName;
                res = exportFileDialog.ShowDialog();
            }
            if (res == DialogResult.OK)
            {
                Program.thePref.exportIndex = exportFileDialog.FilterIndex;
                Program.thePref.exportDir = Path.GetDirectoryName(exportFileDialog.FileName);
                // The format is chosen from the lower-cased extension of the chosen file name, not
                // from the filter index.
                string ext = Path.GetExtension(exportFileDialog.FileName).ToLower();
                tagMgr.Export(exportFileDialog.FileName, ext);
            }
            FixMenu();
        }

        /// <summary>
        /// Import only applies to an already loaded list, so it does nothing when no tags are
        /// loaded.
        /// </summary>
        private void impotToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tagMgr.tags.Count == 0)
            {
                return;
            }
            importFileDialog.InitialDirectory = Program.thePref.importDir;
            importFileDialog.Filter = "TSV (*.tsv)|*.tsv|CSV (*.csv)|*.csv|All files (*.*)|*.*";
            importFileDialog.FilterIndex = Program.thePref.importIndex;
            importFileDialog.DefaultExt = GetExportExtByIndex(importFileDialog.FilterIndex);
            if (importFileDialog.ShowDialog() == DialogResult.OK)
            {
                Program.thePref.importIndex = importFileDialog.FilterIndex;
                Program.thePref.importDir = Path.GetDirectoryName(importFileDialog.FileName);
                Import(importFileDialog.FileName);
            }
            FixMenu();
        }
        
        /// <summary>
        /// All tags are recorded for undo before tagMgr.Import runs, so one Undo reverses the whole
        /// import. The full redraw is needed because any row may have changed.
        /// </summary>
        private void Import(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToLower();
            SetUndo(tagMgr.tags);
            tagMgr.Import(filePath, ext);
            RedrawListViewMain();
        }

        private void saveEncAnsiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var tags = GetSelectedTagItems();
            SetUndo(tags);
            foreach (var t in tags)
            {
                t.record.SetPropertyOfSaveEnc(TTagEncoding.ANSI);
            }
            RedrawListViewMain(tags);
        }

        /// <summary>
        /// UTF-16 saving comes with a version of at least 2.2. The `&lt;` comparison depends on the
        /// TTagVersion declaration order, with V_1_x before V_2_x.
        /// </summary>
        private void saveEncUnicodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var tags = GetSelectedTagItems();
            SetUndo(tags);
            foreach (var t in tags)
            {
                t.record.SetPropertyOfSaveEnc(TTagEncoding.UTF16);
                if(t.record.version < TTagVersion.V_2_2)
                {
                    t.record.SetPropertyOfVersion(TTagVersion.V_2_2);
                }
            }
            RedrawListViewMain(tags);
        }

        /// <summary>
        /// Version 1.0 and 1.1 also force ANSI save encoding, so a v1 tag is never left set to
        /// UTF-16.
        /// </summary>
        private void v10ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var tags = GetSelectedTagItems();
            SetUndo(tags);
            foreach (var t in tags)
            {
                t.record.SetPropertyOfVersion(TTagVersion.V_1_0);
                t.record.SetPropertyOfSaveEnc(TTagEncoding.ANSI);
            }
            RedrawListViewMain(tags);
        }

        private void v11ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var tags = GetSelectedTagItems();
            SetUndo(tags);
            foreach (var t in tags)
            {
                t.record.SetPropertyOfVersion(TTagVersion.V_1_1);
                t.record.SetPropertyOfSaveEnc(TTagEncoding.ANSI);
            }
            RedrawListViewMain(tags);
        }

        /// <summary>
        /// The v2 versions keep each tag's current save encoding.
        /// </summary>
        private void v22ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var tags = GetSelectedTagItems();
            SetUndo(tags);
            foreach (var t in tags)
            {
                t.record.SetPropertyOfVersion(TTagVersion.V_2_2);
            }
            RedrawListViewMain(tags);
        }

        private void v23ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var tags = GetSelectedTagItems();
            SetUndo(tags);
            foreach (var t in tags)
            {
                t.record.SetPropertyOfVersion(TTagVersion.V_2_3);
            }
            RedrawListViewMain(tags);
        }

        private void v24ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var tags = GetSelectedTagItems();
            SetUndo(tags);
            foreach (var t in tags)
            {
                t.record.SetPropertyOfVersion(TTagVersion.V_2_4);
            }
            RedrawListViewMain(tags);
        }

        /// <summary>
        /// The sender's Tag must hold a TGenreItem. Its number is written as a string into each
        /// target's genre.
        /// </summary>
        private void OnSelectGenre(object sender, EventArgs e)
        {
            var genre = (TGenreItem)((ToolStripMenuItem)sender).Tag;
            var tags = GetSelectedTagItems();
            SetUndo(tags);
            foreach (var t in tags)
            {
                t.record.SetPropertyOfGenre(genre.number.ToString());
            }
            RedrawListViewMain(tags);
        }

        /// <summary>
        /// The sender's Tag holds the FormMain that FixWindowMenu attached to the item.
        /// </summary>
        private void OnSelectWindow(object sender, EventArgs e)
        {
            ((FormMain)((ToolStripMenuItem)sender).Tag).BringToFront();
            FixMenu();
        }

        /// <summary>
        /// The genre dialog starts from the first target's genre. On OK the chosen genre goes to
        /// every target, and the dialog position is kept even after Cancel.
        /// </summary>
        private void genreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<TTagItem> tags = GetSelectedTagItems();
            if (tags.Count == 0)
            {
                return;
            }
            FormGenreDlg dlg = new FormGenreDlg();
            dlg.parentDesktopLocation = DesktopLocation;
            dlg.localLocation = Program.thePref.genreDlgLocation;
            dlg.Setup(tags[0].record.genre);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                SetUndo(tags);
                foreach (var t in tags)
                {
                    t.record.SetPropertyOfGenre(dlg.GetGenre().ToString());
                }
                RedrawListViewMain(tags);
            }
            Program.thePref.genreDlgLocation = dlg.localLocation;
            FixMenu();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormAboutDlg dlg = new FormAboutDlg();
            dlg.ShowDialog();
            FixMenu();
        }

        /// <summary>
        /// Rebuilds this window's Window menu with one item per open main window, labelled with its
        /// titleBaseName.
        /// </summary>
        public void FixWindowMenu()
        {
            windowToolStripMenuItem.DropDownItems.Clear();
            foreach (var form in Program.mainFormList)
            {
                var item = new ToolStripMenuItem(form.titleBaseName, null, new EventHandler(OnSelectWindow));
                item.Tag = form;
                windowToolStripMenuItem.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// A title change or a new window affects every window's Window menu, so they are all
        /// rebuilt.
        /// </summary>
        public void FixWindowMenuAll()
        {
            foreach (var form in Program.mainFormList)
            {
                form.FixWindowMenu();
            }
        }

        /// <summary>
        /// After OK, DecodeStrings is run again on every record in every open window, and each list
        /// is redrawn.
        /// </summary>
        private void preferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormPreferencesDlg dlg = new FormPreferencesDlg();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                foreach (var form in Program.mainFormList)
                {
                    foreach (var t in form.tagMgr.tags)
                    {
                        t.record.DecodeStrings();
                    }
                    form.RedrawListViewMain();
                }
            }
        }

        /// <summary>
        /// Called from manager work threads. BeginInvoke queues the update for the UI thread and
        /// returns, so a Stop that waits on the UI thread for the worker can't deadlock with it.
        /// </summary>
        public void ProgressCallback(int percent)
        {
            dispather.BeginInvoke((MethodInvoker)(() => { toolStripProgressBar.Value = percent;}));
        }

        /// <summary>
        /// Runs on the UI thread. It clears the progress bar and, if a close was postponed in
        /// MainForm_FormClosing, clears the flag before calling Close, which runs
        /// MainForm_FormClosing again.
        /// </summary>
        public void SaveEndCallback()
        {
            dispather.BeginInvoke((MethodInvoker)(() =>
            {
                toolStripProgressBar.Value = 0;
                if (bCloseRequested)
                {
                    bCloseRequested = false;
                    Close();
                }
            }));
        }

        public void RedrawCallback(List<TTagItem> tags)
        {
            dispather.BeginInvoke((MethodInvoker)(() => {RedrawListViewMain(tags);}));
        }

        /// <summary>
        /// These two hooks call straight through without BeginInvoke, unlike the redraw and
        /// progress callbacks.
        /// </summary>
        public List<TTagItem> GetSelectedTagItemsCallback()
        {
            return GetSelectedTagItems();
        }

        public void SetUndoCallback(List<TTagItem> tags)
        {
            SetUndo(tags);
        }

        /// <summary>
        /// Tells either manager whether any work, a save or a plugin run, is still in progress in
        /// this window.
        /// </summary>
        public bool WorkingCallback()
        {
            return tagMgr.IsWorking() || pluginMgr.IsWorking();
        }

        private void listViewMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            FixMenu();
        }

        private void menuStripMain_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            FixMenu();
        }

        /// <summary>
        /// Recomputes menu states. Items tied to the list need at least one tag, and
        /// selection-based items need at least one target from GetSelectedTagItems. This is why
        /// they stay enabled with no selection when nothingIsAll is set.
        /// </summary>
        private void FixMenu()
        {
            if ((undoTargets == null) || (undoTargets.Count == 0))
            {
                undoToolStripMenuItem.Enabled = false;
            }
            else
            {
                undoToolStripMenuItem.Enabled = true;
            }

            if(tagMgr.tags.Count == 0)
            {
                copyToolStripMenuItem.Enabled = false;
                iD3ToolStripMenuItem.Enabled = false;
                pluginToolStripMenuItem.Enabled = false;
                saveToolStripMenuItem.Enabled = false;
                exportToolStripMenuItem.Enabled = false;
                impotToolStripMenuItem.Enabled = false;

            }else
            {
                iD3ToolStripMenuItem.Enabled = true;
                editAllToolStripMenuItem.Enabled = true;
                saveToolStripMenuItem.Enabled = true;
                exportToolStripMenuItem.Enabled = true;
                impotToolStripMenuItem.Enabled = true;

                List<TTagItem> tags = GetSelectedTagItems();
                if ((tags == null) || (tags.Count == 0))
                {
                    copyToolStripMenuItem.Enabled = false;
                    editTagToolStripMenuItem.Enabled = false;
                    pluginToolStripMenuItem.Enabled = false;
                    saveEncToolStripMenuItem.Enabled = false;
                    versionToolStripMenuItem.Enabled = false;
                    genreToolStripMenuItem.Enabled = false;
                    touchToolStripMenuItem.Enabled = false;
                    appendCoverImageToolStripMenuItem.Enabled = false;
                    removeCoverImageToolStripMenuItem.Enabled = false;

                }
                else
                {
                    copyToolStripMenuItem.Enabled = true;
                    editTagToolStripMenuItem.Enabled = true;
                    pluginToolStripMenuItem.Enabled = true;
                    saveEncToolStripMenuItem.Enabled = true;
                    versionToolStripMenuItem.Enabled = true;
                    genreToolStripMenuItem.Enabled = true;
                    touchToolStripMenuItem.Enabled = true;
                    appendCoverImageToolStripMenuItem.Enabled = true;
                    removeCoverImageToolStripMenuItem.Enabled = false;
                    // Remove cover image is enabled only when at least one target has a main
                    // picture.
                    foreach (var t in tags)
                    {
                        if (!t.record.picture.IsNull())
                        {
                            removeCoverImageToolStripMenuItem.Enabled = true;
                            break;
                        }
                    }
                    saveEncAnsiToolStripMenuItem.Text = "&" + TTagRecord.GetEncodingString(TTagEncoding.ANSI);
                    saveEncUnicodeToolStripMenuItem.Text = "&" + TTagRecord.GetEncodingString(TTagEncoding.UTF16);
                    // Check marks are shown only for a single target. With several targets every
                    // mark is cleared, since their values may differ. Each item's Tag must be set,
                    // or the casts fail.
                    if (tags.Count == 1)
                    {
                        var t = tags[0];
                        foreach (ToolStripMenuItem i in saveEncToolStripMenuItem.DropDownItems)
                        {
                            i.CheckState = (t.record.saveEnc == (TTagEncoding)i.Tag) ? CheckState.Checked : CheckState.Unchecked;
                        }
                        foreach (ToolStripMenuItem i in versionToolStripMenuItem.DropDownItems)
                        {
                            i.CheckState = (t.record.version == (TTagVersion)i.Tag) ? CheckState.Checked : CheckState.Unchecked;
                        }
                        foreach (ToolStripMenuItem i in genreToolStripMenuItem.DropDownItems)
                        {
                            i.CheckState = (t.record.genre == ((TGenreItem)i.Tag).number) ? CheckState.Checked : CheckState.Unchecked;
                        }
                    }
                    else
                    {
                        foreach (ToolStripMenuItem i in saveEncToolStripMenuItem.DropDownItems)
                        {
                            i.CheckState = CheckState.Unchecked;
                        }
                        foreach (ToolStripMenuItem i in versionToolStripMenuItem.DropDownItems)
                        {
                            i.CheckState = CheckState.Unchecked;
                        }
                        foreach (ToolStripMenuItem i in genreToolStripMenuItem.DropDownItems)
                        {
                            i.CheckState = CheckState.Unchecked;
                        }
                    }
                }
            }
            if (Clipboard.ContainsText() || Clipboard.ContainsFileDropList())
            {
                pasteToolStripMenuItem.Enabled = true;
            }
            else
            {
                pasteToolStripMenuItem.Enabled = false;
            }
            // The plugin redo item is enabled only when the plugin manager holds a non-empty
            // redoName.
            redoPluginToolStripMenuItem.Enabled = (pluginMgr.redoName.Length > 0);
        }

        private void listViewMain_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void listViewMain_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Enter edits the targets and Shift+Enter edits all tags. Escape stops plugin work first,
        /// then a save, and only when neither is running does it clear the selection.
        /// </summary>
        private void listViewMain_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                if(e.Shift)
                {
                    editAllToolStripMenuItem_Click(sender, e);
                }else
                {
                    editTagToolStripMenuItem_Click(sender, e);
                }
            }
            else if(e.KeyCode == Keys.Escape)
            {
                if(pluginMgr.IsWorking())
                {
                    pluginMgr.Stop();
                }else if(tagMgr.IsWorking())
                {
                    tagMgr.Stop();
                }else
                {
                    foreach(ListViewItem item in listViewMain.Items)
                    {
                        item.Selected = false;
                    }
                }
                FixMenu();
            }
        }

        /// <summary>
        /// Only sets the modify flag on each target and leaves every field unchanged. The previous
        /// state is saved for undo first.
        /// </summary>
        private void touchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<TTagItem> tags = GetSelectedTagItems();
            if ((tags == null) || (tags.Count == 0))
            {
                return;
            }
            SetUndo(tags);
            foreach (var t in tags)
            {
                t.record.bModify = true;
            }
            RedrawListViewMain(tags);
            FixMenu();
        }

        private void pluginToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FixMenu();
        }

        /// <summary>
        /// Each target loads a cover based on its own file path. Only targets whose LoadCoverFile
        /// call returns true are marked modified.
        /// </summary>
        private void appendCoverImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<TTagItem> tags = GetSelectedTagItems();
            if ((tags == null) || (tags.Count == 0))
            {
                return;
            }
            SetUndo(tags);
            foreach (var t in tags)
            {
                if(t.record.picture.LoadCoverFile(t.filePath))
                {
                    t.record.bModify = true;
                }
            }
            RedrawListViewMain(tags);
            FixMenu();
        }

        /// <summary>
        /// Only targets that have a main picture are changed. Their main picture is reset, every
        /// extra picture is removed, and they are marked modified.
        /// </summary>
        private void removeCoverImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<TTagItem> tags = GetSelectedTagItems();
            if ((tags == null) || (tags.Count == 0))
            {
                return;
            }
            SetUndo(tags);
            foreach (var t in tags)
            {
                if( !t.record.picture.IsNull())
                {
                    t.record.picture.Init();
                    while (t.record.otherPicture.Count > 0)
                    {
                        t.record.otherPicture.RemoveAt(0);
                    }
                    t.record.bModify = true;
                }
            }
            RedrawListViewMain(tags);
            FixMenu();
        }

        /// <summary>
        /// Uses the same confirmations as closing. No or Cancel keeps the list, and Yes on the save
        /// prompt starts a save and returns with the list still loaded.
        /// </summary>
        private void clearFileListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (pluginMgr.IsWorking())
            {
                pluginMgr.Stop();
            }
            if (tagMgr.IsWorking())
            {
                var res = StopSaveConfirm();
                if (res == DialogResult.No)
                {
                    return;
                }
                if (res== DialogResult.Yes)
                {
                    tagMgr.Stop();
                }
            }
            else if (tagMgr.IsModified())
            {
                var res = SaveConfirm();
                if (res == DialogResult.Cancel)
                {
                    return;
                }
                if (res== DialogResult.Yes)
                {
                    tagMgr.SaveFiles();
                    return;
                }
            }

            // Removing every tag and every row together keeps rows and tags matched by index,
            // which leaves both empty.
            while (tagMgr.tags.Count > 0)
            {
                tagMgr.tags.RemoveAt(0);
            }
            listViewMain.Items.Clear();
            ChangeTitle(UNTITLED);

            FixMenu();
        }

        private void redoPluginToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pluginMgr.Redo();
            FixMenu();
        }

        /// <summary>
        /// The chosen font is saved to preferences, and one new Font object is applied to the list
        /// view of every open window.
        /// </summary>
        private void fontToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fontDialog.Font = listViewMain.Font;
            fontDialog.ShowEffects = false;
            fontDialog.ShowColor = false;
            if (fontDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            Program.thePref.fontFamily = fontDialog.Font.FontFamily.Name;
            Program.thePref.fontSize = fontDialog.Font.Size;
            Font f = new Font(Program.thePref.fontFamily, Program.thePref.fontSize);
            foreach (var form in Program.mainFormList)
            {
                form.listViewMain.Font = f;
            }
        }
    }
}
