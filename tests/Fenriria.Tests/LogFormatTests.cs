/*
 * Writes sample log files and opens each the way the viewer does: FileSource.CreateFromSource
 * wraps the path, LogParser.CreateFromSource picks a parser for the content, and a sink collects
 * the entries. The tests check which parser each format gets, reading through compression tools,
 * how unusual lines split into columns, merging of sources, filter expressions, entry analysis and
 * watching a growing file. The synchronize hook is set to run delegates inline, so no main-thread
 * loop is needed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Fenriria.Lib.Common;
using WelreMex.Common;
using Xunit;

namespace Fenriria.Tests
{
    public class LogFormatTests
    {
        /// <summary>
        /// Collects what a parser delivers; Completed lets a test block until loading ends.
        /// </summary>
        internal class Sink : ILogEntrySink
        {
            public readonly List<LogEntry> Entries = new List<LogEntry>();
            public readonly ManualResetEventSlim Completed = new ManualResetEventSlim();
            public void LoadingCompleted() => Completed.Set();
            /// <summary>
            /// The lock guards Entries because new entries may arrive on a thread other than the
            /// one reading the list.
            /// </summary>
            public void NewLogEntries(List<LogEntry> entries) { lock (Entries) Entries.AddRange(entries); }
        }

        /// <summary>
        /// Opens a file as FormLogView does: its FileSource, the parser that takes it, the sink.
        /// </summary>
        internal static List<LogEntry> Load(string path, out ILogEntrySource parser)
        {
            // Synchronized work runs directly on the calling thread, since no loop here drains a
            // queue.
            CommonThread.OnInvokeOnMainThread = d => d.DynamicInvoke();
            parser = LogParser.CreateFromSource(FileSource.CreateFromSource(path));
            Assert.NotNull(parser);
            var sink = new Sink();
            // The sink is attached before Activate so that no entries are delivered before it is
            // in place.
            parser.Sink = sink;
            parser.Activate();
            // Waits up to ten seconds for LoadingCompleted before the list is returned.
            Assert.True(sink.Completed.Wait(10000));
            return sink.Entries;
        }

        internal static List<LogEntry> Load(string name, string text) => Load(ViewerTests.WriteLog(name, text), out _);

        [Theory]
        [InlineData("20240501_Trace.log", "10:15:30,123;INFO;Main;1;0;42;Application started\ncontinued\n", "TelnoBexParser", "Application started")]
        [InlineData("20240501.log", "Time;Level;Message\n10:00:00,123;INFO;hello\n", "CsvParser", "hello")]
        [InlineData("20240501.log", "\"TimeStamp\";\"Level\";\"Message\"\n\"2024-05-01 10:00:00\";\"INFO\";\"hello\"\n", "ProLog2LogParser", "hello")]
        [InlineData("E.MIL.20240501.log", "2024-05-01 10:00:00.123;A;<Msg a=\"1\"><B>x</B></Msg>\n", "ProLog2EmilParser", "x")]
        [InlineData("20240501.lxml", "<Container TimeStamp=\"2024-05-01T10:00:00+02:00\" Tag=\"T1\" Group=\"G1\">\n<Msg>hi</Msg></Container>\n", "ProLog2LxmlParser", "hi")]
        [InlineData("20240501.log", "Robot log\n------------------\n\n[10:00:00,123 ] Robot: [E] Gripper error\n", "ScalaLogParser", "Gripper error")]
        [InlineData("error.log", "[Wed Jun 11 15:15:51.399859 2025] [mpm_prefork:notice] [pid 5714:tid 5714] SIGHUP received.\n\n[Wed Jun 11 15:15:52.000000 2025] [core:error] [pid 5714:tid 5714] second\n", "ApacheLogParser", "second")]
        [InlineData("20240501.logjson", "{\"TimeStamp\":\"2024-05-01T10:00:00\",\"Text\":\"hello\"}\n", "LogJsonParser", "hello")]
        [InlineData("20240501.err", "10:00:00,000 Gripper error\n", "SelectParser", "Gripper error")]
        public void EachFormatIsReadByItsParser(string name, string text, string parserName, string lastText)
        {
            var entries = Load(ViewerTests.WriteLog(name, text), out var parser);
            // The parser is identified by type name, so the choice depends on both file name and
            // content.
            Assert.Equal(parserName, parser.GetType().Name);
            Assert.NotEmpty(entries);
            // The last entry's fields are joined, so the expected text may sit in any column.
            Assert.Contains(lastText, string.Join("|", entries.Last().Data));
        }
    
        private static string Compress(string tool, string arguments, string path)
        {
            // The tool runs in the log's directory so that its relative arguments name the file
            // written there; the call waits until it exits.
            using (var p = Process.Start(new ProcessStartInfo(tool, arguments) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(path) }))
                p.WaitForExit();
            return path;
        }

        [Fact]
        public void CompressedLogsAreReadThroughTheirTools()
        {
            const string line = "10:15:30,123;INFO;Main;1;0;42;Application started\n";
            var plain = ViewerTests.WriteLog("20240501_Trace.log", line);
            // bzip2 -k keeps the plain file and writes a .bz2 beside it, which is then renamed to
            // the .logbz2 extension.
            var bz2 = Compress("/bin/bzip2", "-k 20240501_Trace.log", plain);
            File.Move(bz2 + ".bz2", Path.ChangeExtension(plain, ".logbz2"));
            Assert.Equal("Application started", Load(Path.ChangeExtension(plain, ".logbz2"), out var parser).Single().Data.Last());
            // The source type shows that the file was read through the bzip2 tool.
            Assert.Equal("Bzip2Source", ((LogParser)parser).Source.GetType().Name);

            // 7zr writes the .log7z archive directly, so no rename is needed.
            var szip = Compress("/usr/bin/7zr", "a 20240501_Trace.log7z 20240501_Trace.log", plain);
            Assert.Equal("Application started", Load(Path.ChangeExtension(plain, ".log7z"), out parser).Single().Data.Last());
            Assert.Equal("SzipSource", ((LogParser)parser).Source.GetType().Name);
        }

        [Fact]
        public void LinesOfUnusualShapeKeepTheirColumns()
        {
            var apache = Load("error.log", "[Wed Jun 11 15:15:51.399859 2025] [mpm_prefork:notice] [pid 5714] SIGHUP received.  Attempting to restart\n").Single();
            // Without a tid the fourth column stays empty, so the message still lands in the last
            // column.
            Assert.Equal(new[] { "mpm_prefork", "notice", "5714", "", "SIGHUP received.  Attempting to restart" }, apache.Data);
            // A line with no header splits after the timestamp into level and text.
            Assert.Equal(new[] { "A", "hello" }, Load("20240501.log", "10:00:00,000;A;hello\n").Single().Data);
            // Only one entry results: the line without "Robot:" and the line continuing it produce
            // none, and the next line starts the single entry.
            Assert.Equal("next", Load("20240501.log", "Robot log\n------------------\n\n[10:00:00,123 ] no module\ncontinued\n[10:00:01,000 ] Robot: [E] next\n").Single().Data.Last());
            // The first line, stamped 00:00:00,000, supplies the column names, which follow a
            // leading Time column.
            Load(ViewerTests.WriteLog("WKAnlage_20240501.ein", "00:00:00,000 Barcode; Pzn; Lot No\n10:00:00,000 4150123;123;L1\n"), out var wk);
            Assert.Equal(new[] { "Time", "Barcode", "Pzn", "Lot No" }, wk.Context.Columns);
        }

        [Fact]
        public void SelectEinSplitsTheParenthesesIntoBayShelfAndSlot()
        {
            var entry = Load("20240501.ein", "10:00:00,000 Barcode: 4150123 Pzn: 1234567 Lot: L1 Expiry: 2025-12 (1,2,3) Leave: 1234567890123456789012 Enter: 1234567890123456789012 stored\n").Single();
            // The three numbers in parentheses become the fields at positions 4, 5 and 6 of Data.
            Assert.Equal(new[] { "1", "2", "3" }, entry.Data.Skip(4).Take(3));
            // The date comes from the file name and the time from the line: 2024-05-01 with
            // 10:00:00.
            Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), entry.TimeStamp);
        }

        [Fact]
        public void CombinedViewRestrictedToOneSourceShowsThatSourcesEntries()
        {
            Load(ViewerTests.WriteLog("20240501_Trace.log", "10:00:00,000;INFO;A;1;0;1;first\n10:00:02,000;INFO;A;1;0;1;third\n"), out var a);
            Load(ViewerTests.WriteLog("20240501_Trace.log", "10:00:01,000;INFO;B;1;0;1;second\n"), out var b);
            // A trace parser starts with one column filter per level, from FATAL down to DEBUG.
            Assert.Equal(new[] { "FATAL", "ERROR", "WARN", "INFO", "DEBUG" }, a.Filter.ColumnFilter.Select(f => f.Name));
            ILogEntrySource merged = new MergedLogParser(new List<ILogEntrySource> { a, b });
            // The merged view orders entries from both sources by timestamp: 10:00:00, 10:00:01,
            // 10:00:02.
            Assert.Equal(new[] { "first", "second", "third" }, merged.GetFilteredEntries((i, n) => { }).Select(e => e.Data.Last()));

            // Adding the first predefined filter limits the merged view to the first source's
            // entries.
            merged.Filter.ColumnFilter.Add(merged.PredefinedFilters[0]);
            Assert.Equal(new[] { "first", "third" }, merged.GetFilteredEntries((i, n) => { }).Select(e => e.Data.Last()));
        }

        [Fact]
        public void FilterExpressionsAndColumnFilters()
        {
            var entries = Load("20240501.log", "Time;Level;Message\n10:00:00,000;INFO;start motor\n10:00:01,000;ERROR;motor stalled\n10:00:02,000;INFO;stop\n");
            // Returns the message column of each entry the filter lets through.
            string[] Shown(LogFilter f) => entries.Where(f.Fits).Select(e => e.Data.Last()).ToArray();

            // A bare term matches any column, so NOT ERROR hides only the ERROR line.
            Assert.Equal(new[] { "start motor", "stop" }, Shown(new LogFilter { Text = "NOT ERROR" }));
            // Braces group terms; COL1:error matches the ERROR level regardless of case, so only
            // "motor stalled" fits the AND, and "stop" fits the OR.
            Assert.Equal(new[] { "motor stalled", "stop" }, Shown(new LogFilter { Text = "stop OR {motor AND COL1:error}" }));
            Assert.Equal(new[] { "motor stalled" }, Shown(new LogFilter { Text = "COL1:ERROR" }));

            var byColumn = new LogFilter();
            // A column filter for INFO in column 0, the level column, shows only the INFO lines.
            byColumn.ColumnFilter.Add(new LogFilterDefinition("INFO", 0));
            Assert.Equal(new[] { "start motor", "stop" }, Shown(byColumn));
            // The start bound hides earlier entries, and the INFO filter still hides the ERROR
            // entry at that time.
            byColumn.StartTimeStamp = entries[1].TimeStamp;
            Assert.Equal(new[] { "stop" }, Shown(byColumn));
        }
    
        [Fact]
        public void AnalysisOfAnEmilEntryIsItsXmlTree()
        {
            var entries = Load(ViewerTests.WriteLog("E.MIL.20240501.log", "2024-05-01 10:00:00.123;A;<Msg a=\"1\"><B>x</B></Msg>\n"), out var parser);
            var done = new ManualResetEventSlim();
            LogAnalysis analysis = null;
            // Analyze answers through a callback, so the event is used to wait for it.
            parser.Analyze(entries.Single(), a => { analysis = a; done.Set(); });
            Assert.True(done.Wait(5000));
            // The subject of the analysis is the entry's XML payload as an element, so XPath can
            // reach its attributes.
            var root = Assert.IsAssignableFrom<System.Xml.XmlElement>(analysis.Subject);
            Assert.Equal("1", root.SelectSingleNode("//Msg/@a").Value);
        }

        [Fact]
        public void ObservedFileDeliversAppendedLines()
        {
            var path = ViewerTests.WriteLog("20240501_Trace.log", "10:15:30,123;INFO;Main;1;0;42;first\n");
            CommonThread.OnInvokeOnMainThread = d => d.DynamicInvoke();
            ILogEntrySource parser = LogParser.CreateFromSource(FileSource.CreateFromSource(path));
            var sink = new Sink();
            parser.Sink = sink;
            // Observation is switched on before Activate so that lines appended later are
            // delivered.
            parser.ObserveSource = true;
            parser.Activate();
            Assert.True(ViewerTests.PumpUntil(() => sink.Entries.Count == 1));
            File.AppendAllText(path, "10:15:31,000;INFO;Main;1;0;42;second\n");
            Assert.True(ViewerTests.PumpUntil(() => sink.Entries.Count == 2));
            // Observation is switched off before the source is closed.
            parser.ObserveSource = false;
            parser.CloseSource();
        }
    }
}
