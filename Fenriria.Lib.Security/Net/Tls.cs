/*
 * Wraps an already connected stream in an SslStream and runs a TLS 1.2 handshake with certificate
 * revocation checking, either as a server or as a client. Certificates come from
 * CertificateLocator; a missing one throws before any handshake starts. If the handshake fails,
 * the error is logged, the SslStream is disposed and the exception is rethrown. On success the
 * caller owns the returned stream.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using Fenriria.Lib.Security.Certificates;
using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Properties;

namespace Fenriria.Lib.Security.Net {
    public static class Tls {
        #region functions

        /// <summary>Send local certificate to authenticate as server on network stream.</summary>
        public static Stream AuthenticateAsServer(Stream networkStream, bool isClientCertificateRequired) {
            if (networkStream == null) {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(networkStream));
            }

            // Looked up again on every call. A null result stops the method before any bytes are
            // sent.
            var localServerCertificate = CertificateLocator.LocateServerCertificate();

            if (localServerCertificate == null) {
                throw new InvalidOperationException(Resources.ERR_SERVER_CERT_MISSING);
            }

            // leaveInnerStreamOpen defaults to false, so disposing this wrapper on failure, or
            // later by the caller, also closes networkStream.
            var networkClient = new SslStream(networkStream);

            // Only TLS 1.2 is enabled. A peer that offers only other protocol versions fails here
            // and goes through the catch below.
            try {
                // AuthenticateAsServer(X509Certificate x509cert, bool requireClientCertificate, SslProtocols enabledSslProtocols, bool checkCertificateRevocation);
                networkClient.AuthenticateAsServer(localServerCertificate, isClientCertificateRequired, SslProtocols.Tls12, true);
            }
            catch (Exception exception) {
                typeof(Tls).Error(exception, "AuthenticateAsServer failed!");
                networkClient.Dispose();
                // A bare throw keeps the original stack trace after cleanup.
                throw;
            }

            return (networkClient);
        }

        /// <summary>Authenticates the client and return SslStream</summary>
        public static Stream AuthenticateAsClient(Stream networkStream, string expectedServerDnsName, bool useClientCertificate) {
            if (networkStream == null) {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(networkStream));
            }

            if (string.IsNullOrWhiteSpace(expectedServerDnsName)) {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(expectedServerDnsName));
            }

            // Stays empty when useClientCertificate is false, so no client certificate is offered.
            var x509CertCollection = new X509Certificate2Collection();

            // We want to enforce server and client authentication
            if (useClientCertificate) {
                var localClientCertificate = CertificateLocator.LocateClientCertificate();

                if (localClientCertificate == null) {
                    throw new InvalidOperationException(Resources.ERR_CLIENT_CERT_MISSING);
                }

                x509CertCollection.Add(localClientCertificate);
            }

            var networkClient = new SslStream(networkStream);

            try {
                // AuthenticateAsClient (string targetHost, X509CertificateCollection clientCertificates, SslProtocols enabledSslProtocols, bool checkCertificateRevocation);
                networkClient.AuthenticateAsClient(expectedServerDnsName, x509CertCollection, SslProtocols.Tls12, true);

                // A server can finish the handshake without asking for the offered certificate.
                // This check rejects that case, and because it throws inside the try, the stream
                // is still logged and disposed.
                if (x509CertCollection.Count > 0 && !networkClient.IsMutuallyAuthenticated) {
                    throw new AuthenticationException(Resources.ERR_CLIENT_CERT_REJECTED);
                }
            }
            catch (Exception exception) {
                typeof(Tls).Error(exception, "AuthenticateAsClient failed!");
                networkClient.Dispose();
                throw;
            }

            return (networkClient);
        }

        #endregion
    }
}
