/*
 * Wraps a LogEntry for grid display, with column 0 as its timestamp and columns 1 to Data.Count as
 * its data values. The constructor measures every column once to fix RowHeight and ColWidths.
 * GetColumn supplies the displayed text, and GetHighlightMatches lazily builds pixel rectangles
 * for filter matches, which stay cached until ClearMatchHighlights resets them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Fenriria.Lib.Common;

using WelreMex.Common;

namespace WelreMex.UI
{
	class LogEntryView
	{
		private readonly LogEntry m_Entry;

		private string m_FormattedTime;
		private static Font m_Font = SystemFonts.DefaultFont;

		private List<LogEntryMatchHighlight> m_MatchHighlights;

		private readonly Func<bool> m_MultipleDays;

		public LogEntryView(LogEntry entry, Func<bool> multipleDays)
		{
			m_Entry = entry;
			m_MultipleDays = multipleDays;

			// Extended entries start at 40 pixels and others at 16; each measured column can only
			// raise this, adding 4 pixels of padding.
			RowHeight = m_Entry.Extend ? 40 : 16;
			ColWidths = new int[m_Entry.Data.Count + 1];
			for (int i = 0; i <= m_Entry.Data.Count; i++)
			{
				var s = TextRenderer.MeasureText(GetColumn(i), m_Font);

				RowHeight = Math.Max(RowHeight, s.Height + 4);
				ColWidths[i] = s.Width + 4;
			}
		}

		private void CalculateMatchHighlights(IEnumerable<string> filterMatches)
		{
			m_MatchHighlights = new List<LogEntryMatchHighlight>();
			if (filterMatches != null)
			{
				// Only data columns are scanned, so the timestamp never gets highlights.
				for (int i = 1; i <= m_Entry.Data.Count; i++)
				{
					var value = GetColumn(i);
					var mi = 0;
					if (!string.IsNullOrEmpty(value))
					{
						// mi numbers the filter strings in order, and each case-insensitive
						// occurrence, including overlapping ones because the search resumes at
						// index + 1, becomes one entry.
						foreach (var match in filterMatches)
						{
							var index = value.IndexOf(match, StringComparison.OrdinalIgnoreCase);
							while (index >= 0)
							{
								var size = TextRenderer.MeasureText(value.Substring(index, match.Length), m_Font);
								var prevLineStart = value.LastIndexOf('\n', index);
								// Y is the height of the text before the match's line; X is the
								// width from that line's start up to the match, less 7, or 0 when
								// the match opens the line.
								var start = prevLineStart <= 0 ? 0 : TextRenderer.MeasureText(value.Substring(0, prevLineStart - 1), m_Font).Height;
								var mostLeft = index - prevLineStart - 1 <= 0 ? 0 : TextRenderer.MeasureText(value.Substring(prevLineStart + 1, index - prevLineStart - 1), m_Font).Width - 7;
								m_MatchHighlights.Add(new LogEntryMatchHighlight { ColumnIndex = i, MatchIndex = mi, Start = index, Length = match.Length, X = mostLeft, Y = start, Width = size.Width, Height = size.Height });
								index = value.IndexOf(match, index + 1, StringComparison.OrdinalIgnoreCase);
							}
							mi++;
						}
					}
				}
			}
		}

		public void ClearMatchHighlights() => m_MatchHighlights = null;

		public string GetColumn(int colIndex)
		{
			if (colIndex == 0)
			{
				// The result is cached, so m_MultipleDays is consulted only on the first request.
				return m_FormattedTime ?? (m_FormattedTime = m_MultipleDays() ? m_Entry.TimeStamp.DateTimeToDINDateTime() : m_Entry.TimeStamp.TimeToPreciseLogStr());
			}
			else if (colIndex >= 1 && colIndex <= m_Entry.Data.Count)
			{
				var s = m_Entry.Data[colIndex - 1];
				if (s == null)
				{
					return null;
				}
				else if (s.Length > 1024)
				{
					// For example, a 2000-character value shows as its first 1024 characters plus
					// "...", 1027 characters in all.
					return s.Substring(0, 1024) + "...";
				}
				else
				{
					return s;
				}
			}
			else
			{
				return null;
			}
		}

		public IEnumerable<LogEntryMatchHighlight> GetHighlightMatches(IEnumerable<string> filterMatches, int colIndex)
		{
			// filterMatches is used only when nothing is cached; later calls reuse the earlier
			// result until ClearMatchHighlights runs.
			if (m_MatchHighlights == null)
			{
				CalculateMatchHighlights(filterMatches);
			}
			return m_MatchHighlights.Where(mh => mh.ColumnIndex == colIndex);
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			for (int j = 0; j <= m_Entry.Data.Count; j++)
			{
				sb.Append('\t');
				sb.Append(GetColumn(j));
			}
			// Every column is prefixed with a tab and the leading tab is dropped, so a time t with
			// values a and b gives t, a and b joined by tabs.
			return sb.Length == 0 ? null : sb.ToString(1, sb.Length - 1);
		}

		private Brush m_CustomBrush;

		public Brush CustomBrush
		{
			get => m_CustomBrush;
			set
			{
				if (m_CustomBrush != value)
				{
					m_CustomBrush = value;
					// Setting a brush marks the entry to ignore filtering, and setting null clears
					// that mark.
					m_Entry.IgnoreFilter = value != null;
				}
			}
		}

		public int RowHeight { get; private set; }

		public int[] ColWidths { get; private set; }
	}
}
