using System;
using System.Windows.Forms;

namespace ID3TagEditLite
{
    using System.Drawing;

    using System.Windows.Forms.VisualStyles;

    partial class FormMain
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Column order in the list is set by the Columns.AddRange call, not by these declarations.
        /// The program code reaches subitems through each header's Index.
        /// </summary>
        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStripMain;
        /// <summary>
        /// The list rows must match TTagManager.tags by index, because selection and redraw look
        /// items up by position.
        /// </summary>
        private System.Windows.Forms.ListView listViewMain;
        private System.Windows.Forms.ColumnHeader track;
        private System.Windows.Forms.ColumnHeader fileName;
        private System.Windows.Forms.ColumnHeader title;
        private System.Windows.Forms.ColumnHeader artist;
        private System.Windows.Forms.ColumnHeader album;
        private System.Windows.Forms.ColumnHeader year;
        private System.Windows.Forms.ColumnHeader comment;
        private System.Windows.Forms.ColumnHeader modify;
        private System.Windows.Forms.ColumnHeader version;
        private System.Windows.Forms.ColumnHeader loadEncode;
        private System.Windows.Forms.ColumnHeader saveEncode;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        /// <summary>
        /// The misspelled name is kept; the program code refers to this item by it.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem impotToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem preferencesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        /// <summary>
        /// Multiselect is turned on below, so FileNames can return more than one path.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iD3ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem saveEncToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem genreToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem versionToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem editTagToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editAllToolStripMenuItem;
        /// <summary>
        /// The Window menu has no static items; FixWindowMenu fills it at run time.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoTrackNumberToolStripMenuItem;
        private System.Windows.Forms.ColumnHeader genre;
        private System.Windows.Forms.SaveFileDialog exportFileDialog;
        /// <summary>
        /// Plugin items are appended after the separator at load time, below Redo.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem pluginToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel statusMessage;
        private OpenFileDialog importFileDialog;
        private System.Windows.Forms.ToolStripMenuItem saveEncAnsiToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveEncUnicodeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem v10ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem v11ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem v22ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem v23ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem v24ToolStripMenuItem;
        /// <summary>
        /// The progress bar is set only through the dispatcher callbacks and goes back to 0 when a
        /// save ends.
        /// </summary>
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.ToolStripMenuItem touchToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem appendCoverImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeCoverImageToolStripMenuItem;
        private ToolStripMenuItem clearFileListToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem9;
        /// <summary>
        /// Enabled only while the plugin manager reports a redo name.
        /// </summary>
        private ToolStripMenuItem redoPluginToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem fontToolStripMenuItem;
        private FontDialog fontDialog;
        private ToolStripSeparator toolStripMenuItem10;

        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the designer-made components; nothing is disposed when it is null
            // or on a finalizer call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class releases the form's own handle and child controls.
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearFileListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.impotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.autoTrackNumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.touchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iD3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveEncToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveEncAnsiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveEncUnicodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.genreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.versionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.v10ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.v11ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.v22ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.v23ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.v24ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.editTagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.appendCoverImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeCoverImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pluginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoPluginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStripMain = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.statusMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.listViewMain = new System.Windows.Forms.ListView();
            this.modify = new System.Windows.Forms.ColumnHeader();
            this.track = new System.Windows.Forms.ColumnHeader();
            this.fileName = new System.Windows.Forms.ColumnHeader();
            this.title = new System.Windows.Forms.ColumnHeader();
            this.album = new System.Windows.Forms.ColumnHeader();
            this.artist = new System.Windows.Forms.ColumnHeader();
            this.year = new System.Windows.Forms.ColumnHeader();
            this.comment = new System.Windows.Forms.ColumnHeader();
            this.genre = new System.Windows.Forms.ColumnHeader();
            this.version = new System.Windows.Forms.ColumnHeader();
            this.loadEncode = new System.Windows.Forms.ColumnHeader();
            this.saveEncode = new System.Windows.Forms.ColumnHeader();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.exportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.importFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStripMain.SuspendLayout();
            this.statusStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStripMain
            // 
            this.menuStripMain.BackColor = System.Drawing.SystemColors.MenuBar;
            resources.ApplyResources(this.menuStripMain, "menuStripMain");
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.iD3ToolStripMenuItem,
            this.pluginToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.ItemClicked += new ToolStripItemClickedEventHandler(this.menuStripMain_ItemClicked);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearFileListToolStripMenuItem,
            this.toolStripMenuItem9,
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.addToolStripMenuItem,
            this.closeToolStripMenuItem,
            this.toolStripMenuItem1,
            this.saveToolStripMenuItem,
            this.toolStripMenuItem2,
            this.exportToolStripMenuItem,
            this.impotToolStripMenuItem,
            this.toolStripMenuItem3,
            this.preferencesToolStripMenuItem,
            this.toolStripMenuItem4,
            this.exitToolStripMenuItem});
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            // 
            // clearFileListToolStripMenuItem
            // 
            this.clearFileListToolStripMenuItem.Name = "clearFileListToolStripMenuItem";
            resources.ApplyResources(this.clearFileListToolStripMenuItem, "clearFileListToolStripMenuItem");
            this.clearFileListToolStripMenuItem.Click += new EventHandler(this.clearFileListToolStripMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            resources.ApplyResources(this.toolStripMenuItem9, "toolStripMenuItem9");
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            resources.ApplyResources(this.newToolStripMenuItem, "newToolStripMenuItem");
            this.newToolStripMenuItem.Click += new EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
            this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripMenuItem_Click);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            resources.ApplyResources(this.addToolStripMenuItem, "addToolStripMenuItem");
            this.addToolStripMenuItem.Click += new EventHandler(this.addToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            resources.ApplyResources(this.closeToolStripMenuItem, "closeToolStripMenuItem");
            this.closeToolStripMenuItem.Click += new EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
            this.exportToolStripMenuItem.Click += new EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // impotToolStripMenuItem
            // 
            this.impotToolStripMenuItem.Name = "impotToolStripMenuItem";
            resources.ApplyResources(this.impotToolStripMenuItem, "impotToolStripMenuItem");
            this.impotToolStripMenuItem.Click += new EventHandler(this.impotToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // preferencesToolStripMenuItem
            // 
            this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
            resources.ApplyResources(this.preferencesToolStripMenuItem, "preferencesToolStripMenuItem");
            this.preferencesToolStripMenuItem.Click += new EventHandler(this.preferencesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoToolStripMenuItem,
            this.toolStripMenuItem6,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.toolStripMenuItem7,
            this.autoTrackNumberToolStripMenuItem,
            this.touchToolStripMenuItem,
            this.toolStripMenuItem10,
            this.fontToolStripMenuItem});
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            resources.ApplyResources(this.undoToolStripMenuItem, "undoToolStripMenuItem");
            this.undoToolStripMenuItem.Click += new EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            resources.ApplyResources(this.toolStripMenuItem6, "toolStripMenuItem6");
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            resources.ApplyResources(this.toolStripMenuItem7, "toolStripMenuItem7");
            // 
            // autoTrackNumberToolStripMenuItem
            // 
            this.autoTrackNumberToolStripMenuItem.Name = "autoTrackNumberToolStripMenuItem";
            resources.ApplyResources(this.autoTrackNumberToolStripMenuItem, "autoTrackNumberToolStripMenuItem");
            this.autoTrackNumberToolStripMenuItem.Click += new EventHandler(this.autoTrackNumberToolStripMenuItem_Click);
            // 
            // touchToolStripMenuItem
            // 
            this.touchToolStripMenuItem.Name = "touchToolStripMenuItem";
            resources.ApplyResources(this.touchToolStripMenuItem, "touchToolStripMenuItem");
            this.touchToolStripMenuItem.Click += new EventHandler(this.touchToolStripMenuItem_Click);
            // 
            // fontToolStripMenuItem
            // 
            this.fontToolStripMenuItem.Name = "fontToolStripMenuItem";
            resources.ApplyResources(this.fontToolStripMenuItem, "fontToolStripMenuItem");
            this.fontToolStripMenuItem.Click += new EventHandler(this.fontToolStripMenuItem_Click);
            // 
            // iD3ToolStripMenuItem
            // 
            this.iD3ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveEncToolStripMenuItem,
            this.genreToolStripMenuItem,
            this.versionToolStripMenuItem,
            this.toolStripMenuItem5,
            this.editTagToolStripMenuItem,
            this.editAllToolStripMenuItem,
            this.toolStripMenuItem8,
            this.appendCoverImageToolStripMenuItem,
            this.removeCoverImageToolStripMenuItem});
            resources.ApplyResources(this.iD3ToolStripMenuItem, "iD3ToolStripMenuItem");
            this.iD3ToolStripMenuItem.Name = "iD3ToolStripMenuItem";
            // 
            // saveEncToolStripMenuItem
            // 
            this.saveEncToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveEncAnsiToolStripMenuItem,
            this.saveEncUnicodeToolStripMenuItem});
            this.saveEncToolStripMenuItem.Name = "saveEncToolStripMenuItem";
            resources.ApplyResources(this.saveEncToolStripMenuItem, "saveEncToolStripMenuItem");
            // 
            // saveEncAnsiToolStripMenuItem
            // 
            this.saveEncAnsiToolStripMenuItem.Name = "saveEncAnsiToolStripMenuItem";
            resources.ApplyResources(this.saveEncAnsiToolStripMenuItem, "saveEncAnsiToolStripMenuItem");
            this.saveEncAnsiToolStripMenuItem.Click += new EventHandler(this.saveEncAnsiToolStripMenuItem_Click);
            // 
            // saveEncUnicodeToolStripMenuItem
            // 
            this.saveEncUnicodeToolStripMenuItem.Name = "saveEncUnicodeToolStripMenuItem";
            resources.ApplyResources(this.saveEncUnicodeToolStripMenuItem, "saveEncUnicodeToolStripMenuItem");
            this.saveEncUnicodeToolStripMenuItem.Click += new EventHandler(this.saveEncUnicodeToolStripMenuItem_Click);
            // 
            // genreToolStripMenuItem
            // 
            this.genreToolStripMenuItem.Name = "genreToolStripMenuItem";
            resources.ApplyResources(this.genreToolStripMenuItem, "genreToolStripMenuItem");
            this.genreToolStripMenuItem.Click += new EventHandler(this.genreToolStripMenuItem_Click);
            // 
            // versionToolStripMenuItem
            // 
            this.versionToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.v10ToolStripMenuItem,
            this.v11ToolStripMenuItem,
            this.v22ToolStripMenuItem,
            this.v23ToolStripMenuItem,
            this.v24ToolStripMenuItem});
            this.versionToolStripMenuItem.Name = "versionToolStripMenuItem";
            resources.ApplyResources(this.versionToolStripMenuItem, "versionToolStripMenuItem");
            // 
            // v10ToolStripMenuItem
            // 
            this.v10ToolStripMenuItem.Name = "v10ToolStripMenuItem";
            resources.ApplyResources(this.v10ToolStripMenuItem, "v10ToolStripMenuItem");
            this.v10ToolStripMenuItem.Click += new EventHandler(this.v10ToolStripMenuItem_Click);
            // 
            // v11ToolStripMenuItem
            // 
            this.v11ToolStripMenuItem.Name = "v11ToolStripMenuItem";
            resources.ApplyResources(this.v11ToolStripMenuItem, "v11ToolStripMenuItem");
            this.v11ToolStripMenuItem.Click += new EventHandler(this.v11ToolStripMenuItem_Click);
            // 
            // v22ToolStripMenuItem
            // 
            this.v22ToolStripMenuItem.Name = "v22ToolStripMenuItem";
            resources.ApplyResources(this.v22ToolStripMenuItem, "v22ToolStripMenuItem");
            this.v22ToolStripMenuItem.Click += new EventHandler(this.v22ToolStripMenuItem_Click);
            // 
            // v23ToolStripMenuItem
            // 
            this.v23ToolStripMenuItem.Name = "v23ToolStripMenuItem";
            resources.ApplyResources(this.v23ToolStripMenuItem, "v23ToolStripMenuItem");
            this.v23ToolStripMenuItem.Click += new EventHandler(this.v23ToolStripMenuItem_Click);
            // 
            // v24ToolStripMenuItem
            // 
            this.v24ToolStripMenuItem.Name = "v24ToolStripMenuItem";
            resources.ApplyResources(this.v24ToolStripMenuItem, "v24ToolStripMenuItem");
            this.v24ToolStripMenuItem.Click += new EventHandler(this.v24ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            // 
            // editTagToolStripMenuItem
            // 
            this.editTagToolStripMenuItem.Name = "editTagToolStripMenuItem";
            resources.ApplyResources(this.editTagToolStripMenuItem, "editTagToolStripMenuItem");
            this.editTagToolStripMenuItem.Click += new EventHandler(this.editTagToolStripMenuItem_Click);
            // 
            // editAllToolStripMenuItem
            // 
            this.editAllToolStripMenuItem.Name = "editAllToolStripMenuItem";
            resources.ApplyResources(this.editAllToolStripMenuItem, "editAllToolStripMenuItem");
            this.editAllToolStripMenuItem.Click += new EventHandler(this.editAllToolStripMenuItem_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            resources.ApplyResources(this.toolStripMenuItem8, "toolStripMenuItem8");
            // 
            // appendCoverImageToolStripMenuItem
            // 
            this.appendCoverImageToolStripMenuItem.Name = "appendCoverImageToolStripMenuItem";
            resources.ApplyResources(this.appendCoverImageToolStripMenuItem, "appendCoverImageToolStripMenuItem");
            this.appendCoverImageToolStripMenuItem.Click += new EventHandler(this.appendCoverImageToolStripMenuItem_Click);
            // 
            // removeCoverImageToolStripMenuItem
            // 
            this.removeCoverImageToolStripMenuItem.Name = "removeCoverImageToolStripMenuItem";
            resources.ApplyResources(this.removeCoverImageToolStripMenuItem, "removeCoverImageToolStripMenuItem");
            this.removeCoverImageToolStripMenuItem.Click += new EventHandler(this.removeCoverImageToolStripMenuItem_Click);
            // 
            // pluginToolStripMenuItem
            // 
            this.pluginToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.redoPluginToolStripMenuItem,
            this.toolStripSeparator1});
            resources.ApplyResources(this.pluginToolStripMenuItem, "pluginToolStripMenuItem");
            this.pluginToolStripMenuItem.Name = "pluginToolStripMenuItem";
            this.pluginToolStripMenuItem.Click += new EventHandler(this.pluginToolStripMenuItem_Click);
            // 
            // redoPluginToolStripMenuItem
            // 
            this.redoPluginToolStripMenuItem.Name = "redoPluginToolStripMenuItem";
            resources.ApplyResources(this.redoPluginToolStripMenuItem, "redoPluginToolStripMenuItem");
            this.redoPluginToolStripMenuItem.Click += new EventHandler(this.redoPluginToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // windowToolStripMenuItem
            // 
            resources.ApplyResources(this.windowToolStripMenuItem, "windowToolStripMenuItem");
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // statusStripMain
            // 
            this.statusStripMain.Items.AddRange(new ToolStripItem[] {
            this.toolStripProgressBar,
            this.statusMessage});
            resources.ApplyResources(this.statusStripMain, "statusStripMain");
            this.statusStripMain.Name = "statusStripMain";
            this.statusStripMain.ItemClicked += new ToolStripItemClickedEventHandler(this.statusStripMain_ItemClicked);
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            resources.ApplyResources(this.toolStripProgressBar, "toolStripProgressBar");
            // 
            // statusMessage
            // 
            this.statusMessage.Name = "statusMessage";
            resources.ApplyResources(this.statusMessage, "statusMessage");
            // 
            // listViewMain
            // 
            resources.ApplyResources(this.listViewMain, "listViewMain");
            this.listViewMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewMain.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.modify,
            this.track,
            this.fileName,
            this.title,
            this.album,
            this.artist,
            this.year,
            this.comment,
            this.genre,
            this.version,
            this.loadEncode,
            this.saveEncode});
            this.listViewMain.FullRowSelect = true;
            this.listViewMain.GridLines = true;
            this.listViewMain.Name = "listViewMain";
            this.listViewMain.UseCompatibleStateImageBehavior = false;
            this.listViewMain.View = System.Windows.Forms.View.Details;
            this.listViewMain.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewMain_ColumnClick);
            this.listViewMain.SelectedIndexChanged += new EventHandler(this.listViewMain_SelectedIndexChanged);
            this.listViewMain.DoubleClick += new EventHandler(this.listViewMain_DoubleClick);
            this.listViewMain.KeyDown += new KeyEventHandler(this.listViewMain_KeyDown);
            this.listViewMain.KeyPress += new KeyPressEventHandler(this.listViewMain_KeyPress);
            this.listViewMain.KeyUp += new KeyEventHandler(this.listViewMain_KeyUp);
            // 
            // modify
            // 
            resources.ApplyResources(this.modify, "modify");
            // 
            // track
            // 
            resources.ApplyResources(this.track, "track");
            // 
            // fileName
            // 
            resources.ApplyResources(this.fileName, "fileName");
            // 
            // title
            // 
            resources.ApplyResources(this.title, "title");
            // 
            // album
            // 
            resources.ApplyResources(this.album, "album");
            // 
            // artist
            // 
            resources.ApplyResources(this.artist, "artist");
            // 
            // year
            // 
            resources.ApplyResources(this.year, "year");
            // 
            // comment
            // 
            resources.ApplyResources(this.comment, "comment");
            // 
            // genre
            // 
            resources.ApplyResources(this.genre, "genre");
            // 
            // version
            // 
            resources.ApplyResources(this.version, "version");
            // 
            // loadEncode
            // 
            resources.ApplyResources(this.loadEncode, "loadEncode");
            // 
            // saveEncode
            // 
            resources.ApplyResources(this.saveEncode, "saveEncode");
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "*.mp3";
            this.openFileDialog.Multiselect = true;
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // exportFileDialog
            // 
            resources.ApplyResources(this.exportFileDialog, "exportFileDialog");
            // 
            // importFileDialog
            // 
            resources.ApplyResources(this.importFileDialog, "importFileDialog");
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            resources.ApplyResources(this.toolStripMenuItem10, "toolStripMenuItem10");
            // 
            // FormMain
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewMain);
            this.Controls.Add(this.statusStripMain);
            this.Controls.Add(this.menuStripMain);
            this.MainMenuStrip = this.menuStripMain;
            this.Name = "FormMain";
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new EventHandler(this.MainForm_Load);
            this.SizeChanged += new EventHandler(this.MainForm_SizeChanged);
            this.DragDrop += new DragEventHandler(this.MainForm_DragDrop);
            this.DragEnter += new DragEventHandler(this.MainForm_DragEnter);
            this.Move += new EventHandler(this.MainForm_Move);
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.statusStripMain.ResumeLayout(false);
            this.statusStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
