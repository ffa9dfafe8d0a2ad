/*
 * Splits text from a TextReader into records of string fields, in the comma-separated style with
 * double-quoted fields. CsvTokenizer keeps a small lookahead buffer and turns the character stream
 * into newline, delimiter, quote and plain-text tokens. CsvReader pulls those tokens one at a time
 * and runs a state machine that builds one record per Read call, keeping its state between calls.
 * Callers construct a CsvReader, call Read until it returns false, and read fields through the
 * indexer and FieldCount in between. They then call Close or Dispose, which also closes the
 * underlying TextReader.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

#region Csv


namespace Torvitra.IO.Csv
{
	// ****************************************************************
    // ▼トークン
    // <summary>
    // トークンデータを保持するクラスです。
    // </summary>
	internal sealed class CsvToken
	{
        /// <summary>
        /// トークンの種類を示す定数。
        /// デリミタを表す
        /// </summary>
		internal const int TOKEN_DELIMITER = 0;

        /// <summary>
        /// トークンの種類を示す定数。
        /// 改行を表す
        /// </summary>
        internal const int TOKEN_NEW_LINE = 1;

        /// <summary>
        /// トークンの種類を示す定数。
        /// 引用符を表す
        /// </summary>
        internal const int TOKEN_QUOTATION = 2;

        /// <summary>
        /// トークンの種類を示す定数。
        /// 文字列を表す
        /// </summary>
		internal const int TOKEN_CHARACTER = 3;

        /// <summary>
        /// Type holds one of the TOKEN_ constants above. Value is the literal text matched, or the
        /// run of plain characters for TOKEN_CHARACTER.
        /// </summary>
        internal int Type;
		internal string Value;

        internal CsvToken(int type, string value)
        {
            this.Type = type;
            this.Value = value;
        }
    }
    // ▲トークン
    // ****************************************************************


    // ****************************************************************
    // ▼トークナイザ
    // <summary>
    // CSV のトークンを解析するためのクラスです。
    // </summary>
    internal sealed class CsvTokenizer : IDisposable
	{
		/// <summary>
		/// Lookahead characters already taken from the reader but not yet consumed. NextToken
		/// refills it to tokenMaxLength so that the longest token can always be matched at its
		/// front.
		/// </summary>
		StringBuilder buffer = new StringBuilder();
		TextReader reader;
		/// <summary>
		/// The three fixed tokens in match order: newline first, then delimiter, then the double
		/// quote. A newline therefore wins whenever both it and the delimiter could start at the
		/// same position.
		/// </summary>
		CsvToken[] csvTokenArray;
		/// <summary>
		/// Length of the longest token text. With newline "\r\n" and delimiter "," it is 2, so the
		/// buffer holds at most two characters.
		/// </summary>
		int tokenMaxLength;

        // ------------------------------------------------------------
        // コンストラクタ
        // ------------------------------------------------------------
		internal CsvTokenizer(TextReader reader, string newLine, string delimiter)
		{
			// 引数が、reader が null の時は例外を送出
			if(reader == null) { 
				throw new ArgumentNullException("reader");
			}

            // 引数が、newLine が null または String.Empty の時は例外を送出
            if (newLine == null || newLine == String.Empty)
            {
                // An empty newline or delimiter would match at every position through StartsWith,
                // so both must be non-empty.
                throw new ArgumentNullException("newLine");
            }

            // 引数が、delimiter が null または String.Empty の時は例外を送出
            if (delimiter == null || delimiter == String.Empty)
            {
                throw new ArgumentNullException("delimiter");
            }

			this.reader = reader;
			this.csvTokenArray = new CsvToken[3];

            //---
            // CSV の トークン を作成する
            csvTokenArray[0] = new CsvToken(CsvToken.TOKEN_NEW_LINE, newLine);
            csvTokenArray[1] = new CsvToken(CsvToken.TOKEN_DELIMITER, delimiter);
            // The quote character is fixed; only the newline and the delimiter can be configured.
            csvTokenArray[2] = new CsvToken(CsvToken.TOKEN_QUOTATION, "\"");

            // 最長のトークンの長さを求める
            foreach(CsvToken token in this.csvTokenArray)
            {
                if(this.tokenMaxLength < token.Value.Length)
                {
                    this.tokenMaxLength = token.Value.Length;
                }
            }
		}
        // ------------------------------------------------------------


        // ------------------------------------------------------------
        // トークンを返す
        // ------------------------------------------------------------
		public CsvToken NextToken()
		{
            // Returns the next token, or null once both the reader and the buffer are exhausted.
            // Plain characters accumulate in text one at a time until a fixed token appears at the
            // front of the buffer. The text is then returned first, and the fixed token stays in
            // the buffer for the following call. For input ab,"c" successive calls give CHARACTER
            // ab, DELIMITER, QUOTATION, CHARACTER c, QUOTATION, then null.
            CsvToken     token = null;
            StringBuilder text = new StringBuilder();

            // ----------
            // 事前確認（nullチェック）
			if(this.reader == null) {
				// Dispose sets reader to null, so any call after disposal throws here.
				throw new ObjectDisposedException("reader");
			}

            // ----------
            while (true)
            {

				// バッファが足りなかったら読み込む
				if(buffer.Length < tokenMaxLength)
				{
					// Tops the buffer up to tokenMaxLength characters. ReadBlock returns fewer
					// only at the end of the reader, so actualRead may be smaller than requested,
					// or zero.
					char[]  readText = new char[tokenMaxLength - buffer.Length];
					int   actualRead = reader.ReadBlock(readText, 0, readText.Length);

					buffer.Append(readText, 0, actualRead);
				}

				// EOF
				if(buffer.Length == 0)
				{
					// An empty buffer after a refill means end of input. Pending text is flushed
					// as a final CHARACTER token; otherwise null signals EOF.
					if(text.Length > 0)
					{
						token = new CsvToken(CsvToken.TOKEN_CHARACTER, text.ToString());
						break;
					}
					else
					{
						token = null;
						break;
					}
				}

				// トークンのチェック
				foreach(CsvToken csvToken in this.csvTokenArray)
				{
					// Each fixed token is compared against the start of the whole buffer, which
					// never holds more than tokenMaxLength characters.
					if(buffer.ToString().StartsWith(csvToken.Value))
					{
						// 先に文字列を吐き出す
						if(text.Length > 0)
						{
							// Text collected before a token is emitted first. The buffer is left
							// untouched, so the same token is found again on the next call.
							token = new CsvToken(CsvToken.TOKEN_CHARACTER, text.ToString());
							break;
						}
						// 文字列でなければトークンを吐き出す
						else
						{
							// The instance from csvTokenArray itself is returned, and its text is
							// removed from the buffer.
							token = csvToken;
							buffer.Remove(0, csvToken.Value.Length);
							break;
						}
					}
				}
				if(token != null)
				{
					break; // トークン発見
				}

				// トークンでなければ文字列として格納
				text.Append(buffer[0]);
				// No token at the front, so one character moves from the buffer into text and the
				// loop refills and tests again.
				buffer.Remove(0, 1);

            } // end while

			return token;
		}
        // ------------------------------------------------------------

        // IDisposable member
        public void Dispose()
		{
			// Closing more than once does nothing further, because reader is set to null after the
			// first Close.
			if(reader != null) {
				reader.Close();
				reader = null;
			}
		}
	}
    // ▲トークナイザ
    // ****************************************************************


    // ****************************************************************
    // ▼CSVの読み込みを行うクラスです。
    // <summary>
    // CSV の読み込みを行うクラスです。
    // </summary>
    public sealed class CsvReader : IDisposable
	{
		// Read State Constants
		private const int READ_STATE_NEW_RECORD          = 0;
		/// <summary>
		/// States of the record parser. state starts at 0 (READ_STATE_NEW_RECORD) by field default.
		/// READ_STATE_END_OF_DATA is final: once it is reached, every later Read returns false.
		/// </summary>
		private const int READ_STATE_DELIMITER           = 1;
		private const int READ_STATE_VALUE               = 2;
		private const int READ_STATE_ENQUOTE_VALUE       = 3;
		private const int READ_STATE_ENQUOTE_VALUE_END   = 4;
		private const int READ_STATE_END_OF_DATA         = 5;


		/// <summary>
		/// Owned by this reader. Close disposes it and sets it to null, and every public member
		/// except RowIndex uses that null as the closed flag.
		/// </summary>
		private CsvTokenizer tokenizer;
		/// <summary>
		/// Fields of the current record. It is null before the first Read and after Read returns
		/// false, and in those cases FieldCount and the indexer throw InvalidOperationException.
		/// </summary>
		private string[]     values;
		/// <summary>
		/// Carried across Read calls, so the state left after a record's newline token is where the
		/// next Read begins.
		/// </summary>
		private int          state;


        // ------------------------------------------------------------
        // コンストラクタ
        // ------------------------------------------------------------
        public CsvReader(TextReader reader)
			: this(reader, Environment.NewLine, ",", true)
		{
        }
        // ------------------------------------------------------------


        // ------------------------------------------------------------
        // 行と無視した空白の最後行
        // ------------------------------------------------------------
        private int rowIndex = -1;
        /// <summary>
        /// When true, an empty record produced only by reaching end of input, such as after a final
        /// newline, is reported as end of data instead of as a row. rowIndex starts at -1, so the
        /// first Read makes it 0.
        /// </summary>
        private bool ignoreEofLine = true;
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        // コンストラクタ（セパレータと改行を指定する場合）
        // ------------------------------------------------------------
        public CsvReader(TextReader reader, string newLine, string delimiter, bool ignoreEofLine)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (newLine == null || newLine == String.Empty)
            {
                throw new ArgumentNullException("newLine");
            }
            if (delimiter == null || delimiter == String.Empty)
            {
                throw new ArgumentNullException("delimiter");
            }

            // The tokenizer takes over the reader; closing this CsvReader closes the TextReader
            // passed in.
            tokenizer = new CsvTokenizer(reader, newLine, delimiter);
            this.ignoreEofLine = ignoreEofLine;
        }
        // ------------------------------------------------------------


        // ------------------------------------------------------------
        // 次データのほか、EOFチェック
        // ------------------------------------------------------------
        public bool Read()
        {
            // ---
            // オブジェクトがNULLならエラー
            if (tokenizer == null)
            {
                throw new ObjectDisposedException("tokenizer");
            }

            // ---
            // EOF時
            if (state == READ_STATE_END_OF_DATA)
            {
                // Once end of data has been reached, later calls clear values and return false.
                values = null;
                return false;
            }

            // Collects one record into row. stbValue gathers the current field's text, and each
            // delimiter or newline outside quotes moves that text into row. The loop ends at a
            // newline outside quotes or at end of input.
            ArrayList row = new ArrayList();

            // 値格納文字列
            StringBuilder stbValue = new StringBuilder();

            // 1行の読み込み完了
            bool endOfRow = false;

            // ---
            while (!endOfRow)
            {
                // トークン取得
                CsvToken token = tokenizer.NextToken();

                // ---
                // 新しい行
                if (state == READ_STATE_NEW_RECORD)
                {
                    // EOF なら終了
                    if (token == null)
                    {
                        // End of input at the start of a record adds no field, so values becomes
                        // empty; see the ignoreEofLine check below.
                        state = READ_STATE_END_OF_DATA;
                        break;
                    }

                    // ------------------
                    switch (token.Type)
                    {
                        // デリミタなら空文字列を append
                        case CsvToken.TOKEN_DELIMITER:
                            // 列格納
                            row.Add(stbValue.ToString());

                            // 値格納文字列
                            stbValue = new StringBuilder();

                            // A leading delimiter yields an empty first field: for the line ,a the
                            // row is "" and "a".
                            state = READ_STATE_DELIMITER;
                            break;

                        // 改行なら空の行として終了
                        case CsvToken.TOKEN_NEW_LINE:
                            // A blank line returns true with zero fields.
                            state = READ_STATE_NEW_RECORD;
                            endOfRow = true;
                            break;

                        // ---
                        // 囲み文字開始
                        //  「"ab""c 」
                        //　　　　↑ここから
                        case CsvToken.TOKEN_QUOTATION:
                            // The opening quote itself is not stored in the value.
                            state = READ_STATE_ENQUOTE_VALUE;
                            break;

                        case CsvToken.TOKEN_CHARACTER:
                            stbValue.Append(token.Value); // 文字列をappend
                            state = READ_STATE_VALUE;
                            break;
                    }
                    // ------------------

                }
                // ---
                // デリミタを読み込んだ後
                else if (state == READ_STATE_DELIMITER)
                {
                    if (token == null)
                    {
                        // A delimiter followed by end of input still produces a trailing empty
                        // field: the input a, gives "a" and "".
                        row.Add(stbValue.ToString());
                        state = READ_STATE_END_OF_DATA;
                        break;
                    }

                    // ------------------
                    switch (token.Type)
                    {
                        // デリミタなら空文字列を append
                        case CsvToken.TOKEN_DELIMITER:
                            // 列格納
                            row.Add(stbValue.ToString());

                            // 値格納文字列
                            stbValue = new StringBuilder();

                            state = READ_STATE_DELIMITER;
                            break;

                        // ---
                        // 改行
                        case CsvToken.TOKEN_NEW_LINE:
                            // 値格納
                            row.Add(stbValue.ToString());
                            // 行終了からやり直し
                            state = READ_STATE_NEW_RECORD;
                            // A delimiter right before a newline likewise ends the record with an
                            // empty last field.
                            endOfRow = true;
                            break;

                        // ---
                        // 囲み文字開始
                        case CsvToken.TOKEN_QUOTATION:
                            // A quote directly after a delimiter opens a quoted field.
                            state = READ_STATE_ENQUOTE_VALUE;
                            break;

                        case CsvToken.TOKEN_CHARACTER:
                            stbValue.Append(token.Value); // 文字列をappend
                            state = READ_STATE_VALUE;
                            break;
                    }
                    // ------------------
                }
                // ---
                // 通常の値
                else if (state == READ_STATE_VALUE)
                {
                    if (token == null)
                    {
                        // End of input inside an unquoted field keeps the field, so the last line
                        // needs no trailing newline.
                        row.Add(stbValue.ToString());
                        state = READ_STATE_END_OF_DATA;
                        break;
                    }
                    // ------------------
                    switch (token.Type)
                    {
                        // デリミタ
                        case CsvToken.TOKEN_DELIMITER:
                            // 値格納
                            row.Add(stbValue.ToString());

                            // 値格納文字列
                            stbValue = new StringBuilder();

                            state = READ_STATE_DELIMITER;
                            break;

                        // 改行
                        case CsvToken.TOKEN_NEW_LINE:
                            // 改行値格納
                            row.Add(stbValue.ToString());
                            // 行終了からやり直し
                            state = READ_STATE_NEW_RECORD;
                            endOfRow = true;
                            break;
                        //------------------

                        // 値の途中の引用符は文字列として格納
                        case CsvToken.TOKEN_QUOTATION:
                            // A quote inside an unquoted field is kept literally: a"b gives the
                            // field a"b.
                            stbValue.Append(token.Value);
                            state = READ_STATE_VALUE;
                            break;

                        case CsvToken.TOKEN_CHARACTER:
                            stbValue.Append(token.Value); // 文字列をappend
                            state = READ_STATE_VALUE;
                            break;
                    }
                    // ------------------
                }
                // ---
                // 囲み文字開始
                else if (state == READ_STATE_ENQUOTE_VALUE)
                {
                    if (token == null)
                    {
                        // End of input inside an open quote keeps the text read so far as the last
                        // field.
                        row.Add(stbValue.ToString());
                        state = READ_STATE_END_OF_DATA;
                        break;
                    }
                    // ------------------
                    switch (token.Type)
                    {
                        // デリミタ
                        case CsvToken.TOKEN_DELIMITER:
                            // Inside quotes, the delimiter and the newline are part of the value.
                            stbValue.Append(token.Value);// 囲み文字内なのでデリミタを append
                            state = READ_STATE_ENQUOTE_VALUE; // 同じ状態を維持
                            break;

                        // 囲み文字内なので改行も append
                        //   「"ab
                        //   cd"」
                        case CsvToken.TOKEN_NEW_LINE:
                            stbValue.Append(token.Value);
                            state = READ_STATE_ENQUOTE_VALUE; // 同じ状態を維持
                            break;

                        // ---
                        // 囲み文字終わり or " の連続
                        //   「"abcd"」 か 「"ab""cd"」
                        case CsvToken.TOKEN_QUOTATION:
                            // A quote inside quotes is either the closing quote or the first half
                            // of a doubled quote; the next token decides which.
                            state = READ_STATE_ENQUOTE_VALUE_END;
                            break;

                        case CsvToken.TOKEN_CHARACTER:
                            stbValue.Append(token.Value);// 文字列を append
                            state = READ_STATE_ENQUOTE_VALUE; // 同じ状態を維持
                            break;
                    }
                    // ------------------
                }
                // ---
                // 囲み文字終了
                else if (state == READ_STATE_ENQUOTE_VALUE_END)
                {
                    if (token == null)
                    {
                        row.Add(stbValue.ToString());
                        state = READ_STATE_END_OF_DATA;
                        break;
                    }
                    // ------------------
                    switch (token.Type)
                    {
                        // デリミタ
                        case CsvToken.TOKEN_DELIMITER:
                            // 値格納
                            row.Add(stbValue.ToString());

                            // 値格納文字列
                            stbValue = new StringBuilder();

                            state = READ_STATE_DELIMITER;
                            break;

                        // 改行
                        case CsvToken.TOKEN_NEW_LINE:
                            // 値格納
                            row.Add(stbValue.ToString());
                            // 行終了からやり直し
                            state = READ_STATE_NEW_RECORD;
                            endOfRow = true;
                            break;

                        // 「""」は「"」として格納し、囲み文字内に戻る
                        case CsvToken.TOKEN_QUOTATION:
                            // A doubled quote stores one quote and stays quoted. Trace for
                            // "ab""c",d: the opening QUOTATION starts quoting and ab is appended.
                            // The next QUOTATION moves here and the following one appends a single
                            // quote. Then c is appended, the closing QUOTATION returns here, and
                            // the delimiter stores ab"c as the field.
                            stbValue.Append(token.Value);
                            state = READ_STATE_ENQUOTE_VALUE;
                            break;

                        case CsvToken.TOKEN_CHARACTER:
                            stbValue.Append(token.Value); // 文字列をappend
                            // Plain text right after a closing quote is appended and the field
                            // goes on unquoted, so the next delimiter or newline ends it.
                            state = READ_STATE_VALUE;
                            break;
                    }
                    // ------------------
                }
            } // end while

            // The row becomes an array even when it is empty.
            values = (string[])row.ToArray(typeof(string));

            // 行数を取得
            rowIndex++;

            // EOFかつ空白の最後行時が有効の場合、valuesをNull
            if (ignoreEofLine && values.Length == 0 && state == READ_STATE_END_OF_DATA)
            {
                // rowIndex has already been incremented by this point, so it also counts the empty
                // record discarded here.
                values = null;
                return false;
            }

            return true;
        } // end func
        // ------------------------------------------------------------



        // ------------------------------------------------------------
        // 現在の行のフィールドの数を取得
        // ------------------------------------------------------------
        public int FieldCount
		{
			get
			{
				if(tokenizer == null)
				{
					throw new ObjectDisposedException("tokenizer");
				}

				if(this.values == null)
				{
					throw new InvalidOperationException();
				}

				return this.values.Length;
			}
        }
        // ------------------------------------------------------------


        // ------------------------------------------------------------
        // 現在の行番号を取得
        // ------------------------------------------------------------
        public int RowIndex
        {
            get
            {
                // Returns -1 before the first Read. Each Read that builds a record adds one, blank
                // lines included.
                return this.rowIndex;
            }
        }
        // ------------------------------------------------------------


        // ------------------------------------------------------------
        // 値取得
        // ------------------------------------------------------------
        public string this[int index]
		{
			get
			{
				if(tokenizer == null)
				{
					throw new ObjectDisposedException("tokenizer");
				}

				if(this.values == null)
				{
					throw new InvalidOperationException();
				}

				// An index outside 0 to FieldCount - 1 throws IndexOutOfRangeException from the
				// array.
				return this.values[index];
			}
		}
        // ------------------------------------------------------------


        // ------------------------------------------------------------
        // 閉じる
        // ------------------------------------------------------------
        public void Close()
		{
			if(tokenizer != null)
			{
				// Disposing the tokenizer closes the TextReader given to the constructor.
				tokenizer.Dispose();
				tokenizer = null;
			}
        }
        // ------------------------------------------------------------

        // IDisposable member
        public void Dispose()
        {
            this.Close();
        }
        // ------------------------------------------------------------

        // ------------------------------------------------------------
        // 終了したかどうかを返す
        // ------------------------------------------------------------
        public bool IsClosed
        {
            get { return this.tokenizer == null; }
        }
        // ------------------------------------------------------------
    } // end class CsvReader
    // ▲CSVの読み込みを行うクラスです。
    // ****************************************************************
} // end namespace
#endregion
