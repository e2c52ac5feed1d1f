using System;

namespace Fenriria.Lib.Security.Logging {
    /// <summary>
    /// Logging of this library, handed on to the Log facade of Fenriria.Lib.Common when the host
    /// has loaded it from beside this library; without it nothing is logged.
    /// </summary>
    internal static class LoggingExtensions {
        private const string CommonAssembly = "Fenriria.Lib.Common.dll";
        private const string CommonLog = "Fenriria.Lib.Common.Log";

        private static void Log(string method, object sender, string format, object[] args) {
            // One object[] argument binds to the static Invoke overload.
            new DynamicMethod(CommonAssembly, CommonLog, method, typeof(object), typeof(string), typeof(object[]))
                .Invoke(new object[] { sender, format, args });
        }

        public static void Debug(this object sender, string message) => Log("Message", sender, message, null);

        public static void Info(this object sender, string format, params object[] args) => Log("Hint", sender, format, args);

        public static void Error(this object sender, string format, params object[] args) => Log("Error", sender, format, args);

        public static void Error(this object sender, Exception exception, string format, params object[] args) {
            // The text, formatted only when args are given as Log does, becomes the prefix of the exception.
            new DynamicMethod(CommonAssembly, CommonLog, "HandleException", typeof(object), typeof(Exception), typeof(string))
                .Invoke(new object[] { sender, exception, args?.Length > 0 ? string.Format(format, args) : format });
        }
    }
}
