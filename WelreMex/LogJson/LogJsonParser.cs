/*
 * Reads .logjson files that hold one JSON object per line. Each line becomes an entry whose time
 * and text come from the deserialized object and whose last data value is the raw line itself.
 * Analyze shows that raw JSON line as the entry's text.
 */
using Newtonsoft.Json;
using Fenriria.Lib.Common;
using WelreMex.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;

namespace WelreMex.LogJson
{
	internal class LogJsonParser : LogParser
	{
		public LogJsonParser(LogSource source, string[] header):
			base(source, header)
		{			
			var tags = new[] { "TimeStamp", "Text", "Json" };
			m_Context = new LogContext(tags);
		}

		public static bool CanHandleSource(LogSource source, string[] header)
		{
			var fileSource = source as FileSource;
			// The extension match ignores case, and the header lines are not consulted.
			return fileSource != null && Path.GetExtension(fileSource.FileName).ToLower() == ".logjson";
		}

		public static string[] SupportedFileTypes()
		{
			return new string[] { ".logjson" };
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

		protected override void ProcessNewLines(List<string> lines)
		{
			var entries = new List<LogEntry>();
			foreach (var line in lines)
			{
				if (!string.IsNullOrEmpty(line))
				{
					try
					{
						var lineObject = JsonConvert.DeserializeObject<LogJsonObject>(line);
						var entry = CreateEntry();
						entry.TimeStamp = lineObject.TimeStamp;
						entry.Data.Add(lineObject.Text);

						// Keeping the raw line as the last value makes it the text that Analyze
						// displays.
						entry.Data.Add(line);

						entries.Add(entry);
					}
					catch (Exception ex)
					{
						// A line that fails to deserialize is logged and skipped, and the rest of
						// the batch continues.
						Console.Error.WriteLine(ex.ToString());
					}
				}
			}

			if (entries.Count > 0)
			{
				ProcessNewEntries(entries);
			}
		}
	}
}
