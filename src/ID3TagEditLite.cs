/*
 * Provides the genre table and tag-header parsing for the editor. TGenreManager reads lines
 * holding a number, a tab and a name into a SortedList keyed by number. FormGenreDlg fills its
 * combo box from that list's Values in key order, so while the list is unchanged a combo index and
 * a list index refer to the same genre. The dialog keeps its number box and combo in step in both
 * directions. TID3V1Tag reads the fixed 128-byte block, and TID3V2Head reads and writes the
 * 10-byte header whose size field uses 7 bits per byte.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Torvitra.IO.Csv;

using System.Diagnostics;

using System.Resources;

namespace ID3TagEditLite
{
	// ****************************************************************
	// ▼TGenreItem
	// <summary>
	// ジャンル項目のクラスです。
	// 番号と名前
	// </summary>
	public class TGenreItem
	{
		public int number;
		public string name;

		public TGenreItem(int number, string name)
		{
			this.number = number;
			this.name = name;
		}
		public string GetNameForMenu()
		{
			// Label shown in the combo box: the number and the name joined by a colon, so 5 and X
			// give 5:X.
			return number.ToString() + ":" + name;
		}
	}
	// ▲TGenreItem
	// ****************************************************************

	// ****************************************************************
	// ▼TGenreManager
	// <summary>
	// 各自環境のgenre.infoを読み込んで、ジャンル番号と名前を
	// （数字、数字、TAB、名称、\n）
	// ジャンル情報リストを生成しておく
	// </summary>
	public class TGenreManager
	{
		public void Setup()
		{
			// genre.info is looked up in the folder of the running executable, not the current
			// directory. A missing file leaves genres empty.
			string path = System.IO.Path.Combine(
				System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
				"genre.info");

			LoadGenreDatFile(path);
		}
		//--------------------------
		// Genre情報を読み込む
		//--------------------------
		public bool LoadGenreDatFile(string filePath)
		{
			// ファイルの存在確認
			if (!File.Exists(filePath)) return false;

			// ファイルを開く
			FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			if (fs == null) return false;

			// ファイルを読み込むためのStreamReaderを作成
			StreamReader sr = new StreamReader(fs);

			// 行を読み込みセパレータチェック
			char[] splitter = new char[]{ '\t' };
			// Each line is a number, a tab, then a name, and further columns are ignored. Blank
			// lines, lines without a tab, numbers that are negative or fail
			// TTools.StringToInteger, and empty names are skipped.
			while (true)
			{
				string line = sr.ReadLine();
				if(line == null) break;
				
				if(line.Length <= 0) continue;
				
				string[] ss = line.Split(splitter);
				
				if(ss.Length < 2) continue;
				
				// number
				int number = 0;
				if(!TTools.StringToInteger(ref number, ss[0])) continue;
				if(number < 0) continue;
				
				// name
				if(ss[1] == null) continue;
				if(ss[1].Length <= 0) continue;
				
				// A number already in the list takes the later name.
				genres[number] = new TGenreItem(number, ss[1]);
			}

			// 各オブジェクトをクローズ
			sr.Close();
			fs.Close();

			// Returns false only when the file does not exist; skipped lines still give true.
			return true;
		}
		public TGenreItem GetGenreItemByGenreNumber(int n)
		{
			TGenreItem ret = null;
			if (genres.ContainsKey(n))
			{
				ret = genres[n];
			}
			return ret;
		}
		/// <summary>
		/// For an unknown number, name is left unchanged and the method returns false.
		/// </summary>
		public bool GetGenreNameByGenreNumber(ref string name, int genre)
		{
			TGenreItem genreItem = GetGenreItemByGenreNumber(genre);
			if (genreItem == null) return false;

			name = genreItem.name;
			return true;
		}
		public bool SearchGenreNumberByGenreName(ref int number, string name)
		{
			StringComparison comparer = StringComparison.CurrentCultureIgnoreCase;

			// Matching ignores case under the current culture. When several entries share a name,
			// the lowest number wins, because Values is ordered by key.
			foreach(TGenreItem item in genres.Values)
			{
				if (item.name.Equals(name, comparer))
				{
					number = item.number;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Keyed and ordered by genre number; FormGenreDlg uses indexes into Values directly as
		/// combo box indexes.
		/// </summary>
		public SortedList<int, TGenreItem> genres = new SortedList<int, TGenreItem>();
	}
	// ▲TGenreManager
	// ****************************************************************

}
namespace ID3TagEditLite
{
	// ****************************************************************
	// ▼FormGenreDlg
	// <summary>
	// ジャンル設定ダイアログのクラスです。
	// </summary>
	public partial class FormGenreDlg : Form
	{
		/// <summary>
		/// Genre number the dialog returns through GetGenre. Setup sets it, and pressing OK
		/// replaces it from the text box.
		/// </summary>
		public int number = 0;
		/// <summary>
		/// Dialog position relative to the parent, applied on Load and recorded again on close, so
		/// reopening the same instance restores it. parentDesktopLocation must be set before the
		/// dialog is shown.
		/// </summary>
		public Point localLocation;
		public Point parentDesktopLocation;

		public FormGenreDlg()
		{
			InitializeComponent();

			//
			// フォント設定
			//
			if(Program.thePref.applyFontToDialog)
			{
				this.Font = new System.Drawing.Font(Program.thePref.fontFamily, Program.thePref.fontSize);
			}
			else
			{
				this.Font = System.Drawing.SystemFonts.MessageBoxFont;
			}

			// ComboBox の項目リストを作成しておく
			cbxGenre.BeginUpdate();
			// Items are added in genres.Values order, which is what lets SelectedIndex map
			// straight back to genres.Values.
			foreach (TGenreItem genreItem in Program.theGenre.genres.Values)
			{
				cbxGenre.Items.Add(genreItem.GetNameForMenu());
			}
			cbxGenre.EndUpdate();
		}
		public void Setup(int genreNumber)
		{
			number = genreNumber;

			TGenreItem genreItem = Program.theGenre.GetGenreItemByGenreNumber(genreNumber);

			if (genreItem != null)
			{
			    // An unknown number leaves the combo without a selection but still shows the
			    // number in the text box.
			    cbxGenre.SelectedIndex = Program.theGenre.genres.Values.IndexOf(genreItem);
			}

			edtGenre.Text = genreNumber.ToString();
        }

        private void btnOK_Click(object sender, EventArgs e)
		{
            // The text box, not the combo, decides the result, so a number with no entry in the
            // list can be returned.
            TTools.StringToInteger(ref number, edtGenre.Text);
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		public int GetGenre()
		{
			return number;
		}

		private void GenreDlg_Load(object sender, EventArgs e)
		{
			Point pos = parentDesktopLocation;
			pos.X += localLocation.X;
			pos.Y += localLocation.Y;
			DesktopLocation = pos;
		}

		private void GenreDlg_FormClosed(object sender, FormClosedEventArgs e)
		{
			localLocation.X = DesktopLocation.X - parentDesktopLocation.X;
			localLocation.Y = DesktopLocation.Y - parentDesktopLocation.Y;
        }

        private void cbxGenre_SelectedValueChanged(object sender, EventArgs e)
		{
			int i = cbxGenre.SelectedIndex;
			if (i < 0) return;

            // Picking a genre writes its number into the text box, which in turn raises
            // edtGenre_TextChanged.
            edtGenre.Text = Program.theGenre.genres.Values[i].number.ToString();
		}

		private void edtGenre_TextChanged(object sender, EventArgs e)
		{
			if(edtGenre.Text.Length <= 0) return;

			int n = 0;
			// Text that is empty, fails to parse, is negative or has no entry leaves the combo
			// selection as it was.
			if (!TTools.StringToInteger(ref n, edtGenre.Text) || n < 0) return;

            TGenreItem g = Program.theGenre.GetGenreItemByGenreNumber(n);
            if (g != null) cbxGenre.SelectedIndex = Program.theGenre.genres.Values.IndexOf(g);
        }

        private void FormGenreDlg_Shown(object sender, EventArgs e)
        {
            edtGenre.Focus();
        }

    }
	// ▲FormGenreDlg
	// ****************************************************************
}
namespace ID3TagEditLite
{
	// ****************************************************************
	// ▼TID3V1Tag
	// <summary>
	// ID3V1.0
	// </summary>
	class TID3V1Tag
	{
		/// <summary>
		/// The block holds 3 magic bytes, 30 title, 30 artist, 30 album, 4 year, 30 comment and 1
		/// genre, 128 in all. Read expects the reader positioned at the first byte of that block.
		/// </summary>
		public const int TAG_SIZE = 128;

		public byte[] magic;
		public byte[] title;
		public byte[] artist;
		public byte[] album;
		public byte[] year;
		public byte[] comment;
		public byte track;
		/// <summary>
		/// Set by Read to the byte after a 28-byte comment. A value of 0 means a track number
		/// follows; otherwise track keeps its previous value.
		/// </summary>
		public byte zero = 32;
		public byte genre;

		//==========================================
		// タグを読み込む
		//==========================================
		public bool Read(BinaryReader br)
		{
			// magic
			this.magic = br.ReadBytes(3);

			// magicの確認、TAGでなければデータなしと判断する
			if (!new ASCIIEncoding().GetString(this.magic).Equals("TAG"))
			{
				// Only the 3 magic bytes have been consumed on this path, and the other fields
				// keep their previous values.
				return false;
			}

			// title
			this.title = br.ReadBytes(30);

			// artist
			this.artist = br.ReadBytes(30);

			// album
			this.album = br.ReadBytes(30);

			// year
			this.year = br.ReadBytes(4);

			// Position of the comment field, remembered so that the 30-byte form can be re-read.
			long pos = br.BaseStream.Position;

			// comment
			this.comment = br.ReadBytes(28);

			// zero
			this.zero = br.ReadByte();

			// track
			if (this.zero == 0)
			{
				// A zero byte was found: the comment is 28 bytes and the next byte is the track.
				this.track = br.ReadByte();
			}
			else
			{
				// 戻して
				br.BaseStream.Seek(pos, SeekOrigin.Begin);

				// No zero byte, so the reader rewinds and reads all 30 bytes as the comment; zero
				// keeps the non-zero byte it read.
				this.comment = br.ReadBytes(30);
			}

			// genre
			this.genre = br.ReadByte();

			return true;
		}
	}
	// ▲TID3V1Tag
	// ****************************************************************

	// ****************************************************************
	// ▼TID3V2Comment
	// <summary>
	// ID3V2.0 TAG の中の コメント部
	// </summary>
	public class TID3V2Comment
	{
		public string language = "eng";
		public TTagString description = new TTagString();
		public TTagString text = new TTagString();

		public bool DecodeString(TTagEncoding code)
		{
			description.DecodeString();
			return text.DecodeString();
		}
		public void EncodeString(TTagEncoding code, int limit)
		{
			description.EncodeString(code, limit);
			text.EncodeString(code, limit);
		}
		public TID3V2Comment Clone()
		{
			TID3V2Comment item = new TID3V2Comment();

			// clone
			item.language = (string)this.language.Clone();
			item.description = this.description.Clone();
			item.text = this.text.Clone();

			// return
			return item;
		}
	}
	// ▲TID3V2Comment
	// ****************************************************************

	// ****************************************************************
	// ▼TID3V2Head
	// <summary>
	// TAG V2 ヘッダをパースするクラスです。
	// </summary>
	public class TID3V2Head
	{
		/// <summary>
		/// The header is 10 bytes: the text ID3, the major and minor version, the flags byte, then
		/// a 4-byte size. A v2.4 footer adds another 10 bytes.
		/// </summary>
		public const int HEAD_SIZE = 10;
		public const int FOOT_SIZE = 10;
		/// <summary>
		/// Bit masks for the flags byte: 0x10 footer, 0x80 unsynchronisation, 0x40 extended header,
		/// 0x20 experimental.
		/// </summary>
		public const int TAG_V2_HEAD_FLAG_FOOTER = 16;
		public const int TAG_V2_HEAD_FLAG_UNSYNC = 128;
		public const int TAG_V2_HEAD_FLAG_EXTENDED = 64;
		public const int TAG_V2_HEAD_FLAG_EXPERIMENTAL = 32;

		public byte[] magic;
		public byte major = 2;
		public byte minor;
		public byte flags;
		/// <summary>
		/// Tag size after the header, decoded from the 7-bits-per-byte field. Read adds 10 when a
		/// v2.4 footer is flagged.
		/// </summary>
		public int size;

		public bool Read(BinaryReader br)
		{
			// ------------------
			// Read Header
			// ------------------

			// magicの確認、ID3でなければfalseを返す
			this.magic = br.ReadBytes(3);
			if (!new ASCIIEncoding().GetString(this.magic).Equals("ID3"))
			{
				return false; // ID3ではない
			}

			// メジャー
			this.major = br.ReadByte();

			// マイナー
			this.minor = br.ReadByte();

			// フラグ
			this.flags = br.ReadByte();

			// サイズ取得
			byte[] sizeBytes = br.ReadBytes(4);
			// For the size bytes 00 00 02 01 this gives (2 << 7) + 1 = 257.
			this.size = TagSizeToInteger(sizeBytes);

			// ID3V2.4の場合、フッタがあったら +=10
			if (this.major == 4 && (this.flags & TAG_V2_HEAD_FLAG_FOOTER) != 0)
			{
				this.size += FOOT_SIZE;
			}

			return true;
		}
		public bool Write(BinaryWriter bw)
		{
			ASCIIEncoding ae = new ASCIIEncoding();

			// magic
			this.magic = ae.GetBytes("ID3");
			// magic is reset to ID3 on every Write, whatever Read left in it.
			bw.Write(this.magic);

			// version
			bw.Write(this.major);
			bw.Write(this.minor);

			// flags
			bw.Write(this.flags);

			// size
			byte[] sizeBytes = this.TagSizeFromInteger(this.size);
			bw.Write(sizeBytes);

			return true;
		}
		private int TagSizeToInteger(byte[] data)
		{
			// Each byte contributes 7 bits, most significant byte first, so four bytes cover
			// values up to 2^28 - 1.
			return (data[0] << 21) + (data[1] << 14) + (data[2] << 7) + data[3];
		}
		private byte[] TagSizeFromInteger(int n)
		{
			// Inverse of TagSizeToInteger: 257 becomes 00 00 02 01, and any bits above the 28th
			// are dropped.
			byte[] ret = { 0, 0, 0, (byte)((n) & 0x7f) };
			ret[2] = (byte)((n >> 7) & 0x7f);
			ret[1] = (byte)((n >> 14) & 0x7f);
			ret[0] = (byte)((n >> 21) & 0x7f);
			return ret;
		}
	}
	// ▲TID3V2Head
	// ****************************************************************
}
