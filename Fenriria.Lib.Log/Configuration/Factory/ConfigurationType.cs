/*
 * Enumerates four internal configuration kinds: Default, Developer, PLC and Wwi.
 */
namespace Fenriria.Lib.Log.Configuration.Factory {
    internal enum ConfigurationType {
        Default,
        Developer,
        PLC,
        Wwi
    };
}
