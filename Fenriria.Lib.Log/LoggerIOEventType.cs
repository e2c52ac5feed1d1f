namespace Fenriria.Lib.Log
{
    /// <summary>
    /// Type of <see cref="ILoggerIOEvent"/> events.
    /// </summary>
    public enum LoggerIOEventType
    {
        /// <summary>
        /// Only one event kind exists, so every logger IO event is a new log file.
        /// </summary>
        NewLogFileCreated
    }
}
