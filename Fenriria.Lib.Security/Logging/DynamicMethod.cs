using System;
using System.IO;
using System.Reflection;
using Fenriria.Lib.Security.Properties;

namespace Fenriria.Lib.Security.Logging {
    /// <summary>Provides an alternative approach to call functions on an optional dependency without requiring a reference to it.</summary>
    internal class DynamicMethod {
        #region members

        private readonly MethodInfo _method;

        #endregion


        #region constructors

        /// <summary>Initializes a new <see cref="DynamicMethod"/> object.</summary>
        public DynamicMethod(string assemblyName, string typeName, string methodName, params Type[] parameterTypes) {
            if (string.IsNullOrEmpty(assemblyName)) {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(assemblyName));
            }

            if (string.IsNullOrEmpty(typeName)) {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(typeName));
            }

            if (string.IsNullOrEmpty(methodName)) {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(methodName));
            }

            // The assembly is looked for only beside this library. An empty location leaves
            // _method null.
            var fullPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (String.IsNullOrEmpty(fullPath)) {
                return; // assembly and type are null already, nothing had been loaded
            }

            // ReSharper disable once AssignNullToNotNullAttribute, checked above
            var libraryPath = Path.Combine(fullPath, assemblyName);
            Type? libraryType = null;

            // Only assemblies already loaded are searched; nothing is loaded here.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                if (!assembly.IsDynamic && string.Compare(assembly.Location, libraryPath, StringComparison.InvariantCultureIgnoreCase) == 0) {
                    libraryType = assembly.GetType(typeName);
                    break;
                }
            }

            if (libraryType != null) {
                // Needs an exact parameter-type match among public methods, otherwise _method
                // stays null.
                _method = libraryType.GetMethod(methodName, parameterTypes);
            }
        }

        #endregion


        #region functions

        /// <summary>Invokes the method with the specified arguments.</summary>
        public object? Invoke(params object?[] arguments) {
            // Static call. While _method is null, every call returns null and does nothing.
            return _method?.Invoke(null, arguments);
        }

        /// <summary>Invokes the instance method with the specified arguments.</summary>
        public object? Invoke(object objectInstance, params object?[] args) {
            return _method?.Invoke(objectInstance, args);
        }

        #endregion
    }
}
