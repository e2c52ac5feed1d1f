namespace Fenriria.Lib.Log.Configuration {
    /// <summary>
    /// The configuration an appender is initialized with.
    /// </summary>
    internal class AppenderConfiguration {
    }
}
