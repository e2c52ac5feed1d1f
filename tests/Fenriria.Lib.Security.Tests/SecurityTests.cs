using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Fenriria.Lib.Security.Certificates;
using Fenriria.Lib.Security.Net;
using Fenriria.Lib.Security.Signatures;
using Xunit;

namespace Fenriria.Lib.Security.Tests
{
    public class SecurityTests : IClassFixture<TestPki>
    {
        private readonly TestPki _pki;

        public SecurityTests(TestPki pki)
        {
            _pki = pki;
        }

        [Fact]
        public void ClientCertificateIsAcceptedOnlyUnderTheFenririaRoot()
        {
            // The client leaf chains to the test root, which carries the Fenriria root serial.
            Assert.True(CertificateVerifier.VerifyFenririaClientCertificate(_pki.Client));
            // Server chains to the same root but carries the server-auth usage, so chaining alone
            // does not make a certificate pass.
            Assert.False(CertificateVerifier.VerifyFenririaClientCertificate(_pki.Server));
            // A self-signed root with another serial must not pass, even though it is a CA
            // certificate.
            using var other = TestPki.CreateRoot("CN=Other Root", new byte[] { 0x01, 0x02 });
            Assert.False(CertificateVerifier.VerifyFenririaClientCertificate(other));
            // Assert.Throws matches the exact type, so null must raise ArgumentException itself,
            // not a subclass such as ArgumentNullException.
            var error = Assert.Throws<ArgumentException>(() => CertificateVerifier.VerifyFenririaClientCertificate(null));
            // StartsWith because the message may carry more text after this prefix.
            Assert.StartsWith("Invalder parameter specified!", error.Message);
        }

        [Fact]
        public async Task TlsClientTalksToALocalServer()
        {
            // Port 0 lets the system pick a free port; the client reads it back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The server runs concurrently, so the client handshake below has a peer.
            var server = Task.Run(async () =>
            {
                using var socket = await listener.AcceptTcpClientAsync();
                using var ssl = new SslStream(socket.GetStream());
                // Server has CN and DNS name localhost, which is the target host the client
                // passes.
                await ssl.AuthenticateAsServerAsync(_pki.Server);
                var buffer = new byte[5];
                // ReadExactlyAsync waits for all five bytes; a single read may return fewer.
                await ssl.ReadExactlyAsync(buffer);
                await ssl.WriteAsync(buffer);
            });
            using (var client = new TcpClient())
            {
                await client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                using var stream = Tls.AuthenticateAsClient(client.GetStream(), "localhost", false);
                await stream.WriteAsync(new byte[] { 1, 2, 3, 4, 5 });
                var echo = new byte[5];
                await stream.ReadExactlyAsync(echo);
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, echo);
            }
            // Awaiting the server task rethrows anything that failed on the server side.
            await server;
            listener.Stop();
            // A blank target host is rejected with exactly ArgumentException.
            Assert.Throws<ArgumentException>(() => Tls.AuthenticateAsClient(new MemoryStream(), " ", false));
        }

        [Fact]
        public void DataSignatureVerifiesOnlyTheSignedData()
        {
            var data = new byte[] { 1, 2, 3 };
            var signature = DataSignature.Create(_pki.Client, data);
            Assert.True(DataSignature.Verify(_pki.Client, data, signature));
            Assert.False(DataSignature.Verify(_pki.Client, new byte[] { 1, 2, 4 }, signature));
            // Flipping every bit of the first byte corrupts the signature while the data stays the
            // same.
            signature[0] ^= 0xff;
            Assert.False(DataSignature.Verify(_pki.Client, data, signature));
            using var untrusted = TestPki.CreateRoot("CN=Untrusted", new byte[] { 0x05 });
            // Signing with a certificate outside the test root is refused.
            Assert.Throws<ArgumentException>(() => DataSignature.Create(untrusted, data));
        }

        [Fact]
        public void BundleIsWrittenAndReadBack()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var pfx = Path.Combine(dir, "root.pfx");
            File.WriteAllBytes(pfx, _pki.Root.Export(X509ContentType.Pfx, "secret"));
            var bundleFile = Path.Combine(dir, "bundle.zip");
            using (var creator = new CertificateBundleCreator())
            {
                // Saving with no certificates added throws, with exactly this message.
                Assert.Equal("No valid certificates found in CRYPT_STRING_NOCHAIN.", Assert.Throws<InvalidOperationException>(() => creator.Save(bundleFile)).Message);
                creator.AddCertificate(pfx, "secret");
                creator.Save(bundleFile);
            }
            // The key in the bundle keeps its password, and a bundle that cannot be read leaves no files.
            var temp = Directory.CreateTempSubdirectory().FullName;
            // Path.GetTempPath on Unix reads TMPDIR, so temporary files of the failed open land in
            // temp and can be counted.
            var tmpdir = Environment.GetEnvironmentVariable("TMPDIR");
            Environment.SetEnvironmentVariable("TMPDIR", temp);
            // Without the password the bundle cannot be opened.
            try { Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => new CertificateBundle(bundleFile)); }
            finally { Environment.SetEnvironmentVariable("TMPDIR", tmpdir); }
            Assert.Empty(Directory.GetFileSystemEntries(temp));
            using (var bundle = new CertificateBundle(bundleFile, "secret"))
            {
                var certificate = Assert.Single(bundle.Certificates);
                // The bundle returns the very root that was added, matched by thumbprint.
                Assert.Equal(_pki.Root.Thumbprint, certificate.Thumbprint);
                Assert.True(certificate.HasPrivateKey);
            }

            var untrusted = Path.Combine(dir, "untrusted.pfx");
            using (var cert = TestPki.CreateRoot("CN=Untrusted", new byte[] { 0x07 }))
                File.WriteAllBytes(untrusted, cert.Export(X509ContentType.Pfx));
            using (var creator = new CertificateBundleCreator())
                Assert.Throws<ArgumentException>(() => creator.AddCertificate(untrusted));
        }
    }
}
