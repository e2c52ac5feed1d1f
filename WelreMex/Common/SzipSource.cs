/*
 * Reads 7z-compressed logs by running the archive tool as a child process whose standard output is
 * decoded as UTF-8. Its file types register only when the tool is found, so without the tool
 * FileSource never picks this class.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace WelreMex.Common
{
    internal class SzipSource : CompressedFileSource
    {
        public SzipSource(string fileName) : base(fileName)
        {
            if (SzipAvailable())
            {
                // "e -so" extracts to standard output; the file name is quoted so that paths with
                // spaces stay one argument. When the tool is absent, no process is created.
                m_Process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = SzipPath,
                        Arguments = $"e -so \"{fileName}\"",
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

        /// <summary>
        /// On any platform other than Unix, the tool is looked for next to the program, whose path
        /// is taken from the first command-line argument; on Unix a fixed path is used.
        /// </summary>
        private static string SzipPath
        {
            get
            {
                // check platform
                if (Environment.OSVersion.Platform != PlatformID.Unix)
                {
                    return Path.Combine(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), "7z.exe");
                }
                else
                {
                    return "/usr/bin/7zr";
                }
            }
        }

        private static bool SzipAvailable()
        {
            return File.Exists(SzipPath);
        }

        public static string[] SupportedFileTypes()
        {
            if (!SzipAvailable())
            {
                // Null makes FileSource leave this type out of its registry.
                return null;
            }
            return new string[]
                {
                    ".log7z",
                    ".wwi7z"
                };
        }
    }
}
