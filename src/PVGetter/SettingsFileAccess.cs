/*
 * Reads and writes Settings as XML at Define.SettingsSavePath using XmlSerializer. Reading never
 * throws: a missing or unparsable file yields a new Settings with its defaults. Writing clears the
 * read-only flag, removes the old file, then serializes into a new one, and its exceptions reach
 * the caller.
 */
using System.IO;
using System.Xml.Serialization;

namespace PVGetter
{
    /// <summary>
    /// 設定ファイルアクセス
    /// </summary>
    public static class SettingsFileAccess
    {
        /// <summary>
        /// 設定ファイルから設定を読み込む
        /// </summary>
        /// <returns>設定（ファイルが無い場合は初期値）</returns>
        public static Settings GetSettingsFromXml()
        {
            // Returned unchanged when the file is missing or cannot be deserialized.
            Settings settings = new Settings();

            if (File.Exists(Define.SettingsSavePath))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Settings));

                    // FileShare.ReadWrite lets the file be read while another handle has it open
                    // for writing.
                    using (FileStream fs = new FileStream(Define.SettingsSavePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
                    {
                        settings = (Settings)serializer.Deserialize(fs);
                    }
                }
                catch
                {
                    // 読めない設定ファイルは未設定として扱う
                }
            }

            return settings;
        }

        /// <summary>
        /// 設定を設定ファイルに保存する
        /// </summary>
        /// <param name="prmSettings">設定</param>
        public static void SetSettingsToXml(Settings prmSettings)
        {
            // Clears the read-only flag so the following delete and write are not refused.
            ValriTia.FileAccess.SetNoReadOnly(Define.SettingsSavePath);

            ValriTia.FileAccess.DeleteFileSync(Define.SettingsSavePath);

            // Because the old file was removed first, OpenOrCreate starts with an empty file, so
            // no bytes from a longer earlier XML remain after the new content.
            using (FileStream fs = new FileStream(Define.SettingsSavePath, FileMode.OpenOrCreate))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                serializer.Serialize(fs, prmSettings);
            }
        }
    }
}
