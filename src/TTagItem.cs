/*
 * Holds one MP3 file's tag and turns it from bytes and into bytes. LoadTag reads an ID3v1 tag at
 * the end of the file, then an ID3v2 tag at the start, into the same record, so v2 frames override
 * the v1 fields they carry and the v2 version wins. Along the way it narrows soundStartPos and
 * soundSize to the audio between the tags. MakeTag builds the bytes to save for the record's
 * version, and the undo and redo fields hold whole record copies.
 */
using System;
using System.IO;
using System.Text;

namespace ID3TagEditLite
{
	public class TTagItem
	{
		/// <summary>
		/// Bits of the ID3v2 header flags byte; in a v2.3 or later tag, unsynchronisation makes
		/// LoadV2Tag give up and an extended header is skipped.
		/// </summary>
		private const int FLAGS_UNSYNCHRONISATION = 128;
		private const int FLAGS_EXTENDED_HEADER = 64;

		public TTagItem(TTagManager container)
		{
			this.container = container;
		}

		// このオブジェクトがもつタグ
		public TTagRecord record = new TTagRecord();

		// タグを含むファイルのパス
		public string filePath = "";

		// タグを含んでいた場合、その直前の音声部の開始位置、なければ０になる
		public long soundStartPos = 0;

		// 音声部のサイズ
		public long soundSize = 0;

		// このオブジェクトが入っているコンテナ
		public TTagManager container;

		// 保存時の一時ファイルのパス
		public string tempFilePath = "";

		// UNDO用のタグ
		public TTagRecord undoRecord;

		// REDO用のタグ
		public TTagRecord redoRecord;

		/// <summary>
		/// Returns false only when the file's length cannot be read; a missing or broken tag still
		/// returns true with an empty or partial record. Example: a 1,000,000-byte file with a v1
		/// tag and a v2 size field of 4,086 ends with soundStartPos 4,096 and soundSize 1,000,000 −
		/// 4,096 − TID3V1Tag.TAG_SIZE.
		/// </summary>
		public bool LoadTag(string filePath)
		{
			this.filePath = filePath;
			record.fileName = Path.GetFileName(this.filePath);

			soundStartPos = 0;

			try
			{
				FileInfo fi = new FileInfo(this.filePath);
				soundSize = fi.Length;
			}
			catch
			{
				return false;
			}

			record.bModify = false;

			// まずＶ１タグを読み込む
			LoadV1Tag();

			// ついでＶ２タグを読み込む
			LoadV2Tag();

			// カバー画像をファイルから読み込むかどうか確認、一個でも画像が入っていたら実行しない
			if (Program.thePref.autoAppendCoverImage && record.picture.IsNull())
			{
				if (record.picture.LoadCoverFile(this.filePath))
				{
					record.picture.description.DecodeString();
					record.bModify = true;
				}
			}

			return true;
		}

		// Ｖ１タグを読み込む
		private bool LoadV1Tag()
		{
			FileInfo fi = new FileInfo(filePath);
			if (fi.Length < TID3V1Tag.TAG_SIZE)
			{
				return false;
			}

			FileStream fsr = null;
			try
			{
				fsr = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			}
			catch
			{
				return false;
			}

			BinaryReader br = new BinaryReader(fsr);

			TID3V1Tag t = new TID3V1Tag();

			// The v1 tag fills the last TID3V1Tag.TAG_SIZE bytes, so reading starts that far
			// before the end.
			br.BaseStream.Seek(fi.Length - TID3V1Tag.TAG_SIZE, SeekOrigin.Begin);
			if (t.Read(br) == false)
			{
				br.Close();
				fsr.Close();
				return false;
			}

			// A nonzero byte where v1.1 keeps its zero separator means the comment runs the full
			// field width, so the tag is treated as v1.0.
			record.version = (t.zero != 0) ? TTagVersion.V_1_0 : TTagVersion.V_1_1;

			ASCIIEncoding ae = new ASCIIEncoding();

			record.title.Set(t.title, 0, t.title.Length, TTagEncoding.ANSI);
			record.artist.Set(t.artist, 0, t.artist.Length, TTagEncoding.ANSI);
			record.album.Set(t.album, 0, t.album.Length, TTagEncoding.ANSI);
			record.year = TTagRecord.CorrectYear(ae.GetString(t.year));
			record.comment.Set(t.comment, 0, t.comment.Length, TTagEncoding.ANSI);
			record.track = t.track;
			record.genre = t.genre;
			// soundSize is trimmed only when a v1 tag was read, so the old tag is left out of what
			// a save copies.
			soundSize = fi.Length - TID3V1Tag.TAG_SIZE;

			record.loadEnc = TTagEncoding.ANSI;
			record.saveEnc = record.loadEnc;
			record.DecodeStrings();

			br.Close();
			fsr.Close();
			return true;
		}

