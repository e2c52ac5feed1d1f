using Fenriria.Lib.Log.Configuration;
using Fenriria.Lib.Log.Observer;
using Fenriria.Lib.Log.Types;

namespace Fenriria.Lib.Log.Appender {
    /// <summary>
    /// Generic interface for all appenders
    /// </summary>
    internal interface ILogAppender {
        /// <summary>
        /// Start initialization of appender
        /// </summary>
        /// <param name="config">configuration for the appender</param>
        /// <param name="logSubject">subject for error propagetion</param>
        void Initialize(AppenderConfiguration config, LogSubject logSubject);

        /// <summary>
        /// Main function for an appender - appends entry from the log
        /// </summary>
        /// <param name="entry">log entry which should be logged by appender</param>
        void Append(LogEntryExt entry);
    }
}
