using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Fenriria.Lib.Security.Utils
{
    /// <summary>
    /// Formatting helpers for certificate chain validation results.
    /// </summary>
    internal static class X509ChainStatusExtensions
    {
        /// <summary>
        /// Converts certificate chain status codes to an error message.
        /// </summary>
        /// <param name="instance">Certificate chain status codes.</param>
        /// <returns>Error messages of the status codes or <c>string.Empty</c> on valid certificate.</returns>
        public static string ToMessage(this X509ChainStatus[] instance)
        {
            // Check for no error
            if (instance == null)
            {
                // Null is treated as a chain without errors and yields an empty string, as does an
                // empty array.
                return string.Empty;
            }

            StringBuilder errorMessage = new StringBuilder();
            for (int i = 0; i < instance.Length; i++)
            {
                // Each entry after the first is preceded by a comma, giving a single line with all
                // status flags in array order.
                errorMessage.Append(string.Format("{0} {1}", (i > 0) ? ", " : "", instance[i].Status));
            }
            return errorMessage.ToString();
        }
    }
}
