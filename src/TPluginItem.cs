/*
 * Runs one plugin file as a child process over piped standard input and output for a single tag.
 * The program, arguments and encoding come from the manager's entry for the plugin's extension.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

namespace ID3TagEditLite
{
    public class TPluginItem
    {
        public string filePath;
        public TPluginManager mgr;

        private bool IsAsIs(string s)
        {
            return this.mgr.asis.Contains(s.ToLower());
        }

        public bool Execute(TTagItem tag)
        {
            TPluginInfo info = this.mgr.pluginInfos[this.mgr.GetExtensionForKey(this.filePath)];
            if (info == null) return false;

            string fileName = info.m_exe;
            // With no program configured the plugin file runs directly; otherwise the program runs
            // with the configured arguments plus the quoted plugin path, so m_param "-x" gives -x
            // "<plugin path>".
            if (info.m_exe.Length == 0)
            {
                fileName = this.filePath;
            }
            string param = info.m_param;
            if (info.m_exe.Length > 0)
            {
                if (param.Length > 0) param += " ";
                param += "\"" + this.filePath + "\"";
            }
            // delegate function setup
            List<GetTagStringHandler> callback = tag.record.getTagStringCallbackHandlerTable;
            List<SetTagStringHandler> set = tag.record.setTagStringCallbackHandlerTable;
            System.Text.Encoding encoding;
            // Encoding names in the as-is list select the preference ANSI code page; any other
            // name, including empty, selects UTF-8 without a byte order mark.
            if (this.mgr.asis.Contains(info.m_encoding.ToLower()))
            {
                encoding = System.Text.Encoding.GetEncoding(Program.thePref.ansiCodePage);
            }
            else
            {
                encoding = new System.Text.UTF8Encoding(false, false);
            }

            Process proc = new Process();
            proc.StartInfo.FileName = fileName;
            proc.StartInfo.Arguments = param;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardInput = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.StandardOutputEncoding = encoding;

            proc.Start();

            // The writer is built over the raw stream so input uses the same encoding as the
            // output reader.
            StreamWriter stdin = new StreamWriter(proc.StandardInput.BaseStream, encoding);
            StreamReader stdout = proc.StandardOutput;

            try
            {
                // input
                string path = tag.filePath;
                // The tag's path goes first with backslashes turned into forward slashes, then one
                // line per getter in table order.
                path = path.Replace('\\', '/');
                stdin.WriteLine(path);
                foreach (GetTagStringHandler function in callback)
                {
                    stdin.WriteLine(function.Invoke());
                }
                // Closing input signals end of data, so the plugin can answer before the reads
                // below block.
                stdin.Close();

                // output
                path = stdout.ReadLine();
                // The first output line is read and not applied; each following line goes to the
                // next setter, and output that ends early leaves the remaining fields as they
                // were.
                foreach (SetTagStringHandler function in set)
                {
                    string line = stdout.ReadLine();
                    if (line == null) break;
                    function.Invoke(line);
                }

                stdout.Close();

                proc.WaitForExit();
            }
            catch (IOException)
            {
                // The plugin quit or closed its pipe early; the fields it did not return are kept.
                return false;
            }
            finally
            {
                proc.Close();
            }


            return true;
        }

        public string GetNameForMenu()
        {
            return Path.GetFileNameWithoutExtension(this.filePath);
        }

        public void OnClick(object sender, System.EventArgs e)
        {
            this.mgr.ExecutePlugin(this);
        }
    }
}
