using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Fenriria.Lib.Security.Tests
{
    /// <summary>
    /// A root CA trusted in the current user's store, its CRL served on loopback, and leaf
    /// certificates that point at that CRL.
    /// </summary>
    public sealed class TestPki : IDisposable
    {
        /// <summary>
        /// Used as the test root's serial; roots created with other serials are expected to be
        /// rejected.
        /// </summary>
        private const string FenririaRootSerial = "0083c67c0d5a70698cbcdae66bc8946c44";
        private readonly HttpListener _crlServer = new HttpListener();
        private readonly string _crlUrl;

        public X509Certificate2 Root { get; }
        public X509Certificate2 Client { get; }
        public X509Certificate2 Server { get; }

        /// <summary>
        /// Trusts the root in the current user's store, serves its CRL and issues the client and
        /// server leaves.
        /// </summary>
        public TestPki()
        {
            // A unique subject, and no roots left over from an interrupted run: chain building
            // looks issuers up by subject.
            Root = CreateRoot($"CN=Fenriria Test Root {Guid.NewGuid():N}", Convert.FromHexString(FenririaRootSerial));
            // Only the public certificate goes into the store: Export(Cert) drops the private key.
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                foreach (var old in store.Certificates)
                    if (old.Subject.StartsWith("CN=Fenriria Test Root"))
                        store.Remove(old);
                store.Add(new X509Certificate2(Root.Export(X509ContentType.Cert)));
            }

            // The port is found by binding to port 0 and releasing it, then reused for the
            // listener.
            var port = FreePort();
            // A GUID in the path keeps the CRL URL distinct per fixture.
            _crlUrl = $"http://127.0.0.1:{port}/root-{Guid.NewGuid():N}.crl";
            // CRL number 1 with no revoked entries, valid for seven days, signed by the root.
            var crl = new CertificateRevocationListBuilder().Build(Root, 1, DateTimeOffset.UtcNow.AddDays(7), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            _crlServer.Prefixes.Add($"http://127.0.0.1:{port}/");
            _crlServer.Start();
            // Background thread, so it does not keep the test process alive.
            new Thread(() =>
            {
                while (_crlServer.IsListening)
                {
                    try
                    {
                        // GetContext throws once the listener is stopped; the catch lets the loop
                        // see IsListening false and end.
                        var context = _crlServer.GetContext();
                        context.Response.OutputStream.Write(crl, 0, crl.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();

            // Client-auth usage.
            Client = CreateLeaf("CN=Fenriria Test Client", "1.3.6.1.5.5.7.3.2", Root);
            // Server-auth usage.
            Server = CreateLeaf("CN=localhost", "1.3.6.1.5.5.7.3.1", Root);
        }

        /// <summary>
        /// Self-signed CA certificate valid from a day ago for a year, with the given serial.
        /// </summary>
        public static X509Certificate2 CreateRoot(string subject, byte[] serial)
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // CA, no path length limit, marked critical.
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign | X509KeyUsageFlags.DigitalSignature, true));
            request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
            using var unsigned = request.Create(new X500DistinguishedName(subject), X509SignatureGenerator.CreateForRSA(key, RSASignaturePadding.Pkcs1),
                DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1), serial);
            return Exportable(unsigned.CopyWithPrivateKey(key));
        }

        /// <summary>
        /// Leaf signed by issuer, with the given extended usage, a CRL pointer to the loopback
        /// server and DNS name localhost.
        /// </summary>
        private X509Certificate2 CreateLeaf(string subject, string usage, X509Certificate2 issuer)
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid(usage) }, false));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, false));
            // Identifies the issuer by its key identifier only, not by issuer name and serial.
            request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(issuer, true, false));
            // Points chain building at the loopback CRL, so an online revocation check can
            // succeed.
            request.CertificateExtensions.Add(CertificateRevocationListBuilder.BuildCrlDistributionPointExtension(new[] { _crlUrl }));
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("localhost");
            request.CertificateExtensions.Add(names.Build());
            var serial = new byte[8];
            RandomNumberGenerator.Fill(serial);
            // Clears the top bit so the DER-encoded serial stays positive, as X.509 requires.
            serial[0] &= 0x7f;
            // Valid from an hour ago to allow for clock differences.
            using var cert = request.Create(issuer, DateTimeOffset.UtcNow.AddHours(-1), DateTimeOffset.UtcNow.AddDays(30), serial);
            return Exportable(cert.CopyWithPrivateKey(key));
        }

        /// <summary>
        /// Through a PFX, so the key is usable by SslStream on every platform.
        /// </summary>
        public static X509Certificate2 Exportable(X509Certificate2 cert) =>
            new X509Certificate2(cert.Export(X509ContentType.Pfx), (string)null, X509KeyStorageFlags.Exportable);

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Stops the CRL server and removes the root from the store again.
        /// </summary>
        public void Dispose()
        {
            _crlServer.Stop();
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            // Removes by a public copy; the store matches the certificate, not the key.
            store.Remove(new X509Certificate2(Root.Export(X509ContentType.Cert)));
        }
    }
}
