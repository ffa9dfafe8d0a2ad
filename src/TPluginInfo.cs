/*
 * One Plugin.info entry: extension, program, arguments and text encoding for plugins.
 */
namespace ID3TagEditLite
{
    public class TPluginInfo
    {
        public string m_ext = "";
        public string m_exe = "";
        public string m_param = "";
        public string m_encoding = "";
    }
}
