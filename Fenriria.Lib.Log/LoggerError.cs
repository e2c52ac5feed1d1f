namespace Fenriria.Lib.Log
{
    /// <summary>
    /// All possible error types of the log engine
    /// </summary>
    public enum LoggerError
    {
        /// <summary>
        /// Unknown is zero, so a default or unset error kind reads as Unknown.
        /// </summary>
        Unknown,
        LogQueueFull,
        LogStreamIOError,
        LogConsoleOutputError,
        LogFileAccessDenied,
        LogDirectoryCreationFailed,
        LogFileNotFound,
        FormatException
    }
}
