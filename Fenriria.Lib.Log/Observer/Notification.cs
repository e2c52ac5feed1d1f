namespace Fenriria.Lib.Log.Observer {
    /// <summary>
    /// What a LogSubject sends to its observers.
    /// </summary>
    internal class Notification {
    }
}
