/*
 * Holds user settings whose public fields XmlSerializer writes to and reads from a file under the
 * user's application-data folder. Field initializers are the defaults; Beginning loads the file
 * into this instance through CopyFrom, and Ending saves the current values, creating the folder
 * when needed.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using System.Globalization;


namespace ID3TagEditLite
{
    public class Preferences
    {
        /// <summary>
        /// Written into every saved file; Beginning sets it again after a load, and a loaded value
        /// of 0 causes the file to be ignored.
        /// </summary>
        const int CURRENT_PREF_VERSION = 256;

        public int version = CURRENT_PREF_VERSION;
        /// <summary>
        /// Defaults to the current culture's ANSI code page; plugin runs use it when a plugin's
        /// encoding name is in the as-is list.
        /// </summary>
        public int ansiCodePage = CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
        public Rectangle userBounds;
        public Point editDlgLocation;
        public Point genreDlgLocation;
        public string loadDir = "";
        public int defaultSaveEnc = 1;
        public int defaultVersion = 2;
        public int exportIndex = 0;
        public int importIndex = 0;
        public string exportDir = "";
        public string importDir = "";
        public int columnWidthModify = 20;
        public int columnWidthTrack = 30;
        public int columnWidthFileName = 100;
        public int columnWidthTitle = 100;
        public int columnWidthArtist = 100;
        public int columnWidthAlbum = 100;
        public int columnWidthYear = 40;
        public int columnWidthComment = 20;
        public int columnWidthGenre = 40;
        public int columnWidthVersion = 30;
        public int columnWidthSourceEncode = 40;
        public int columnWidthTargetEncode = 40;
        public bool nothingIsAll = true;
        public bool autoAppendCoverImage = false;
        public bool copyOnlyTitleAndArtist = false;
        /// <summary>
        /// Font defaults come from the system message box font; FormEditDlg applies them only when
        /// applyFontToDialog is true.
        /// </summary>
        public string fontFamily = SystemFonts.MessageBoxFont.FontFamily.Name;
        public float fontSize = SystemFonts.MessageBoxFont.Size;
        public bool applyFontToDialog = true;

        /// <summary>
        /// Copies every field one by one, so a field added to the class must also be added here or
        /// a load will not carry it over.
        /// </summary>
        public void CopyFrom(Preferences s)
        {
            this.version = s.version;
            this.ansiCodePage = s.ansiCodePage;
            this.userBounds = s.userBounds;
            this.editDlgLocation = s.editDlgLocation;
            this.genreDlgLocation = s.genreDlgLocation;
            this.loadDir = s.loadDir;
            this.defaultSaveEnc = s.defaultSaveEnc;
            this.defaultVersion = s.defaultVersion;
            this.exportIndex = s.exportIndex;
            this.importIndex = s.importIndex;
            this.exportDir = s.exportDir;
            this.importDir = s.importDir;
            this.columnWidthModify = s.columnWidthModify;
            this.columnWidthTrack = s.columnWidthTrack;
            this.columnWidthFileName = s.columnWidthFileName;
            this.columnWidthTitle = s.columnWidthTitle;
            this.columnWidthArtist = s.columnWidthArtist;
            this.columnWidthAlbum = s.columnWidthAlbum;
            this.columnWidthYear = s.columnWidthYear;
            this.columnWidthComment = s.columnWidthComment;
            this.columnWidthGenre = s.columnWidthGenre;
            this.columnWidthVersion = s.columnWidthVersion;
            this.columnWidthSourceEncode = s.columnWidthSourceEncode;
            this.columnWidthTargetEncode = s.columnWidthTargetEncode;
            this.nothingIsAll = s.nothingIsAll;
            this.autoAppendCoverImage = s.autoAppendCoverImage;
            this.copyOnlyTitleAndArtist = s.copyOnlyTitleAndArtist;
            this.fontFamily = s.fontFamily;
            this.fontSize = s.fontSize;
            this.applyFontToDialog = s.applyFontToDialog;
        }
        static string GetSettingDirPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXRAVIK");
        }

        /// <summary>
        /// Fixed file name inside the settings folder; Beginning and Ending both use this one path.
        /// </summary>
        static string GetSettingFilePath()
        {
            return Path.Combine(Preferences.GetSettingDirPath(), "ID3TagEditLite_1_0.pref");
        }

        /// <summary>
        /// A missing or unopenable file leaves this instance unchanged and returns false. If
        /// parsing fails, newPref is still the freshly built default instance, whose version is not
        /// 0, so defaults are copied in and true is returned. XmlSerializer builds the object
        /// through its constructor, so elements missing from the file keep their defaults.
        /// </summary>
        public bool Beginning()
        {
            bool bResult = false;

            Preferences newPref = new Preferences();
            XmlSerializer serializer = new XmlSerializer(typeof(Preferences));
            FileStream stream = null;
            try
            {
                stream = new System.IO.FileStream(Preferences.GetSettingFilePath(), System.IO.FileMode.Open);
            }
            catch
            {
                stream = null;
            }
            if (stream != null)
            {
                try
                {
                    newPref = (Preferences)serializer.Deserialize(stream);
                }
                catch
                {
                }
                stream.Close();
                if (newPref.version != 0)
                {
                    this.CopyFrom(newPref);
                    this.version = CURRENT_PREF_VERSION;
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// FileMode.Create replaces any existing file; an exception while opening or writing is not
        /// caught here and reaches the caller.
        /// </summary>
        public bool Ending()
        {
            bool ret = false;

            // preferences setting
            string dirPath = Preferences.GetSettingDirPath();
            if (Directory.Exists(dirPath) == false)
            {
                Directory.CreateDirectory(dirPath);
            }
            XmlSerializer serializer = new XmlSerializer(typeof(Preferences));
            FileStream stream = new System.IO.FileStream(Preferences.GetSettingFilePath(), System.IO.FileMode.Create);
            if (stream != null)
            {
                serializer.Serialize(stream, this);
                stream.Close();
                ret = true;
            }
            return ret;
        }
    }
}
