using System.IO;
using System.Xml.Serialization;

namespace ValriTia
{
    /// <summary>
    /// Class for accessing update schedule files.
    /// </summary>
    public static class UpScheduleFileAccess
    {
        /// <summary>
        /// Retrieve the update schedule from the specified xml file.
        /// </summary>
        /// <param name="prmPath">Xml file path</param>
        /// <returns>Update schedule; one with no version when the file is missing.</returns>
        public static UpSchedule GetUpScheduleFromXml(string prmPath)
        {
            UpSchedule upSchedule = new UpSchedule();

            if (File.Exists(prmPath))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(UpSchedule));

                    using (FileStream fs = new FileStream(prmPath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
                    {
                        upSchedule = (UpSchedule)serializer.Deserialize(fs);
                    }
                }
                catch
                {
                    // An unreadable file counts as no schedule.
                }
            }

            return upSchedule;
        }
    }
}
