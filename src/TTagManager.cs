/*
 * Keeps the list of loaded tag items for one window and saves the changed ones on a worker thread.
 * AppendFiles and LoadTagFiles add MP3 files or whole folders and skip paths already listed.
 * SaveFiles starts SaveFilesThread, which writes each modified file in place or through a temp
 * file and then swaps the temp files in. Progress, redraw and end-of-save notices go out through
 * callbacks, which are skipped once Stop has asked the worker to end; cueLock guards the stop
 * request and the working flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ID3TagEditLite
{
	public delegate void ProgressHandler(int percent);
	public delegate void SaveEndHandler();
	public delegate void RedrawHandler(List<TTagItem> tags);
	public delegate List<TTagItem> GetSelectedTagItemsHandler();
	public delegate void SetUndoHandler(List<TTagItem> tags);

	public class TTagManager
	{
		// コールバック
		public ProgressHandler ProgressCallback = null;
		public SaveEndHandler SaveEndCallback = null;
		public RedrawHandler RedrawCallback = null;
		/// <summary>
		/// Must be set before SaveFiles, which calls it first; a true answer cancels the save.
		/// </summary>
		public WorkingHandler WorkingCallback = null;

		private Thread th = null;
		private bool working = false;
		private bool stopRequest = false;

		// ソートのやりかた
		public string sortMethod = "track";

		/// <summary>
		/// Import matches lines to items in this order, and SaveFilesThread processes files in this
		/// order.
		/// </summary>
		public List<TTagItem> tags = new List<TTagItem>();


		/// <summary>
		/// Paths match regardless of case, so the same file given twice with different casing is
		/// loaded once.
		/// </summary>
		private TTagItem GetByFilePath(string path)
		{
			foreach (TTagItem i in tags)
			{
				if (i.filePath.Equals(path, StringComparison.CurrentCultureIgnoreCase))
				{
					return i;
				}
			}
			return null;
		}

		public int AppendFiles(string[] pathArray)
		{
			int n = 0;

			if (pathArray == null)
				return n;

			for (int i = 0; i < pathArray.Length; i++)
			{
				n += LoadTagFiles(pathArray[i]);
			}

			return n;
		}

		/// <summary>
		/// Returns how many files were added. A folder contributes only its own .mp3 files, not
		/// those in subfolders, and the extension is lowercased first, so .MP3 also counts. Files
		/// whose LoadTag fails are left out.
		/// </summary>
		public int LoadTagFiles(string path)
		{
			int n = 0;
			if (Directory.Exists(path))
			{
				DirectoryInfo di = new DirectoryInfo(path);

				FileInfo[] fia = di.GetFiles();
				for (int i = 0; i < fia.Length; i++)
				{
					if (Path.GetExtension(fia[i].FullName).ToLower().Equals(".mp3"))
					{
						if (GetByFilePath(fia[i].FullName) == null)
						{
							TTagItem tag = new TTagItem(this);
							if (tag.LoadTag(fia[i].FullName))
							{
								tags.Add(tag);
								n++;
							}
						}
					}
				}

				Program.thePref.loadDir = path;
			}
			else if (File.Exists(path))
			{
				FileInfo fi = new FileInfo(path);

				if (Path.GetExtension(path).ToLower().Equals(".mp3"))
				{
					if (GetByFilePath(path) == null)
					{
						TTagItem tag = new TTagItem(this);
						if (tag.LoadTag(path))
						{
							tags.Add(tag);
							n++;
						}
						Program.thePref.loadDir = fi.DirectoryName;
					}
				}
			}
			return n;
		}

		public bool IsWorking()
		{
			lock (cueLock)
			{
				return this.working;
			}
		}

		/// <summary>
		/// Sets the stop flag, waits for the worker to finish, then deletes any temp files it left.
		/// The callbacks are called directly here because the worker's own calls are suppressed
		/// once stop is set.
		/// </summary>
		public void Stop()
		{
			lock (cueLock)
			{
				this.stopRequest = true;
			}
			if (th != null)
			{
				th.Join();
			}

			foreach (TTagItem i in tags)
			{
				if (i.tempFilePath.Length > 0 && File.Exists(i.tempFilePath))
				{
					File.Delete(i.tempFilePath);
				}
			}

			if (ProgressCallback != null)
			{
				ProgressCallback(0);
			}
			if (RedrawCallback != null)
			{
				RedrawCallback(this.tags);
			}
		}

		private bool IsContinue()
		{
			lock (cueLock)
			{
				return (this.stopRequest == false);
			}
		}

		public void SaveFiles()
		{
			if (WorkingCallback())
				return;

			if (tags.Count == 0)
			{
				return;
			}
			// Reset here so that an earlier Stop does not end the new save at once.
			this.stopRequest = false;

			th = new Thread(SaveFilesThread);
			this.working = true;
			th.Start();
		}

		public void SaveFilesThread()
		{
			// These per-file arrays are indexed like tags, so the list must not change while the
			// thread runs.
			bool[] rewrite = new bool[tags.Count];
			bool bTimeCopy = false;

			DateTime[] lwa = new DateTime[tags.Count];
			DateTime[] lca = new DateTime[tags.Count];
			// Where the audio starts in each rewritten file, taken up once the file is replaced.
			long[] newSoundStartPos = new long[tags.Count];

			// 全体サイズを計算

			long totalSize = 0;

			for (int i = 0; i < tags.Count; i++)
			{
				TTagItem tag = tags[i];
				totalSize += tag.soundSize;
			}

			long processed = 0;
			int prevPercent = 0;

			for (int i = 0; this.IsContinue() && i < tags.Count; i++)
			{
				rewrite[i] = false;

				TTagItem tag = tags[i];

				if (tag.record.bModify == false)
				{
					continue;
				}

				// A file is rewritten through a temp file when it has a v2 tag to write, is being
				// renamed, or already holds a tag before its audio; only a v1 save of a file with
				// no leading tag is patched in place.
				if (tag.record.version >= TTagVersion.V_2_2) // 常にV2.2以上タグはリライトする
				{
					rewrite[i] = true;
				}
				if (tag.record.fileName.Equals(System.IO.Path.GetFileName(tag.filePath)) == false)
				{
					rewrite[i] = true;
				}
				if (tag.soundStartPos != 0)
				{
					rewrite[i] = true;
				}

				FileInfo fi = new FileInfo(tag.filePath);
				lwa[i] = fi.LastWriteTime;
				lca[i] = fi.CreationTime;

				if (rewrite[i] == false)
				{
					byte[] v1data = tag.MakeV1Tag();
					if (v1data.Length > 0)
					{
						FileStream tagWriteStream = new FileStream(tag.filePath, FileMode.Open, FileAccess.ReadWrite);
						BinaryWriter bw = new BinaryWriter(tagWriteStream);

						// Cutting the file to soundSize drops any old v1 tag, and the new 128-byte
						// tag is then appended.
						bw.BaseStream.SetLength(tag.soundSize);
						bw.BaseStream.Seek(0, SeekOrigin.End);
						bw.Write(v1data);

						bw.Close();
						tagWriteStream.Close();

						if (bTimeCopy == true)
						{
							fi.LastWriteTime = lwa[i];
							fi.CreationTime = lca[i];
						}

						// プログレス
						processed += tag.soundSize;
						// Files patched in place count their whole audio size toward progress at
						// once.
						prevPercent = (int)(100 * processed / totalSize);
						Progress(prevPercent);
					}
				}
				else
				{
					byte[] data = tag.MakeTag();
					if (data.Length > 0)
					{
						tag.tempFilePath = tag.filePath + ".~temp~";

						FileStream fsr = new FileStream(tag.filePath, FileMode.Open, FileAccess.Read);
						BufferedStream bsr = new BufferedStream(fsr, 65536);

						FileStream fsw = new FileStream(tag.tempFilePath, FileMode.Create, FileAccess.Write);
						BufferedStream bsw = new BufferedStream(fsw, 65536);
						BinaryWriter bw = new BinaryWriter(bsw);

						// A v2 tag goes before the audio and a v1 tag after it; the audio bytes
						// are copied one at a time from soundStartPos, and each byte counts toward
						// progress.
						if (tag.record.version >= TTagVersion.V_2_2)
						{
							bw.Write(data);
						}

						bsr.Seek(tag.soundStartPos, SeekOrigin.Begin);
						for (int j = 0; j < tag.soundSize; j++)
						{
							bw.Write((byte)bsr.ReadByte());
							processed++;

							int percent = (int)(100 * processed / totalSize);
							if (percent != prevPercent)
							{
								prevPercent = percent;
								Progress(prevPercent);
							}
						}

						if (tag.record.version < TTagVersion.V_2_2)
						{
							bw.Write(data);
						}

						// Recorded for after the swap: the audio starts at data.Length when a v2
						// tag leads the file, and at 0 otherwise.
						if (tag.record.version < TTagVersion.V_2_2)
						{
							newSoundStartPos[i] = 0;
						}
						else
						{
							newSoundStartPos[i] = data.Length;
						}

						bw.Close();
						bsw.Close();
						fsw.Close();
						bsr.Close();
						fsr.Close();
					}
				}
			}

			// 指示がなくなったら破棄

			if (this.IsContinue())
			{
				// The swap happens only if no stop came during writing. Every original marked for
				// rewrite is deleted first, then each temp file is moved to its possibly new name.
				for (int i = 0; i < tags.Count; i++)
				{
					TTagItem tag = tags[i];

					if (tag.record.bModify == false)
						continue;

					if (rewrite[i])
					{
						File.Delete(tag.filePath);
					}
				}

				for (int i = 0; i < tags.Count; i++)
				{
					TTagItem tag = tags[i];

					if (tag.record.bModify)
					{
						// ファイルのリネーム
						string newFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(tag.filePath), tag.record.fileName);

						// 一時ファイルから本ファイルに変更
						if (rewrite[i])
						{
							try
							{
								System.IO.File.Move(tag.tempFilePath, newFilePath);
							}
							catch (Exception e)
							{
								System.Diagnostics.Debug.WriteLine(e.Message);
								// The original is already deleted, so the new file takes its
								// name back and the rename is dropped.
								newFilePath = tag.filePath;
								tag.record.fileName = System.IO.Path.GetFileName(newFilePath);
								System.IO.File.Move(tag.tempFilePath, newFilePath);
							}
							tag.soundStartPos = newSoundStartPos[i];
						}

						// A failed rename is only written to debug output.
						tag.filePath = newFilePath;

						if (bTimeCopy == true)
						{
							FileInfo fi = new FileInfo(tag.filePath);
							fi.LastWriteTime = lwa[i];
							fi.CreationTime = lca[i];
						}
					}
					// Runs for every item, modified or not, once the swap pass has finished.
					tag.record.loadEnc = tag.record.saveEnc;
					tag.record.bModify = false;
				}
			}

			Redraw(tags);
			// Cleared before SaveEnd, whose callback may close the window that waited for this save.
			this.working = false;
			this.SaveEnd();
		}

		/// <summary>
		/// Writes one line per item in list order, in the TSV or CSV form chosen by ext; any other
		/// ext writes empty lines.
		/// </summary>
		public bool Export(string filePath, string ext)
		{
			FileStream fsw = new FileStream(filePath, FileMode.Create, System.IO.FileAccess.Write);
			if (fsw == null)
			{
				return false;
			}
			StreamWriter sw = new StreamWriter(fsw);

			foreach (TTagItem i in tags)
			{
				string outStr = "";
				if (ext.Equals(".tsv"))
				{
					outStr = i.record.GetTSVLine();
				}
				else if (ext.Equals(".csv"))
				{
					outStr = i.record.GetCSVLine();
				}
				sw.WriteLine(outStr);
			}

			sw.Close();
			fsw.Close();
			return true;
		}

		/// <summary>
		/// Reading stops at the first empty line or at end of file. Line n is applied to item n,
		/// and any surplus lines or items are left alone.
		/// </summary>
		public bool Import(string filePath, string ext)
		{
			FileStream fsr = new FileStream(filePath, FileMode.Open, System.IO.FileAccess.Read);
			if (fsr == null)
			{
				return false;
			}
			StreamReader sr = new StreamReader(fsr);

			var list = new List<string>();

			while (true)
			{
				string line = sr.ReadLine();
				if (line == null || line.Length == 0)
				{
					break;
				}
				list.Add(line);
			}
			sr.Close();
			fsr.Close();

			for (int i = 0; i < tags.Count && i < list.Count; i++)
			{
				if (ext.Equals(".tsv"))
				{
					tags[i].record.SetTSVLine(list[i]);
				}
				else if (ext.Equals(".csv"))
				{
					tags[i].record.SetCSVLine(list[i]);
				}
			}
			return true;
		}

		public bool IsModified()
		{
			foreach (TTagItem at in tags)
			{
				if (at.record.bModify == true)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Progress, SaveEnd and Redraw each check IsContinue, so no callback fires from the worker
		/// after Stop.
		/// </summary>
		private void Progress(int percent)
		{
			if (this.IsContinue() && this.ProgressCallback != null)
			{
				this.ProgressCallback(percent);
			}
		}

		private void SaveEnd()
		{
			if (this.IsContinue() && this.SaveEndCallback != null)
			{
				this.SaveEndCallback();
			}
		}

		private void Redraw(List<TTagItem> tags)
		{
			if (this.IsContinue() && this.RedrawCallback != null)
			{
				this.RedrawCallback(tags);
			}
		}

		private object cueLock = new object();
	}
}