		// Ｖ２タグを読み込む
		private bool LoadV2Tag()
		{
			FileInfo fi = new FileInfo(filePath);
			if (fi.Length < TID3V2Head.HEAD_SIZE)
			{
				return false;
			}

			FileStream fsr = null;
			try
			{
				fsr = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			}
			catch
			{
				return false;
			}

			BinaryReader br = new BinaryReader(fsr);

			TID3V2Head head = new TID3V2Head();
			bool b = head.Read(br);

			if (b)
			{
				// The size field must fit in the file after the header; a negative or larger value
				// means the bytes are not a usable tag.
				if (head.size < 0 || head.size > fi.Length - TID3V2Head.HEAD_SIZE)
				{
					br.Close();
					fsr.Close();
					return false;
				}

				// Audio starts right after the tag; soundSize already excludes any v1 tag, so
				// subtracting here leaves only the audio.
				soundStartPos = TID3V2Head.HEAD_SIZE + head.size;
				soundSize -= soundStartPos;

				record.version = (TTagVersion)head.major;

				// Unsynchronised v2.3 and v2.4 tags are not decoded; the method returns false but
				// keeps the soundStartPos and version set above.
				if (record.version > TTagVersion.V_2_2 && (head.flags & FLAGS_UNSYNCHRONISATION) != 0)
				{
					br.Close();
					fsr.Close();
					return false;
				}

				if (record.version > TTagVersion.V_2_2 && (head.flags & FLAGS_EXTENDED_HEADER) != 0)
				{
					int extendedHeaderSize = SynchsafeInt.parse(br.ReadBytes(4));
					// A v2.4 size counts the 4 size bytes just read; a v2.3 size leaves them out.
					if (record.version == TTagVersion.V_2_4)
					{
						extendedHeaderSize -= 4;
					}
					if (extendedHeaderSize < 0 || extendedHeaderSize > head.size)
					{
						br.Close();
						fsr.Close();
						return false;
					}
					br.ReadBytes(extendedHeaderSize);
				}

				// The frames end where the tag ends, less a v2.4 footer, which TID3V2Head.Read
				// counts in head.size.
				int framesSize = TID3V2Head.HEAD_SIZE + head.size - (int)fsr.Position;
				if (record.version == TTagVersion.V_2_4 && (head.flags & TID3V2Head.TAG_V2_HEAD_FLAG_FOOTER) != 0)
				{
					framesSize -= TID3V2Head.FOOT_SIZE;
				}
				b = LoadV2TagSub(br, framesSize);
			}

			br.Close();
			fsr.Close();

			if (b == false)
			{
				return false;
			}

			// If any of the four text fields is stored as UTF-16, the whole record loads and saves
			// as UTF-16; otherwise each field is asked in turn through CheckString.
			if (record.title.encoding > TTagEncoding.ANSI ||
				record.artist.encoding > TTagEncoding.ANSI ||
				record.album.encoding > TTagEncoding.ANSI ||
				record.comment.encoding > TTagEncoding.ANSI)
			{
				record.loadEnc = TTagEncoding.UTF16;
			}
			else
			{
				record.loadEnc = TTagEncoding.ANSI;
				if (record.loadEnc == TTagEncoding.ANSI)
				{
					record.loadEnc = record.title.CheckString();
				}
				if (record.loadEnc == TTagEncoding.ANSI)
				{
					record.loadEnc = record.artist.CheckString();
				}
				if (record.loadEnc == TTagEncoding.ANSI)
				{
					record.loadEnc = record.album.CheckString();
				}
				if (record.loadEnc == TTagEncoding.ANSI)
				{
					record.loadEnc = record.comment.CheckString();
				}
			}
			record.saveEnc = record.loadEnc;
			record.DecodeStrings();

			return true;
		}

