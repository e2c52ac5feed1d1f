namespace Fenriria.Lib.Log {
    /// <summary>
    /// Provides all possible log properties.
    /// </summary>
    public enum PropertiesLogEntry {
        /// <summary>
        /// Keys for the properties that a single log entry can carry.
        /// </summary>
        Level,
        Format,
        Exception,
        Args,
        Module,
        ParentTaskId,
        TaskId
    }
}
