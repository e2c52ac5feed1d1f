/*
 * Turns semicolon-separated log lines into entries, using the first field as the timestamp and
 * keeping the other fields as data, and shows the last data field as XML. ProcessNewLines chooses
 * how to parse the timestamp from the length of the first field. A line whose first field has
 * neither of the two expected lengths continues the previous entry's last field. Analyze wraps
 * that last field in a Root element on a worker thread and hands the result back through
 * CommonThread.Synchronize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Fenriria.Lib.Common;
using WelreMex.Common;

namespace WelreMex.FenririaProLog2;

internal class ProLog2EmilParser:LogParser
{
    public ProLog2EmilParser(LogSource source,string[] header)
        : base(source,header)
        {
        // Column names depend only on how many fields the first header line has: "Time" plus one
        // generic name for each remaining field, so a header "a;b;c" gives Time, Col0, Col1.
        if(header.Length > 0)
            {
            List<string> columns = new() { "Time" };
            for(int i = 0;i < new List<string>(header[0].Split(';')).Count - 1;i++)
                columns.Add($"Col{i}");
            m_Context = new LogContext(columns.ToArray());
            }
        }

    public static bool CanHandleSource(LogSource source,string[] header)
        {
        // The header is not looked at; the file name prefix alone decides.
        return Path.GetFileName(source.Name).StartsWith("E.MIL.");
        }

    public static string[] SupportedFileTypes()
        {
        return new[] { ".log" };
        }

    protected override void Analyze(LogEntry entry,Action<LogAnalysis> callback)
        {
        // The work runs off the calling thread, and the callback is marshalled back through
        // Synchronize after the try block, so it runs on success and on failure.
        CommonThread.Run(() =>
            {
            LogAnalysis analysis = new(entry);
            try
                {
                XmlDocument doc = new();
                StringBuilder sb = new();
                sb.Append("<Root>");
                // Columns includes Time, so index Columns.Length - 2 is the last data field; with
                // Time, Col0, Col1 it is Data[1]. The field goes in as raw markup, and anything
                // that is not well-formed makes LoadXml throw, so the exception text becomes the
                // analysis text.
                sb.AppendFormat(" {0}\r\n",entry.Data[m_Context.Columns.Length - 2]);
                sb.Append("</Root>\r\n");
                doc.LoadXml(sb.ToString());
                analysis.Subject = doc.DocumentElement;
                sb = new StringBuilder();
                using(Utf8Writer writer = new(sb))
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
        List<LogEntry> chunk = new();
        foreach(string l in lines)
            {
            if(String.IsNullOrEmpty(l))
                continue;
            try
                {
                string[] fields = l.Split(';');
                LogEntry entry = CreateEntry();
                // A 31-character first field has its quotes removed, "T" replaced by a space and
                // everything from the first dot cut off before the DIN parse.
                if(fields[m_TimeIndex].Length == 31)
                    {
                    string s = fields[m_TimeIndex].Trim('\"').Replace("T"," ");
                    int p = s.IndexOf(".");
                    if(p >= 0)
                        s = s.Substring(0,p);
                    entry.TimeStamp = DateTools.DINDateTimeToDateTime(s);
                    for(int i = 0;i < fields.Length;i++)
                        if(i != m_TimeIndex)
                            entry.Data.Add(fields[i].Trim('\"'));
                    chunk.Add(entry);
                    m_LastEntry = entry;
                    }
                else if(fields[m_TimeIndex].Length == 23)
                    {
                    // A 23-character first field is parsed as it stands once its quotes are
                    // trimmed.
                    entry.TimeStamp = m_TimeIndex >= 0 ? DateTools.DINDateTimeToDateTime(fields[m_TimeIndex].Trim('\"')) : LogDate;
                    for(int i = 0;i < fields.Length;i++)
                        if(i != m_TimeIndex)
                            entry.Data.Add(fields[i].Trim('\"'));
                    chunk.Add(entry);
                    m_LastEntry = entry;
                    }
                else
                    m_LastEntry.Data[m_Context.Columns.Length - 2] += $"\r\n{l}";
                }
            catch(Exception ex)
                {
                // Any other first-field length appends the whole line to the previous entry's last
                // field. When there is no previous entry, or it has too few fields, the exception
                // lands here, is written to standard error and the line is dropped while the rest
                // of the batch continues.
                Console.Error.WriteLine(ex.ToString());
                }
            }
        // Only a batch that produced at least one new entry is passed on.
        if(chunk.Count > 0)
            ProcessNewEntries(chunk);
        }

    private readonly int m_TimeIndex = 0;
    /// <summary>
    /// This entry outlives each call, so a continuation line at the start of a later batch extends
    /// an entry that was already passed to ProcessNewEntries.
    /// </summary>
    private LogEntry m_LastEntry;
}