		private bool LoadV2TagSub(BinaryReader br, int tagSize)
		{
			// tagSize holds only the frames and their padding, so only the frame bytes are counted.
			int readSize = 0;

			// readSize adds the bytes each frame consumed; the loop ends when they reach tagSize
			// or when a frame with an empty id marks the start of padding.
			while (readSize < tagSize)
			{
				TID3V2Frame frame = new TID3V2Frame(record.version);
				readSize += frame.Read(br);

				if (frame.frameId.Length == 0)
				{
					break;
				} // padding

				// Each known frame has a three-letter v2.2 id and a four-letter v2.3/v2.4 id; a
				// later duplicate frame replaces an earlier one.
				if (frame.frameId.Equals("TT2") || frame.frameId.Equals("TIT2"))
				{
					record.title = frame.GetAsTagString();
				}
				else if (frame.frameId.Equals("TP1") || frame.frameId.Equals("TPE1"))
				{
					record.artist = frame.GetAsTagString();
				}
				else if (frame.frameId.Equals("TAL") || frame.frameId.Equals("TALB"))
				{
					record.album = frame.GetAsTagString();
				}
				else if (frame.frameId.Equals("TYE") || frame.frameId.Equals("TYER"))
				{
					record.year = frame.GetAsAsciiString();
				}
				else if (frame.frameId.Equals("COM") || frame.frameId.Equals("COMM"))
				{
					TID3V2Comment c = frame.GetAsID3V2Comment();
					c.DecodeString(c.text.encoding);

					// Comments that carry a description are kept as raw frames in systemComment
					// and written back unchanged; only the comment without a description becomes
					// editable.
					if (c.description.str.Length > 0)
					{
						record.systemComment.Add(frame);
					}
					else
					{
						record.comment = c.text;
					}
				}
				else if (frame.frameId.Equals("PIC") || frame.frameId.Equals("APIC"))
				{
					TTagPicture p = frame.GetAsTagPicture();

					// Only the first picture of type OTHER or COVER_FRONT becomes the editable
					// picture, and continue keeps it out of otherPicture; every other picture is
					// kept as a raw frame.
					if (record.picture.IsNull())
					{
						if ((TTagPictureType)p.pictureType == TTagPictureType.OTHER || (TTagPictureType)p.pictureType == TTagPictureType.COVER_FRONT)
						{
							record.picture = p;
							continue;
						}
					}

					record.otherPicture.Add(frame);
				}
				else if (frame.frameId.Equals("TCO") || frame.frameId.Equals("TCON"))
				{
					// Example: "(9)Metal" splits into "9" and "Metal", and "9" parses as genre 9;
					// a plain "Metal/Progressive" does not parse, so each slash-separated name is
					// looked up until one matches.
					string[] strArray = frame.GetAsTagString().GetDecodeString().Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
					if (strArray.Length != 0)
					{
						// MP3tag等は (7) のようにgenre番号がそのまま入っているものであるかチェック
						if (TTools.StringToInteger(ref record.genre, strArray[0]) == false)
						{
							// それはない場合は (9)Metol/Progressive のようにジャンル名が付加されている場合がある
							// ジャンル名から番号を調べる
							string[] names = strArray[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
							for (int i = 0; i < names.Length; i++)
							{
								if (Program.theGenre.SearchGenreNumberByGenreName(ref record.genre, names[i]))
								{
									break;
								}
							}
						}
						// それでもない場合は無視する
					}
				}
				else if (frame.frameId.Equals("TRK") || frame.frameId.Equals("TRCK"))
				{
					// Example: "3/12" gives track 3 and trackMax 12; a part that does not parse
					// sets its field to 0 through StringToInteger.
					string[] strArray = frame.GetAsAsciiString().Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
					if (strArray.Length != 0)
					{
						TTools.StringToInteger(ref record.track, strArray[0]);
					}
					if (strArray.Length > 1)
					{
						TTools.StringToInteger(ref record.trackMax, strArray[1]);
					}
				}
				else
				{
					// Unrecognised frames are kept whole so that MakeV2Tag can write them back.
					record.other.Add(frame);
				}

			}
			return true;
		}

		public byte[] MakeTag()
		{
			// v1.0 and v1.1 produce a fixed-size v1 tag; v2.2 and later produce an ID3v2 block.
			if (record.version <= TTagVersion.V_1_1)
			{
				return MakeV1Tag();
			}

			return MakeV2Tag();
		}

		/// <summary>
		/// Copies inData and pads the rest with spaces up to max; inData must not be longer than
		/// max, because its bytes are copied into an array of length max.
		/// </summary>
		private byte[] FillSpace(byte[] inData, int max)
		{
			byte[] outData = new byte[max];
			for (int i = 0; i < inData.Length; i++)
			{
				outData[i] = inData[i];
			}
			for (int i = inData.Length; i < max; i++)
			{
				outData[i] = (byte)' ';
			}
			return outData;
		}

		/// <summary>
		/// Ｖ１タグを作る
		/// 返すデータは必ず長さ128byte
		/// </summary>
		/// <returns></returns>
		public byte[] MakeV1Tag()
		{
			record.EncodeStrings();
			record.year = TTagRecord.CorrectYear(record.year);

			// Work is done on clones so that the ANSI re-encoding to v1 field widths leaves the
			// record's own bytes as they are.
			TTagString title = record.title.Clone();
			TTagString artist = record.artist.Clone();
			TTagString album = record.album.Clone();
			TTagString comment = record.comment.Clone();

			title.EncodeString(TTagEncoding.ANSI, 30);
			artist.EncodeString(TTagEncoding.ANSI, 30);
			album.EncodeString(TTagEncoding.ANSI, 30);
			// v1.1 shortens the comment to 28 bytes to make room for the zero byte and the track
			// number.
			comment.EncodeString(TTagEncoding.ANSI, (record.version >= TTagVersion.V_1_1) ? 28 : 30);

			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);

			ASCIIEncoding ae = new ASCIIEncoding();

			// Layout: 3 + 30 + 30 + 30 + 4 + 30 (or 28 + 1 + 1) + 1 = 128 bytes.
			bw.Write(ae.GetBytes("TAG"));
			bw.Write(FillSpace(title.original, 30));
			bw.Write(FillSpace(artist.original, 30));
			bw.Write(FillSpace(album.original, 30));
			bw.Write(FillSpace(ae.GetBytes(record.year), 4));
			if (record.version >= TTagVersion.V_1_1)
			{
				bw.Write(FillSpace(comment.original, 28));
				bw.Write((byte)0);
				bw.Write((byte)record.track);
			}
			else
			{
				bw.Write(FillSpace(comment.original, 30));
			}
			bw.Write((byte)record.genre);

			byte[] ret = ms.ToArray();

			bw.Close();
			ms.Close();

			return ret;
		}

