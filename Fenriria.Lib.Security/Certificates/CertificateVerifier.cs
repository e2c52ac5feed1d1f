using Fenriria.Lib.Security.Logging;

using Fenriria.Lib.Security.Properties;

using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Fenriria.Lib.Security.Certificates
{
    /// <summary>
    ///Helper class for verifying <see cref="X509Certificate2"/> certificates.
    /// </summary>
    public static class CertificateVerifier
    {
        /// <summary>
        /// Serialnumber of the Fenriria root CA.
        /// </summary>
        private const string FenririaRootCASerialNumber = "0083c67c0d5a70698cbcdae66bc8946c44";

        #region Public Methods

        /// <summary>
        /// Checks if the given certificate was issued by the Fenriria root CA and can be used for client authentication.
        /// </summary>
        /// <param name="certificate">Certificate to check.</param>
        /// <returns>True if verification succeeded, otherwise false.</returns>
        public static bool VerifyFenririaClientCertificate(X509Certificate2 certificate)
        {
            // Null is rejected with ArgumentException rather than ArgumentNullException, as
            // elsewhere in this library.
            if (certificate == null)
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificate));

            // At first check the Enhanced Key Usage x509 extension
            if (!certificate.MatchesEnhancedKeyUsage(Constants.ClientAuthenticationOid))
                return false;

            // Build the certificate chain
            using (X509Chain chain = new X509Chain())
            {
                // Try to build a chain based on the given certificate and check the result
                if (!chain.Build(certificate))
                    return false;

                // Return false if there's an error flag on the chain status object
                if (chain.ChainStatus.Any(chainResult => chainResult.Status != X509ChainStatusFlags.NoError))
                    return false;

                // At last check the root CA in the chain
                foreach (X509ChainElement chainElement in chain.ChainElements)
                {
                    // Check if the chain element is self signed
                    string certificateSubject = chainElement.Certificate.Subject;
                    string certificateIssuer = chainElement.Certificate.Issuer;
                    string serialNumber = chainElement.Certificate.SerialNumber;

                    // Only self-signed elements of the chain are compared against the root serial
                    // number; issued certificates are skipped.
                    if (certificateIssuer != certificateSubject)
                        continue;

                    // Return true when the serial number matches the root CA of LANBEREX Fenriria
                    if (string.Compare(serialNumber, FenririaRootCASerialNumber, ignoreCase : true, CultureInfo.InvariantCulture) == 0)
                        return true;
                }

                // A valid chain ending in any root other than this serial number is rejected.
                return false;
            }
        }

        #endregion
    }
}
