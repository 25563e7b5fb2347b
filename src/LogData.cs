/*
 * Holds one log entry that Log.Output queues and LogFileAccess serializes, as lists, to and from
 * XML files.
 */
using System;

namespace ValriTia
{
    /// <summary>
    /// Log data class
    /// </summary>
    public class LogData
    {
        public DateTime Date { get; set; }
        public string Kind { get; set; }
        /// <summary>
        /// Name of the method that called Log.Output, read from the stack frame.
        /// </summary>
        public string Function { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        public bool SaveToDataStore { get; set; }
    }
}
