/*
 * Holds one MP3 file's tag data for editing and moves it between fields and single text lines.
 * TTagPicture carries a cover image and can load one from image files beside the MP3; TTagRecord
 * carries the text fields, numbers, version, encodings, picture and leftover ID3v2 frames. Its
 * SetPropertyOf setters raise bModify when a value changes. Two delegate tables built per record
 * share one column order (track, file name, title, album, artist, year, comment, genre), and the
 * TSV and CSV methods walk them to export or import one row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Torvitra.IO.Csv;

namespace ID3TagEditLite
{
    // セットタグ文字の関数テーブル
    public delegate void SetTagStringHandler(string str);
    // 取得タグ文字の関数テーブル
    public delegate string GetTagStringHandler();

    // 写真
    public class TTagPicture
    {
        public string imageFormat = "";
        public byte pictureType = 0;
        public TTagString description = new TTagString();
        /// <summary>
        /// A null or zero-length array means no picture, as IsNull reports.
        /// </summary>
        public byte[] pictureData = null;

        /// <summary>
        /// Returns the object to the state of a new instance, with a fresh description object.
        /// </summary>
        public void Init()
        {
            imageFormat = "";
            pictureType = 0;
            description = new TTagString();
            pictureData = null;
        }

        /// <summary>
        /// Stores the given references; the description object and the byte array are not copied.
        /// </summary>
        public void Set(string imageFormat, byte pictureType, TTagString description, byte[] pictureData)
        {
            this.imageFormat = imageFormat;
            this.pictureType = pictureType;
            this.description = description;
            this.pictureData = pictureData;
        }

        /// <summary>
        /// The description is cloned, but pictureData is assigned by reference, so the clone and
        /// the original share one byte array.
        /// </summary>
        public TTagPicture Clone()
        {
            TTagPicture to = new TTagPicture();

            to.imageFormat = (string)this.imageFormat.Clone();
            to.pictureType = this.pictureType;
            to.description = this.description.Clone();
            to.pictureData = this.pictureData;
            return to;
        }

        public bool IsNull()
        {
            return pictureData == null || pictureData.Length == 0;
        }

        /// <summary>
        /// Tries candidates in order and returns the first that exists with a nonzero length, or ""
        /// if none does. For music\a.mp3 it checks a.png, a.jpg, then folder.png, folder.jpg,
        /// cover.png and cover.jpg in the same folder. A candidate whose FileInfo throws is
        /// skipped.
        /// </summary>
        private string FindCoverFileName(string mp3FilePath)
        {
            List<string> coverFileNameTable = new List<string>();
            coverFileNameTable.Add(Path.ChangeExtension(mp3FilePath, ".png"));
            coverFileNameTable.Add(Path.ChangeExtension(mp3FilePath, ".jpg"));
            coverFileNameTable.Add(Path.Combine(Path.GetDirectoryName(mp3FilePath), "folder.png"));
            coverFileNameTable.Add(Path.Combine(Path.GetDirectoryName(mp3FilePath), "folder.jpg"));
            coverFileNameTable.Add(Path.Combine(Path.GetDirectoryName(mp3FilePath), "cover.png"));
            coverFileNameTable.Add(Path.Combine(Path.GetDirectoryName(mp3FilePath), "cover.jpg"));

            foreach (string coverFileName in coverFileNameTable)
            {
                try
                {
                    FileInfo fi = new FileInfo(coverFileName);
                    if (fi.Exists && fi.Length > 0)
                    {
                        return coverFileName;
                    }
                }
                catch
                { }

            }
            return "";
        }

        /// <summary>
        /// Returns false when no candidate is found or reading fails, leaving the picture
        /// unchanged. On success it replaces pictureData, imageFormat and pictureType but keeps the
        /// description.
        /// </summary>
        public bool LoadCoverFile(string mp3FilePath)
        {

            string coverFileName = FindCoverFileName(mp3FilePath);
            if (coverFileName.Length == 0)
            {
                return false;
            }
            FileInfo fi = new FileInfo(coverFileName);

            // ファイルを開く
            System.IO.FileStream fs = null;
            System.IO.BinaryReader br = null;
            try
            {
                fs = new System.IO.FileStream(coverFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                br = new System.IO.BinaryReader(fs);
                // The length comes from the FileInfo taken before opening and is cast to int.
                this.pictureData = br.ReadBytes((int)fi.Length);
            }
            catch
            {
                if (fs != null) fs.Close();
                return false;
            }

            // 閉じる
            br.Close();
            fs.Close();

            // イメージフォーマット
            if (coverFileName.EndsWith(".png"))
            {
                // Every candidate ends in a lowercase ".png" or ".jpg", so anything that is not
                // ".png" is JPG.
                this.imageFormat = "PNG";
            }
            else
            {
                this.imageFormat = "JPG";
            }
            // In ID3v2 picture type 0 is "Other".
            this.pictureType = 0x00;
            return true;
        }

    }


    // タグレコード
    public class TTagRecord
    {
        // ファイル名
        public string fileName = "";
        // タイトル
        public TTagString title = new TTagString();
        // アーティスト
        public TTagString artist = new TTagString();
        // アルバム
        public TTagString album = new TTagString();
        // コメント
        public TTagString comment = new TTagString();
        // 年号
        public string year = "";
        // ジャンル
        public int genre = 0;
        // タグバージョン
        public TTagVersion version = TTagVersion.V_2_2;
        // トラック
        public int track = 0;
        // トラックMax
        public int trackMax = 0;
        // ロードエンコード
        public TTagEncoding loadEnc = (TTagEncoding)Program.thePref.defaultSaveEnc;
        // セーブエンコード
        public TTagEncoding saveEnc = (TTagEncoding)Program.thePref.defaultSaveEnc;
        // 写真
        public TTagPicture picture = new TTagPicture();
        // その他システムタグ
        public List<TID3V2Frame> systemComment = new List<TID3V2Frame>();
        // その他写真
        public List<TID3V2Frame> otherPicture = new List<TID3V2Frame>();
        // その他タグ
        public List<TID3V2Frame> other = new List<TID3V2Frame>();
        // 編集済み
        public bool bModify = false;

        // 関数テーブル
        public List<GetTagStringHandler> getTagStringCallbackHandlerTable;
        public List<SetTagStringHandler> setTagStringCallbackHandlerTable;

        /// <summary>
        /// Each record builds its own tables, so the delegates are bound to this instance; a clone
        /// gets tables bound to itself.
        /// </summary>
        public TTagRecord()
        {
            getTagStringCallbackHandlerTable = CreateGetStringCallbackTable();
            setTagStringCallbackHandlerTable = CreateSetStringCallbackTable();
        }

        /// <summary>
        /// Text fields and frames are cloned, the picture shares its byte array through
        /// TTagPicture.Clone, and bModify is carried over.
        /// </summary>
        public TTagRecord Clone()
        {
            TTagRecord to = new TTagRecord();

            to.fileName = (string)this.fileName.Clone();
            to.title = this.title.Clone();
            to.artist = this.artist.Clone();
            to.album = this.album.Clone();
            to.comment = this.comment.Clone();
            to.year = (string)this.year.Clone();
            to.genre = this.genre;
            to.version = this.version;
            to.track = this.track;
            to.trackMax = this.trackMax;
            to.loadEnc = this.loadEnc;
            to.saveEnc = this.saveEnc;
            to.picture = this.picture.Clone();
            foreach (TID3V2Frame item in this.systemComment)
            {
                to.systemComment.Add(item.Clone());
            }
            foreach (TID3V2Frame item in this.other)
            {
                to.other.Add(item.Clone());
            }
            foreach (TID3V2Frame item in this.otherPicture)
            {
                to.otherPicture.Add(item.Clone());
            }
            to.bModify = this.bModify;
            return to;
        }

        // 文字列のデコード
        public bool DecodeStrings()
        {
            // Each string is decoded in turn with no short-circuit; the result is true if any of
            // the five reports true.
            bool bRet = false;
            if (title.DecodeString()) bRet = true;
            if (artist.DecodeString()) bRet = true;
            if (album.DecodeString()) bRet = true;
            if (comment.DecodeString()) bRet = true;
            if (picture.description.DecodeString()) bRet = true;
            return bRet;
        }

        // 文字列のエンコード
        public bool EncodeStrings()
        {
            // Depends on TTagVersion ordering the v2 versions at or above V_2_2. For v2 every
            // field gets -1 as its length and the picture description keeps its own encoding. For
            // v1 fields get 30, and the v1.1 comment gets 28, since ID3v1.1 uses the last two
            // comment bytes for a zero byte and the track number.
            if (version >= TTagVersion.V_2_2)
            {
                title.EncodeString(this.saveEnc, -1);
                artist.EncodeString(this.saveEnc, -1);
                album.EncodeString(this.saveEnc, -1);
                comment.EncodeString(this.saveEnc, -1);
                picture.description.EncodeString(this.picture.description.encoding, -1);
            }
            else
            {
                title.EncodeString(this.saveEnc, 30);
                artist.EncodeString(this.saveEnc, 30);
                album.EncodeString(this.saveEnc, 30);
                comment.EncodeString(this.saveEnc, version == TTagVersion.V_1_1 ? 28 : 30);
            }
            return true;
        }

        public string GetModifyString()
        {
            if (!bModify)
            {
                return "-";
            }
            return "+";
        }

        public string GetFileName()
        {
            return fileName;
        }

        public string GetTitle()
        {
            return title.str;
        }

        public string GetArtist()
        {
            return artist.str;
        }

        public string GetAlbum()
        {
            return album.str;
        }

        public string GetYear()
        {
            return year;
        }

        public string GetComment()
        {
            return comment.str;
        }

        /// <summary>
        /// Casts version to int and indexes GetVersionNames, so the enum values must run 0 to 4 in
        /// that same order; any other value gives "-".
        /// </summary>
        public string GetVersionString()
        {
            // バージョンチェック
            if ((int)version < 0 || (int)version >= GetVersionNames().Length)
            {
                return "-";
            }
            return GetVersionNames()[(int)version];
        }

        public string GetGenreNumberString()
        {
            return genre.ToString();
        }

        /// <summary>
        /// Falls back to the number when the lookup fails or returns an empty name; genre 17 with
        /// no name gives "17".
        /// </summary>
        public string GetGenreString()
        {
            string genreName = "";
            if (Program.theGenre.GetGenreNameByGenreNumber(ref genreName, this.genre) && genreName.Length > 0)
            {
                return genreName;
            }
            return GetGenreNumberString();
        }

        public string GetGenreExportString()
        {
            // Genre 17 exports as "(17)", which SetPropertyOfGenre reads back as 17.
            return "(" + genre.ToString() + ")";
        }

        public string GetTrackAndTrackMaxString()
        {
            // Track 3 of 12 gives "3/12", track 3 with trackMax 0 gives "3", and track 0 of 12
            // gives "/12".
            if (trackMax > 0)
            {
                return GetTrackString() + "/" + GetTrackMaxString();
            }
            return GetTrackString();
        }

        public string GetTrackString()
        {
            // Zero and negative values show as an empty string.
            if (track > 0)
            {
                return track.ToString();
            }
            return "";
        }

        public string GetTrackMaxString()
        {
            if (trackMax > 0)
            {
                return trackMax.ToString();
            }
            return "";
        }

        // エンコード名取得
        public static string GetEncodingString(TTagEncoding coding)
        {
            Encoding encoding;
            // UTF16 gives "UTF-16"; any other value uses the current preferred ANSI code page, so
            // the name follows later preference changes.
            if (coding == TTagEncoding.UTF16)
            {
                encoding = Encoding.Unicode;
            }
            else
            {
                encoding = Encoding.GetEncoding(Program.thePref.ansiCodePage);
            }
            return (encoding.WebName.ToUpper());
        }

        // エンコード名配列取得
        public static string[] GetEncodingNames()
        {
            return new string[] { GetEncodingString(TTagEncoding.ANSI), GetEncodingString(TTagEncoding.UTF16) };
        }

        // バージョン文字列配列取得
        public static string[] GetVersionNames()
        {
            return new string[] { "v1.0", "v1.1", "v2.2", "v2.3", "v2.4" };
        }

        /// <summary>
        /// Normalises to a positive integer string: "1999" stays "1999", "0099" gives "99", and
        /// "0", "-5" or text that TTools.StringToInteger rejects gives "".
        /// </summary>
        public static string CorrectYear(string year)
        {
            int result = 0;
            if (TTools.StringToInteger(ref result, year) && result > 0)
            {
                return result.ToString();
            }
            return "";
        }

        // ジャンルのセット
        public void SetPropertyOfGenre(string value)
        {
            char[] delimiter = new char[] { '(', ')' };
            // "(17)" and "17" both give part "17", and "(17)Rock" uses only "17". An empty value
            // gives no parts and leaves genre unchanged, unlike track, which resets to 0 on empty
            // input.
            string[] parts = value.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length > 0)
            {
                SetIntegerProperty(ref genre, parts[0]);
            }
        }

        // トラックのセット
        public void SetPropertyOfTrack(string value)
        {
            SetIntegerProperty(ref track, value);
        }

        // トラックMaxのセット
        public void SetPropertyOfTrackMax(string value)
        {
            SetIntegerProperty(ref trackMax, value);
        }

        public void SetPropertyOfYear(string value)
        {
            // The year is normalised first, so "abc" clears it.
            SetStringProperty(ref year, CorrectYear(value));
        }

        public void SetPropertyOfFileName(string value)
        {
            SetStringProperty(ref fileName, value);
        }

        public void SetPropertyOfTitle(string value)
        {
            SetTagStringProperty(ref title, value);
        }

        public void SetPropertyOfArtist(string value)
        {
            SetTagStringProperty(ref artist, value);
        }

        public void SetPropertyOfAlbum(string value)
        {
            SetTagStringProperty(ref album, value);
        }

        public void SetPropertyOfComment(string value)
        {
            SetTagStringProperty(ref comment, value);
        }

        public void SetPropertyOfVersion(TTagVersion value)
        {
            // These setters flag the record only when the value actually differs.
            if (version != value)
            {
                version = value;
                bModify = true;
            }
        }

        public void SetPropertyOfSaveEnc(TTagEncoding value)
        {
            if (saveEnc != value)
            {
                saveEnc = value;
                bModify = true;
            }
        }

        public void SetPropertyOfLoadEnc(TTagEncoding value)
        {
            if (loadEnc != value)
            {
                loadEnc = value;
                bModify = true;
            }
        }

        public void SetStringProperty(ref string var, string value)
        {
            // Ordinal string comparison; an identical value leaves bModify untouched.
            if (!var.Equals(value))
            {
                var = value;
                bModify = true;
            }
        }

        public void SetTagStringProperty(ref TTagString var, string value)
        {

            // Updates str on the existing TTagString, so its other state, such as its encoding,
            // stays as it was.
            if (!var.str.Equals(value))
            {
                var.str = value;
                bModify = true;
            }
        }

        /// <summary>
        /// An empty value resets to 0 and marks the record even if it was already 0. Text that
        /// fails to parse leaves the value and flag alone. With track 5, "7" sets 7 and marks the
        /// record, while "x" keeps 5.
        /// </summary>
        public void SetIntegerProperty(ref int var, string value)
        {
            int result = 0;

            if (value.Length == 0)
            {
                var = result;
                bModify = true;
                return;
            }
            if (TTools.StringToInteger(ref result, value) && result != var)
            {
                var = result;
                bModify = true;
            }
        }

        // 文字列取得関数テーブル生成
        private List<GetTagStringHandler> CreateGetStringCallbackTable()
        {
            // Position i here must match position i in the setter table, because import applies
            // column i to setter i; album comes before artist in both.
            List<GetTagStringHandler> callbackHandlerTable = new List<GetTagStringHandler>() {
            new GetTagStringHandler(GetTrackString),
            new GetTagStringHandler(GetFileName),
            new GetTagStringHandler(GetTitle),
            new GetTagStringHandler(GetAlbum),
            new GetTagStringHandler(GetArtist),
            new GetTagStringHandler(GetYear),
            new GetTagStringHandler(GetComment),
            new GetTagStringHandler(GetGenreExportString),
        };
            return callbackHandlerTable;
        }

        // 文字列書き込み関数テーブル生成
        private List<SetTagStringHandler> CreateSetStringCallbackTable()
        {
            // Same order as the getter table, so a line exported by GetTSVLine or GetCSVLine maps
            // back onto the same fields.
            List<SetTagStringHandler> callbackHandlerTable = new List<SetTagStringHandler>() {
            new SetTagStringHandler(SetPropertyOfTrack),
            new SetTagStringHandler(SetPropertyOfFileName),
            new SetTagStringHandler(SetPropertyOfTitle),
            new SetTagStringHandler(SetPropertyOfAlbum),
            new SetTagStringHandler(SetPropertyOfArtist),
            new SetTagStringHandler(SetPropertyOfYear),
            new SetTagStringHandler(SetPropertyOfComment),
            new SetTagStringHandler(SetPropertyOfGenre),
        };
            return callbackHandlerTable;
        }


        //================================================================================
        // TSVデータ処理
        //================================================================================
        // TSVラインの取得
        public string GetTSVLine()
        {
            List<GetTagStringHandler> theCallbackHandlerTable = getTagStringCallbackHandlerTable;
            bool bTab = true;
            string theResult = "";

            // Joins the eight values with tabs and no escaping, e.g.
            // "3\ta.mp3\tTitle\tAlbum\tArtist\t1999\t\t(17)".
            foreach (GetTagStringHandler handler in theCallbackHandlerTable)
            {
                string theValue = handler();
                if (!bTab)
                {
                    theResult += "\t";
                }
                theResult += theValue;
                bTab = false;
            }
            return theResult;
        }

        // TSVラインの設定
        public void SetTSVLine(string s)
        {
            List<SetTagStringHandler> theCallbackList = setTagStringCallbackHandlerTable;
            char[] delimiter = new char[] { '\t' };
            // Extra columns are ignored, and missing trailing columns leave those fields
            // unchanged. An empty line gives one empty column, which resets track to 0.
            string[] theValueArray = s.Split(delimiter);
            for (int i = 0; i < theCallbackList.Count && i < theValueArray.Length; i++)
            {
                theCallbackList[i](theValueArray[i]);
            }
        }

        // CSVラインの取得
        public string GetCSVLine()
        {
            // Writes through CsvWriter into memory as UTF-16 little-endian without a byte order
            // mark, then decodes the bytes with the same encoding. Closing the writers flushes
            // them first, and MemoryStream.ToArray still works after Close.
            System.Text.UnicodeEncoding enc = new System.Text.UnicodeEncoding(false, false);
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream, enc);
            CsvWriter csvWriter = new CsvWriter(writer);

            foreach (GetTagStringHandler handler in getTagStringCallbackHandlerTable)
            {
                csvWriter.Write(handler());
            }

            // close
            csvWriter.Close();
            writer.Close();
            stream.Close();
            return enc.GetString(stream.ToArray());
        }

        // CSVラインの設定
        public void SetCSVLine(string s)
        {
            System.Text.UnicodeEncoding enc = new System.Text.UnicodeEncoding(false, false);
            // Encodes the string to UTF-16 bytes with no byte order mark and reads it back with
            // the same encoding, so the text round-trips unchanged.
            MemoryStream stream = new MemoryStream(enc.GetBytes(s));
            StreamReader reader = new StreamReader(stream, enc);
            CsvReader csvReader = new CsvReader(reader);

            // parse
            List<SetTagStringHandler> theCallbackList = setTagStringCallbackHandlerTable;
            // Only the first record is used; an input with no record changes nothing.
            bool bRead = csvReader.Read();
            if (!bRead)
            {
                return;
            }
            // Stops at whichever is shorter, the field count or the eight setters, as SetTSVLine
            // does.
            for (int i = 0; i < csvReader.FieldCount && i < theCallbackList.Count; i++)
            {
                theCallbackList[i](csvReader[i]);
            }

            // close
            csvReader.Close();
            reader.Close();
            stream.Close();
        }

    }
}