		/// <summary>
		/// Ｖ２タグを作る
		/// </summary>
		/// <returns></returns>
		public byte[] MakeV2Tag()
		{
			record.EncodeStrings();
			record.year = TTagRecord.CorrectYear(record.year);

			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);

			TID3V2Head head = new TID3V2Head();
			head.major = (byte)record.version;
			// This header only reserves its bytes; it is written again at offset 0 once the padded
			// size is known.
			head.Write(bw);

			bool v2_2 = (record.version == TTagVersion.V_2_2);

			TID3V2Frame frame = new TID3V2Frame(record.version);

			frame.WriteTextFrame(bw, v2_2 ? "TT2" : "TIT2", record.title, record.version);
			frame.WriteTextFrame(bw, v2_2 ? "TP1" : "TPE1", record.artist, record.version);
			frame.WriteTextFrame(bw, v2_2 ? "TAL" : "TALB", record.album, record.version);
			frame.WriteAsciiFrame(bw, v2_2 ? "TCO" : "TCON", record.GetGenreExportString(), record.version);
			frame.WriteAsciiFrame(bw, v2_2 ? "TRK" : "TRCK", record.GetTrackAndTrackMaxString(), record.version);

			if (record.year.Length > 0)
			{
				frame.WriteAsciiFrame(bw, v2_2 ? "TYE" : "TYER", record.year, record.version);
			}

			// Preserved raw frames are written only if they were read under the same version, so
			// changing the version drops them.
			foreach (TID3V2Frame frm in record.systemComment)
			{
				if (frm.m_version == record.version)
				{
					frm.Write(bw);
				}
			}

			frame.WriteCommentFrame(bw, v2_2 ? "COM" : "COMM", record.comment, record.version);
			frame.WritePictureFrame(bw, v2_2 ? "PIC" : "APIC", record.picture, record.version);

			foreach (TID3V2Frame frm in record.otherPicture)
			{
				if (frm.m_version == record.version)
				{
					frm.Write(bw);
				}
			}

			foreach (TID3V2Frame frm in record.other)
			{
				if (frm.m_version == record.version)
				{
					frm.Write(bw);
				}
			}

			long p = bw.Seek(0, SeekOrigin.Current), i;
			// The loop leaves i at the smallest multiple of 64 that is at least p + 64, which
			// gives 64 to 127 bytes of zero padding. Example: p = 100 gives i = 192 and 92 padding
			// bytes; p = 128 gives i = 192 and 64.
			for (i = 0; i < p + 64; i += 64)
			{
			}

			long paddingSize = i - p;
			for (long j = 0; j < paddingSize; j++)
			{
				bw.Write((byte)0);
			}

			bw.Seek(0, SeekOrigin.Begin);

			// The size excludes the 10 header bytes, as LoadV2Tag expects.
			head.size = (int)i - TID3V2Head.HEAD_SIZE;
			head.Write(bw);

			byte[] ret = ms.ToArray();

			bw.Close();
			ms.Close();

			return ret;
		}

		public void CopyToUndoRecord()
		{
			undoRecord = record.Clone();
		}

		public void CopyToRedoRecord()
		{
			redoRecord = record.Clone();
		}

		public void CopyFromUndoRecord()
		{
			record = this.undoRecord;
		}

		public void CopyFromRedoRecord()
		{
			record = this.redoRecord;
		}

	}
}
