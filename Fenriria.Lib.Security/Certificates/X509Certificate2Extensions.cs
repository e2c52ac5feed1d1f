using Fenriria.Lib.Security.Properties;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Fenriria.Lib.Security.Certificates
{
    /// <summary>
    /// Extension methods for the <see cref="X509Certificate2"/> class.
    /// </summary>
    internal static class X509Certificate2Extensions
    {
        /// <summary>
        /// Checks if the given certificate was issued for a specific common name.
        /// </summary>
        /// <param name="certificate">Certificate to check.</param>
        /// <param name="commonName">Common name to match.</param>
        /// <returns>True when CN is part of the subject name.</returns>
        public static bool MatchesCommonName(this X509Certificate2 certificate, string commonName)
        {
            if (certificate == null)
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificate));

            if (string.IsNullOrEmpty(commonName))
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(commonName));

            // The subject name consists of multiple values separeted by lines
            string[] subjects = certificate.SubjectName.Format(multiLine: true).Split(separator: new string[] { "\r\n" }, options: StringSplitOptions.RemoveEmptyEntries);

            // Search for CN=<commonName>
            foreach (string subject in subjects)
            {
                // Check if the current subject contains the common name name (case insensitive)
                if (subject.StartsWith(value: "CN=", comparisonType: StringComparison.InvariantCulture) && string.Compare(subject.Substring(startIndex: 3), commonName, comparisonType: StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if the given certificate can be used for specific OID.
        /// </summary>
        /// <param name="certificate">Certificate to check.</param>
        /// <param name="oidUsage">Usage OID to match.</param>
        /// <returns>True when OID is part of the enhanced key usage extension.</returns>
        public static bool MatchesEnhancedKeyUsage(this X509Certificate2 certificate, string oidUsage)
        {
            if (certificate == null)
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificate));

            if (string.IsNullOrEmpty(oidUsage))
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(oidUsage));

            // A certificate without an enhanced key usage extension never matches, even though
            // such a certificate is not restricted in usage.
            foreach(var ext in certificate.Extensions.OfType<X509EnhancedKeyUsageExtension>())
            {
                foreach(var usage in ext.EnhancedKeyUsages)
                {
                    // OIDs are compared as exact dotted strings.
                    if (string.Compare(usage.Value, oidUsage, StringComparison.InvariantCulture) == 0)
                        return true;
                }
            }

            return false;
        }
    }
}
