/*
 * Two small helpers: a fast fixed-width integer parse and a type listing that survives partial
 * load failures.
 */
using System;
using System.Linq;
using System.Reflection;

namespace WelreMex.Common.Tools
{
    internal static class Extensions
    {
        /// <summary>
        /// Builds the number digit by digit and assumes every character is a digit: "2025" from 0
        /// with length 4 gives 2, 20, 202, 2025.
        /// </summary>
        public static int ParseToInt(this string s, int start, int length)
        {
            int result = 0;
            for (int i = 0; i < length; i++)
            {
                result = result * 10 + (s[start + i] - '0');
            }
            return result;
        }

        /// <summary>
        /// The assembly's types that load; where the WPF editor's types cannot (Mono), the others.
        /// </summary>
        public static Type[] GetLoadableTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
