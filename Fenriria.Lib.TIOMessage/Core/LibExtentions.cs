using System;

namespace Fenriria.Lib.TIOMessage.Core
{
    /// <summary>
    /// Definiert Extentions für eigene Anwendungen 
    /// </summary>
    public static class LibExtentions
    {
        /// <summary>
        /// Ungültige, nicht druckbare Zeichen
        /// </summary>
        public static readonly string[] InvalidChars = new[] { "\r", "\n", "\"" };


        /// <summary>
        /// Löscht ungültige Zeichen im gegebenen String
        /// </summary>
        public static string RemoveInvalidCharacters(this string value, params string[] invalidChars)
        {
            // Null and empty input both come back as null, never as an empty string.
            if (string.IsNullOrEmpty(value))
                return null;

            value = value.Trim();
            // Calling with no extra arguments falls back to the shared list, which removes CR, LF
            // and the double quote. Trimming happens before removal, so whitespace exposed
            // afterwards stays.
            if (invalidChars.Length == 0) invalidChars = InvalidChars;
            foreach (var invalidChar in invalidChars)
            {
                value = value.Replace(invalidChar, "");
            }

            return value;
        }
    }
}
