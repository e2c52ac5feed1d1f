namespace Fenriria.Lib.Log {
    /// <summary>
    /// Arguments of the OnError event of the log manager.
    /// </summary>
    public class LogErrorEventArgs : System.EventArgs {
    }
}
