/*
 * Parses semicolon-separated TelnoBex logs whose lines begin with a time of day, and links entries
 * to video files named in earlier entries. The constructor picks column tags from the first header
 * line. For sources whose name contains "Trace", it also preselects level filters from
 * PredefinedFilters. ProcessNewLines splits lines in parallel into entries or continuation text.
 * It then walks the results in order to assign entry ids and merge continuation lines into the
 * previous entry's last value, keeping that state across batches. GetContextActions adds a list of
 * earlier video captures whose files can be opened.
 */
using Fenriria.Lib.Common;
using WelreMex.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms.VisualStyles;

namespace WelreMex.TelnoBex
{

	internal class TelnoBexParser : LogParser
	{
		private const string TelnoBexHeader = "#TelnoBex.";

		/// <summary>
		/// This field and m_LastEntryData carry the newest entry and its pending continuation text
		/// from one batch to the next.
		/// </summary>
		private LogEntry m_LastEntry;
		private StringBuilder m_LastEntryData;

		public TelnoBexParser(LogSource source, string[] header) :
			base(source, header)
		{
			var columns = header[0].Split(new[] { ';' }).Length;

			// A file source with at least seven fields always gets the seven fixed tags, whatever
			// its header says. A file with fewer fields falls through to the checks below.
			if (columns >= 7 && source is FileSource)
			{
				var tags = new[] { "TimeStamp", "LogLevel", "Module", "ThreadID", "ParentID", "Id", "Text" };
				m_Context = new LogContext(tags);
			}
			else
			{
				if (header[0].StartsWith("#TelnoBex.PLC;1.0"))
				{
					var tags = new[] { "TimeStamp", "LogLevel", "Module", "Component", "ThreadID", "ParentID", "Id", "Text" };
					m_Context = new LogContext(tags);
				}
				else
				{
					// Fallback tags: a first line with 4 fields gives TimeStamp, Column 1, Column
					// 2, Column 3.
					var tags = new List<string> { "TimeStamp" };
					for (var i = 1; i < columns; i++)
						tags.Add("Column " + i);

					m_Context = new LogContext(tags.ToArray());

				}
			}

            if (!string.IsNullOrEmpty(source.Name) && source.Name.Contains("Trace"))
            {
                // Each name here must exist in the PredefinedFilters list below for Find to return
                // a filter.
                Filter.ColumnFilter.Add(PredefinedFilters.Find(f => "FATAL".Equals(f.Name)));
                Filter.ColumnFilter.Add(PredefinedFilters.Find(f => "ERROR".Equals(f.Name)));
                Filter.ColumnFilter.Add(PredefinedFilters.Find(f => "WARN".Equals(f.Name)));
                Filter.ColumnFilter.Add(PredefinedFilters.Find(f => "INFO".Equals(f.Name)));
                Filter.ColumnFilter.Add(PredefinedFilters.Find(f => "DEBUG".Equals(f.Name)));
            }			
		}

		public static bool CanHandleSource(LogSource source, string[] header)
		{
			TimeSpan span;
			// Accepts either a first line with two or more semicolons whose first field parses as
			// a TimeSpan under m_TimeSpanCulture, or a first line starting with the TelnoBex
			// marker.
			return source != null && header != null && (
						header.Length >= 1 &&
						(
							(System.Text.RegularExpressions.Regex.Matches(header[0], ";").Count >= 2 &&
							 TimeSpan.TryParse(header[0].Split(new[] { ';' })[0], m_TimeSpanCulture, out span)) ||
							(header[0].StartsWith(TelnoBexHeader))));
		}

		private void AddVideoActions(List<LogContextActions> list, LogEntry entry)
		{
			try
			{
				var videoList = new LogContextActions { Name = "Preceding videos" };

				if (Source is FileSource)
				{
					var directory = System.IO.Path.GetDirectoryName((Source as FileSource).FileName);

					// Videos are looked up relative to the parent of the log file's folder, so a
					// log in …\run\logs searches …\run.
					var dirsep = directory.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					if (dirsep > 0)
						directory = directory.Substring(0, dirsep);

					var caseIndex = m_Entries.IndexOf(entry);
					// The scan covers the entry itself and up to 511 entries before it. An entry
					// not found in m_Entries gives -1, so no scan happens.
					var minIndex = caseIndex - 512;
					for (; caseIndex >= 0 && caseIndex > minIndex; caseIndex--)
					{
						if (m_Entries[caseIndex].Data.Last()?.StartsWith("Starting video capture ") == true)
						{
							// The file name is the message text after its last backslash, with any
							// trailing quote removed.
							dirsep = m_Entries[caseIndex].Data.Last().LastIndexOf('\\');
							if (dirsep > 0)
							{
								var filename = m_Entries[caseIndex].Data.Last().Substring(dirsep + 1);
								if (filename.EndsWith("\""))
									filename = filename.Substring(0, filename.Length - 1);

								var action = new LogContextActions { Name = filename };
								videoList.Add(action);

								var fileName = System.IO.Path.Combine(directory, filename);

								// A file found directly in the folder is marked Negative, and one
								// found only in the subfolder is marked Positive. One found in
								// neither is marked Failed and gets no action.
								if (File.Exists(fileName))
								{
									action.Type = LogContextActionType.Negative;
								}
								else
								{
									// Second lookup is in a subfolder named after the file up to
									// its first dot, e.g. "cam1.avi" is looked for in
									// "cam1\cam1.avi"; a name without a dot is the folder's name.
									fileName = System.IO.Path.Combine(directory, filename.Split('.')[0], filename);
									if (File.Exists(fileName))
									{
										action.Type = LogContextActionType.Positive;
									}
									else
									{
										action.Type = LogContextActionType.Failed;
										fileName = null;
									}
								}

								if (!string.IsNullOrEmpty(fileName))
									action.Action = () =>
										{
											Process.Start(fileName);
										};
							}
						}

						// At most eight videos are listed, nearest first.
						if (videoList.Count >= 8)
							break;
					}
				}

				// If any step throws, the catch below skips this, so none of the gathered videos
				// are added.
				if (videoList.Count > 0)
					list.Add(videoList);
			}
			catch (Exception)
			{

			}
			
		}

