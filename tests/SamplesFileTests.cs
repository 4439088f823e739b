/*
 * Tests the "Samples File" business tier over tab-separated result files written by ResultFiles.
 * Browsing reads one sample per file, with IDs counted from 1 in the order the files were added,
 * plus that sample's element rows. A query reads only the chosen IDs, and an append adds rows to
 * the data set returned earlier. Element order and subset settings shape the Elements table.
 * Failures come back as a BSTierException wrapping a DataTierException that names the file.
 * Sessions save to a stream and restore from it, and broken or foreign streams are refused. The
 * FileParams helpers for file sorting, type search and end-of-file line counts are also checked.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Sherpa.SherpaBSTier;
using Topos.DatabaseTypes;
using Topos.TPDataTier;
using Topos.ToposExceptions;
using Xunit;

namespace ZalsaLia.Data.Tests
{
    public class SamplesFileTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test writes its files into a fresh temp
        /// folder.
        /// </summary>
        private readonly string mFolder = ResultFiles.NewFolder();

        /// <summary>
        /// a.txt holds Steel A with iron at 70.5 and b.txt holds Steel B with iron at 68.1, so they
        /// become samples 1 and 2.
        /// </summary>
        private BSTier TwoFiles(out FileParams fileParams)
        {
            return ResultFiles.Connect("Samples File", out fileParams,
                ResultFiles.Write(mFolder, "a.txt", "Steel A", "70.5"), ResultFiles.Write(mFolder, "b.txt", "Steel B", "68.1"));
        }

        /// <summary>
        /// Turns each value into text so that ints, doubles and strings can be compared as one
        /// string array.
        /// </summary>
        private static string[] Column(DataTable table, string column)
        {
            string[] values = new string[table.Rows.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = table.Rows[i][column].ToString();
            return values;
        }

        [Fact]
        public void BrowseReadsOneSamplePerFileWithItsElements()
        {
            FileParams fileParams;
            DataSet data = TwoFiles(out fileParams).GetBrowserData();

            DataTable samples = data.Tables["Samples"];
            Assert.Equal(new[] { "1", "2" }, Column(samples, "SamplesID"));
            Assert.Equal(new[] { "Steel A", "Steel B" }, Column(samples, "SampleName"));
            Assert.Equal("Fe-Base", samples.Rows[1]["Method"]);
            // SampleMass is parsed from the text "1.25" into a double, and the receipt date is
            // parsed into a DateTime.
            Assert.Equal(1.25, samples.Rows[1]["SampleMass"]);
            Assert.Equal(new DateTime(2026, 1, 5), samples.Rows[1]["ReceiptDateTime"]);
            // Filename keeps the full path the file was added with.
            Assert.Equal(Path.Combine(mFolder, "b.txt"), samples.Rows[1]["Filename"]);
            // Only the type is checked, because the value depends on when the file was written.
            Assert.IsType<DateTime>(samples.Rows[1]["FileDateTime"]);

            DataTable elements = data.Tables["Elements"];
            // Each file's element lines become rows tied to their sample by SamplesID, kept in
            // file order with Fe before Cr.
            Assert.Equal(new[] { "1", "1", "2", "2" }, Column(elements, "SamplesID"));
            Assert.Equal(new[] { "Fe", "Cr", "Fe", "Cr" }, Column(elements, "Element"));
            DataRow iron = elements.Rows[2], chromium = elements.Rows[3];
            // Trace of the iron line of b.txt: with no flag, Flag is DBNull. The result 68.1 is
            // kept both as a number and as its text, and the "(0.2)" error loses its parentheses
            // and becomes 0.2.
            Assert.Equal(new object[] { "Iron", 26, DBNull.Value, 68.1, "68.1", "%", 0.2, "%" },
                new[] { iron["ElementName"], iron["AtomicNumber"], iron["Flag"], iron["Result"], iron["ResultReported"], iron["ResultUnits"], iron["AbsError"], iron["AbsErrorUnits"] });
            // Trace of "< 0.01": the "<" goes into Flag, the number 0.01 into Result, and
            // ResultReported keeps the text without the space.
            Assert.Equal(new object[] { "<", 0.01, "<0.01", 0.001 },
                new[] { chromium["Flag"], chromium["Result"], chromium["ResultReported"], chromium["AbsError"] });
            // The file's Line column is read past and not kept in the table.
            Assert.False(elements.Columns.Contains("Line"));
            // Browsing also fills the element selection with each element seen, in the order first
            // met.
            Assert.Equal(new ArrayList { "Fe", "Cr" }, fileParams.GetElemSelect.GetSelectedElements());
        }

        [Fact]
        public void QueryReadsTheChosenSampleAndAppendAddsToIt()
        {
            FileParams fileParams;
            BSTier bsTier = TwoFiles(out fileParams);
            fileParams.SampleIDs.Add(2);

            DataSet data = bsTier.Acquire(AcquisitionType.Query);
            Assert.Equal(new[] { "Steel B" }, Column(data.Tables["Samples"], "SampleName"));
            // Result holds only the number, so chromium's "<" flag does not appear here.
            Assert.Equal(new[] { "68.1", "0.01" }, Column(data.Tables["Elements"], "Result"));
            // The Samples table is related to Elements, so a sample row reaches its two element
            // rows through GetChildRows.
            Assert.Equal(2, data.Tables["Samples"].Rows[0].GetChildRows("Elements").Length);

            // The ID is replaced in place, so Append reads only sample 1.
            fileParams.SampleIDs[0] = 1;
            // Append returns the same DataSet the query built, with the new sample added after the
            // one already there.
            Assert.Same(data, bsTier.Acquire(AcquisitionType.Append));
            Assert.Equal(new[] { "Steel B", "Steel A" }, Column(data.Tables["Samples"], "SampleName"));
            Assert.Equal(2, data.Tables["Samples"].Rows[1].GetChildRows("Elements").Length);
        }

        [Fact]
        public void QueryKeepsTheElementOrderAndSubset()
        {
            FileParams fileParams;
            BSTier bsTier = TwoFiles(out fileParams);
            // Browsing first fills the element selection with Fe and Cr, as the first test shows,
            // before the order and subset settings are applied.
            bsTier.GetBrowserData();
            fileParams.SampleIDs.Add(1);

            fileParams.GetElemOrder.IsApplyElemOrder = true;
            fileParams.GetElemOrder.Order.AddRange(new[] { "Cr", "Fe" });
            // The order given, Cr then Fe, overrides the file order of Fe then Cr.
            Assert.Equal(new[] { "Cr", "Fe" }, Column(bsTier.Acquire(AcquisitionType.Query).Tables["Elements"], "Element"));

            // Ordering is turned off so that the subset check sees file order; with Fe unselected,
            // only Cr is left.
            fileParams.GetElemOrder.IsApplyElemOrder = false;
            fileParams.GetElemSelect.IsApplySubsetElements = true;
            fileParams.GetElemSelect.SetSelected("Fe", false);
            Assert.Equal(new[] { "Cr" }, Column(bsTier.Acquire(AcquisitionType.Query).Tables["Elements"], "Element"));
        }

        [Fact]
        public void LinesAroundTheBlocksAreReadOrPassedOver()
        {
            // A sample line that starts with a tab, and a note after blank lines past the result block
            string noted = ResultFiles.Write(mFolder, "noted.txt", "Steel A", "70.5");
            // Trace: "\nMethod" becomes "\n\tMethod", and a "Printed by" note follows the blank
            // lines that end the file.
            File.WriteAllText(noted, File.ReadAllText(noted).Replace("\nMethod", "\n\tMethod") + "\nPrinted by\tLab 1\n");
            // The last element line ends the file
            string unended = ResultFiles.Write(mFolder, "unended.txt", "Steel B", "68.1");
            // The trailing newlines are trimmed, so the chromium line has no line ending.
            File.WriteAllText(unended, File.ReadAllText(unended).TrimEnd('\n'));
            FileParams fileParams;
            BSTier bsTier = ResultFiles.Connect("Samples File", out fileParams, noted, unended);

            DataSet data = bsTier.GetBrowserData();
            // Method is still read for both files, so the leading tab doesn't hide the sample
            // line.
            Assert.Equal(new[] { "Fe-Base", "Fe-Base" }, Column(data.Tables["Samples"], "Method"));
            // The note after the result block adds no element row, and the unended last line is
            // still read.
            Assert.Equal(new[] { "Fe", "Cr", "Fe", "Cr" }, Column(data.Tables["Elements"], "Element"));

            fileParams.SampleIDs.AddRange(new[] { 1, 2 });
            fileParams.GetElemOrder.IsApplyElemOrder = true;
            fileParams.GetElemOrder.Order.AddRange(new[] { "Cr", "Fe" });
            // The order is applied within each sample: Cr then Fe for sample 1, then again for
            // sample 2.
            Assert.Equal(new[] { "Cr", "Fe", "Cr", "Fe" }, Column(bsTier.Acquire(AcquisitionType.Query).Tables["Elements"], "Element"));
        }

        [Fact]
        public void AppendNeedsEarlierData()
        {
            FileParams fileParams;
            BSTier bsTier = TwoFiles(out fileParams);
            fileParams.SampleIDs.Add(1);
            // No query has run yet, so there is no earlier data set, and both Append and
            // QueryAppend throw.
            Assert.Throws<BSTierException>(() => bsTier.Acquire(AcquisitionType.Append));
            Assert.Throws<BSTierException>(() => bsTier.Acquire(AcquisitionType.QueryAppend));
        }

        [Fact]
        public void MissingOrDamagedFileGivesErrorNamingIt()
        {
            string missing = Path.Combine(mFolder, "missing.txt");
            FileParams fileParams;
            // The second path is never written, so browsing fails on it even though the first file
            // reads fine.
            BSTier bsTier = ResultFiles.Connect("Samples File", out fileParams, ResultFiles.Write(mFolder, "a.txt", "Steel A", "70.5"), missing);
            BSTierException e = Assert.Throws<BSTierException>(() => bsTier.GetBrowserData());
            Assert.Equal("Failed getting Browser Data", e.Message);
            // The outer message stays general, while the inner DataTierException carries the path
            // of the file that failed.
            Assert.Contains(missing, Assert.IsType<DataTierException>(e.InnerException).Message);

            // A result given as text that isn't a number
            string damaged = ResultFiles.Write(mFolder, "damaged.txt", "Steel C", "7x");
            // Only the query is run on this file; its failure carries a different outer message
            // from the browse failure above.
            bsTier = ResultFiles.Connect("Samples File", out fileParams, damaged);
            fileParams.SampleIDs.Add(1);
            e = Assert.Throws<BSTierException>(() => bsTier.Acquire(AcquisitionType.Query));
            Assert.Equal("Failed getting Session Data", e.Message);
            Assert.Contains(damaged, Assert.IsType<DataTierException>(e.InnerException).Message);
        }

        [Fact]
        public void TestConnectionNeedsTheFile()
        {
            FileParams fileParams;
            BSTier bsTier = TwoFiles(out fileParams);
            // The connection test passes while the connected file exists, and File is the only
            // provider offered.
            bsTier.TestConnection();
            Assert.Equal(new[] { ProviderType.File }, bsTier.GetProviderList());

            // Connect uses the first file for the connection, so deleting a.txt makes the
            // connection test fail.
            File.Delete(Path.Combine(mFolder, "a.txt"));
            Assert.Throws<BSTierException>(() => bsTier.TestConnection());
        }

        [Fact]
        public void SavedSessionComesBackWithItsChoices()
        {
            FileParams fileParams;
            BSTier bsTier = TwoFiles(out fileParams);
            bsTier.GetBrowserData();
            fileParams.SampleIDs.Add(2);
            fileParams.GetElemSelect.IsApplySubsetElements = true;
            fileParams.GetElemSelect.SetSelected("Fe", false);
            MemoryStream stream = new MemoryStream();
            // The stream holds the sample choice and the subset with Fe unselected, and it is
            // rewound before being read back.
            fileParams.Save(stream);
            stream.Position = 0;

            // IsType checks the exact type, so the Samples File tier restores a plain FileParams
            // and not a subclass.
            FileParams restored = Assert.IsType<FileParams>(bsTier.StartSession(stream));
            Assert.Equal(new ArrayList { 2 }, restored.SampleIDs);
            Assert.True(restored.GetElemSelect.IsApplySubsetElements);
            // The restored selection lists only Cr, so the unselected Fe came back from the
            // stream.
            Assert.Equal(new ArrayList { "Cr" }, restored.GetElemSelect.GetSelectedElements());

            // Three stray bytes cannot be read as a session, which gives this outer message.
            BSTierException e = Assert.Throws<BSTierException>(() => bsTier.StartSession(new MemoryStream(new byte[] { 1, 2, 3 })));
            Assert.Equal("Failed reading Query Parameters", e.Message);

            // A stream that holds anything else is refused before it is built
            stream = new MemoryStream();
            // A well-formed BinaryFormatter stream holding a Hashtable, so the failure comes from
            // the type it holds and not from broken bytes.
            new BinaryFormatter().Serialize(stream, new Hashtable());
            stream.Position = 0;
            e = Assert.Throws<BSTierException>(() => bsTier.StartSession(stream));
            Assert.IsType<SerializationException>(e.InnerException);
        }

        [Fact]
        public void FileParamsRules()
        {
            FileParams fileParams = new FileParams();
            string older = ResultFiles.Write(mFolder, "older.txt", "Steel A", "70.5");
            string newer = ResultFiles.Write(mFolder, "newer.txt", "Steel B", "68.1");
            // The file named "newer" was added first, and by name it sorts ahead of "older". The
            // older-first result therefore shows that FileListSort orders by last write time.
            File.SetLastWriteTime(older, new DateTime(2026, 1, 1));
            fileParams.FileListAdd(newer);
            fileParams.FileListAdd(older);
            fileParams.FileListSort();
            Assert.Equal(new ArrayList { older, newer }, fileParams.GetFileList);

            fileParams.TypeListClear();
            // The type list is cleared and then filled with duplicates on purpose: Single, Single,
            // Average, Single.
            foreach (string type in new[] { "Single", "Single", "Average", "Single" })
                fileParams.TypeListAdd(type);
            string next;
            // Counting from 1, the type after position 2 is Average at position 3; past the fourth
            // and last entry there is none, which gives -1.
            Assert.Equal(3, fileParams.GetNextType(out next, 2));
            Assert.Equal("Average", next);
            Assert.Equal(-1, fileParams.GetNextType(out next, 4));
            Assert.Equal(2, fileParams.FindType("Single", 2));
            Assert.Equal(-1, fileParams.FindType("Average", 2));
            Assert.Equal(1, fileParams.FindFirstSingle("Single", 3));
            Assert.Equal(-1, fileParams.FindFirstSingle("Single", 4));

            // The end-of-file line count is kept per file, and a file with no count gives -1.
            fileParams.EOFLineCntAdd(older, 12);
            Assert.Equal(12, fileParams.GetEOFLineCnt(older));
            Assert.Equal(-1, fileParams.GetEOFLineCnt(newer));
            // A second count for the same file is refused with ArgumentException instead of
            // replacing the first.
            Assert.Throws<ArgumentException>(() => fileParams.EOFLineCntAdd(older, 13));
            // After clearing, every file is back to -1.
            fileParams.EOFLineCntClear();
            Assert.Equal(-1, fileParams.GetEOFLineCnt(older));
        }
    }
}
