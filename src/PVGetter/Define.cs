using System;
using System.Collections.Generic;
using System.IO;

namespace PVGetter
{
    /// <summary>
    /// 定義クラス
    /// </summary>
    public static class Define
    {
        /// <summary>
        /// プログラムのフォルダ
        /// </summary>
        public static readonly string AppFolderPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// ログフォルダパス
        /// </summary>
        public static readonly string LogFolderPath = Path.Combine(AppFolderPath, "Log");

        /// <summary>
        /// 設定フォルダパス
        /// </summary>
        public static readonly string SettingFolderPath = Path.Combine(AppFolderPath, "Setting");

        /// <summary>
        /// 起動時に作成するフォルダ一覧
        /// </summary>
        public static readonly List<string> DirList = new List<string>() { LogFolderPath, SettingFolderPath };

        /// <summary>
        /// ログファイル名（世代番号は".xml"の前に付く）
        /// </summary>
        public const string LogFileNameBase = "PVGetterLog.xml";

        /// <summary>
        /// ログファイル保存パス
        /// </summary>
        public static readonly string LogSavePath = Path.Combine(LogFolderPath, LogFileNameBase);

        /// <summary>
        /// バージョンファイル名
        /// </summary>
        public const string VersionFileName = "PVGetterVersion.xml";

        /// <summary>
        /// バージョンファイル保存パス
        /// </summary>
        public static readonly string VersionSavePath = Path.Combine(SettingFolderPath, VersionFileName);

        /// <summary>
        /// バージョンアップスケジュールファイル名
        /// </summary>
        public const string UpScheduleFileName = "PVGetterUpSchedule.xml";

        /// <summary>
        /// バージョンアップスケジュールファイル保存パス
        /// </summary>
        public static readonly string UpScheduleSavePath = Path.Combine(SettingFolderPath, UpScheduleFileName);

        /// <summary>
        /// 設定ファイル保存パス
        /// </summary>
        public static readonly string SettingsSavePath = Path.Combine(SettingFolderPath, "Settings.xml");

        /// <summary>
        /// 実行ファイルのフルパス
        /// </summary>
        public static readonly string ApplicationFileName = Path.Combine(AppFolderPath, "PVGetter.exe");
    }
}
