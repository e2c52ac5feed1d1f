using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Native;
using Fenriria.Lib.Security.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Fenriria.Lib.Security.Certificates
{
    /// <summary>
    /// Helper class responsible for locating certificates by machine name.
    /// </summary>
    public static class CertificateLocator
    {
        #region STATIC declarations

        private static readonly Type _loggerType = typeof(CertificateLocator);

        /// <summary>
        /// Optional machine name which replaces the local computer names when matching certificates.
        /// </summary>
        internal static string MachineDnsName { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Locates an x509 server certificate in the local machine certificate store.
        /// </summary>
        /// <returns>Matching X509 certificate or null when not found.</returns>
        public static X509Certificate2 LocateServerCertificate()
        {
            // Among candidates usable for server authentication, the one with the latest expiry
            // date wins; the result is null when none qualifies.
            _loggerType.Debug($"Start locating a server certificate for computer '{System.Environment.MachineName}'.");

            X509Certificate2 matchingCertificate = null;

            foreach (var candidate in LoadValidCertificateCandidates())
            {
                // Ignore the certificate when it's not usable for server authentication
                if (!candidate.MatchesEnhancedKeyUsage(Constants.ServerAuthenticationOid))
                {
                    _loggerType.Info($"Ignoring certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}' because it is not usable for server authentication.");
                    continue;
                }

                if (matchingCertificate == null)
                {
                    _loggerType.Info($"Found matching certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}'");
                    matchingCertificate = candidate;
                    continue;
                }

                // Replace the candidate if it's newer than the one we got before
                if (candidate.NotAfter > matchingCertificate.NotAfter)
                {
                    _loggerType.Info($"Switching to result to certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}' because it is newer.");
                    matchingCertificate = candidate;
                }
            }

            // Return with result
            return matchingCertificate;
        }

        /// <summary>
        /// Locates an x509 client certificate in the local machine certificate store.
        /// </summary>
        /// <returns>Matching X509 certificate or null when not found.</returns>
        public static X509Certificate2 LocateClientCertificate()
        {
            // Same selection as for server certificates, but filtered on the client authentication
            // usage.
            _loggerType.Debug($"Start locating a client certificate for computer '{System.Environment.MachineName}'.");

            X509Certificate2 matchingCertificate = null;

            foreach (var candidate in LoadValidCertificateCandidates())
            {
                // Ignore the certificate when it's not usable for client authentication
                if (!candidate.MatchesEnhancedKeyUsage(Constants.ClientAuthenticationOid))
                {
                    _loggerType.Info($"Ignoring certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}' because it is not usable for client authentication.");
                    continue;
                }

                if (matchingCertificate == null)
                {
                    _loggerType.Info($"Found matching certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}'");
                    matchingCertificate = candidate;
                    continue;
                }

                // Replace the candidate if it's newer than the one we got before
                if (candidate.NotAfter > matchingCertificate.NotAfter)
                {
                    _loggerType.Info($"Switching to result to certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}' because it is newer.");
                    matchingCertificate = candidate;
                }
            }

            // Return with result
            return matchingCertificate;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns all certificates which can be used regardless of their purpose.
        /// </summary>
        /// <returns>List of usable certificates for this machine.</returns>
        private static List<X509Certificate2> LoadValidCertificateCandidates()
        {
            // Load the local computer name
            string machineDnsHostname = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsHostname);
            // Both the short host name and the fully qualified name are tried, since a certificate
            // may carry either as its common name.
            string machineDnsFullyQualified = ComputerName.Read(Kernel32.COMPUTER_NAME_FORMAT.ComputerNameDnsFullyQualified);

            // A configured MachineDnsName replaces both local names, so only certificates for that
            // name are matched.
            if (!string.IsNullOrEmpty(CertificateLocator.MachineDnsName))
            {
                machineDnsHostname = CertificateLocator.MachineDnsName;
                machineDnsFullyQualified = CertificateLocator.MachineDnsName;
            }

            // Create a list of x509 certificates which can be used
            List<X509Certificate2> matchingCertificates = new List<X509Certificate2>();

            // Access the local machine certificate store
            using (var x509Store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                // Read-only access is enough; the certificates returned stay usable after the
                // store is closed.
                x509Store.Open(OpenFlags.ReadOnly);

                // Check all certificates in the store
                foreach (X509Certificate2 candidate in x509Store.Certificates)
                {
                    // Ignore certificates for other computers
                    if (!candidate.MatchesCommonName(machineDnsHostname) && !candidate.MatchesCommonName(machineDnsFullyQualified))
                        continue;

                    // Ignore the certificate if it was issued by LANBEREX
                    if (candidate.Issuer.ToUpper(CultureInfo.InvariantCulture).Contains("CN=LANBEREX "))
                    {
                        _loggerType.Info($"Ignoring certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}' because it is a LANBEREX internal one.");
                        continue;
                    }

                    // Ignore the certificate when it is self-signed
                    if (candidate.Issuer == candidate.Subject)
                    {
                        _loggerType.Info($"Ignoring certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}' because it is self-signed.");
                        continue;
                    }

                    // Ignore the certificate when it fails verification
                    if (!candidate.Verify())
                    {
                        _loggerType.Info($"Ignoring certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}' because it failed verification.");
                        continue;
                    }

                    // Ignore the certificate when there's no private key
                    if (!candidate.HasPrivateKey)
                    {
                        _loggerType.Info($"Ignoring certificate '{candidate.Subject}' with serial number '{candidate.SerialNumber}' because it has no private key.");
                        continue;
                    }

                    // A certificate gets here only after passing every filter above, in store
                    // order.
                    matchingCertificates.Add(candidate);
                }
            }

            return matchingCertificates;
        }

        #endregion
    }
}
