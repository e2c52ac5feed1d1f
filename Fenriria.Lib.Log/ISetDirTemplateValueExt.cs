namespace Fenriria.Lib.Log {
    /// <summary>
    /// Fills $(name) placeholders in the log directory name, so directories can depend on values
    /// known only at runtime.
    /// </summary>
    public interface ISetDirTemplateValueExt {
        /// <summary>
        /// Sets the value of a $(xxx) variable in the defined dirname from log4net configuration.
        /// </summary>
        /// <param name="name">Name of the environment like SystemId</param>
        /// <param name="value">The value of the web network in a case of SystemId</param>
        void SetTemplateValue(string name, string value);
    }
}
