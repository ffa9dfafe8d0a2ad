/*
 * Holds one tag text in two forms: original, the bytes written to the file, and str, the text
 * shown for editing, with encoding telling how to turn one into the other. DecodeString turns
 * original into str through UTF-16 or the preference's ANSI code page. EncodeString goes the other
 * way and cuts the bytes to a limit. Encoding falls back to ANSI when original (on decode) or str
 * (on encode) is empty.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace ID3TagEditLite
{
	// ここで扱う文字列は、
	// ANSIの時は,文字列はstrのみ入れ、エンコードした場合はoriginalに入る
	// UTF16の時は、文字列はstr、エンコードした場合はoriginalに入る。この場合originalは先頭にBOM(0xFEFF)が入っている
	public class TTagString
	{
		public const char CHAR_BOM_BIG_ENDIAN = '\xfffe';
		public const char CHAR_BOM_LITTLE_ENDIAN = '\xfeff';

		// オリジナル文字列、ファイルに書き込まれるときはこの形式。
		public byte[] original = new byte[0];
		// エディットで表示する時の文字列
		public string str = "";

		public TTagEncoding encoding;

		/// <summary>
		/// original's bytes are copied, so changing the clone's array leaves this object's array
		/// unchanged.
		/// </summary>
		public TTagString Clone()
		{
			var ret = new TTagString();
			if (this.original != null)
			{
				ret.original = (byte[])this.original.Clone();
			}
			ret.str = this.str;
			ret.encoding = this.encoding;
			return ret;
		}

		/// <summary>
		/// A byteCount of 0 or less stores an empty array and ignores data.
		/// </summary>
		public void Set(byte[] data, int offset, int byteCount, TTagEncoding encoding)
		{
			if (byteCount > 0)
			{
				this.original = new byte[byteCount];
				Array.Copy(data, offset, this.original, 0, byteCount);
			}
			else
			{
				this.original = new byte[0];
			}
			this.encoding = encoding;
		}
		public bool DecodeString()
		{
			if (original.Length == 0)
			{
				str = "";
				encoding = TTagEncoding.ANSI;
				return false;
			}

			char[] sepChars = new char[] { '\x0000', ' ' };
			char[] sepChars2 = new char[] { '\x0000', ' ', CHAR_BOM_BIG_ENDIAN, CHAR_BOM_LITTLE_ENDIAN };

			if (encoding == TTagEncoding.UTF16 && original.Length >= 2)
			{
				// A leading FE FF marks big-endian text; anything else is read as little-endian.
				UnicodeEncoding ue = new UnicodeEncoding(original[0] == 0xFE && original[1] == 0xFF, true);
				// Trimming strips nulls, spaces and stray BOM characters from both ends.
				str = ue.GetString(original).Trim(sepChars2);
				if (str.Length == 1 && (str[0] == CHAR_BOM_BIG_ENDIAN || str[0] == CHAR_BOM_LITTLE_ENDIAN))
				{
					str = "";
				}
			}
			else
			{
				if (original.Length == 0 || (original.Length == 1 && original[0] == 0))
				{
					str = "";
					encoding = TTagEncoding.ANSI;
				}
				else
				{
					Encoding e = Encoding.GetEncoding(Program.thePref.ansiCodePage);
					str = e.GetString(original).Trim(sepChars);
					encoding = TTagEncoding.ANSI;
				}
			}
			return false;
		}

		public string GetDecodeString()
		{
			DecodeString();
			return str;
		}

		// str文字列をエンコードして、originalに入れます
		public void EncodeString(TTagEncoding code, int limit)
		{
			if (this.str.Length == 0)
			{
				if (this.original.Length > 0)
				{
					this.original = new byte[0];
				}
				this.encoding = TTagEncoding.ANSI;
				return;
			}
			if (code == TTagEncoding.UTF16)
			{
				UnicodeEncoding ue = new UnicodeEncoding(false, true);
				// The UTF-16 form always starts with the little-endian BOM from GetPreamble.
				original = TTools.UnionByteArray(ue.GetPreamble(), ue.GetBytes(str));
				this.encoding = TTagEncoding.UTF16;
			}
			else
			{
				Encoding e = Encoding.GetEncoding(Program.thePref.ansiCodePage);
				this.original = e.GetBytes(str);
				this.encoding = TTagEncoding.ANSI;
			}
			// Truncation drops whole characters until the bytes fit, so that no double-byte or
			// UTF-16 character is cut in half.
			if (limit > 0 && original.Length > limit)
			{
				TTagString part = new TTagString { original = original };
				// Example: with limit 30 and 20 double-byte ANSI characters (40 bytes), n counts
				// down from 20, re-encoding shorter prefixes, and stops at 15 characters, which
				// take 30 bytes.
				for (int n = Math.Min(str.Length, limit); part.original.Length > limit; n--)
				{
					part.str = str.Substring(0, n);
					part.EncodeString(code, -1);
				}
				original = part.original;
			}
		}

		// 文字エンコードを返す。現状は常にANSIを返す
		public TTagEncoding CheckString()
		{
			return TTagEncoding.ANSI;
		}

	}
}
