using WelreMex.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace WelreMex.ApacheLog
{
    internal class ApacheLogParser : LogParser
    {
        public ApacheLogParser(LogSource source, string[] header) : base(source, header)
        {
            m_Context = new LogContext(new string[] { "TimeStamp", "Module", "LogLevel", "PID", "TID", "Text" });
        }

        public static bool CanHandleSource(LogSource source, string[] header)
        {
            // Needs a first header line that begins with "[" and contains "] [", as the Apache
            // error-log prefix does.
            return (source != null)
              && (header != null)
              && (header.Length >= 1)
              && (header[0].IndexOf("[") == 0)
              && (header[0].Contains("] ["));
        }

        protected override void Analyze(LogEntry entry, Action<LogAnalysis> callback)
        {
            LogAnalysis analysis = new LogAnalysis(entry)
            {
                Text = entry.Data.Last()
            };
            callback(analysis);
        }


        // example content:
        // [Wed Jun 11 15:15:51.399859 2025] [mpm_prefork:notice] [pid 5714:tid 5714] SIGHUP received.  Attempting to restart
        //                                   [(module or "core"):(log level)]           [pid (number) (optional ":tid (number)")(also optional ("core")(log message)
        // we have 6 columns: TimeStamp, Module, LogLevel, PID, TID, Message
        // [Wed Jun 11 15:15:51.399859 2025] [mpm_prefork:notice] [pid 5714] SIGHUP received.  Attempting to restart 

        private DateTime GetApacheTimeStamp(string s)
        {
            // sample time stamp: Mon Jan 15 08:00:09.308348 2025
            // format: DOW MMM DD HH:MM:SS.FFFFFF YYYY
            return DateTime.ParseExact(s, "MMM dd HH:mm:ss.ffffff yyyy", CultureInfo.InvariantCulture);
        }

        protected override void ProcessNewLines(List<string> lines)
        {
            // Results are stored by index so the parallel loop keeps the line order. Empty or
            // failed lines leave null slots, which are dropped.
            LogEntry[] entries = new LogEntry[lines.Count];
            Parallel.For(0, lines.Count,
              i =>
              {
                  string line = lines[i];
                  if (!string.IsNullOrEmpty(line))
                  {
                      try
                      {
                          LogEntry entry = CreateEntryWithoutId();
                          int idxStart = 0, idxEnd;
                          idxEnd = line.IndexOf("] [");
                          // The timestamp runs from character 5 up to the first "] ". Without it,
                          // parsing starts at position 0.
                          if (idxEnd > 4 && line.StartsWith("["))
                          {
                              entry.TimeStamp = GetApacheTimeStamp(line.Substring(5, idxEnd - 5));
                              idxStart = idxEnd + 3;
                          }
                          idxEnd = line.IndexOf(":", idxStart);
                          if (idxEnd > 0)
                          {
                              entry.Data.Add(line.Substring(idxStart, idxEnd - idxStart));
                              idxStart = idxEnd + 1;
                          }
                          idxEnd = line.IndexOf("] [", idxStart);
                          if (idxEnd > 0)
                          {
                              entry.Data.Add(line.Substring(idxStart, idxEnd - idxStart));
                              idxStart = idxEnd + 3;
                          }
                          idxEnd = line.IndexOf(":", idxStart);
                          int pidEnd = line.IndexOf("] ", idxStart);
                          if (idxEnd > 0 && (pidEnd < 0 || idxEnd < pidEnd))
                          {
                              // Skips the four characters of "pid " before the process id.
                              entry.Data.Add(line.Substring(idxStart + 4, idxEnd - idxStart - 4));
                              idxStart = idxEnd + 1;
                          }
                          else if (pidEnd > 0)
                          {
                              // "[pid 5714] text" has no tid: the pid ends at "] ", before any colon
                              // of the text, and the tid read below is the empty text before "] ".
                              entry.Data.Add(line.Substring(idxStart + 4, pidEnd - idxStart - 4));
                              idxStart = pidEnd - 4;
                          }
                          idxEnd = line.IndexOf("] ", idxStart);
                          if (idxEnd > 0)
                          {
                              // Skips the four characters of "tid " before the thread id.
                              entry.Data.Add(line.Substring(idxStart + 4, idxEnd - idxStart - 4));
                              idxStart = idxEnd + 2;
                          }
                          entry.Data.Add(line.Substring(idxStart, line.Length - idxStart));
                          entries[i] = entry;
                      }
                      catch (Exception exc)
                      {
                          Console.Error.WriteLine(exc.ToString());
                      }
                  }
              });
            var list = entries.Where(e => e != null).ToList();
            foreach (LogEntry entry in list)
            {
                ApplyEntryId(entry);
            }
            ProcessNewEntries(list);
        }
    }
}
