namespace Fenriria.Lib.Log.Observer {
    /// <summary>
    /// Defines the methods that an observer classes has to implement
    /// </summary>
    internal interface IObserver {
        /// <summary>
        /// Receives each notification that a log subject sends to its observers.
        /// </summary>
        void onNotify(Notification notification);
    }
}
