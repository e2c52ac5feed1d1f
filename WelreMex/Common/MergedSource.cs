/*
 * Feeds several log sources, one after another, to a single sink by acting as the sink of the
 * current source. Lines pass straight through. When a source reports completion, the next source
 * that the outer sink can handle is loaded. After the last source, the outer sink is told that
 * loading is complete. m_SourceIndex is the cursor shared by these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreMex.Common
{
    internal class MergedSource : LogSource, ILogLineSink
    {
        private int m_SourceIndex;
        private readonly List<LogSource> m_Sources;

        public MergedSource(List<LogSource> sources)
        {
            // The list is kept by reference, not copied, and Close empties it.
            m_Sources = sources;
            m_SourceIndex = 0;
        }

        public int HeaderSize => Sink.HeaderSize;
        public override bool Large => false;
        /// <summary>
        /// The index is clamped because it reaches Count after the last source: with three sources
        /// and index 3, source 2 is used; a source that is not a FileSource gives today's date.
        /// </summary>
        public DateTime LogDate => (m_Sources[Math.Min(m_SourceIndex, m_Sources.Count - 1)] as FileSource)?.LogDate ?? DateTime.Today;
        public override string Name => $"{m_Sources.Count} log files";
        public override bool Observe { get => false; set { } }

        bool ILogLineSink.CanHandleSource(LogSource source)
        {
            return Sink.CanHandleSource(source);
        }

        void ILogLineSink.LoadingCompleted()
        {
            LoadNextSource();
        }

        void ILogLineSink.NewLogLines(List<string> lines)
        {
            Sink.NewLogLines(lines);
        }

        public override void Close()
        {
            while (m_Sources.Count > 0)
            {
                int id = m_Sources.Count - 1;
                m_Sources[id].Dispose();
                m_Sources.RemoveAt(id);
            }
        }

        public override void Load()
        {
            // No CanHandleSource check happens here; LoadNextSource makes it for every source
            // after the first.
            m_Sources[m_SourceIndex].Sink = this;
            m_Sources[m_SourceIndex].Load();
        }

        private void LoadNextSource()
        {
            m_SourceIndex++;
            if (m_SourceIndex < m_Sources.Count)
            {
                if (Sink.CanHandleSource(m_Sources[m_SourceIndex]))
                {
                    Load();
                }
                else
                {
                    // Skips an unsupported source by advancing again, one recursion level per
                    // skipped source.
                    LoadNextSource();
                }
            }
            else
            {
                Sink.LoadingCompleted();
            }
        }

        public override string[] ReadHeader()
        {
            return m_Sources[m_SourceIndex].ReadHeader();
        }
    }
}
