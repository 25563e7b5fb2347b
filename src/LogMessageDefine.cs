namespace ValriTia
{
    /// <summary>
    /// Class for defining complex log messages.
    /// </summary>
    public class LogMessageDefine
    {
        /// <summary>
        /// Log title string.
        /// </summary>
        public string LogTitle { get; set; }

        /// <summary>
        /// Log message string.
        /// </summary>
        public string LogMessage { get; set; }

        /// <summary>
        /// Mail title.
        /// </summary>
        public string MailTitle { get; set; }
        /// <summary>
        /// Parameterless constructor for callers that set the properties afterwards.
        /// </summary>
        public LogMessageDefine()
        { 

        }
        /// <summary>
        /// Sets all three texts at once.
        /// </summary>
        public LogMessageDefine(string prmLogTitle, string prmLogMessage, string prmMailTitle)
        {
            LogTitle = prmLogTitle;
            LogMessage = prmLogMessage;
            MailTitle = prmMailTitle;
        }
    }
}
