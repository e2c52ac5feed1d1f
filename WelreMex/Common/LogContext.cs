/*
 * Holds the column names shared by one source's entries and a random id string that column filters
 * can match.
 */
using System;

namespace WelreMex.Common
{
    internal class LogContext
    {
        public LogContext(string[] columns)
        {
            Columns = columns;
            Guid = Guid.NewGuid();
            GuidStr = Guid.ToString();
        }

        public string[] Columns { get; private set; }

        private Guid Guid { get; set; }

        public string GuidStr { get; private set; }
    }
}
