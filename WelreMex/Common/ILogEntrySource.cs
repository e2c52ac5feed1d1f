/*
 * Contract for a set of parsed entries from a log source. It exposes the column context, the
 * filter, entry counts and time-stamp bounds, and hands entries to an ILogEntrySink. It can be
 * narrowed to a time range of one source, or to several sources, through the two prefilter modes.
 * Disposal comes from IDisposable.
 */
using System;
using System.Collections.Generic;

namespace WelreMex.Common
{
    internal interface ILogEntrySource : IDisposable
    {
        void Activate();

        void Analyze(LogEntry entry, Action<LogAnalysis> callback);

        string CalcHash();

        void CloseSource();

        LogSource DuplicateSource();

        List<LogContextActions> GetContextActions(LogEntry entry);

        List<LogEntry> GetFilteredEntries(Action<int, int> progress);

        void IgnoreFilter(List<int> logIds);

        void InitiatePrefilterMode(LogSource source, DateTime start, DateTime end);

        void InitiatePrefilterMode(List<LogSource> sources);

        LogContext Context { get; }
        DateTime CurrentTimeStamp { get; }
        int DroppedEntries { get; }
        int EntryCount { get; }
        LogFilter Filter { get; }
        DateTime LogDate { get; }
        bool MultipleDays { get; }
        DateTime NewestTimeStamp { get; }
        bool ObserveSource { get; set; }
        DateTime OldestTimeStamp { get; }
        List<LogFilterDefinition> PredefinedFilters { get; }
        ILogEntrySink Sink { get; set; }
        string SourceName { get; }
    }
}
