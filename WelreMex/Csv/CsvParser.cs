/*
 * Parses semicolon-separated log text whose first line names the columns, one of them "Time". The
 * constructor moves "Time" to the front of the column tags. ProcessNewLines leaves the time field
 * out of each row's data, so the remaining values line up with the tags that follow it. A line
 * that splits into too few fields, or gives no usable timestamp, is treated as a continuation.
 * AppendToLastEntry buffers it, and ProcessLastEntry merges it into the last data value of the
 * newest entry before the next entry starts or the batch is handed on.
 */
using Fenriria.Lib.Common;
using WelreMex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace WelreMex.Csv
{
	internal class CsvParser : LogParser
	{
		/// <summary>
		/// Both this field and m_LastEntryData persist across calls, so continuation text that
		/// arrives in a later batch still joins the entry before it.
		/// </summary>
		private LogEntry m_LastEntry;
		private StringBuilder m_LastEntryData;
		private readonly int m_TimeIndex;

		public CsvParser(LogSource source, string[] header):
			base(source, header)
		{
			if (header.Length > 0)
			{
				var columns = new List<string>(header[0].Split(new[] { ';' }));
				for (var i=0; i< columns.Count; i++)
					columns[i] = LogParser.Trim(columns[i]);

				// Example: the header "Level;Time;Msg" gives index 1 and the tags Time, Level,
				// Msg. A row "INFO;12:00:01;hi" then yields the data values INFO and hi.
				m_TimeIndex = columns.IndexOf("Time");
				if (m_TimeIndex > 0)
				{
					columns.RemoveAt(m_TimeIndex);
					columns.Insert(0, "Time");
				}

				var tags = columns.ToArray();
				m_Context = new LogContext(tags);
			}			
		}

		/// <summary>
		/// Needs at least two lines, each with two or more semicolons, and a first line that has a
		/// trimmed "Time" column.
		/// </summary>
		public static bool CanHandleSource(LogSource source, string[] header)
		{			
			return source != null && header != null && header.Length >= 2 &&
				Regex.Matches(header[0], ";").Count >= 2 &&
				new List<string>(header[0].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)).ConvertAll<string>(LogParser.Trim).Contains("Time") &&
				Regex.Matches(header[1], ";").Count >= 2;
		}

		public static string[] SupportedFileTypes()
		{
			return new string[] { ".log", ".mlog", ".logbz2" };
		}

		protected override void Analyze(LogEntry entry, Action<LogAnalysis> callback)
		{
			var result = new LogAnalysis(entry);
			if (entry.Data.Count > 0)
			{
				result.Text = entry.Data[entry.Data.Count -1];
			}

			callback.Invoke(result);
		}

		private void AppendToLastEntry(string line)
		{
			if (m_LastEntry == null)
				return;

			if (m_LastEntryData == null)
				m_LastEntryData = new StringBuilder();

			// The separator puts each continuation on its own line within the merged value.
			m_LastEntryData.Append("\r\n");
			m_LastEntryData.Append(line);
		}

		private void ProcessLastEntry()
		{
			if (m_LastEntryData != null)
			{
				var index = m_LastEntry.Data.Count - 1;
				m_LastEntry.Data[index] += m_LastEntryData.ToString();

				m_LastEntryData = null;
			}
		}

		protected override void ProcessNewLines(List<string> lines)
		{
			var entries = new List<LogEntry>();
			foreach (var line in lines)
			{
				if (!string.IsNullOrEmpty(line))
				{
					try
					{
						var fields = SplitCsvLine(line);
						if (fields.Count > 1 && fields.Count > m_TimeIndex)
						{
							var ticks = Trim(fields[m_TimeIndex]);
							// Time values longer than 12 characters are read as full DIN
							// date-times. Shorter ones are a time of day added to LogDate.
							var timestamp = (m_TimeIndex < 0) ? LogDate : ((ticks.Length > 12) ? Fenriria.Lib.Common.DateTools.DINDateTimeToDateTime(ticks) : LogDate + GetTimeSpan(ticks));

							if (timestamp > DateTime.MinValue)
							{
								ProcessLastEntry();

								m_LastEntry = CreateEntry();
								m_LastEntry.TimeStamp = timestamp;
								for (var i = 0; i < fields.Count; i++)
								{
									if (i != m_TimeIndex)
										m_LastEntry.Data.Add(LogParser.Trim(fields[i]));
								}

								entries.Add(m_LastEntry);
							}
							else
							{
								// A row that splits but yields no valid time is continuation text,
								// not a new entry.
								AppendToLastEntry(line);
							}
						}
						else
						{
							AppendToLastEntry(line);
						}
					}
					catch (Exception ex)
					{
						Console.Error.WriteLine(ex.ToString());
					}
				}
			}

			if (entries.Count > 0)
			{
				// Flushes the buffer so the batch's final entry carries its continuation before it
				// is handed on. A batch with no new entries keeps the buffer for a later call.
				ProcessLastEntry();
				ProcessNewEntries(entries);
			}
		}

		/// <summary>
		/// A double quote toggles quoted mode, so semicolons between quotes stay inside the field,
		/// and the quotes themselves are kept. Example: a;"b;c"; gives a and "b;c" with its quotes.
		/// The empty field after the final semicolon is dropped, but "a;;b" keeps its empty middle
		/// field.
		/// </summary>
		private static List<string> SplitCsvLine(string line)
		{
			var isInString = false;
			var ret = new List<string>();
			var start = 0;
			for (var index = 0; index < line.Length; index++)
			{
				if (line[index] == '\"')
				{
					isInString = !isInString;
				}

				if (!isInString && line[index] == ';')
				{
					if (start <= index)
						ret.Add(line.Substring(start, index - start));

					start = index + 1;
				}
			}

			if (start < line.Length)
				ret.Add(line.Substring(start, line.Length - start));

			return ret;
		}

		/// <summary>
		/// Only the single column-name line counts as header.
		/// </summary>
		public override int HeaderSize
		{
			get
			{
				return 1;
			}
		}
	}

}
