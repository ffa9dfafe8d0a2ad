/*
 * Lets the user view and change the shared preference object Program.thePref. The constructor
 * fills the code-page combo box and three check boxes from it, and OK writes them back before
 * closing with DialogResult.OK, while Cancel closes without writing. The code-page choices come
 * from the ANSI code pages of neutral cultures and are kept in a SortedList, so the combo box
 * items and the list keys share one order, which btnOK_Click depends on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Globalization;

namespace ID3TagEditLite
{
    public partial class FormPreferencesDlg : Form
    {
        /// <summary>
        /// Maps code page number to display text, sorted by number, so combo box index i
        /// corresponds to cpList.Keys[i].
        /// </summary>
        SortedList<int, string> cpList = new SortedList<int, string>();

        public FormPreferencesDlg()
        {
            InitializeComponent();

            // フォントの再定義
            if (Program.thePref.applyFontToDialog)
            {
                // Applied once at construction, so toggling chkApplyFontToDialog does not restyle
                // this open dialog.
                this.Font = new System.Drawing.Font(Program.thePref.fontFamily, Program.thePref.fontSize);
            }
            else
            {
                this.Font = System.Drawing.SystemFonts.MessageBoxFont;
            }

            // ANSIのコードページリスト取得
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                int cp = ci.TextInfo.ANSICodePage;
                // Cultures without an ANSI code page report 0, and many cultures share one code
                // page; a repeated key would make SortedList.Add throw.
                if (cp == 0 || cpList.ContainsKey(cp))
                {
                    continue;
                }
                Encoding enc = Encoding.GetEncoding(cp);
                // For code page 1252 the text begins "CP1252 / WINDOWS-1252 / " followed by the
                // encoding's display name.
                string name = "CP" + cp.ToString() + " / " + enc.WebName.ToUpper() + " / " + enc.EncodingName;
                cpList.Add(cp, name);
            }
            foreach (string name in cpList.Values)
            {
                cbxCodePage.Items.Add(name);
            }
            // If the saved code page is not in the list nothing is selected, and OK then keeps the
            // saved value.
            if (cpList.ContainsKey(Program.thePref.ansiCodePage))
            {
                cbxCodePage.SelectedIndex = cpList.Keys.IndexOf(Program.thePref.ansiCodePage);
            }

            chkNothingIsAll.Checked = Program.thePref.nothingIsAll;
            chkAutoAppendCoverImage.Checked = Program.thePref.autoAppendCoverImage;
            chkApplyFontToDialog.Checked = Program.thePref.applyFontToDialog;
        }

        /// <summary>
        /// Reads cpList.Keys at SelectedIndex, so this depends on the combo box order matching the
        /// sorted list. With nothing selected the saved code page is kept.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // コードページは変更後に保存する
            if (cbxCodePage.SelectedIndex >= 0)
            {
                Program.thePref.ansiCodePage = cpList.Keys[cbxCodePage.SelectedIndex];
            }

            // Nothingを全体に適応
            Program.thePref.nothingIsAll = chkNothingIsAll.Checked;

            // カバーの自動追加
            Program.thePref.autoAppendCoverImage = chkAutoAppendCoverImage.Checked;


            // フォントをダイアログに適応
            Program.thePref.applyFontToDialog = chkApplyFontToDialog.Checked;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }



}
