/*
 * Reads a bzip2-compressed log by running an external bzip2 executable that decompresses the file
 * to standard output, so the base class reads decompressed lines from that process. The executable
 * is /bin/bzip2 on Unix and bzip2.exe next to the running program elsewhere. When that file is
 * missing, no file types are offered and no process is prepared.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace WelreMex.Common
{
    class Bzip2Source : CompressedFileSource
    {
        static string Bzip2Path
        {
            get
            {
                // GetCommandLineArgs()[0] is the path of the running program, so on non-Unix
                // platforms bzip2.exe has to sit in the same directory.
                return (Environment.OSVersion.Platform == PlatformID.Unix) ?
                                        "/bin/bzip2" :
                                        Path.Combine(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), "bzip2.exe");                
            }
        }

        static bool Bzip2Available()
        {
            return File.Exists(Bzip2Path);
        }

        public static string[] SupportedFileTypes()
        {
            if (!Bzip2Available())
                return null;

            return new string[] { ".logbz2" };
        }

        /// <summary>
        /// The constructor only describes the process. CompressedFileSource starts it on the first
        /// Load or ReadHeader.
        /// </summary>
        public Bzip2Source(string fileName) : base(fileName)
        {
            if (Bzip2Available())
            {
                // Standard output is redirected and read as UTF-8, because the base class takes
                // every log line from it.
                m_Process = new Process()
                {
                    StartInfo = new ProcessStartInfo(Bzip2Path, string.Format("--stdout --decompress \"{0}\"", fileName.Replace("\"", "\\\"")))
                    {
                        CreateNoWindow = true,
                        RedirectStandardError = true,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true,
                        StandardOutputEncoding = Encoding.UTF8,
                        UseShellExecute = false
                    }
                };
            }
        }
    }
}
