/*
 * Holds per-log view state: a timestamp value, a filter, predefined filter bits, a selected index
 * and highlight exclusions per column.
 */
using System.Collections.Generic;

namespace WelreMex.Config
{
    internal class LogSettings
    {
        public int TimeStamp { get; set; } = 0;

        public Settings.Filter Filter { get; set; } = null;

        public byte PredefFilters { get; set; } = 0;

        public int SelectedIndex { get; set; }

        public Dictionary<int /* col */ , List<int> /* indices of filters to exclude */> Highlighted { get; set; } = null;
    }
}
