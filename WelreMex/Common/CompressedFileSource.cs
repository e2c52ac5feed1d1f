/*
 * Base for file sources whose text comes from a decompressing child process. Subclasses build
 * m_Process, and lines are read from its redirected standard output instead of from the file. The
 * process starts at most once, on the first Load or ReadHeader, so reading the header and then
 * loading continue on the same output stream.
 */
using System.Diagnostics;

namespace WelreMex.Common
{
    abstract class CompressedFileSource : FileSource
    {
        protected Process m_Process;
        bool m_ProcessRunning;

        public CompressedFileSource(string fileName) : base(fileName)
        {
        }

        public override void Close()
        {
            if (!m_Process.HasExited)
                m_Process.Kill();
        }

        public override void Load()
        {
            StartProcess();
            base.Load();
        }

        public override string[] ReadHeader()
        {
            StartProcess();
            return base.ReadHeader();
        }

        protected override string ReadLine()
        {
            return m_Process.StandardOutput.ReadLine();
        }

        /// <summary>
        /// This does nothing, so the process output is never restarted.
        /// </summary>
        protected override void ReOpen()
        {
        }

        void StartProcess()
        {
            if (!m_ProcessRunning)
            {
                m_Process.Start();
                m_ProcessRunning = true;
            }
        }

        /// <summary>
        /// The end is reached only when the output is drained and the process has also exited.
        /// </summary>
        protected override bool EndOfFile => m_Process.StandardOutput.EndOfStream && m_Process.HasExited;
        public override bool Large => FileSize > 10000000;

        /// <summary>
        /// Observing is always off, and setting it has no effect.
        /// </summary>
        public override bool Observe { get => false; set { } }
    }
}
