/*
 * Base for log parsers that turn lines from a LogSource into LogEntry objects, keep them in a list
 * and forward them to an ILogEntrySink. A source pushes lines through NewLogLines. A subclass's
 * ProcessNewLines parses them and hands batches to ProcessNewEntries, which stores each batch,
 * optionally pre-filters it and passes the filtered batch to the sink through
 * CommonThread.Synchronize. CreateFromSource picks the parser class by reflection, asking each
 * LogParser subclass that has a public static CanHandleSource(source, header). The entry list is
 * shared state, guarded by locking on itself, and adding or clearing entries drops the cached
 * hash.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelreMex.Common.Tools;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Fenriria.Lib.Common;

namespace WelreMex.Common
{
    #region Log entry database

    abstract class LogParser : IDisposable, ILogEntrySource, ILogLineSink
    {
        protected List<LogEntry> m_Entries = new List<LogEntry>();
        /// <summary>
        /// Holds the SHA-1 of the entry time stamps as hex text. Null or empty means it must be
        /// recomputed, and it is set back to null whenever entries are added or cleared.
        /// </summary>
        private string m_CachedHash = null;

        #region Members

        protected LogContext m_Context;
        /// <summary>
        /// The last id handed out. It is pre-incremented, so the first numbered entry gets 1.
        /// </summary>
        private int m_Id;
        /// <summary>
        /// Set by Reset when prefilter mode starts. Entries rejected by Filter are then dropped
        /// while loading instead of being stored.
        /// </summary>
        private bool m_PreFilter;
        /// <summary>
        /// German culture, used by GetTimeSpan so a comma is read as the fraction separator.
        /// </summary>
        protected static CultureInfo m_TimeSpanCulture = CultureInfo.GetCultureInfo("de");

        #endregion

        #region Properties

        /// <summary>
        /// The stamp of the last entry of the latest batch, taken before filtering, so it shows how
        /// far loading has got even when that entry is dropped.
        /// </summary>
        public DateTime CurrentTimeStamp { get; private set; }

        public int DroppedEntries { get; private set; }
        public LogFilter Filter { get; }

        public virtual int HeaderSize => 0;

        /// <summary>
        /// Taken from a FileSource or MergedSource; any other source yields today's date.
        /// </summary>
        protected DateTime LogDate
        {
            get
            {
                var fileSource = Source as FileSource; 
                if (fileSource != null)
                    return fileSource.LogDate;

                var mergedSource = Source as MergedSource;
                return mergedSource?.LogDate ?? DateTime.Today;
            }
        }

        /// <summary>
        /// Taken from the last stored entry, so it relies on entries being appended in time order.
        /// With no entries it returns DateTime.MaxValue, while OldestTimeStamp returns MinValue.
        /// </summary>
        public virtual DateTime NewestTimeStamp
        {
            get
            {
                lock (m_Entries)
                {
                    return m_Entries.Count > 0 ? m_Entries[m_Entries.Count - 1].TimeStamp : DateTime.MaxValue;
                }
            }
        }

        public virtual DateTime OldestTimeStamp
        {
            get
            {
                lock (m_Entries)
                {
                    return m_Entries.Count > 0 ? m_Entries[0].TimeStamp : DateTime.MinValue;
                }
            }
        }

        public virtual List<LogFilterDefinition> PredefinedFilters => new List<LogFilterDefinition>();

        public ILogEntrySink Sink { get; set; }

        public LogSource Source { get; private set; }

        #endregion

        #region ILogEntrySource

        void ILogEntrySource.Activate()
        {
            // Loading starts here; the source then pushes lines back through NewLogLines.
            Source.Load();
        }

        void ILogEntrySource.Analyze(LogEntry entry, Action<LogAnalysis> callback)
        {
            Analyze(entry, callback);
        }

        string ILogEntrySource.CalcHash()
        {
            if (string.IsNullOrEmpty(m_CachedHash))
            {
                using (var stream = new MemoryStream())
                {
                    using (var writer = new StreamWriter(stream))
                    {
                        lock (m_Entries)
                        {
                            // for large files sub sample the time for speeding up the hash calculation.
                            int sample = (m_Entries.Count > 200000) ? m_Entries.Count / 10000 : 1;
                            // With 500000 entries the sample is 50, so 10000 stamps are hashed.
                            // With 200000 or fewer entries, every stamp is hashed.
                            for (int idx = 0; idx < m_Entries.Count; idx += sample)
                                writer.WriteLine(m_Entries[idx].TimeStamp.TimeToInt());
                        }

                        // compute the hash of the written time stamps.
                        writer.Flush();
                        // Rewinds so ComputeHash reads the written stamps from the start; after
                        // writing, the position is at the end.
                        stream.Seek(0, SeekOrigin.Begin);
                        using (var cng = new SHA1Cng())
                        {
                            var hash = cng.ComputeHash(stream);
                            // BitConverter gives hyphen-separated uppercase hex pairs.
                            m_CachedHash = BitConverter.ToString(hash);
                        }
                    }
                }               
            }
            return m_CachedHash;
        }

        void ILogEntrySource.CloseSource()
        {
            Source.Close();
        }

        LogSource ILogEntrySource.DuplicateSource()
        {
            // Only file sources can be duplicated, by creating a fresh source from the same file
            // name.
            if (!(Source is FileSource))
                return null;

            return FileSource.CreateFromSource((Source as FileSource).FileName);
        }

        List<LogContextActions> ILogEntrySource.GetContextActions(LogEntry entry)
        {
            return GetContextActions(entry);
        }

        List<LogEntry> ILogEntrySource.GetFilteredEntries(Action<int, int> progress)
        {
            var filteredEntries = new List<LogEntry>();
            lock (m_Entries)
            {
                // The list is pre-sized with nulls so each parallel iteration can write its match at
                // the same index, which keeps the original order without sorting. It is sized under
                // the lock, so entries added meanwhile cannot outgrow it.
                filteredEntries.AddRange(Enumerable.Repeat((LogEntry)null, m_Entries.Count)); // This fills the need to have as many empty items inserted into the list as there are m_Entries.
                int cnt = 0;
                // define a local function to check a log entry for filtering in a parallel for statement. Result is stored at the
                // particular location with the result list.
                int total = m_Entries.Count;
                // cnt counts finished checks across threads. lockobj serializes the progress calls
                // so the callback never runs concurrently, though done values may arrive out of
                // order.
                var lockobj = new object();
                Parallel.For(0, m_Entries.Count, t =>
                {
                    int done = Interlocked.Increment(ref cnt);
                    lock (lockobj)
                        progress(done, total);
                    if (Filter.Fits(m_Entries[t]))
                    {
                        lock (filteredEntries)
                        {
                            filteredEntries[t] = m_Entries[t];
                        }
                    }
                });
            }
            
            // finally remove all items in the resulting list that are null (were rejected by the filter function in the loop above).
            filteredEntries.RemoveAll(e => (e == null));
            return filteredEntries;
        }

        void ILogEntrySource.IgnoreFilter(List<int> logIds)
        {
            lock (m_Entries)
            {
                foreach (var id in logIds)
                {
                    // A linear search for each id, so the cost grows with ids times entries. Ids
                    // that are not found are skipped.
                    var le = m_Entries.Find((logEntry) => logEntry.Id == id);
                    if (le != null) le.IgnoreFilter = true;
                }
            }
        }

        void ILogEntrySource.InitiatePrefilterMode(LogSource source, DateTime start, DateTime end)
        {
            // Reset detaches and disposes the current source, clears the entries and switches
            // prefilter mode on before the new source and time range are set.
            Reset();
            Filter.StartTimeStamp = start;
            Filter.EndTimeStamp = end;
            Source = source;
            // Attaching this parser as sink makes the new source push its lines here.
            Source.Sink = this;
        }

        void ILogEntrySource.InitiatePrefilterMode(List<LogSource> sources)
        {
            Reset();
            Filter.StartTimeStamp = DateTime.MinValue;
            Filter.EndTimeStamp = DateTime.MaxValue;
            // The time range is unbounded, so prefiltering here drops entries only for reasons
            // other than time.
            Source = new MergedSource(sources) { Sink = this };
        }

        LogContext ILogEntrySource.Context => m_Context;

        int ILogEntrySource.EntryCount
        {
            get
            {
                lock (m_Entries)
                {
                    return m_Entries.Count;
                }
            }
        }

        DateTime ILogEntrySource.LogDate => LogDate;

        /// <summary>
        /// True for merged sources, when the oldest and newest entries fall on different dates, or
        /// when LogDate equals DateTime.MinValue.
        /// </summary>
        bool ILogEntrySource.MultipleDays => Source is MergedSource || OldestTimeStamp.Date != NewestTimeStamp.Date || LogDate == DateTime.MinValue;

        bool ILogEntrySource.ObserveSource
        {
            get => Source.Observe;
            set => Source.Observe = value;
        }

        string ILogEntrySource.SourceName => Source.Name;

        #endregion

        #region ILogLineSink

        bool ILogLineSink.CanHandleSource(LogSource inspectedSource)
        {
            // Runs the same reflection check as CreateFromSource against this parser's own runtime
            // type and the inspected source's header.
            return CanHandleSource(GetType(), inspectedSource, inspectedSource.ReadHeader());
        }

        void ILogLineSink.LoadingCompleted()
        {
            if (Sink != null)
            {
                CommonThread.Synchronize(() =>
                {
                    Sink.LoadingCompleted();
                });
            }
        }

        void ILogLineSink.NewLogLines(List<string> lines)
        {
            ProcessNewLines(lines);
        }

        #endregion

        #region Constructor

        public LogParser(LogSource source, string[] header)
        {
            Filter = new LogFilter();
            Source = source;
            // Registering as the source's sink is what routes its lines into ProcessNewLines.
            Source.Sink = this;
        }

        #endregion

        #region Helper

        void IDisposable.Dispose()
        {
            if (Source != null)
            {
                Source.Dispose();
                Source = null;
            }
            Sink = null;

            if (m_Entries != null)
            {
                m_Entries.Clear();
                m_Entries = null;
            }
        }

        protected abstract void Analyze(LogEntry entry, Action<LogAnalysis> callback);

        protected void ApplyEntryId(LogEntry entry)
        {
            entry.ApplyId(++m_Id);
        }

        private static bool CanHandleSource(Type type, LogSource source, string[] header)
        {
            // Checking IsSubclassOf first rejects the base type and unrelated types. A subclass
            // without a public static CanHandleSource is also rejected, and the method's result is
            // converted with Convert.ToBoolean.
            if (type.IsSubclassOf(typeof(LogParser)) )
            {
                var canHandleSource = type.GetMethod("CanHandleSource", BindingFlags.Public | BindingFlags.Static);
                if (canHandleSource != null && Convert.ToBoolean(canHandleSource.Invoke(null, new object[] { source, header })))
                {
                    return true;
                }
            }
            return false;
        }

        protected LogEntry CreateEntry()
        {
            // Numbered entries get consecutive ids from the counter that ApplyEntryId also uses.
            return new LogEntry(++m_Id, m_Context);
        }

        protected LogEntry CreateEntryWithoutId()
        {
            // Id 0 leaves the entry unnumbered until ApplyEntryId gives it one.
            return new LogEntry(0, m_Context);
        }

        public static LogParser CreateFromSource(LogSource source)
        {
            var header = source.ReadHeader();
            // An empty header counts as an empty source and is rejected with FileFormatException.
            if (header.Length == 0)
                throw new FileFormatException("Log source is emtpy");

            var types = Assembly.GetAssembly(typeof(LogParser)).GetLoadableTypes();
            // The first type in assembly order that accepts the header wins; the method returns
            // null when none does.
            foreach (var type in types)
            {
                if (CanHandleSource(type, source, header))
                {
                    // The chosen type needs a public constructor taking (LogSource, string[]).
                    return Activator.CreateInstance(type, source, header) as LogParser;
                }
            }
            return null;
        }

        private int FilterEntries(List<LogEntry> entries)
        {
            // filter incoming log entries
            return entries.RemoveAll(e => !Filter.Fits(e));
        }

        protected virtual List<LogContextActions> GetContextActions(LogEntry entry)
        {
            return new List<LogContextActions>();
        }

        protected TimeSpan GetTimeSpan(string time)
        {
            // Normalizes the separator at index 2. If it is not ':', every occurrence of that
            // character is replaced, so '19.31.05,318' becomes '19:31:05,318'.
            return TimeSpan.Parse(time[2] == ':' ? time : time.Replace(time[2], ':'), m_TimeSpanCulture);
        }

        /// <summary>
        /// Works from fixed positions only: hours at 0-1, minutes at 3-4, seconds at 6-7 and
        /// milliseconds at 9-11, with no separator checks. The text must be at least 12 characters
        /// long.
        /// </summary>
        protected TimeSpan GetTimeSpanQuick(string time)
        {
            // Example: "19:31:05,318"
            return new TimeSpan(0,
                              time.ParseToInt(0, 2),
                              time.ParseToInt(3, 2),
                              time.ParseToInt(6, 2),
                              time.ParseToInt(9, 3));
        }

        protected void ProcessNewEntries(List<LogEntry> entries)
        {
            // Entries must not be empty, because Last throws on an empty list.
            CurrentTimeStamp = entries.Last().TimeStamp;
            if (m_PreFilter)
            {
                // Once a batch goes past the end of the wanted range, the source is closed to stop
                // loading. This batch is still filtered and stored.
                if (CurrentTimeStamp > Filter.EndTimeStamp)
                    Source.Close();

                // pre-filter entries during loading to keep memory low
                DroppedEntries += FilterEntries(entries);
            }
            if (entries.Count > 0)
            {
                // store new entries
                lock (m_Entries)
                {
                    m_CachedHash = null;
                    m_Entries.AddRange(entries);
                }
            }

            // forward new entries to sink
            if (Sink != null)
            {
                // Without prefilter, the whole batch was stored above. Filtering the batch now
                // means the sink gets only matching entries while m_Entries keeps everything,
                // since AddRange copied the references.
                if (!m_PreFilter)
                    FilterEntries(entries);
                if (entries.Count > 0)
                {
                    CommonThread.Synchronize(() =>
                    {
                        // Sink is checked again because it can be cleared, for example by Dispose,
                        // before the synchronized call runs.
                        Sink?.NewLogEntries(entries);
                    });
                }
            }
        }

        protected abstract void ProcessNewLines(List<string> lines);

        private void Reset()
        {
            // Detaching first stops the disposed source from pushing more lines into this parser.
            Source.Sink = null;
            Source.Dispose();
            m_PreFilter = true;
            lock (m_Entries)
            {
                m_CachedHash = null;
                m_Entries.Clear();
            }
        }

        protected static string Trim(string s)
        {
            // Strips one pair of enclosing double quotes, so '"abc"' becomes 'abc'. A lone '"', or
            // text that lacks either quote, comes back unchanged.
            if (string.IsNullOrEmpty(s) || s.Length <= 1 || s[0] != '"' || !s.EndsWith("\""))
                return s;

            return s.Substring(1, s.Length - 2);
        }

        #endregion
    }

    #endregion
}
