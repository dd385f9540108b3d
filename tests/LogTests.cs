/*
 * xUnit tests that write through Log into a fresh temporary folder and read the files back. Each
 * test gets its own folder from the constructor, and Dispose deletes it with everything in it.
 * LogFile predicts today's path, which is Log, then the type, then yyyyMM, then an optional prefix
 * and yyyy-MM-dd.log. AssertEntry checks one entry's framing: a dash line, one stamped line per
 * item, a dash line and then a trailing newline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace FilesOperation.Tests
{
    public class LogTests : IDisposable
    {
        private const string Dashes = "----------------------------------";

        /// <summary>
        /// Items are joined into this regex unescaped, so they must hold no regex metacharacters.
        /// </summary>
        private const string Stamp = @"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d:\d{3}\]  ";

        /// <summary>
        /// A new empty folder for each test, ending with a separator as Log wants.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public LogTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Today's file under root\Log\type\yyyyMM\ (under root\yyyyMM\ for a null type).
        /// </summary>
        private static string LogFile(string root, string type, string prefix = "")
        {
            // A null type stands for the layout with no Log folder, where the month folder sits
            // right under root.
            string folder = type == null ? root : Path.Combine(root, "Log", type);
            return Path.Combine(folder, DateTime.Now.ToString("yyyyMM"), prefix + DateTime.Now.ToString("yyyy-MM-dd") + ".log");
        }

        private static string[] ReadLines(string path)
        {
            // A file that ends with a newline splits into a last empty string, which AssertEntry
            // expects.
            return File.ReadAllText(path).Split(Environment.NewLine);
        }

        /// <summary>
        /// Asserts that the file holds exactly one entry with these items.
        /// </summary>
        private static void AssertEntry(string path, params string[] items)
        {
            string[] lines = ReadLines(path);
            // With two items the count is a dash line, two stamped lines, a dash line and the
            // empty tail, so 2 + 3 = 5.
            Assert.Equal(items.Length + 3, lines.Length);
            Assert.Equal(Dashes, lines[0]);
            for (int i = 0; i < items.Length; i++)
            {
                Assert.Matches(Stamp + items[i] + "$", lines[i + 1]);
            }
            Assert.Equal(Dashes, lines[items.Length + 1]);
            Assert.Equal("", lines[items.Length + 2]);
        }

        [Fact]
        public void WriteErrorLog_WritesInnermostCauseThenOuterException()
        {
            Exception caught = null;
            try
            {
                try
                {
                    throw new InvalidOperationException("root cause");
                }
                catch (Exception inner)
                {
                    throw new ApplicationException("outer failure", inner);
                }
            }
            catch (Exception ex)
            {
                caught = ex;
            }

            Log.GetIns(root).WriteErrorLog(caught, Log.LogType.Error);

            string[] lines = ReadLines(LogFile(root, "Error"));
            Assert.Equal(Dashes, lines[0]);
            // This stamp allows one to three millisecond digits, unlike the stricter Stamp
            // constant. The first line must hold the innermost message, not the outer one.
            Assert.Matches(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d:\d{1,3}\]  Error Msg：root cause$", lines[1]);
            Assert.Matches("  Stack：.*" + nameof(WriteErrorLog_WritesInnermostCauseThenOuterException), lines[2]);
            // The outer exception's lines are checked only by their endings: the Ect line, then
            // its message, source and a stack trace naming this method.
            Assert.EndsWith("  Ect：Error", lines[3]);
            Assert.EndsWith("  outer failure", lines[4]);
            Assert.EndsWith("  " + caught.Source, lines[5]);
            Assert.Contains(nameof(WriteErrorLog_WritesInnermostCauseThenOuterException), lines[6]);
            Assert.Equal(Dashes, lines[7]);
        }

        [Fact]
        public void WriteReadmeLog_WritesOneTimestampedLinePerItemIntoTheTypeFolder()
        {
            Log log = Log.GetIns(root);

            log.WriteReadmeLog(new ArrayList { "first", 2 }, Log.LogType.System);
            log.WriteReadmeLog(new List<string> { "bad query" }, Log.LogType.SqlError);

            AssertEntry(LogFile(root, "System"), "first", "2");
            AssertEntry(LogFile(root, "SqlError"), "bad query");
        }

        [Fact]
        public void WriteReadmeLog_WithName_WritesIntoTheNamedDailyFile()
        {
            Log.GetIns(root).WriteReadmeLog(new ArrayList { "named" }, Log.LogType.Error, "job");

            AssertEntry(LogFile(root, "Error", "job_"), "named");
            // A named entry goes only to the file with the "job_" prefix, so the plain daily file
            // must not exist.
            Assert.False(File.Exists(LogFile(root, "Error")));
        }

        [Fact]
        public void Instances_WriteUnderTheBaseDirectoryOrTheGivenFolder()
        {
            string marker = Guid.NewGuid().ToString("N");
            // GetIns() with no folder writes under the application base directory, outside root.
            // The finally block removes that Log folder, and the marker picks this run's entry out
            // of anything already in it.
            string baseLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            try
            {
                Log.GetIns().WriteReadmeLog(new List<string> { marker }, Log.LogType.System);
                new Log(root).WriteReadmeLog(new List<string> { marker }, Log.LogType.System);

                Assert.Contains(marker, File.ReadAllText(LogFile(AppDomain.CurrentDomain.BaseDirectory, "System")));
                AssertEntry(LogFile(root, "System"), marker);
            }
            finally
            {
                if (Directory.Exists(baseLog))
                {
                    Directory.Delete(baseLog, true);
                }
            }
        }

        [Fact]
        public void EntriesOfOneDay_AppendToOneFile()
        {
            Log.GetIns(root).WriteReadmeLog(new List<string> { "one" }, Log.LogType.System);
            Log.GetIns(root).WriteReadmeLog(new List<string> { "two" }, Log.LogType.System);

            string[] lines = ReadLines(LogFile(root, "System"));
            // Two entries of one item each give 3 + 3 lines plus the empty tail, which is 7. The
            // second entry's dash line is at index 3.
            Assert.Equal(7, lines.Length);
            Assert.EndsWith("]  one", lines[1]);
            Assert.Equal(Dashes, lines[3]);
            Assert.EndsWith("]  two", lines[4]);
        }

        [Fact]
        public void Failures_LoseTheEntryWithoutReachingTheCaller()
        {
            Log log = Log.GetIns(root);

            log.WriteReadmeLog((ArrayList)null, Log.LogType.System);
            log.WriteReadmeLog((List<string>)null, Log.LogType.System);
            log.WriteReadmeLog((ArrayList)null, Log.LogType.System, "job");
            // Null lists must throw nothing and create no folders or files at all.
            Assert.Empty(Directory.GetFileSystemEntries(root));

            // A file where the log folder should be: the folder can't be made.
            File.WriteAllText(root + "blocked", "");
            // The log path runs through a file, so the folder can't be created. The call must
            // still return normally, leaving only that file in root.
            Log.GetIns(root + "blocked" + Path.DirectorySeparatorChar).WriteErrorLog(new Exception("lost"), Log.LogType.Error);
            Assert.Equal(new[] { root + "blocked" }, Directory.GetFileSystemEntries(root));
        }

        [Fact]
        public void UnnamedLogType_PutsTheMonthFolderRightUnderLogPath()
        {
            // Casting 5 gives a value with no named member, which drops the Log and type folders
            // from the path.
            Log.GetIns(root).WriteReadmeLog(new List<string> { "odd" }, (Log.LogType)5);

            AssertEntry(LogFile(root, null), "odd");
            Assert.False(Directory.Exists(Path.Combine(root, "Log")));
        }
    }
}
