/*
 * Covers Log's generation rotation and LogFileAccess's XML write and read. Each test works in its
 * own temporary folder, which the constructor creates and Dispose deletes with its contents; xUnit
 * makes a new instance for every test and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValriTia;
using Xunit;

namespace ValriTia.Tests
{
    public class LogTests : IDisposable
    {
        /// <summary>
        /// The Guid in the folder name keeps each test's folder apart from every other.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "valritia-log-" + Guid.NewGuid().ToString("N"));

        public LogTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static List<LogData> Entries(string prmTitle, int prmCount)
        {
            // Seconds run as i % 60, so counts above 60 still give valid times. The numbered
            // Detail lets written and read entries be compared in order.
            return Enumerable.Range(0, prmCount)
                .Select(i => new LogData { Date = new DateTime(2024, 4, 1, 9, 0, i % 60), Kind = Log.LogKindInfo, Function = "Test", Title = prmTitle, Detail = "詳細" + i })
                .ToList();
        }

        [Fact]
        public void LogLotate_MovesEveryGenerationUpWhenGenerationZeroIsFull()
        {
            string path = Path.Combine(dir, "log.xml");
            // Each generation file is the path with its number put before .xml, such as log0.xml
            // and log1.xml, and holds one entry titled gen plus that number.
            for (int i = 0; i < Log.Generation; i++)
            {
                LogFileAccess.SetLogToXml(Entries("gen" + i, 1), path.Replace(".xml", i + ".xml"));
            }
            LogFileAccess.SetLogToXml(Entries("gen0", Log.MaxLogNum - 1), path.Replace(".xml", "0.xml"));

            // one entry short of MaxLogNum: nothing moves
            Log.LogLotate(path);
            Assert.True(File.Exists(path.Replace(".xml", "0.xml")));
            Assert.False(File.Exists(path.Replace(".xml", Log.Generation + ".xml")));

            LogFileAccess.SetLogToXml(Entries("gen0", Log.MaxLogNum), path.Replace(".xml", "0.xml"));
            // With exactly MaxLogNum entries in generation 0, rotation moves every file one number
            // up, so file i now holds what file i - 1 held.
            Log.LogLotate(path);

            Assert.False(File.Exists(path.Replace(".xml", "0.xml")));
            for (int i = 1; i < Log.Generation; i++)
            {
                Assert.Equal("gen" + (i - 1), LogFileAccess.GetLogFromXml(path.Replace(".xml", i + ".xml"))[0].Title);
            }
            // the last generation moved past the range and was deleted
            Assert.False(File.Exists(path.Replace(".xml", Log.Generation + ".xml")));
        }

        [Fact]
        public void LogFileAccess_WritesAndReadsTheXmlLog()
        {
            string path = Path.Combine(dir, "log0.xml");
            // A file that does not exist reads as an empty list.
            Assert.Empty(LogFileAccess.GetLogFromXml(path));

            List<LogData> logList = Entries("ログ", 3);
            logList[1].Kind = Log.LogKindError;
            logList[1].SaveToDataStore = true;
            LogFileAccess.SetLogToXml(logList, path);

            List<LogData> readList = LogFileAccess.GetLogFromXml(path);
            // Entries are compared as joined fields, so the order and every field, SaveToDataStore
            // included, must survive the round trip.
            Assert.Equal(logList.Select(e => e.Date + e.Kind + e.Function + e.Title + e.Detail + e.SaveToDataStore),
                readList.Select(e => e.Date + e.Kind + e.Function + e.Title + e.Detail + e.SaveToDataStore));

            // a shorter list replaces the file whole
            LogFileAccess.SetLogToXml(Entries("短い", 1), path);
            Assert.Equal("短い", LogFileAccess.GetLogFromXml(path).Single().Title);

            // a list that cannot be written (half of a surrogate pair, as a cut text gives)
            // throws and keeps the stored entries
            List<LogData> bad = Entries("不正", 1);
            bad[0].Detail = "😀".Substring(0, 1);
            Assert.ThrowsAny<Exception>(() => LogFileAccess.SetLogToXml(bad, path));
            Assert.Equal("短い", LogFileAccess.GetLogFromXml(path).Single().Title);
        }
    }
}
