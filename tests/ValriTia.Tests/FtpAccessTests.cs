/*
 * Runs FtpAccess and FrmMain's FTP jobs against a local FTP server and checks each upload or
 * download by reading the server's files straight from disk through ServerPath. FrmMain's private
 * jobs are called by reflection through PVGetterTests.Call, on a form whose folders and window
 * handle NewForm sets up first. Each test saves whatever it overwrites, on the local side or the
 * server's, and puts it back in finally. The collection keeps these tests from running alongside
 * others, because they swap CommonDefine.DairitenIdList.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using PVGetter;
using ValriTia;
using Xunit;

namespace ValriTia.Tests
{
    /// <summary>
    /// The tests below replace CommonDefine.DairitenIdList, which other tests read, so they run alone.
    /// </summary>
    [CollectionDefinition("FTP server", DisableParallelization = true)]
    public class FtpServerCollection
    {
    }

    /// <summary>
    /// FtpAccess and PVGetter's FTP jobs against the FTP server on 127.0.0.1:2121, whose root
    /// folder lies on this disk.
    /// </summary>
    [Collection("FTP server")]
    public class FtpAccessTests
    {
        /// <summary>
        /// This is the local folder the server serves as its root. ServerPath simply appends an FTP
        /// path to it, so FTP paths must begin with a slash, as /common/DairitenIdList.txt does.
        /// </summary>
        private const string FtpRoot = "/tmp/pvgetter-run/ftp";

        private static string ServerPath(string prmFtpPath)
        {
            return FtpRoot + prmFtpPath;
        }

        private static FrmMain NewForm()
        {
            // FrmMain's jobs read and write under the folders of Define.DirList, which may not
            // exist yet on a fresh machine.
            foreach (string folder in Define.DirList)
            {
                Directory.CreateDirectory(folder);
            }
            FrmMain form = new FrmMain();
            // Reading Handle creates the native window without showing it, so members that need a
            // created window can be called on a form that is never shown.
            IntPtr handle = form.Handle;
            return form;
        }

        [Fact]
        public void GetDairitenIdList_ReadsTheServersAgencyIdsWhichCheckLeavesOut()
        {
            string[] serverIds = File.ReadAllLines(ServerPath("/common/DairitenIdList.txt"));
            // The object held before the call is kept here and assigned back in finally, so tests
            // that run afterwards see the list they started with.
            List<string> saved = CommonDefine.DairitenIdList;
            try
            {
                using (FtpAccess ftpAccess = new FtpAccess())
                {
                    ftpAccess.GetDairitenIdList();
                }
                Assert.Equal(serverIds, CommonDefine.DairitenIdList);
                // The first ID from the server is refused even with a valid password, which shows
                // that IsValidId uses the downloaded list.
                Assert.False(Check.IsValidId(serverIds[0], "secret"));
            }
            finally
            {
                CommonDefine.DairitenIdList = saved;
            }
        }

        [Fact]
        public void UploadLogFile_PutsTheLogFilesOnTheServerUnderTheirNames()
        {
            // This names the oldest generation's log: .xml in Define.LogFileNameBase is replaced
            // by Generation - 1 followed by .xml. With a base of x.xml and a Generation of 5, the
            // name would be x4.xml.
            string logName = Define.LogFileNameBase.Replace(".xml", (Log.Generation - 1).ToString() + ".xml");
            string localPath = Path.Combine(Define.LogFolderPath, logName);
            // A fresh Guid makes the text unique, so the server's file can only match it if this
            // run uploaded it.
            string text = "<ArrayOfLogData>" + Guid.NewGuid() + "</ArrayOfLogData>";
            using (FrmMain form = NewForm())
            {
                // Any local log already under that name is saved and written back afterwards, or
                // deleted if there was none.
                string saved = File.Exists(localPath) ? File.ReadAllText(localPath) : null;
                File.WriteAllText(localPath, text);
                try
                {
                    PVGetterTests.Call(form, "UploadLogFile");
                }
                finally
                {
                    if (saved == null) File.Delete(localPath); else File.WriteAllText(localPath, saved);
                }
            }
            Assert.Equal(text, File.ReadAllText(ServerPath(FtpAccess.FtpLogPVFolderPath + logName)));
            // After the upload, no file named tmp is left in the server's log folder.
            Assert.False(File.Exists(ServerPath(FtpAccess.FtpLogPVFolderPath + "tmp")));
        }

        [Fact]
        public void UploadVersionFile_PutsTheProgramsFileVersionOnTheServer()
        {
            string serverPath = ServerPath(FtpAccess.FtpAppPVFolderPath + Define.VersionFileName);
            // The old server file is removed first, so the version read below can only come from
            // this upload.
            if (File.Exists(serverPath)) File.Delete(serverPath);
            using (FrmMain form = NewForm())
            {
                PVGetterTests.Call(form, "UploadVersionFile");
            }
            ValriTia.Version version;
            using (FileStream fs = File.OpenRead(serverPath))
            {
                version = (ValriTia.Version)new XmlSerializer(typeof(ValriTia.Version)).Deserialize(fs);
            }
            // The uploaded Version carries the FileVersion of the assembly that defines FrmMain,
            // and that value must not be empty.
            Assert.Equal(FileVersionInfo.GetVersionInfo(typeof(FrmMain).Assembly.Location).FileVersion, version.FileVersion);
            Assert.False(String.IsNullOrEmpty(version.FileVersion));
        }

        [Fact]
        public void DownloadUpScheduleFile_VersionUpWaitsForTheTimeOfAnotherVersionAndStartsNoFileOfAnotherVersion()
        {
            string schedulePath = ServerPath(FtpAccess.FtpAppPVFolderPath + Define.UpScheduleFileName);
            // This is the server copy of the program, under the same file name as the local
            // program file.
            string serverExePath = ServerPath(FtpAccess.FtpAppPVFolderPath + Path.GetFileName(Define.ApplicationFileName));
            // This is the program's name with .exe replaced by .old. If a run leaves such a file,
            // finally moves it back over the program.
            string oldFile = Define.ApplicationFileName.Replace(".exe", ".old");
            // These are the program's bytes before any job runs. They are compared after each
            // VersionUp to show the file was never replaced.
            byte[] program = File.ReadAllBytes(Define.ApplicationFileName);
            DateTime now = DateTime.Now;
            Directory.CreateDirectory(Path.GetDirectoryName(schedulePath));
            string saved = File.Exists(schedulePath) ? File.ReadAllText(schedulePath) : null;
            // the server's file is not of the version that the schedule names
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/Backend/bin/Debug/net48/BackendStub.exe"), serverExePath, true);
            try
            {
                using (FrmMain form = NewForm())
                {
                    // another version whose time has not come, then this version whose time has come,
                    // then another version whose time has come but whose file on the server is of
                    // another version: the program stays as it is each time
                    UpSchedule[] schedules = {
                        new UpSchedule { Version = "9.9.9.9", ExecutionDate = now.AddDays(1) },
                        new UpSchedule { Version = FileVersionInfo.GetVersionInfo(typeof(FrmMain).Assembly.Location).FileVersion, ExecutionDate = now.AddDays(-1) },
                        new UpSchedule { Version = "9.9.9.9", ExecutionDate = now.AddDays(-1) } };
                    // Each schedule is written to the server, downloaded into
                    // Define.UpScheduleSavePath and compared field by field before VersionUp runs.
                    foreach (UpSchedule schedule in schedules)
                    {
                        using (FileStream fs = File.Create(schedulePath))
                        {
                            new XmlSerializer(typeof(UpSchedule)).Serialize(fs, schedule);
                        }
                        PVGetterTests.Call(form, "DownloadUpScheduleFile");
                        UpSchedule upSchedule = UpScheduleFileAccess.GetUpScheduleFromXml(Define.UpScheduleSavePath);
                        Assert.Equal(schedule.Version, upSchedule.Version);
                        Assert.Equal(schedule.ExecutionDate, upSchedule.ExecutionDate);

                        // VersionUp gets the same now the dates were built from, so each execution
                        // time lies exactly one day before or after, however long the run takes.
                        PVGetterTests.Call(form, "VersionUp", now);
                        Assert.Equal(program, File.ReadAllBytes(Define.ApplicationFileName));
                        Assert.False(File.Exists(oldFile));
                        // The main form is still open after every case.
                        Assert.False(form.IsDisposed);
                    }
                }
            }
            finally
            {
                // finally deletes the copied program and moves any .old file back. It then
                // restores or deletes the server's schedule and deletes the downloaded copy.
                File.Delete(serverExePath);
                if (File.Exists(oldFile))
                {
                    File.Delete(Define.ApplicationFileName);
                    File.Move(oldFile, Define.ApplicationFileName);
                }
                if (saved == null) File.Delete(schedulePath); else File.WriteAllText(schedulePath, saved);
                File.Delete(Define.UpScheduleSavePath);
            }
        }
    }
}
