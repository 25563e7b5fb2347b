namespace ValriTia
{
    /// <summary>
    /// Version information of a program, saved to the version xml file.
    /// </summary>
    public class Version
    {
        /// <summary>
        /// File version of the program.
        /// </summary>
        public string FileVersion { get; set; }
    }
}
