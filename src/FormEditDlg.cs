/*
 * Shows a fixed-size dialog that edits one tag record, or only the fields shared by several
 * records in multi mode. The constructor sets the font and fills the genre list; the caller then
 * calls Setup, which copies record fields into the controls, and after DialogResult.OK reads the
 * same record back through GetTagRecord, since btnOK_Click writes the edited text into it. Load
 * places the dialog at parentDesktopLocation plus localLocation and FormClosed stores the new
 * offset, while lastModControlName lets Shown focus the last edited control.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;



namespace ID3TagEditLite
{
    public class FormEditDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Record under edit; btnOK_Click changes it in place and GetTagRecord returns this same
        /// instance.
        /// </summary>
        TTagRecord record;

        /// <summary>
        /// Offset from the parent's desktop position, read by Load and rewritten on close so the
        /// caller can keep it between showings.
        /// </summary>
        public Point localLocation;
        public Point parentDesktopLocation;
        private System.Windows.Forms.TextBox edtFileName;
        private System.Windows.Forms.TextBox edtTitle;
        private System.Windows.Forms.TextBox edtArtist;
        private System.Windows.Forms.TextBox edtAlbum;
        private System.Windows.Forms.TextBox edtComment;
        private System.Windows.Forms.TextBox edtTrack;
        private System.Windows.Forms.TextBox edtTrackMax;
        private System.Windows.Forms.TextBox edtYear;
        private System.Windows.Forms.TextBox edtGenre;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbxGenre;
        private System.Windows.Forms.ComboBox cbxSaveEnc;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbxVersion;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox edtLoadEnc;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox edtFilePath;
        /// <summary>
        /// True when several records are edited together; file name, title, comment and track are
        /// then disabled and never written back.
        /// </summary>
        private bool bMulti;
        public string filePath = "";
        /// <summary>
        /// Name of the most recently changed control, empty when none; Shown focuses the control
        /// with this name.
        /// </summary>
        public string lastModControlName = "";


        public FormEditDlg()
        {
            InitializeComponent();

            // Set after InitializeComponent so the preference font, or the system message box
            // font, replaces the font from the designer resources.
            if (Program.thePref.applyFontToDialog)
            {
                this.Font = new System.Drawing.Font(Program.thePref.fontFamily, Program.thePref.fontSize);
            }
            else
            {
                this.Font = SystemFonts.MessageBoxFont;
            }

            // Items are added in the order of genres.Values, so a combo index equals an index into
            // that collection; Setup and both genre handlers depend on this.
            cbxGenre.BeginUpdate();
            foreach (TGenreItem item in Program.theGenre.genres.Values)
            {
                cbxGenre.Items.Add(item.GetNameForMenu());
            }
            cbxGenre.EndUpdate();
        }

        public void Setup(TTagRecord record, string filePath, bool bMulti)
        {
            this.record = record;
            this.filePath = filePath;
            this.bMulti = bMulti;
            // Filling the text boxes below fires their TextChanged handlers, each of which
            // overwrites lastModControlName, so the value is kept here and restored at the end.
            string modName = this.lastModControlName;

            // init encodings
            cbxSaveEnc.Items.AddRange(TTagRecord.GetEncodingNames());
            // Item positions must match the TTagVersion values, and the encoding names the
            // TTagEncoding values, because both boxes convert between index and enum with plain
            // casts.
            cbxVersion.Items.AddRange(TTagRecord.GetVersionNames());

            if (bMulti)
            {
                edtFileName.Enabled = false;
                edtTitle.Enabled = false;
                edtComment.Enabled = false;
                edtTrack.Enabled = false;
            }
            else
            {
                edtFilePath.Text = filePath;
                edtFileName.Text = record.fileName;
                edtTitle.Text = record.title.str;
                edtComment.Text = record.comment.str;
                edtTrack.Text = record.GetTrackString();
            }
            edtAlbum.Text = record.album.str;
            edtArtist.Text = record.artist.str;
            edtTrackMax.Text = record.GetTrackMaxString();
            edtYear.Text = record.year;
            edtGenre.Text = record.GetGenreNumberString();
            TGenreItem item = Program.theGenre.GetGenreItemByGenreNumber(record.genre);
            if (item != null)
            {
                cbxGenre.SelectedIndex = Program.theGenre.genres.Values.IndexOf(item);
            }

            edtLoadEnc.Text = TTagRecord.GetEncodingString(record.loadEnc);
            // Order matters: setting the encoding can change the version box, and the next
            // assignment then runs the version handler. For a record with UTF16 and a version
            // below V_2_2, the encoding handler on a fresh dialog finds no version selected and
            // picks V_2_2, the stored version replaces it, and the version handler forces ANSI.
            cbxSaveEnc.SelectedIndex = (int)record.saveEnc;
            cbxVersion.SelectedIndex = (int)record.version;

            this.lastModControlName = modName;
        }

        /// <summary>
        /// Searches all nested controls for the saved name and focuses the first match; with an
        /// empty name the default focus is kept.
        /// </summary>
        private void FormEditDlg_Shown(object sender, EventArgs e)
        {
            if (this.lastModControlName.Length > 0)
            {
                Control[] c = this.Controls.Find(this.lastModControlName, true);
                if (c != null)
                {
                    if (c.Length > 0)
                    {
                        c[0].Focus();
                    }
                }
            }
        }

        public TTagRecord GetTagRecord()
        {
            return this.record;
        }

        /// <summary>
        /// Writes every enabled field back, including untouched ones, then closes with OK; Cancel
        /// closes without calling any setter.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (this.bMulti == false)
            {
                this.record.SetPropertyOfFileName(this.edtFileName.Text);
                this.record.SetPropertyOfTitle(this.edtTitle.Text);
                this.record.SetPropertyOfComment(this.edtComment.Text);
                this.record.SetPropertyOfTrack(this.edtTrack.Text);
            }
            this.record.SetPropertyOfAlbum(this.edtAlbum.Text);
            this.record.SetPropertyOfArtist(this.edtArtist.Text);
            this.record.SetPropertyOfGenre(this.edtGenre.Text);
            this.record.SetPropertyOfTrackMax(this.edtTrackMax.Text);
            this.record.SetPropertyOfYear(this.edtYear.Text);
            this.record.SetPropertyOfSaveEnc((TTagEncoding)this.cbxSaveEnc.SelectedIndex);
            this.record.SetPropertyOfVersion((TTagVersion)this.cbxVersion.SelectedIndex);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// An index below zero means nothing is selected. Writing the number into edtGenre fires
        /// edtGenre_TextChanged, which records edtGenre as the last edited control.
        /// </summary>
        private void cbxGenre_SelectedValueChanged(object sender, System.EventArgs e)
        {
            int index = this.cbxGenre.SelectedIndex;
            if (index < 0) return;
            this.edtGenre.Text = Program.theGenre.genres.Values[index].number.ToString();
        }

        /// <summary>
        /// A non-negative number naming a known genre selects it in the combo; empty, negative,
        /// unparsable or unknown input leaves the previous selection.
        /// </summary>
        private void edtGenre_TextChanged(object sender, System.EventArgs e)
        {
            if (this.edtGenre.Text.Length > 0)
            {
                int number = 0;
                bool b = TTools.StringToInteger(ref number, this.edtGenre.Text);
                if(b && (0 <= number))
                {
                    TGenreItem item = Program.theGenre.GetGenreItemByGenreNumber(number);
                    if (item != null)
                    {
                        this.cbxGenre.SelectedIndex = Program.theGenre.genres.Values.IndexOf(item);
                    }
                }
            }
            this.lastModControlName = edtGenre.Name;
        }


        #region Locate

        /// <summary>
        /// Parent at (100, 50) with offset (20, 30) opens the dialog at (120, 80).
        /// </summary>
        private void EditDlg_Load(object sender, System.EventArgs e)
        {
            Point location = this.parentDesktopLocation;
            location.X += this.localLocation.X;
            location.Y += this.localLocation.Y;
            this.DesktopLocation = location;
        }

        private void EditDlg_Move(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// A dialog closed at (300, 200) over a parent at (100, 50) stores offset (200, 150).
        /// </summary>
        private void EditDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.localLocation.X = this.DesktopLocation.X - this.parentDesktopLocation.X;
            this.localLocation.Y = this.DesktopLocation.Y - this.parentDesktopLocation.Y;
        }

        #endregion

        /// <summary>
        /// Choosing UTF16 below V_2_2 raises the version; the nested version handler then names the
        /// version box, so the last line names this box again.
        /// </summary>
        private void cbxSaveEnc_SelectedIndexChanged(object sender, EventArgs e)
        {
            // auto case for "id3v1 / utf8"
            if ((this.cbxSaveEnc.SelectedIndex == (int)TTagEncoding.UTF16) && (this.cbxVersion.SelectedIndex < (int)TTagVersion.V_2_2))
            {
                this.cbxVersion.SelectedIndex = (int)TTagVersion.V_2_2;
            }
            this.lastModControlName = cbxSaveEnc.Name;
        }

        /// <summary>
        /// A version below V_2_2 forces ANSI; the nested encoding handler then sees ANSI rather
        /// than UTF16, so the two handlers do not bounce.
        /// </summary>
        private void cbxVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // auto case for "id3v1 / utf8"
            if (this.cbxVersion.SelectedIndex < (int)TTagVersion.V_2_2)
            {
                this.cbxSaveEnc.SelectedIndex = (int)TTagEncoding.ANSI;
            }
            this.lastModControlName = cbxVersion.Name;
        }

        private void edtYear_TextChanged(object sender, EventArgs e)
        {
            this.lastModControlName = edtYear.Name;
        }

        private void edtFileName_TextChanged(object sender, EventArgs e)
        {
            this.lastModControlName = edtFileName.Name;
        }

        private void edtTitle_TextChanged(object sender, EventArgs e)
        {
            this.lastModControlName = edtTitle.Name;
        }

        private void edtAlbum_TextChanged(object sender, EventArgs e)
        {
            this.lastModControlName = edtAlbum.Name;
        }

        private void edtArtist_TextChanged(object sender, EventArgs e)
        {
            this.lastModControlName = edtArtist.Name;
        }

        private void edtComment_TextChanged(object sender, EventArgs e)
        {
            this.lastModControlName = edtComment.Name;
        }

        private void edtTrack_TextChanged(object sender, EventArgs e)
        {
            this.lastModControlName = edtTrack.Name;
        }

        private void edtTrackMax_TextChanged(object sender, EventArgs e)
        {
            this.lastModControlName = edtTrackMax.Name;
        }


        #region このメソッドはデザイナで必要です。

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Names set here are the strings lastModControlName holds; AcceptButton makes Enter run
        /// btnOK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditDlg));
            this.edtFileName = new System.Windows.Forms.TextBox();
            this.edtTitle = new System.Windows.Forms.TextBox();
            this.edtArtist = new System.Windows.Forms.TextBox();
            this.edtAlbum = new System.Windows.Forms.TextBox();
            this.edtComment = new System.Windows.Forms.TextBox();
            this.edtTrack = new System.Windows.Forms.TextBox();
            this.edtTrackMax = new System.Windows.Forms.TextBox();
            this.edtYear = new System.Windows.Forms.TextBox();
            this.edtGenre = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cbxGenre = new System.Windows.Forms.ComboBox();
            this.cbxSaveEnc = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.cbxVersion = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.edtLoadEnc = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.edtFilePath = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // edtFileName
            // 
            resources.ApplyResources(this.edtFileName, "edtFileName");
            this.edtFileName.Name = "edtFileName";
            this.edtFileName.TextChanged += new System.EventHandler(this.edtFileName_TextChanged);
            // 
            // edtTitle
            // 
            resources.ApplyResources(this.edtTitle, "edtTitle");
            this.edtTitle.Name = "edtTitle";
            this.edtTitle.TextChanged += new System.EventHandler(this.edtTitle_TextChanged);
            // 
            // edtArtist
            // 
            resources.ApplyResources(this.edtArtist, "edtArtist");
            this.edtArtist.Name = "edtArtist";
            this.edtArtist.TextChanged += new System.EventHandler(this.edtArtist_TextChanged);
            // 
            // edtAlbum
            // 
            resources.ApplyResources(this.edtAlbum, "edtAlbum");
            this.edtAlbum.Name = "edtAlbum";
            this.edtAlbum.TextChanged += new System.EventHandler(this.edtAlbum_TextChanged);
            // 
            // edtComment
            // 
            resources.ApplyResources(this.edtComment, "edtComment");
            this.edtComment.Name = "edtComment";
            this.edtComment.TextChanged += new System.EventHandler(this.edtComment_TextChanged);
            // 
            // edtTrack
            // 
            resources.ApplyResources(this.edtTrack, "edtTrack");
            this.edtTrack.Name = "edtTrack";
            this.edtTrack.TextChanged += new System.EventHandler(this.edtTrack_TextChanged);
            // 
            // edtTrackMax
            // 
            resources.ApplyResources(this.edtTrackMax, "edtTrackMax");
            this.edtTrackMax.Name = "edtTrackMax";
            this.edtTrackMax.TextChanged += new System.EventHandler(this.edtTrackMax_TextChanged);
            // 
            // edtYear
            // 
            resources.ApplyResources(this.edtYear, "edtYear");
            this.edtYear.Name = "edtYear";
            this.edtYear.TextChanged += new System.EventHandler(this.edtYear_TextChanged);
            // 
            // edtGenre
            // 
            resources.ApplyResources(this.edtGenre, "edtGenre");
            this.edtGenre.Name = "edtGenre";
            this.edtGenre.TextChanged += new System.EventHandler(this.edtGenre_TextChanged);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // cbxGenre
            // 
            this.cbxGenre.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxGenre.FormattingEnabled = true;
            resources.ApplyResources(this.cbxGenre, "cbxGenre");
            this.cbxGenre.Name = "cbxGenre";
            this.cbxGenre.SelectedValueChanged += new System.EventHandler(this.cbxGenre_SelectedValueChanged);
            // 
            // cbxSaveEnc
            // 
            this.cbxSaveEnc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSaveEnc.FormattingEnabled = true;
            resources.ApplyResources(this.cbxSaveEnc, "cbxSaveEnc");
            this.cbxSaveEnc.Name = "cbxSaveEnc";
            this.cbxSaveEnc.SelectedIndexChanged += new System.EventHandler(this.cbxSaveEnc_SelectedIndexChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // cbxVersion
            // 
            this.cbxVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxVersion.FormattingEnabled = true;
            resources.ApplyResources(this.cbxVersion, "cbxVersion");
            this.cbxVersion.Name = "cbxVersion";
            this.cbxVersion.SelectedIndexChanged += new System.EventHandler(this.cbxVersion_SelectedIndexChanged);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // edtLoadEnc
            // 
            resources.ApplyResources(this.edtLoadEnc, "edtLoadEnc");
            this.edtLoadEnc.Name = "edtLoadEnc";
            this.edtLoadEnc.ReadOnly = true;
            this.edtLoadEnc.TabStop = false;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // edtFilePath
            // 
            resources.ApplyResources(this.edtFilePath, "edtFilePath");
            this.edtFilePath.Name = "edtFilePath";
            this.edtFilePath.ReadOnly = true;
            this.edtFilePath.TabStop = false;
            // 
            // FormEditDlg
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.edtFilePath);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.edtLoadEnc);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.cbxVersion);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.cbxSaveEnc);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.cbxGenre);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.edtGenre);
            this.Controls.Add(this.edtYear);
            this.Controls.Add(this.edtTrackMax);
            this.Controls.Add(this.edtTrack);
            this.Controls.Add(this.edtComment);
            this.Controls.Add(this.edtAlbum);
            this.Controls.Add(this.edtArtist);
            this.Controls.Add(this.edtTitle);
            this.Controls.Add(this.edtFileName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditDlg_FormClosed);
            this.Load += new System.EventHandler(this.EditDlg_Load);
            this.Shown += new System.EventHandler(this.FormEditDlg_Shown);
            this.Move += new System.EventHandler(this.EditDlg_Move);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
