/*
 * Reads semicolon-separated logs whose first line names the columns and contains a quoted
 * "TimeStamp" column. The constructor moves that column to the front as "Time". ProcessNewLines
 * parses it with DateTime.Parse and keeps the other fields as data in their original order, so
 * they line up with the remaining column names. Analyze renders one entry as an XML element with
 * one attribute per column on a worker thread and delivers the result through
 * CommonThread.Synchronize.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Fenriria.Lib.Common;
using WelreMex.Common;

namespace WelreMex.FenririaProLog2
{
    internal class ProLog2LogParser:LogParser
    {
        public ProLog2LogParser(LogSource source,string[] header)
            : base(source,header)
            {
            if(header.Length > 0)
                {
                List<string> columnList = new List<string>(header[0].Split(';'));
                for(int i = 0;i < columnList.Count;i++)
                    columnList[i] = columnList[i].Trim('\"');
                m_TimeIndex = columnList.IndexOf("TimeStamp");
                // Only an index above 0 renames the column. At index 0 it keeps the name
                // "TimeStamp", and when it is missing (-1) the list is used unchanged. Example:
                // "A";"TimeStamp";"B" gives Time, A, B.
                if(m_TimeIndex > 0)
                    {
                    columnList.RemoveAt(m_TimeIndex);
                    columnList.Insert(0,"Time");
                    }
                m_Context = new LogContext(columnList.ToArray());
                }
            }

        public static bool CanHandleSource(LogSource source,string[] header)
            {
            // Two header lines are required, each with at least three fields. The first must
            // contain "TimeStamp" with its quotes, while the second is checked only for its shape.
            return source != null
                && header != null
                && header.Length >= 2
                && System.Text.RegularExpressions.Regex.Matches(header[0],";").Count >= 2
                && new List<string>(header[0].Split(';')).Contains("\"TimeStamp\"")
                && System.Text.RegularExpressions.Regex.Matches(header[1],";").Count >= 2;
            }

        protected override void Analyze(LogEntry entry,Action<LogAnalysis> callback)
            {
            CommonThread.Run(() =>
                {
                LogAnalysis analysis = new LogAnalysis(entry);
                try
                    {
                    XmlDocument doc = new XmlDocument();
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<Root>\r\n  <Entry\r\n");
                    // Column names become attribute names, so a name that is not a valid XML name,
                    // or one that appears twice, makes LoadXml throw and the exception text is
                    // shown instead; the timestamp is written unescaped in its default string
                    // form.
                    sb.AppendFormat("    {0}=\"{1}\"\r\n",m_Context.Columns[0],entry.TimeStamp);
                    for(int i = 1;i < m_Context.Columns.Length;i++)
                        {
                        string s = "";
                        // Data[i - 1] belongs to Columns[i], and columns beyond the entry's data
                        // get an empty value; for example, four columns and two data values leave
                        // the last column "".
                        if(i <= entry.Data.Count)
                            s = entry.Data[i - 1];
                        sb.AppendFormat("    {0}=\"{1}\"\r\n",m_Context.Columns[i],System.Security.SecurityElement.Escape(s));
                        }
                    sb.Append("  />\r\n</Root>\r\n");
                    doc.LoadXml(sb.ToString());
                    analysis.Subject = doc.DocumentElement;
                    sb = new StringBuilder();
                    using(Utf8Writer writer = new Utf8Writer(sb))
                        doc.Save(writer);
                    analysis.Text = sb.ToString();
                    }
                catch(Exception ex)
                    {
                    analysis.Text = ex.ToString();
                    }
                CommonThread.Synchronize(() => callback(analysis));
                });
            }

        protected override void ProcessNewLines(List<string> lines)
            {
            List<LogEntry> chunk = new List<LogEntry>();
            foreach(string l in lines)
                {
                if(String.IsNullOrEmpty(l))
                    continue;
                try
                    {
                    string[] fields = l.Split(';');
                    LogEntry entry = CreateEntry();
                    // Without a time column every entry gets LogDate. Parse depends on the current
                    // culture, and a field it cannot read throws. The line is then logged to
                    // standard error and skipped; no line is treated as a continuation of another.
                    entry.TimeStamp = m_TimeIndex < 0 ? LogDate : DateTime.Parse(fields[m_TimeIndex].Trim('\"'));
                    for(int i = 0;i < fields.Length;i++)
                        if(i != m_TimeIndex)
                            entry.Data.Add(fields[i].Trim('\"'));
                    chunk.Add(entry);
                    }
                catch(Exception ex)
                    {
                    Console.Error.WriteLine(ex.ToString());
                    }
                }
            if(chunk.Count > 0)
                ProcessNewEntries(chunk);
            }

        /// <summary>
        /// One line counts as header, although CanHandleSource inspects two.
        /// </summary>
        public override int HeaderSize { get { return 1; } }

        /// <summary>
        /// This is -1 when the header has no TimeStamp column and stays 0 when the header is empty.
        /// </summary>
        private readonly int m_TimeIndex;
        }
    }
