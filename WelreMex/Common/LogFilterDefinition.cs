/*
 * Names a set of exact cell values to look for in one column; with no values given, the name
 * itself becomes the only value.
 */
using System;

namespace WelreMex.Common
{
    internal class LogFilterDefinition
    {
        public LogFilterDefinition(string name, int columns, params string[] values)
        {
            Name = name;
            // Column is a zero-based index into LogEntry.Data; LogFilter reads -1 as matching only
            // the context id.
            Column = columns;
            Values = values.Length > 0 ? values : new string[] { name };
        }


        /// <summary>
        /// Two definitions are equal when their names are equal, whatever their columns or values.
        /// </summary>
        public override bool Equals(object obj) => obj is LogFilterDefinition && string.Equals(Name, (obj as LogFilterDefinition).Name);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString()
        {
            return Name;
        }

        public string Name { get; set; }

        public int Column { get; set; }

        public string[] Values { get; private set; }
    }
}
