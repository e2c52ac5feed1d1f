/*
 * Combines several ILogEntrySource instances into one view without loading anything itself. Each
 * source is a key in m_LogEntries, and its value holds the entries that source last returned after
 * this view's own filter; these lists are filled only by GetFilteredEntries. Aggregate properties
 * fold over the sources: sums for counts, minimum or maximum for time stamps, and any-of for
 * multiple days and observing. Per-entry calls such as Analyze and GetContextActions find the
 * owning source by searching those cached lists. Prefilter mode and duplication are not supported.
 */
using Fenriria.Lib.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreMex.Common
{
    class MergedLogParser : ILogEntrySource, IDisposable
    {
        #region Members

        /// <summary>
        /// Keys are the merged sources and values are their latest filtered entries. The dictionary
        /// is also the lock object for both.
        /// </summary>
        private readonly Dictionary<ILogEntrySource, List<LogEntry>> m_LogEntries = new Dictionary<ILogEntrySource, List<LogEntry>>();
        /// <summary>
        /// This filter is applied on top of each source's own filter in GetFilteredEntries.
        /// </summary>
        private readonly LogFilter m_Filter;
        private ILogEntrySink m_Sink;

        #endregion

        #region Properties

        DateTime ILogEntrySource.CurrentTimeStamp
        {
            get
            {
                // Returns the smallest current time stamp, meaning the slowest loading source;
                // with no sources it stays at DateTime.MaxValue. Read under the lock that the
                // refresh of the filtered entries holds.
                var minTime = DateTime.MaxValue;
                lock (m_LogEntries)
                    foreach (var source in m_LogEntries)
                    {
                        if (minTime > source.Key.CurrentTimeStamp)
                            minTime = source.Key.CurrentTimeStamp;
                    }
                return minTime;
            }
        }

        /// <summary>
        /// Returns the number of dropped log entries.
        /// </summary>
        int ILogEntrySource.DroppedEntries
        {
            get
            {
                var entries = 0;
                lock (m_LogEntries)
                {
                    foreach (var source in m_LogEntries)
                    {
                        entries += source.Key.DroppedEntries;
                    }
                }
                return entries;
            }
        }

        /// <summary>
        /// Returns the total number of log entries currently available
        /// </summary>
        int ILogEntrySource.EntryCount
        {
            get
            {
                var entries = 0;
                lock (m_LogEntries)
                {
                    foreach (var source in m_LogEntries)
                    {
                        entries += source.Key.EntryCount;
                    }
                }
                return entries;
            }
        }

        LogFilter ILogEntrySource.Filter => m_Filter;

        /// <summary>
        /// Returns the date of the first enumerated source, or DateTime.Now when there are no
        /// sources.
        /// </summary>
        private DateTime LogDate
        {
            get
            {
                foreach (var source in m_LogEntries)
                {
                    return source.Key.LogDate;
                }
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Indicates wetehr the a merged log entry source is overnight and contains more then one day. The implementation in the actual parser
        /// provides a more accurate implementation.
        /// </summary>
        bool ILogEntrySource.MultipleDays
        {
            get
            {
                lock (m_LogEntries)
                {
                    foreach (var source in m_LogEntries)
                    {
                        if (source.Key.MultipleDays)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the newest timestamp of all stored entries
        /// </summary>
        DateTime ILogEntrySource.NewestTimeStamp
        {
            get
            {
                // Starts at MinValue and keeps the largest stamp. A LogParser with no entries
                // reports MaxValue, which then wins.
                var result = DateTime.MinValue;
                lock (m_LogEntries)
                {
                    foreach (var source in m_LogEntries)
                    {
                        if (result < source.Key.NewestTimeStamp)
                            result = source.Key.NewestTimeStamp;
                    }
                }
                return result;
            }
        }

        bool ILogEntrySource.ObserveSource
        {
            get
            {
                // True if any source is observed. The setter pushes the same value to every
                // source.
                var observe = false;
                lock (m_LogEntries)
                {
                    foreach (var source in m_LogEntries.Keys)
                    {
                        observe |= source.ObserveSource;
                    }
                }
                return observe;
            }
            set
            {
                lock (m_LogEntries)
                {
                    foreach (var source in m_LogEntries.Keys)
                    {
                        source.ObserveSource = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the oldes timestamp of all stored log entries
        /// </summary>
        DateTime ILogEntrySource.OldestTimeStamp
        {
            get
            {
                var result = DateTime.MaxValue;
                lock (m_LogEntries)
                {
                    foreach (var source in m_LogEntries)
                    {
                        if (result > source.Key.OldestTimeStamp)
                            result = source.Key.OldestTimeStamp;
                    }
                }
                return result;
            }
        }

        List<LogFilterDefinition> ILogEntrySource.PredefinedFilters
        {
            get
            {
                lock (m_LogEntries)
                {
                    // Creates one predefined filter per source, named after the source and built
                    // on its context's GuidStr. Context must be non-null for every source.
                    return m_LogEntries.Select(ctx => new LogFilterDefinition(ctx.Key.SourceName, -1, new[] { ctx.Key.Context.GuidStr })).ToList();
                }
            }
        }

        ILogEntrySink ILogEntrySource.Sink { get => m_Sink; set => m_Sink = value; }

        string ILogEntrySource.SourceName => "Combined view " + DateTools.DateToDINDate(LogDate);

        #endregion

        #region Constructors

        /// <summary>
        /// Each source starts with an empty list, so GetSource finds nothing until
        /// GetFilteredEntries has run. A source listed twice makes Dictionary.Add throw.
        /// </summary>
        public MergedLogParser(List<ILogEntrySource> logEntrySources)
        {
            m_Filter = new LogFilter();
            lock (m_LogEntries)
            {
                foreach (var logEntrySource in logEntrySources)
                {
                    m_LogEntries.Add(logEntrySource, new List<LogEntry>());
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Searches each cached list with List.Contains and returns the first source whose list
        /// holds the entry. It returns null for entries outside every list.
        /// </summary>
        private ILogEntrySource GetSource(LogEntry entry)
        {
            lock (m_LogEntries)
            {
                foreach (var source in m_LogEntries)
                {
                    if (source.Value.Contains(entry))
                    {
                        return source.Key;
                    }
                }
            }
            return null;
        }

        public bool KnowsSource(ILogEntrySource source)
        {
            lock (m_LogEntries)
            {
                return source != null && m_LogEntries.ContainsKey(source);
            }
        }

        #endregion

        void IDisposable.Dispose()
        {
        }

        void ILogEntrySource.Activate()
        {
            // There is nothing to load here, so the sink is told at once that loading is complete.
            // m_Sink must be set before this is called.
            m_Sink.LoadingCompleted();
        }

        void ILogEntrySource.Analyze(LogEntry entry, Action<LogAnalysis> callback)
        {
            var src = GetSource(entry);
            // An entry found in no cached list is ignored, and the callback is not called.
            src?.Analyze(entry, callback);
        }

        string ILogEntrySource.CalcHash()
        {
            // Calculate SHA1 hash for all contained time stamps of this merged log entry source. Because a merged source does not exist but uses
            // the preexisting ones their hash cannot be used.
            using var sha1 = new System.Security.Cryptography.SHA1Cng();
            using (var stream = new System.IO.MemoryStream())
            {
                using (var writer = new System.IO.StreamWriter(stream))
                {
                    // Every stamp is hashed, with no sampling and no caching, in the order the
                    // sources are enumerated. The result therefore depends on the lists stored by
                    // the last GetFilteredEntries.
                    lock (m_LogEntries)
                    {
                        foreach (var source in m_LogEntries)
                        {
                            foreach (var logEntry in source.Value)
                            {
                                writer.WriteLine(logEntry.TimeStamp.TimeToInt());
                            }
                        }
                    }

                    // compute the hash of the written time stamps.
                    writer.Flush();
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    var hash = sha1.ComputeHash(stream);
                    return BitConverter.ToString(hash);
                }
            }
        }

        void ILogEntrySource.CloseSource()
        {
            lock (m_LogEntries)
            {
                foreach (var ctx in m_LogEntries.Keys)
                {
                    ctx.CloseSource();
                }
            }
        }

        LogSource ILogEntrySource.DuplicateSource()
        {
            return null; // Can't duplicate merged source.
        }

        List<LogContextActions> ILogEntrySource.GetContextActions(LogEntry entry)
        {
            var src = GetSource(entry);
            // Returns null when the entry belongs to no known source.
            return src?.GetContextActions(entry);
        }

        List<LogEntry> ILogEntrySource.GetFilteredEntries(Action<int,int> progress)
        {
            var entries = new List<LogEntry>();
            lock (m_LogEntries)
            {
                // ToList takes a snapshot of the keys, so the loop can replace each value while
                // iterating.
                foreach (var ctx in m_LogEntries.Keys.ToList())
                {
                    // For LogParser sources, each call reports its own done/total pair, so
                    // progress restarts for every source.
                    var filtered = ctx.GetFilteredEntries(progress);
                    filtered.RemoveAll(e => !m_Filter.Fits(e));
                    // The cache now holds exactly what this view shows, which GetSource,
                    // IgnoreFilter and CalcHash rely on.
                    m_LogEntries[ctx] = filtered;
                    entries.AddRange(filtered);
                }
            }
            // Sorts by time stamp and breaks ties by id, so two entries at 10:00:00 with ids 7 and
            // 3 come out 3 then 7. Ids are counted per parser, so ties across sources compare ids
            // from separate counters.
            entries.Sort((e1, e2) =>
            {
                int comp = DateTime.Compare(e1.TimeStamp, e2.TimeStamp);
                return comp == 0 ? e1.Id - e2.Id : comp;
            });
            return entries;
        }

        void ILogEntrySource.IgnoreFilter(List<int> logIds)
        {
            lock (m_LogEntries)
            {
                // Each id is looked up in every source's list. Because ids are per source, the
                // same id can mark one entry in each of several sources.
                foreach (var id in logIds)
                {
                    foreach (var kv in m_LogEntries)
                    {
                        var le = kv.Value.Find((logEntry) => logEntry.Id == id);
                        if (le != null)
                            le.IgnoreFilter = true;
                    }
                }
            }
        }

        void ILogEntrySource.InitiatePrefilterMode(LogSource source, DateTime start, DateTime end)
        {
            throw new NotSupportedException();
        }

        void ILogEntrySource.InitiatePrefilterMode(List<LogSource> sources)
        {
            throw new NotSupportedException();
        }

        LogContext ILogEntrySource.Context => null;
        DateTime ILogEntrySource.LogDate => LogDate;
    }
}
