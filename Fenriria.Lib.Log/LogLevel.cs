using System.Diagnostics;

namespace Fenriria.Lib.Log
{
    /// <summary>
    /// All possible log levels
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Levels are ordered by value, so each higher level compares greater; Audit stands above
        /// Fatal.
        /// </summary>
        Debug = 0x0C350,
        Extif = 0x0C351,
        Userin = 0x0C352,
        Info = 0x0C353,
        Warn = 0x0C354,
        Error = 0x0C355,
        Fatal = 0x0C356,
        Audit = 0x07A127
    }
}
