namespace Fenriria.Lib.Log.Observer {
    /// <summary>
    /// The subject that appenders observe.
    /// </summary>
    internal class LogSubject {
    }
}
