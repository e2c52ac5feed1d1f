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
        Debug = 50000,
        Extif = 50001,
        Userin = 50002,
        Info = 50003,
        Warn = 50004,
        Error = 50005,
        Fatal = 50006,
        Audit = 500007
    }
}
