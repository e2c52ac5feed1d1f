/*
 * Decides whether a log entry passes. The checks run in order: the IgnoreFilter bypass, an
 * inclusive time range, the column definitions, and then the text expression parsed by
 * FilterMatch. Column definitions are ORed, and their try order adapts to hit counts shared across
 * calls, which may run on several threads. Setting Text re-parses the expression at once, and
 * parse errors go into ErrorText instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreMex.Common
{
    internal class LogFilter
    {
        public LogFilter()
        {
            ColumnFilter = new List<LogFilterDefinition>();
            // StartTimeStamp defaults to DateTime.MinValue, so with both defaults every timestamp
            // fits.
            EndTimeStamp = DateTime.MaxValue;
        }

        public virtual bool Fits(LogEntry entry)
        {
            if (entry.IgnoreFilter)
                return true;
            if (entry.TimeStamp < StartTimeStamp || entry.TimeStamp > EndTimeStamp)
                return false;

            if (ColumnFilter.Count > 0)
            {
                lock (this)
                {
                    // The order is rebuilt only when the definition count changes; an edit that
                    // keeps the count keeps the old order and statistics.
                    if (m_ColFilterBoost?.Length != ColumnFilter.Count)
                        InitColFilterBoost();
                }

                bool match = false;
                // The first definition that matches ends the loop, so its position in the order
                // decides how soon the loop exits.
                foreach (var idx in m_ColFilterBoost)
                {
                    if (match)
                        break;

                    var cf = ColumnFilter[idx];
                    // A column of -1 stands for no cell, so only the context id can match it.
                    if (cf.Column < entry.Data.Count)
                    {
                        // Definitions whose column lies beyond the row were skipped above. A null
                        // or empty cell falls through to the context-id comparison.
                        var data = cf.Column >= 0 ? entry.Data[cf.Column] : null;
                        if (!string.IsNullOrEmpty(data))
                        {
                            // Values are compared by exact, case-sensitive equality.
                            foreach (var cfv in cf.Values)
                                if (cfv.Equals(data))
                                {
                                    match = true;
                                    StepColFilterBoost(idx);
                                    break;
                                }
                        }
                        else
                        {
                            // Listing a context's GuidStr as a value selects every entry from that
                            // source.
                            foreach (var cfv in cf.Values)
                                if (cfv.Equals(entry.Context.GuidStr))
                                {
                                    match = true;
                                    StepColFilterBoost(idx);
                                    break;
                                }
                        }
                    }
                }

                if (!match)
                    return false;
            }

            // With no text, every entry that passed the earlier checks fits.
            if (string.IsNullOrEmpty(Text))
                return true;

            // A null tree makes every entry fail once Text is non-empty.
            if (m_Match != null)
                if (m_Match.Match(entry.Data))
                    return true;

            return false;
        }

        private void Generate()
        {
            GenerateMatch();
        }

        private void GenerateMatch()
        {
            // The exception is caught so that a bad expression cannot escape the Text setter.
            try { m_Match = string.IsNullOrEmpty(Text) ? null : FilterMatch.Parse(Text); }
            catch (Exception e) { ErrorText = e.ToString(); }
        }

        private void InitColFilterBoost()
        {
            // initially try filters in presented order but over time detect a strategy that matches. if a match is found the remaining filters can be ignored
            m_ColFilterBoost = new int[ColumnFilter.Count];
            // With three definitions, this gives the order [0,1,2] and the counts [0,0,0].
            for (int i = 0; i < m_ColFilterBoost.Length; i++)
                m_ColFilterBoost[i] = i;
            m_ColFilterStats = new int[ColumnFilter.Count];
        }

        /// <summary>
        /// Null when Text is empty.
        /// </summary>
        public IEnumerable<string> ListMatches() => m_Match?.ListMatches();

        /// <summary>
        /// After one filter matches 10000 times the order is re-sorted by hit count, most frequent
        /// first, and counting stops for good. Several threads may count at once.
        /// </summary>
        private void StepColFilterBoost(int index)
        {
            // The array is read once into a local, so a concurrent reset to null between the check
            // and the increment cannot fault.
            var stats = m_ColFilterStats;
            if (stats != null)
            {
                if (System.Threading.Interlocked.Increment(ref stats[index]) >= 10000)
                {
                    // Counts [10000, 40, 300] give the order [0,2,1]; OrderByDescending is stable,
                    // so tied counts keep their index order.
                    m_ColFilterBoost = (from t in stats.Zip(Enumerable.Range(0, stats.Length), (std, i) => new Tuple<int, int>(std, i)).OrderByDescending(t => t.Item1) select t.Item2).ToArray();
                    // Once the counts are gone, later calls return at once, and the order stays
                    // fixed until the definition count changes.
                    m_ColFilterStats = null;
                }
            }
        }

        public List<LogFilterDefinition> ColumnFilter { get; private set; }


        public DateTime StartTimeStamp { get; set; }


        public DateTime EndTimeStamp { get; set; }


        public string ErrorText { get; private set; }


        public string Text
        {
            get => m_Text;
            set
            {
                // Assigning the same text skips re-parsing and leaves ErrorText as it was.
                if (!string.Equals(m_Text, value))
                {
                    m_Text = value;
                    ErrorText = null;
                    Generate();
                }
            }
        }


        int[] m_ColFilterBoost;
        int[] m_ColFilterStats;
        FilterMatch m_Match;
        string m_Text;
    }
}
