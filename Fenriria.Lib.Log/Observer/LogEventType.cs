/*
 * Classifies internal observer log events as either errors or log I/O.
 */
namespace Fenriria.Lib.Log.Observer {
    internal enum LogEventType {
        Error,
        LogIO
    }
}
