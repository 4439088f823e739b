/*
 * Tests archiving for the "Monitor" data type. Acquiring a file copies it into an archive folder
 * and, when asked, deletes the source, and archive settings survive a session saved to a stream
 * and restored. FileArchive is also driven on its own through NewParams and NewArchive: per day,
 * later files are appended to the archive the first file started, while per data change each file
 * gets its own archive. The date can be placed before or after the name.
 */
using System;
using System.Data;
using System.IO;
using Sherpa.SherpaBSTier;
using Xunit;

namespace ZalsaLia.Data.Tests
{
    /// <summary>
    /// FileArchive joins archive names with a backslash: under Mono these tests need MONO_IOMAP=all.
    /// </summary>
    public class MonitorTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own input and archive
        /// folders and sees no archives left by another test.
        /// </summary>
        private readonly string mFolder = ResultFiles.NewFolder();
        private readonly string mArchive = ResultFiles.NewFolder();

        [Fact]
        public void AcquiringArchivesAndDeletesTheFileRead()
        {
            string file = ResultFiles.Write(mFolder, "a.txt", "Steel A", "70.5");
            // The text is read before acquiring because IsDeleteFile removes the source, and the
            // archived copy is compared with this text.
            string content = File.ReadAllText(file);
            FileParams fileParams;
            BSTier bsTier = ResultFiles.Connect("Monitor", out fileParams, file);
            // IsType fails unless the Monitor tier's session object is exactly MonitorFileParams,
            // and it hands back the typed object whose archive settings are set below.
            MonitorFileParams monitorParams = Assert.IsType<MonitorFileParams>(fileParams);
            monitorParams.IsArchive = true;
            monitorParams.IsDeleteFile = true;
            monitorParams.ArchivePath = mArchive;
            // ID 1 picks the sample of the first file listed, here the only one.
            monitorParams.SampleIDs.Add(1);

            DataSet data = bsTier.Acquire(AcquisitionType.Query);
            Assert.Equal("Steel A", data.Tables["Samples"].Rows[0]["SampleName"]);
            Assert.Equal(content, File.ReadAllText(Path.Combine(mArchive, "a.txt")));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void RestoredSessionKeepsArchiving()
        {
            string file = ResultFiles.Write(mFolder, "a.txt", "Steel A", "70.5");
            FileParams fileParams;
            BSTier bsTier = ResultFiles.Connect("Monitor", out fileParams, file);
            MonitorFileParams saved = (MonitorFileParams)fileParams;
            saved.IsArchive = true;
            saved.ArchivePath = mArchive;
            MemoryStream stream = new MemoryStream();
            // The settings are saved with IsArchive on, and the stream is rewound so that
            // StartSession reads it from the start.
            saved.Save(stream);
            stream.Position = 0;
            // Turning archiving off on the old object after saving shows that the restored session
            // takes its settings from the stream, since the archive is still written below.
            saved.IsArchive = false;

            MonitorFileParams restored = Assert.IsType<MonitorFileParams>(bsTier.StartSession(stream));
            restored.FileListAdd(file);
            restored.SampleIDs.Add(1);
            bsTier.Acquire(AcquisitionType.Query);
            Assert.True(File.Exists(Path.Combine(mArchive, "a.txt")));
            // IsDeleteFile was never set in this session, so the source file stays after being
            // archived.
            Assert.True(File.Exists(file));
        }

        /// <summary>
        /// Builds archive settings directly, with no business tier, so FileArchive can be tested on
        /// its own against this test's archive folder.
        /// </summary>
        private MonitorFileParams NewParams(MonitorFileParams.NewArchFilenameRate rate)
        {
            MonitorFileParams monitorParams = new MonitorFileParams();
            monitorParams.IsArchive = true;
            monitorParams.ArchivePath = mArchive;
            monitorParams.NewArchFilename_Rate = rate;
            return monitorParams;
        }

        private static FileArchive NewArchive(MonitorFileParams monitorParams)
        {
            FileArchive fileArchive = new FileArchive();
            // Every FileArchive here is given its settings through UpdateMonitorFileParams before
            // its first ArchiveFile call.
            fileArchive.UpdateMonitorFileParams(monitorParams);
            return fileArchive;
        }

        private string Archived(string name)
        {
            return File.ReadAllText(Path.Combine(mArchive, name));
        }

        [Fact]
        public void LaterFilesAreAppendedWithinThePeriodOrStartANewArchive()
        {
            File.WriteAllText(Path.Combine(mFolder, "a.txt"), "A");
            File.WriteAllText(Path.Combine(mFolder, "b.txt"), "B");
            FileArchive perDay = NewArchive(NewParams(MonitorFileParams.NewArchFilenameRate.perDay));
            perDay.ArchiveFile(Path.Combine(mFolder, "a.txt"));
            Assert.Equal("A", Archived("a.txt"));
            perDay.ArchiveFile(Path.Combine(mFolder, "b.txt"));
            Assert.Equal("AB", Archived("a.txt"));
            // Trace: a.txt starts the day's archive as "A", then b.txt is appended to that same
            // file, giving "AB", so no archive named after b.txt appears.
            Assert.False(File.Exists(Path.Combine(mArchive, "b.txt")));

            // After a restart the archive file already there is the last one
            NewArchive(NewParams(MonitorFileParams.NewArchFilenameRate.perDay)).ArchiveFile(Path.Combine(mFolder, "a.txt"));
            // The new FileArchive was given only settings, yet it appends to the "AB" already in
            // the folder.
            Assert.Equal("ABA", Archived("a.txt"));

            FileArchive perDataChange = NewArchive(NewParams(MonitorFileParams.NewArchFilenameRate.perDataChange));
            // a.txt is deleted first so that the check on it sees only what this per-data-change
            // archive writes, and not the earlier "ABA".
            File.Delete(Path.Combine(mArchive, "a.txt"));
            perDataChange.ArchiveFile(Path.Combine(mFolder, "a.txt"));
            perDataChange.ArchiveFile(Path.Combine(mFolder, "b.txt"));
            // Per data change, each source keeps its own name and content: "A" in a.txt and "B" in
            // b.txt.
            Assert.Equal("A", Archived("a.txt"));
            Assert.Equal("B", Archived("b.txt"));
        }

        [Fact]
        public void TheDateGoesBeforeOrAfterTheName()
        {
            string file = Path.Combine(mFolder, "a.txt");
            File.WriteAllText(file, "A");
            // The expected names use the same format string that is given to ArchiveDateFormat
            // below.
            string date = DateTime.Now.ToString("yyyyMMdd");
            // Both placements archive the same file into the same folder. For a date text D,
            // Prefix should give "Da.txt" and Suffix "aD.txt", so the two archives don't collide.
            foreach (MonitorFileParams.ArchDateLoc loc in new[] { MonitorFileParams.ArchDateLoc.Prefix, MonitorFileParams.ArchDateLoc.Suffix })
            {
                MonitorFileParams monitorParams = NewParams(MonitorFileParams.NewArchFilenameRate.perDay);
                monitorParams.IsApplyDate = true;
                monitorParams.ArchiveDateFormat = "yyyyMMdd";
                monitorParams.ArchDateAppendLoc = loc;
                NewArchive(monitorParams).ArchiveFile(file);
            }
            Assert.Equal("A", Archived(date + "a.txt"));
            // For a suffix, the date goes between the name and the extension.
            Assert.Equal("A", Archived("a" + date + ".txt"));
        }
    }
}
