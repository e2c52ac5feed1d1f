using Fenriria.Lib.Log.Types;

namespace Fenriria.Lib.Log.Events {
    /// <summary>
    /// This is a callback function, which decides if a log entry should be filtered or not
    /// </summary>
    /// <param name="entry"></param>
    /// <returns></returns>
    internal delegate bool OnLogAction(LogEntryExt entry);
}
