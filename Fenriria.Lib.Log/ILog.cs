namespace Fenriria.Lib.Log {
    /// <summary>
    /// A logger handed out by the log manager.
    /// </summary>
    public interface ILog {
    }
}
