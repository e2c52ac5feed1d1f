namespace Fenriria.Lib.Log.Types {
    /// <summary>
    /// A log entry on its way to the appenders.
    /// </summary>
    internal class LogEntryExt {
    }
}
