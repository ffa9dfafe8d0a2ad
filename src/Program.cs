/*
 * Starts the editor as a single instance: it quits at once if another process with the same name
 * is running, or if the lock file in the temp folder is already locked. It then loads preferences
 * and the genre table, opens the first window with the command-line files, and runs the message
 * loop with no main form. NewFormMain adds each window to mainFormList. The loop ends only when
 * DisposeFormMain removes the last window, and preferences are saved after that.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ID3TagEditLite
{
	public static class Program
	{
		public static string theApName = "ID3TagEditLite 1.2.0";

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
			string moduleName = p.ProcessName;
			System.Diagnostics.Process[] ps = System.Diagnostics.Process.GetProcessesByName(moduleName);
			foreach (System.Diagnostics.Process ip in ps)
			{
				if (p.Id != ip.Id)
				{
					return;
				}
			}
			// Under Mono other processes are named after the runtime, so the running instance also
			// holds a lock on a file in the temp folder.
			try
			{
				// The stream is kept in a static field so that the lock lasts as long as the
				// process.
				instanceLock = new System.IO.FileStream(System.IO.Path.Combine(System.IO.Path.GetTempPath(), moduleName + ".lock"), System.IO.FileMode.OpenOrCreate);
				instanceLock.Lock(0, 1);
			}
			catch (System.IO.IOException)
			{
				return;
			}

			thePref.Beginning();
			theGenre.Setup();

			FormMain fm = NewFormMain(0, thePref.userBounds);
			fm.bFirstWindow = true;

			fm.AddMP3Files(args);

			Application.Run();

			thePref.Ending();
		}

		static System.IO.FileStream instanceLock;

		public static List<FormMain> mainFormList = new List<FormMain>();
		public static Preferences thePref = new Preferences();

		public static TGenreManager theGenre = new TGenreManager();

		public static FormMain NewFormMain(int gap, Rectangle userRect)
		{
			FormMain fm = new FormMain();
			Program.mainFormList.Add(fm);
			fm.SetupNewWindowRect(gap, userRect);
			fm.Visible = true;
			return fm;
		}

		public static void DisposeFormMain(FormMain f)
		{
			Program.mainFormList.Remove(f);
			if (Program.mainFormList.Count == 0)
			{
				Application.Exit();
			}
		}
	}
}
