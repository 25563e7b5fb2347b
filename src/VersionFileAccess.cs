using System.IO;
using System.Xml.Serialization;

namespace ValriTia
{
    /// <summary>
    /// Class for accessing version files.
    /// </summary>
    public static class VersionFileAccess
    {
        /// <summary>
        /// Save the specified version to the specified xml file.
        /// </summary>
        /// <param name="prmVersion">Version.</param>
        /// <param name="prmPath">Xml file path</param>
        public static void SetVersionToXml(Version prmVersion, string prmPath)
        {
            FileAccess.SetNoReadOnly(prmPath);

            FileAccess.DeleteFileSync(prmPath);

            using (FileStream fs = new FileStream(prmPath, FileMode.OpenOrCreate))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Version));
                serializer.Serialize(fs, prmVersion);
            }
        }
    }
}
