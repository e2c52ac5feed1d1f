/*
 * Represents one parsed log row: its cells, its timestamp, its owning context and its flags.
 */
using System;
using System.Collections.Generic;

namespace WelreMex.Common
{
    internal class LogEntry
    {
        public LogEntry(int id, LogContext context)
        {
            Id = id;
            Context = context;
            Data = new List<string>();
        }

        public void ApplyId(int id)
        {
            // The id can be set only once; after a positive id this throws, but an id of 0 or
            // below can still be replaced.
            if (Id > 0)
                throw new InvalidOperationException(string.Format("Id has already been set to {0}", Id));
            Id = id;
        }

        public int Id { get; private set; }

        public LogContext Context { get; }

        public List<string> Data { get; }

        /// <summary>
        /// When this is set, LogFilter.Fits accepts the entry without checking time, columns or
        /// text.
        /// </summary>
        public bool IgnoreFilter { get; set; }

        public bool Extend { get; set; }

        public DateTime TimeStamp { get; set; }

        public object Tag { get; set; }
    }
}
