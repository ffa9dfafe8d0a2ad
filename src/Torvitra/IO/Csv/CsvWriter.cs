/*
 * Writes one record of string fields to a TextWriter in the comma-separated style that CsvReader
 * reads back. A field holding the delimiter, a double quote, CR or LF is enclosed in double
 * quotes with its quotes doubled. No line end is written after the record; callers add it.
 */
using System;
using System.IO;

namespace Torvitra.IO.Csv
{
	// ****************************************************************
	// ▼CSVの書き込みを行うクラスです。
	public sealed class CsvWriter
	{
		private TextWriter writer;
		/// <summary>
		/// Fields already written in this record; every field after the first is preceded by the
		/// delimiter.
		/// </summary>
		private int fieldCount = 0;

		public CsvWriter(TextWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}
			this.writer = writer;
		}

		public void Write(string field)
		{
			if (fieldCount > 0)
			{
				writer.Write(",");
			}
			fieldCount++;

			if (field == null)
			{
				return;
			}
			if (field.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
			{
				writer.Write("\"" + field.Replace("\"", "\"\"") + "\"");
			}
			else
			{
				writer.Write(field);
			}
		}

		/// <summary>
		/// Flushes what was written; the TextWriter stays open and belongs to the caller.
		/// </summary>
		public void Close()
		{
			writer.Flush();
		}
	}
	// ▲CSVの書き込みを行うクラスです。
	// ****************************************************************
}
