using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Threading;

namespace ValriTia
{
    /// <summary>
    /// Class for accessing log files.
    /// </summary>
    public static class LogFileAccess
    {
        /// <summary>
        /// Retrieve log data from specified xml file.
        /// </summary>
        /// <param name="prmPath">Xml file path</param>
        /// <returns>Log data list.</returns>
        public static List<LogData> GetLogFromXml(string prmPath)
        {
            List<LogData> resultList = new List<LogData>();

            int i = 0;
            string error = "";

            // Up to five attempts, one second apart, since the file may be held by another writer.
            for (i = 0; i < 5; i++)
            {
                FileAccess.SetNoReadOnly(prmPath);

                if (File.Exists(prmPath))
                {
                    try
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<LogData>));

                        using (FileStream fs = new FileStream(prmPath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
                        {
                            resultList = (List<LogData>)serializer.Deserialize(fs);
                            fs.Close();

                            // Leaving the loop here keeps i below 5, which marks success.
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.ToString();
                        Thread.Sleep(1000);
                    }
                }
                else
                {
                    // A missing file is not an error; an empty list is returned.
                    break;
                }

            }

            //Exception if the number of retries is exceeded.
            if (i >= 5)
            {
                //Save a copy of the log file that could not be loaded.
                try
                {
                    DateTime now = DateTime.Now;
                    string dateText = now.ToString("yyyyMMddHHmmss");

                    // Only a path ending in "0.xml" gets a different name; otherwise the copy
                    // targets the source path and fails quietly.
                    string newCopyPath = prmPath.Replace("0.xml", dateText + ".xml");

                    File.Copy(prmPath, newCopyPath);
                }
                catch
                {
                }

                Log.Output(Log.LogKindError, "ログファイル読み出しエラー[" + prmPath + "]","リトライ回数：" + i.ToString() + "\n" + error);
            }

            // After a read failure this is still an empty list, so callers cannot tell it from an
            // empty file.
            return resultList;
        }

        /// <summary>
        /// Save the specified log data to the specified xml file.
        /// </summary>
        /// <param name="prmLogList">Log data list.</param>
        /// <param name="prmPath">Xml file path</param>
        public static void SetLogToXml(List<LogData> prmLogList, string prmPath)
        {
            FileAccess.SetNoReadOnly(prmPath);

            // The list is written to a work file first. The old file is deleted and replaced only
            // once the whole list is written, so a failed write keeps the stored entries.
            using (FileStream fs = new FileStream(prmPath + ".tmp", FileMode.Create))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<LogData>));
                    serializer.Serialize(fs, prmLogList);

                    fs.Close();

                    FileAccess.DeleteFileSync(prmPath);
                    File.Move(prmPath + ".tmp", prmPath);

                    while (!File.Exists(prmPath))
                    {

                    }
                }
                catch
                {
                    // The caller hears of the failure; the old file is still in place.
                    throw;
                }
            }
        }
    }
}