		protected override void Analyze(LogEntry entry, Action<LogAnalysis> callback)
		{
			// The last value holds the message together with any merged continuation lines.
			callback(new LogAnalysis(entry) { Text = entry.Data.Last() });
		}

		protected override List<LogContextActions> GetContextActions(LogEntry entry)
		{
			var contextActions = base.GetContextActions(entry);
			AddVideoActions(contextActions, entry);

			return contextActions;
		}

		private List<int> GetSeparators(string s, int maxCount)
		{
			var ret = new List<int>();
			// Stops after maxCount separators, so semicolons inside the final text field stay part
			// of it.
			for (var index = s.IndexOf(';'); index > -1; index = s.IndexOf(';', index + 1))
			{
				ret.Add(index);
				if (ret.Count >= maxCount)
					break;
			}

			return ret;
		}


		protected override void ProcessNewLines(List<string> lines)
		{
			// Each slot receives an entry, a continuation string, or stays null for empty, marker
			// or failing lines. Indexing by i keeps line order despite the parallel work.
			var convert = new object[lines.Count];

			Parallel.For(0, lines.Count, i =>
			{
				var line = lines[i];
				if (!string.IsNullOrEmpty(line) && !line.StartsWith(TelnoBexHeader))
				{
					try
					{
						// Asking for Columns.Length - 1 separators (6 for seven columns) keeps
						// "text;more" whole as the last value of a line ending "…;Id;text;more".
						var separators = GetSeparators(line, m_Context.Columns.Length - 1);

						// A line with all the separators its columns need is an entry too, as in a
						// three-column log.
						if (separators.Count > 2 || separators.Count == m_Context.Columns.Length - 1)
						{
							// Ids are left out here and applied in line order after the parallel
							// loop.
							var entry = CreateEntryWithoutId();

							entry.TimeStamp = LogDate + GetTimeSpanQuick(line);

							// Values between consecutive separators become data. The text before
							// the first separator is the time and is not stored.
							for (var index = 0; index < separators.Count - 1; index++)
								entry.Data.Add(line.Substring(separators[index] + 1, separators[index + 1] - separators[index] - 1));

							var start = separators.Last() + 1;
							// An empty tail stores null. A continuation merged onto it later
							// yields text that starts with the line break.
							entry.Data.Add((start < line.Length) ? line.Substring(start) : null);
							convert[i] = entry;
						}
						else
						{
							convert[i] = line;
						}
					}
					catch (Exception ex)
					{
						Console.Error.WriteLine(ex.ToString());
					}
				}
			});

			var entries = new List<LogEntry>();
			foreach (var usedObj in convert)
			{
				var newEntry = usedObj as LogEntry;
				if (newEntry != null)
				{
					// Ids are assigned sequentially here, so they follow line order.
					ApplyEntryId(newEntry);

					// Pending continuation text belongs to the previous entry and must be merged
					// before m_LastEntry moves on.
					if (m_LastEntryData != null)
					{
						m_LastEntry.Data[m_LastEntry.Data.Count - 1] += m_LastEntryData.ToString();
					}
					m_LastEntryData = null;

					m_LastEntry = newEntry;
					entries.Add(m_LastEntry);
				}

				var line = usedObj as string;
				// Continuation lines seen before any entry exists are dropped.
				if (line != null && m_LastEntry != null)
				{
					if (m_LastEntryData == null)
						m_LastEntryData = new StringBuilder();

					m_LastEntryData.Append("\r\n");
					m_LastEntryData.Append(line);
				}
			}

			if (entries.Count > 0)
			{
				// The final flush happens only when the batch produced entries. Otherwise the
				// buffer waits for a later batch.
				if (m_LastEntryData != null)
					m_LastEntry.Data[m_LastEntry.Data.Count - 1] += m_LastEntryData.ToString();
				m_LastEntryData = null;

				ProcessNewEntries(entries);
			}
		}

		public override List<LogFilterDefinition> PredefinedFilters
		{
			get
			{
				// Adds eight level names. The constructor's Trace filters look up five of them by
				// name.
				var list = base.PredefinedFilters;
				list.Add(new LogFilterDefinition("FATAL", 0));
				list.Add(new LogFilterDefinition("ERROR", 0));
				list.Add(new LogFilterDefinition("WARN", 0));
				list.Add(new LogFilterDefinition("INFO", 0));
				list.Add(new LogFilterDefinition("USERIN", 0));
				list.Add(new LogFilterDefinition("EXTIF", 0));
				list.Add(new LogFilterDefinition("DEBUG", 0));
				list.Add(new LogFilterDefinition("AUDIT", 0));

				return list;
			}
		}
	}
}
