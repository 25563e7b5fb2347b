using System;

namespace ValriTia
{
    //レンタルサーバーに配置予定のバージョン情報
    public class UpSchedule
    {
        /// <summary>
        /// Version of the update planned for the rental server.
        /// </summary>
        public string Version { get; set; }
        public DateTime ExecutionDate { get; set; }
    }
}
