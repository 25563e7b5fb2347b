using System;
using System.Runtime.Serialization;

namespace ValriTia
{
    /// <summary>
    /// タイムランクスケジュール用クラス
    /// </summary>
    [DataContract]
    public class TimeRankScheduleEntity
    {
        // テーマID
        [DataMember(Name = "theme_id")]
        public long ThemeID { get; set; }

        // サーバーID
        [DataMember(Name = "server_id")]
        public int ServerID { get; set; }

        // スケジュール日時
        [DataMember(Name = "schedule_date")]
        public DateTime ScheduleDate { get; set; }

        // 前回スケジュール日時
        [DataMember(Name = "last_schedule_date")]
        public DateTime LastScheduleDate { get; set; }

        // 間隔日数
        [DataMember(Name = "between_day")]
        public int BetweenDay { get; set; }

        // 登録日時
        [DataMember(Name = "regist_date")]
        public DateTime RegistDate { get; set; }

        // 更新日時
        [DataMember(Name = "update_date")]
        public DateTime UpdateDate { get; set; }
    }
}
