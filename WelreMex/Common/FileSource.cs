/*
 * Reads a log file line by line on a background thread and passes the lines in batches to an
 * ILogLineSink, and picks the subclass for a file by its extension. StartReading fills a shared
 * queue and copies the first three lines into a header list. ReadHeader waits on that list, and
 * Load drains the queue. The Reading flag ties the threads together: it is set before the reader
 * thread starts and cleared when it ends, and the waiting loops in ReadHeader and Load stop on it.
 * Subclasses supply the opening and reading themselves.
 */
using Fenriria.Lib.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using WelreMex.Common.Tools;

namespace WelreMex.Common
{
    internal abstract class FileSource : LogSource
    {
        protected FileSource(string fileName)
        {
            FileName = fileName;
            // FileInfo.Length throws FileNotFoundException when the file does not exist, so
            // construction needs an existing file.
            FileSize = (new FileInfo(FileName)).Length;

            int logDateInt;
            string justFileName = Path.GetFileName(fileName);
            // Eight leading digits are tried first and six only if those fail: "20250611_app.log"
            // gives 20250611 and "250611_app.log" gives 250611; otherwise LogDate stays
            // default(DateTime).
            if ((justFileName?.Length >= 8 && int.TryParse(justFileName.Substring(0, 8), out logDateInt)) || (justFileName?.Length >= 6 && int.TryParse(justFileName.Substring(0, 6), out logDateInt)))
            {
                LogDate = DateTools.IntToDate(logDateInt);
            }
        }

        public string FileName { get; }
        protected long FileSize { get; private set; }
        public override string Name => Path.GetFileName(FileName);
        public DateTime LogDate { get; private set; }
        private bool Reading { get; set; }

        /// <summary>
        /// Counts lines across all batches, so the header skip in Load happens only once per file.
        /// </summary>
        private int m_LineCount;
        private ConcurrentQueue<string> m_Queue;
        private readonly List<string> m_Header = new List<string>();
        /// <summary>
        /// Shared by all instances: each FileSource subclass mapped to the extensions it reported,
        /// filled lazily on first lookup.
        /// </summary>
        private static readonly Dictionary<Type, string[]> m_Types = new Dictionary<Type, string[]>();

        private static void CollectSupportedFileTypes()
        {
            m_Types.Clear();
            foreach (Type t in Assembly.GetAssembly(typeof (LogSource)).GetLoadableTypes())
            {
                if (t.IsSubclassOf(typeof (FileSource)))
                {
                    // GetMethod with default flags does not return a base class's static methods,
                    // so only subclasses that declare their own SupportedFileTypes register; a
                    // null or empty result leaves the type out.
                    MethodInfo m = t.GetMethod("SupportedFileTypes");
                    if (m != null)
                    {
                        string[] types = (string[]) m.Invoke(null, null);
                        if ((types != null) && (types.Length != 0))
                        {
                            m_Types[t] = types;
                        }
                    }
                }
            }
        }

        public static FileSource CreateFromSource(string fileName)
        {
            Type t = GetFileSource(fileName);
            return t == null ? null : Activator.CreateInstance(t, fileName) as FileSource;
        }

        /// <summary>
        /// Returns the first registered type whose extension ends the name, ignoring case, so
        /// "A.LOG" matches ".log", or null when none does.
        /// </summary>
        public static Type GetFileSource(string fileName)
        {
            if (m_Types.Count == 0)
            {
                CollectSupportedFileTypes();
            }
            foreach (KeyValuePair<Type, string[]> kvp in m_Types)
            {
                if (kvp.Value != null)
                {
                    foreach (string type in kvp.Value)
                    {
                        if (fileName.EndsWith(type, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return kvp.Key;
                        }
                    }
                }
            }
            return null;
        }

        public override void Load()
        {
            if (!Reading)
            {
                StartReading();
            }
            CommonThread.Run(() =>
                {
                    bool contentAvailable;
                    do
                    {
                        if ((Sink != null) && (m_Queue.Count > 0))
                        {
                            List<string> lines = new List<string>();
                            while (m_Queue.TryDequeue(out string line))
                            {
                                m_LineCount++;
                                if (m_LineCount > Sink.HeaderSize)
                                {
                                    lines.Add(line);
                                }
                            }
                            Sink.NewLogLines(lines);
                        }
                        CommonThread.Sleep(100);
                        contentAvailable = m_Queue.Count > 0;
                    } while (Reading || contentAvailable);
                    m_Queue = new ConcurrentQueue<string>();
                    Sink?.LoadingCompleted();
                });
        }

        public override string[] ReadHeader()
        {
            if (!Reading)
            {
                StartReading();
            }
            // A file with fewer than three lines returns what it has once reading stops; header
            // lines are also enqueued for Load.
            while (Reading && (m_Header.Count < 3))
            {
                CommonThread.Sleep(100);
            }
            lock (m_Header)
            {
                return m_Header.ToArray();
            }
        }

        private void StartReading()
        {
            if (m_Queue == null)
            {
                m_Queue = new ConcurrentQueue<string>();
            }
            Reading = true;
            CommonThread.Run(() =>
                {
                    try
                    {
                        ReOpen();
                        // With Observe set, the loop keeps polling past the end and waits 100 ms
                        // whenever no line is available.
                        while (!EndOfFile || Observe)
                        {
                            string line = ReadLine();
                            if (line != null)
                            {
                                lock (m_Header)
                                {
                                    if (m_Header.Count < 3)
                                    {
                                        m_Header.Add(line);
                                    }
                                }
                                m_Queue.Enqueue(line);
                                // Above one million queued lines, each further line costs a 10 ms
                                // pause until Load catches up.
                                if (m_Queue.Count > 1000000)
                                {
                                    CommonThread.Sleep(10);
                                }
                            }
                            else
                            {
                                CommonThread.Sleep(100);
                            }
                        }
                        Close();
                    }
                    finally
                    {
                        // Cleared even when reading throws, so both waiting loops end.
                        Reading = false;
                    }
                });
        }

        protected abstract string ReadLine();
        protected abstract void ReOpen();
        protected abstract bool EndOfFile { get; }

        public static List<string> SupportedFileTypes()
        {
            if (m_Types.Count == 0)
            {
                CollectSupportedFileTypes();
            }
            List<string> result = new List<string>();
            foreach (KeyValuePair<Type, string[]> kvp in m_Types)
            {
                result.AddRange(kvp.Value);
            }
            // Sorting before Distinct keeps the sorted order, and two ".log" entries become one.
            result.Sort();
            return result.Distinct().ToList();
        }
    }
}
