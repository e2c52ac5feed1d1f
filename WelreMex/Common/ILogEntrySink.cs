/*
 * Receives parsed log entries in batches, then a completion signal.
 */
using System.Collections.Generic;

namespace WelreMex.Common
{
    internal interface ILogEntrySink
    {
        void LoadingCompleted();

        void NewLogEntries(List<LogEntry> entries);
    }
}
