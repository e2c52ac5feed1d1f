/*
 * Receives raw lines from a LogSource; FileSource.Load drops the first HeaderSize lines before it
 * calls NewLogLines.
 */
using System.Collections.Generic;

namespace WelreMex.Common
{
    internal interface ILogLineSink
    {
        bool CanHandleSource(LogSource source);

        void LoadingCompleted();

        void NewLogLines(List<string> lines);

        int HeaderSize { get; }
    }
}
