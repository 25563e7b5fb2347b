using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using System.Threading;

namespace ValriTia
{
    /// <summary>
    /// Class for log library.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Generation number of log files.
        /// </summary>
        public static int Generation = 8;

        /// <summary>
        /// Maximum number of logs per file.
        /// </summary>
        public static int MaxLogNum = 200;

        /// <summary>
        /// Severity classification: error.
        /// </summary>
        public static string LogKindError = "Error";

        /// <summary>
        /// Severity classification: information.
        /// </summary>
        public static string LogKindInfo = "Info";

        /// <summary>
        /// Queue of log data to be output.
        /// </summary>
        public static Queue LogQueue = Queue.Synchronized(new Queue());

        /// <summary>
        /// Log data list for each generation.
        /// </summary>
        public static List<List<LogData>> WholeLogList = new List<List<LogData>>();

        public static void Output(string prmKind, string prmTitle, string prmDetail, bool prmSaveToDataStore=false)
        {
            // Frame 1 is the method that called Output, so the log records the caller rather than
            // Output itself; inlining of that caller can shift the name.
            StackFrame stackFrame = new StackFrame(1);
            MethodBase methodBase = stackFrame.GetMethod();
            string userFunctionName = methodBase.Name;

            LogData logData = new LogData();

            logData.Date = DateTime.Now;
            logData.Kind = prmKind;
            logData.Function = userFunctionName;
            logData.Title = prmTitle;
            // Vertical tabs, raw or as the XML character reference, are removed because XML 1.0
            // does not allow that character and serializing the entry would fail.
            logData.Detail = prmDetail.Replace("&#xB;","").Replace("\v","");
            logData.SaveToDataStore = prmSaveToDataStore;

            // Entries are only queued here; nothing is written until a consumer dequeues them, and
            // the queue is synchronized so any thread may call Output.
            LogQueue.Enqueue(logData);
        }

        /// <summary>
        /// Change the generation of log files.
        /// </summary>
        /// <param name="prmLogSavePath">Log file path.</param>
        public static void LogLotate(string prmLogSavePath)
        {
            try
            {
                //If there are maximum logs stored in the corresponding generation log file.
                List<LogData> currentFileLogList = LogFileAccess.GetLogFromXml(prmLogSavePath.Replace(".xml", "0.xml"));

                // Rotation starts only when generation 0 holds at least MaxLogNum entries; a
                // missing or unreadable file gives an empty list and causes no rotation.
                if (currentFileLogList.Count() >= MaxLogNum)
                {
                    //Change the generation of log files.
                    int maxNum = Generation - 1;
                    // Files are moved from the highest number down so each move goes to a slot
                    // already emptied; with Generation 8 this moves 7 to 8, then 6 to 7, down to 0
                    // to 1.
                    for (int i = 0; i <= maxNum; i++)
                    {
                        string currentPath = prmLogSavePath.Replace(".xml", (maxNum - i).ToString() + ".xml");
                        string movePath = prmLogSavePath.Replace(".xml", (maxNum - i + 1).ToString() + ".xml");

                        // A move is skipped when the target exists, so that file is never
                        // overwritten.
                        if (File.Exists(currentPath) && !File.Exists(movePath))
                        {
                            File.Move(currentPath, movePath);
                        }
                    }

                    // The file numbered Generation, 8 with the default, is past the kept range and
                    // is deleted.
                    string deletePath = prmLogSavePath.Replace(".xml", (maxNum + 1).ToString() + ".xml");
                    FileAccess.DeleteFileSync(deletePath);

                    Thread.Sleep(1000);
                }
            }
            catch (Exception e)
            {
                // Errors are logged through the same queue instead of being rethrown, so a failed
                // rotation leaves logging running.
                Log.Output(Log.LogKindError, "ログ世代変更時にエラー発生", e.ToString());
            }
        }

    }
}
