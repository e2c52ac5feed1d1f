/*
 * Parses text logs whose lines look like "[time] module: [T] message" and that start with a
 * three-line header: a title, a dashed line and an empty line. ProcessNewLines turns each
 * bracketed line into an entry with module, type letter and message as data. It appends
 * unbracketed lines to the last message and marks the last entry on an empty line. The predefined
 * filters match the type letters, and the context actions walk back from an entry to list recently
 * captured video files near the log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelreMex.Common;

namespace WelreMex.FenririaScala;

internal class ScalaLogParser:LogParser
{
    public ScalaLogParser(LogSource source,string[] header)
        : base(source,header)
        {
        m_Context = new LogContext(new[] { "TimeStamp","Module","Type","Message" });
        // Of the six predefined filters, only Error, Warning, Hint and Message are put into the
        // column filter at start; Comm and RawData are left out.
        Filter.ColumnFilter.Add(PredefinedFilters.Find(f => "Error".Equals(f.Name)));
        Filter.ColumnFilter.Add(PredefinedFilters.Find(f => "Warning".Equals(f.Name)));
        Filter.ColumnFilter.Add(PredefinedFilters.Find(f => "Hint".Equals(f.Name)));
        Filter.ColumnFilter.Add(PredefinedFilters.Find(f => "Message".Equals(f.Name)));
        }

    public static bool CanHandleSource(LogSource source,string[] header)
        {
        // The first line must contain no semicolon, which keeps semicolon-separated headers out.
        // The second must contain a dashed rule and the third must be empty, matching HeaderSize
        // 3.
        return source != null
            && header != null
            && header.Length >= 3
            && !header[0].Contains(";")
            && header[1].Contains("---------")
            && String.IsNullOrEmpty(header[2]);
        }

    protected override void Analyze(LogEntry entry,Action<LogAnalysis> callback)
        {
        LogAnalysis analysis = new(entry);
        // This runs synchronously on the calling thread. An entry whose line had no ": [" has no
        // data fields, so its text stays unset.
        if(entry.Data.Count > 2)
            analysis.Text = entry.Data[2];
        callback(analysis);
        }

    private void AddToLastEntry(string s)
        {
        if(m_LastEntry != null && m_LastEntry.Data.Count > 0)
            {
            // Continuation lines are appended to the last field, the message, with CRLF
            // separators; an entry without data fields has no message to continue.
            m_LastEntry.Data[m_LastEntry.Data.Count - 1] += "\r\n" + s;
            }
        }

    private void AddVideoActions(List<LogContextActions> list,LogEntry entry)
        {
        LogContextActions actions = new() { Name = "Preceding videos" };
        // Video lookups need a file path, so for other sources no group is produced.
        if(Source is FileSource)
            {
            string dir = Path.GetDirectoryName((Source as FileSource).FileName);
            // The walk goes backwards from the entry before this one. If the entry is not in
            // m_Entries, IndexOf gives -1 and the loop never runs.
            for(int i = m_Entries.IndexOf(entry) - 1;i >= 0;i--)
                {
                if(m_Entries[i].Data.Count > 2 && m_Entries[i].Data[2].Contains("Starting video capture "))
                    {
                    // The file name is everything after the last backslash in the message; a
                    // backslash at index 0, or none at all, skips the entry. Example: a message
                    // ending in "\cap1.mp4" gives "cap1.mp4", looked up as dir\cap1.mp4 and then
                    // as dir\cap1\cap1.mp4.
                    int p = m_Entries[i].Data[2].LastIndexOf('\\');
                    if(p > 0)
                        {
                        string name = m_Entries[i].Data[2].Substring(p + 1);
                        LogContextActions current = new() { Name = name };
                        actions.Add(current);
                        string fn = Path.Combine(dir,name);
                        // Found beside the log marks Negative and found in the subfolder marks
                        // Positive; found in neither marks Failed, and no action is attached.
                        if(File.Exists(fn))
                            current.Type = LogContextActionType.Negative;
                        else
                            {
                            // A name without a dot is the folder's name.
                            fn = Path.Combine(dir,name.Split('.')[0],name);
                            if(File.Exists(fn))
                                current.Type = LogContextActionType.Positive;
                            else
                                {
                                current.Type = LogContextActionType.Failed;
                                fn = null;
                                }
                            }
                        if(!String.IsNullOrEmpty(fn))
                            current.Action = () => System.Diagnostics.Process.Start(fn);
                        }
                    }
                // The check runs after each earlier entry, so the walk stops once eight videos are
                // listed.
                if(actions.Count >= 8)
                    break;
                }
            }
        // The group is added only when at least one video was found.
        if(actions.Count > 0)
            list.Add(actions);
        }

    protected override List<LogContextActions> GetContextActions(LogEntry entry)
        {
        var list = base.GetContextActions(entry);
        AddVideoActions(list,entry);
        return list;
        }

    public override int HeaderSize { get { return 3; } }
    /// <summary>
    /// Each read starts from the base filters and adds six more, each matching one type character
    /// that ProcessNewLines stores as the second data field.
    /// </summary>
    public override List<LogFilterDefinition> PredefinedFilters
        {
        get
            {
            List<LogFilterDefinition> list = base.PredefinedFilters;
            list.Add(new LogFilterDefinition("Error",1,"E"));
            list.Add(new LogFilterDefinition("Warning",1,"W"));
            list.Add(new LogFilterDefinition("Hint",1,"H"));
            list.Add(new LogFilterDefinition("Message",1,"M"));
            list.Add(new LogFilterDefinition("Comm",1,"C"));
            list.Add(new LogFilterDefinition("RawData",1,"R"));
            return list;
            }
        }

    protected override void ProcessNewLines(List<string> lines)
        {
        List<LogEntry> chunk = new();
        foreach(string s in lines)
            {
            if(String.IsNullOrEmpty(s))
                {
                // An empty line only flags the last entry and never creates one.
                if(m_LastEntry != null)
                    m_LastEntry.Extend = true;
                }
            else if(!s.StartsWith("["))
                AddToLastEntry(s);
            else
                {
                int end = s.IndexOf("] ");
                // The check end > 1 requires at least one character between '[' and "] ". The time
                // text starts at index 1 with length end - 2, so it stops one character before the
                // ']'. For "[t0] Mod: [E] text", end is 3, the time text is "t", p is 8, the
                // module is "Mod", the type is "E" and the message is "text". The time is added to
                // LogDate.
                if(end > 1)
                    {
                    m_LastEntry = CreateEntry();
                    m_LastEntry.TimeStamp = LogDate + GetTimeSpan(s.Substring(1,end - 2));
                    int p = s.IndexOf(": [",end);
                    // A bracketed line without ": [" after the time still becomes an entry, but
                    // with no data fields. A line starting with "[" that fails end > 1 is dropped
                    // and leaves m_LastEntry unchanged, so following continuation lines join the
                    // earlier entry.
                    if(p > end)
                        {
                        m_LastEntry.Data.Add(s.Substring(end + 2,p - end - 2));
                        m_LastEntry.Data.Add(s.Substring(p + 3,1));
                        // p + 6 skips ": [", the type character and "] "; a line may end after the type.
                        m_LastEntry.Data.Add(s.Length > p + 6 ? s.Substring(p + 6) : "");
                        }
                    chunk.Add(m_LastEntry);
                    }
                }
            }
        if(chunk.Count > 0)
            ProcessNewEntries(chunk);
        }

    /// <summary>
    /// This entry persists across batches, so continuation lines and empty lines at the start of a
    /// batch act on the last entry of the previous one.
    /// </summary>
    private LogEntry m_LastEntry;
}
