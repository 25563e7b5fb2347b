using System;

namespace ValriTia
{
    //レンタルサーバーに配置予定のバージョン情報
    public class UpSchedule
    {
        /// <summary>
        /// Version and execution date of an update planned for the rental server.
        /// </summary>
        public string Version { get; set; }
        public DateTime ExecutionDate { get; set; }
    }
}
