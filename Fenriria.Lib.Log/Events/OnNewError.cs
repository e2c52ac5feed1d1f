namespace Fenriria.Lib.Log.Events {
    /// <summary>
    /// This delegate is called when a new error event occures.
    /// </summary>
    /// <param name="args"></param>
    public delegate void OnNewError(LogErrorEventArgs args);
}
