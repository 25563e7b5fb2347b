using System;
using System.Collections.Generic;

namespace ValriTia
{
    /// <summary>
    /// 共通定義クラス
    /// </summary>
    public static class CommonDefine
    {
        /// <summary>
        /// 日付の無効値（APIの "0000-00-00 00:00:00" と null をこの日付として扱う）
        /// </summary>
        public static readonly DateTime NullDate = new DateTime(1900, 1, 1, 0, 0, 0);

        /// <summary>
        /// APIが返す日付の無効値文字列
        /// </summary>
        public const string NullDate_String = "0000-00-00 00:00:00";

        /// <summary>
        /// 改行文字列
        /// </summary>
        public const string STR_RETURN_CR_LF = "\r\n";

        /// <summary>
        /// ページビューのグラフ表示列数
        /// </summary>
        public const int ColumnNum = 39;

        /// <summary>
        /// APIの取得ページ超過コード
        /// </summary>
        public const string AccessReturnCode_PageOver = "1011";

        /// <summary>
        /// 代理店IDリスト（FtpAccess.GetDairitenIdListで読み込む）
        /// </summary>
        public static List<string> DairitenIdList = new List<string>();

        /// <summary>
        /// プロキシリスト
        /// </summary>
        public static List<ProxyMasterEntity> ProxyList = new List<ProxyMasterEntity>();

        /// <summary>
        /// ぐるなび用プロキシリスト
        /// </summary>
        public static List<ProxyMasterEntity> ProxyGurunaviList = new List<ProxyMasterEntity>();

        /// <summary>
        /// ヒトサラ用プロキシリスト
        /// </summary>
        public static List<ProxyMasterEntity> ProxyHitosaraList = new List<ProxyMasterEntity>();

        /// <summary>
        /// 文字列の一致種別
        /// </summary>
        public enum MatchKind
        {
            /// <summary>不一致</summary>
            NoMatch,
            /// <summary>完全一致</summary>
            PerfectMatch,
            /// <summary>後方一致</summary>
            BackwardMatch,
            /// <summary>部分一致</summary>
            PartialMatch
        }

        /// <summary>
        /// CSV出力先の会社種別
        /// </summary>
        public enum CsvCompanyKind
        {
            /// <summary>アイデアレコード</summary>
            IdeaRecord
        }
    }
}
