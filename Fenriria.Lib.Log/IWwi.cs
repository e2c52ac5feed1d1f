namespace Fenriria.Lib.Log {
    /// <summary>
    /// A logger of one WWI connection, handed out by the log manager.
    /// </summary>
    public interface IWwi {
    }
}
