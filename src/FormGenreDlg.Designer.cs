namespace ID3TagEditLite
{
	partial class FormGenreDlg
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGenreDlg));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.cbxGenre = new System.Windows.Forms.ComboBox();
			this.edtGenre = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// cbxGenre
			// 
			resources.ApplyResources(this.cbxGenre, "cbxGenre");
			this.cbxGenre.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxGenre.FormattingEnabled = true;
			this.cbxGenre.Name = "cbxGenre";
			this.cbxGenre.SelectedValueChanged += new System.EventHandler(this.cbxGenre_SelectedValueChanged);
			// 
			// edtGenre
			// 
			resources.ApplyResources(this.edtGenre, "edtGenre");
			this.edtGenre.Name = "edtGenre";
			this.edtGenre.TextChanged += new System.EventHandler(this.edtGenre_TextChanged);
			// 
			// FormGenreDlg
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.edtGenre);
			this.Controls.Add(this.cbxGenre);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormGenreDlg";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.GenreDlg_FormClosed);
			this.Load += new System.EventHandler(this.GenreDlg_Load);
			this.Shown += new System.EventHandler(this.FormGenreDlg_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ComboBox cbxGenre;
		private System.Windows.Forms.TextBox edtGenre;
	}
}
