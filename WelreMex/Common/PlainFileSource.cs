/*
 * Reads a plain text log through a StreamReader that can be closed and reopened at the same byte
 * position, so reading can resume. Close records the position and ReOpen seeks back to it.
 * EndOfFile treats a closed reader as being at the end.
 */
using System.IO;
using System.Text;

namespace WelreMex.Common
{
    internal class PlainFileSource : FileSource
    {
        private string m_FileName;
        private StreamReader m_Reader;
        private long m_Position;

        public PlainFileSource(string fileName) : base(fileName)
        {
            m_FileName = fileName;
        }

        public override void Close()
        {
            if (m_Reader != null)
            {
                // Saved before disposing, because the stream is gone afterwards.
                m_Position = m_Reader.BaseStream.Position;
                m_Reader.Dispose();
                m_Reader = null;
            }
        }

        protected override string ReadLine()
        {
            return m_Reader.ReadLine();
        }

        protected override void ReOpen()
        {
            if (m_Reader == null)
            {
                // FileShare.ReadWrite lets another process keep the file open for writing while it
                // is read.
                FileStream fs = new FileStream(m_FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                if (m_Position > 0)
                {
                    fs.Seek(m_Position, SeekOrigin.Begin);
                }
                // The reader uses UTF-8 unless a byte order mark says otherwise, with a buffer of
                // 8388608 bytes (8 MiB).
                m_Reader = new StreamReader(fs, Encoding.UTF8, true, 8388608);
            }
        }

        public static string[] SupportedFileTypes()
        {
            return new string[]
                {
                    ".log",
                    ".mlog",
                    ".logjson",
                    ".wwi",
                    ".wwx",
                    ".lwi",
                    ".lwx",
                    ".ewi",
                    ".bwi",
                    ".rwi",
                    ".ein",
                    ".aus",
                    ".uml",
                    ".err",
                    ".trc",
                    ".gau",
                    ".lxml"
                };
        }

        protected override bool EndOfFile => m_Reader == null || m_Reader.EndOfStream;
        /// <summary>
        /// Above 50,000,000 bytes, the file counts as large.
        /// </summary>
        public override bool Large => FileSize > 50000000;
        public override bool Observe { get; set; }
    }
}
