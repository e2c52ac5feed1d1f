using Fenriria.Lib.Common;
using WelreMex.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WelreMex.Csv
{
    internal class SelectParser : LogParser
    {
        /// <summary>
        /// Picks the parse mode and column set from the file extension; WK files take their column
        /// names from the first header line instead.
        /// </summary>
        public SelectParser(LogSource source, string[] header) : base(source, header)
        {
            m_ParseType = ParseType.None;

            // Files whose name contains either marker get a one-line header and
            // semicolon-separated rows.
            m_WkFile = Source.Name.InContains("WKAnlage", "WKWaWi");

            string[] columns;
            if (Path.GetExtension(source.Name).ToLower().In(".err", ".trc", ".gau"))
            {
                columns = new string[] { "Time", "Message" };
                m_ParseType = ParseType.ErrTrcGau;
            }
            else if (Path.GetExtension(source.Name).ToLower().In(".ein"))
            {
                m_ParseType = m_WkFile ? ParseType.WkEin : ParseType.Ein;
                if (m_ParseType == ParseType.Ein)
                    columns = new string[] { "Time", "PZN", "Bay", "Shelf", "Slot", "With", "Height", "Depth", "ExpiryDate", "InputDate", "Message" };
                else
                {
                    List<string> cols = new List<string>() { "Time"};
                    // The header's own time placeholder token is dropped because "Time" is already
                    // the first column. The names are split as the rows are, on ';' after the
                    // first space only, and trimmed.
                    foreach (var s in header[0].Substring(header[0].IndexOf(' ') + 1).Split(';')) // "<Time>; <Barcode>; <Pzn>; <Lot No;> <Expiry Date>; <Bucht>; <Fach>; <Pos>; <Ungeändert>; <Status>; <Behälter geometrie>; <Info>; <Produkt Info>"
                        if (s.Trim() != "00:00:00,000")
                            cols.Add(s.Trim());
                    columns = cols.ToArray();
                }
            }
            else if (Path.GetExtension(source.Name).ToLower().In(".aus"))
            {
                m_ParseType = m_WkFile ? ParseType.WkAus : ParseType.Aus;
                if (m_ParseType == ParseType.Aus)
                    columns = new string[] { "Time", "PZN", "Quantity", "Bay", "Shelf", "Slot", "With", "Height", "Depth", "ExpiryDate", "InputDate", "Message" };
                else
                {
                    List<string> cols = new List<string>() { "Time" };
                    foreach (var s in header[0].Substring(header[0].IndexOf(' ') + 1).Split(';')) // "<Time>; <Barcode>; <Pzn>; <Lot No;> <Expiry Date>; <Bucht>; <Fach>; <Pos>; <Ungeändert>; <Status>; <Behälter geometrie>; <Info>; <Produkt Info>"
                        if (s.Trim() != "00:00:00,000")
                            cols.Add(s.Trim());
                    columns = cols.ToArray();
                }
            }
            else if (Path.GetExtension(source.Name).ToLower().In(".uml"))
            {
                // Column order must match the order the Uml case below appends values to
                // entry.Data.
                columns = new string[] { "Time", "PZN", "Bay", "Shelf", "Slot", "toBay", "toShelf", "toSlot", "State", "Date", "Height", "HKL", "toHKL", "Message" };
                m_ParseType = ParseType.Uml;
            }
            else
                columns = new string[] { "Time" };

            // Column names here are positional: entry.Data[i] is shown under Columns[i], so any
            // change must stay in step with ProcessNewLines.
            m_Context = new LogContext(columns);
        }

        private enum ParseType { None, ErrTrcGau, Ein, Aus, Uml, WkEin, WkAus };
        readonly ParseType m_ParseType;
        readonly bool m_WkFile;

        /// <summary>
        /// Only the extension is checked; the header is not inspected.
        /// </summary>
        public static bool CanHandleSource(LogSource source, string[] header) =>
            Path.GetExtension(source.Name).ToLower().In(SupportedFileTypes());


        public static string[] SupportedFileTypes() => new string[] { ".ein", ".aus", ".uml", ".err", ".trc", ".gau" };


        /// <summary>
        /// The last data field is used as the analysis text, which is the message column for the
        /// fixed layouts.
        /// </summary>
        protected override void Analyze(LogEntry entry, Action<LogAnalysis> callback)
        {
            var la = new LogAnalysis(entry);
            if (entry.Data.Count > 0)
                la.Text = entry.Data[entry.Data.Count - 1];
            callback(la);
        }


        protected override void ProcessNewLines(List<string> lines)
        {
            List<LogEntry> entries = new List<LogEntry>();


            // Reads one "label: value" pair: skips to the first colon, takes the value up to the
            // next space and returns the rest. On a missing colon it returns an empty string, so
            // later calls add nothing; a value that ends the line is taken whole.
            Func<LogEntry, string, bool, string> NextItem = (LogEntry entry, string s, bool prefix) =>
            {
                var ix = s.IndexOf(":");
                if (ix < 0)
                    return "";

                if (prefix)
                    entry.Data.Add(s.Substring(0, ix));
                s = s.Substring(ix + 1).Trim();
                ix = s.IndexOf(" ");
                if (ix < 0)
                {
                    entry.Data.Add(s);
                    return "";
                }

                entry.Data.Add(s.Substring(0, ix));
                return s.Substring(ix + 1).Trim();
            };


            // Expects the text to start with "(" and splits the comma list inside; for "(1,2,3)
            // rest" it adds "1", "2" and "3".
            Func<LogEntry, string, string> NextParens = (LogEntry entry, string s) =>
            {
                var ix = s.IndexOf(")");
                if (ix < 0)
                    return "";

                foreach(var s2 in s.Substring(1, ix - 1).Split(','))
                    entry.Data.Add(s2);

                return s.Substring(ix + 1).Trim();
            };


            // Like NextItem but takes a fixed 22-character value after the colon; a shorter
            // remainder throws and the catch below skips the line.
            Func<LogEntry, string, bool, string> NextItem2 = (LogEntry entry, string s, bool prefix) =>
            {
                var ix = s.IndexOf(":");
                if (ix < 0)
                    return "";
                if (prefix)
                    entry.Data.Add(s.Substring(0, ix));

                s = s.Substring(ix + 1).Trim();
                entry.Data.Add(s.Substring(0, 22));
                return s.Substring(22).Trim();
            };


            // Each line is parsed on its own; a line that throws is logged and skipped so one bad
            // line does not stop the batch.
            foreach (var line in lines)
                if (!string.IsNullOrEmpty(line))
                    try
                    {
                        var ix = line.IndexOf(' ');
                        // A line must start with a time token followed by a space; lines without
                        // one are skipped.
                        if (ix > 0)
                        {
                            var entry = CreateEntry();
                            // Lines hold only a time of day, so the timestamp is built from the
                            // log's date plus that time.
                            entry.TimeStamp = LogDate + GetTimeSpan(line.Substring(0, ix));
                            var rest = line.Substring(ix + 1).Trim();
                            switch (m_ParseType)
                            {
                                case ParseType.ErrTrcGau:
                                    entry.Data.Add(rest);
                                    break;

                                // Values are appended in column order; if a field is missing,
                                // later columns shift or stay empty.
                                case ParseType.Ein: // Time; Barcode; Pzn; (Lot No;) Expiry Date; Bucht; Fach; Pos; Ungeändert; Status; Behälter geometrie; (Info;) (Produkt Info)
                                    rest = NextItem(entry, rest, false); // <barcode>
                                    rest = NextItem(entry, rest, false); // <Pzn>
                                    rest = NextItem(entry, rest, false); // <lotno>
                                    rest = NextItem(entry, rest, false); // <expiry date>
                                    rest = NextParens(entry, rest);      // (Bucht, Fach, Pos)
                                    rest = NextItem2(entry, rest, false);        // Leave x;y;z Height: thirty-one millimeter    Depth: sixty-six millimeter Date/Time: 230121, 11:23:28
                                    rest = NextItem2(entry, rest, false);        // Enter <Message> Width: twenty-one millimeter Height: thirty-one millimeter    Depth: sixty-six millimeter Date/Time: 230121, 11:23:28 
                                    if (!string.IsNullOrEmpty(rest))
                                        entry.Data.Add(rest);
                                    break;

                                case ParseType.Aus: // Time; Barcode; Pzn; (Quantity;) (Lot No;;) Expiry Date; Bucht; Fach; Pos; Ungeändert; Status; Behälter geometrie; (Info;;) (Produkt Info))
                                    rest = NextItem(entry, rest, false); // <barcode>
                                    rest = NextItem(entry, rest, false); // <Pzn>
                                    rest = NextItem(entry, rest, false); // <Quantity>
                                    rest = NextItem(entry, rest, false); // <lotno>
                                    rest = NextItem(entry, rest, false); // <expiry date>
                                    rest = NextParens(entry, rest);      // (Bucht, Fach, Pos)
                                    rest = NextItem2(entry, rest, false);        // Leave x;y;z Height: thirty-one millimeter    Depth: sixty-six millimeter Date/Time: 230121, 11:23:28
                                    rest = NextItem2(entry, rest, false);        // Enter <Message> Width: twenty-one millimeter Height: thirty-one millimeter    Depth: sixty-six millimeter Date/Time: 230121, 11:23:28 
                                    if (!string.IsNullOrEmpty(rest))
                                        entry.Data.Add(rest);
                                    break;

                                case ParseType.Uml: // Time; Barcode; Pzn; (Bucht; Fach; Pos;) To (Bucht; Fach; Pos); State; Info; Date; Height x, Height y ,Height z Date/Time: 230419, 09:23:16
                                    rest = NextItem(entry, rest, false); // <barcode>
                                    rest = NextItem(entry, rest, false); // <Pzn>
                                    rest = NextItem(entry, rest, false); // Bucht
                                    rest = NextItem(entry, rest, false); // Fach
                                    rest = NextItem(entry, rest, false); // Pos
                                    rest = NextItem(entry, rest, false); // ToBucht
                                    rest = NextItem(entry, rest, false); // ToFach
                                    // Here the label before the colon is also stored as its own
                                    // column.
                                    rest = NextItem2(entry, rest, true); // To Pos
                                    rest = NextItem(entry, rest, false); // State
                                    rest = NextItem(entry, rest, false); // Info
                                    rest = NextItem(entry, rest, false); // StopReason
                                    if (!string.IsNullOrEmpty(rest))
                                        entry.Data.Add(rest);
                                    break;

                                case ParseType.WkEin:
                                case ParseType.WkAus:
                                    // WK rows are plain semicolon lists; an extra or missing field
                                    // shifts the columns against the header.
                                    foreach (var itm in rest.Split(';'))
                                        entry.Data.Add(itm);
                                    break;
                            }
                            entries.Add(entry);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e.ToString());
                    }
            if (entries.Count > 0)
                ProcessNewEntries(entries);
        }


        /// <summary>
        /// WK files carry one header line that the base class must skip.
        /// </summary>
        public override int HeaderSize => m_WkFile ? 1 : 0;


        /// <summary>
        /// Err, trc and gau logs report an unbounded range so time filters and syncing never
        /// exclude them.
        /// </summary>
        public override DateTime NewestTimeStamp => (m_ParseType == ParseType.ErrTrcGau) ? DateTime.MaxValue : base.NewestTimeStamp;


        public override DateTime OldestTimeStamp => (m_ParseType == ParseType.ErrTrcGau) ? DateTime.MinValue : base.OldestTimeStamp;
    }
}
