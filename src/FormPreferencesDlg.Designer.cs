namespace ID3TagEditLite
{
    partial class FormPreferencesDlg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPreferencesDlg));
            this.cbxCodePage = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkNothingIsAll = new System.Windows.Forms.CheckBox();
            this.chkAutoAppendCoverImage = new System.Windows.Forms.CheckBox();
            this.chkApplyFontToDialog = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cbxCodePage
            // 
            resources.ApplyResources(this.cbxCodePage, "cbxCodePage");
            this.cbxCodePage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCodePage.FormattingEnabled = true;
            this.cbxCodePage.Name = "cbxCodePage";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkNothingIsAll
            // 
            resources.ApplyResources(this.chkNothingIsAll, "chkNothingIsAll");
            this.chkNothingIsAll.Name = "chkNothingIsAll";
            this.chkNothingIsAll.UseVisualStyleBackColor = true;
            // 
            // chkAutoAppendCoverImage
            // 
            resources.ApplyResources(this.chkAutoAppendCoverImage, "chkAutoAppendCoverImage");
            this.chkAutoAppendCoverImage.Name = "chkAutoAppendCoverImage";
            this.chkAutoAppendCoverImage.UseVisualStyleBackColor = true;
            // 
            // chkApplyFontToDialog
            // 
            resources.ApplyResources(this.chkApplyFontToDialog, "chkApplyFontToDialog");
            this.chkApplyFontToDialog.Name = "chkApplyFontToDialog";
            this.chkApplyFontToDialog.UseVisualStyleBackColor = true;
            // 
            // FormPreferencesDlg
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.chkApplyFontToDialog);
            this.Controls.Add(this.chkAutoAppendCoverImage);
            this.Controls.Add(this.chkNothingIsAll);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxCodePage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPreferencesDlg";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox cbxCodePage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkNothingIsAll;
        private System.Windows.Forms.CheckBox chkAutoAppendCoverImage;
        private System.Windows.Forms.CheckBox chkApplyFontToDialog;
    }
}
