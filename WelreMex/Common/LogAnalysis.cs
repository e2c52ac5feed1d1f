/*
 * Pairs one log entry with a result text and a free subject object; Limit is a size constant.
 */
namespace WelreMex.Common
{
    internal class LogAnalysis
    {
        public const int Limit = 1024 * 1024;

        public LogAnalysis(LogEntry logEntry)
        {
            LogEntry = logEntry;
        }
        public LogEntry LogEntry { get; private set; }

        public object Subject { get; set; }

        public string Text { get; set; }
    }
}
