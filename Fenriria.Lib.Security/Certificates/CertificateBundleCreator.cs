/*
 * Builds a certificate bundle archive in the layout CertificateBundle reads: a temporary directory
 * holding one GUID-named folder with pfx, ca and crl subfolders. Each added pfx is loaded as
 * exportable, must carry a private key, and has its chain built. For each chain element except the
 * root, the issuer's CRL is downloaded over HTTP into crl. Each element except the added
 * certificate is written as a .crt into ca, and the certificate itself is re-exported into pfx.
 * Save zips the whole temporary directory, and Dispose deletes it.
 */
using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Properties;
using Fenriria.Lib.Security.Utils;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace Fenriria.Lib.Security.Certificates
{
    public class CertificateBundleCreator : IDisposable
    {
        private static readonly Regex CrlUrlRegEx = new Regex(@"^\s*URL=(.*)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// The greedy prefix makes the match land on the last CN= and capture up to the next comma:
        /// "CN=Issuing CA 1, O=Org" gives "Issuing CA 1".
        /// </summary>
        private static readonly Regex CnRegEx = new Regex(@"^.*CN=([^,]*)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
        
        private readonly TempDirectory _tempDir = new TempDirectory();
        private readonly string _pfxDirectory;
        private readonly string _caDirectory;
        private readonly string _crlDirectory;
        
        public CertificateBundleCreator()
        {
            // This single GUID folder becomes the archive's top folder, which CertificateBundle
            // takes as the bundle root.
            var rootPath = Path.Combine(_tempDir.FullPath, Guid.NewGuid().ToString());
            Directory.CreateDirectory(rootPath);
            _pfxDirectory = Path.Combine(rootPath, "pfx");
            _caDirectory = Path.Combine(rootPath, "ca");
            _crlDirectory = Path.Combine(rootPath, "crl");
            Directory.CreateDirectory(_pfxDirectory);
            Directory.CreateDirectory(_caDirectory);
            Directory.CreateDirectory(_crlDirectory);

            this.Debug($"Bundle directory '{rootPath}' created.");
        }

        public void AddCertificate(string pfxFilePath, string pfxPassword = null)
        {
            if (string.IsNullOrEmpty(pfxFilePath) || !File.Exists(pfxFilePath))
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(pfxFilePath));
            }

            this.Debug($"Adding certificate '{pfxFilePath}'.");

            // Exportable is needed so ExportPfx can write the private key out again; the object is
            // disposed only after both steps below.
            using var cert = new X509Certificate2(pfxFilePath, pfxPassword, X509KeyStorageFlags.Exportable);
            if (!cert.HasPrivateKey)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.ERR_CERTIFICATE_PRIVATEKEY_MISSING, pfxFilePath));
            }

            // Chain material is gathered before the pfx is written, so a failed chain build or a
            // missing CRL URL leaves no pfx for this certificate, while CA and CRL files written
            // earlier in the chain remain.
            ExtractCasAndCrls(cert);
            ExportPfx(cert, pfxPassword);
        }

        public void Save(string certificateBundleFilePath)
        {
            if (string.IsNullOrEmpty(certificateBundleFilePath))
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificateBundleFilePath));
            }
            // At least one certificate is required; CA and CRL files alone do not make a bundle.
            if (Directory.GetFiles(_pfxDirectory).Length == 0)
            {
                throw new InvalidOperationException(Resources.ERR_NO_CERTIFICATES_IN_BUNDLE);
            }

            this.Debug($"Creating bundle file '{certificateBundleFilePath}'.");

            // ZipFile.CreateFromDirectory throws when the target exists, so an older file at the
            // path is deleted first.
            if (File.Exists(certificateBundleFilePath))
            {
                File.Delete(certificateBundleFilePath);
            }
            // Zipping the temp directory rather than the GUID folder keeps that folder as the
            // archive's single top-level entry.
            ZipFile.CreateFromDirectory(_tempDir.FullPath, certificateBundleFilePath);
        }

        public void Dispose()
        {
            _tempDir.Dispose();
        }

        private void ExtractCasAndCrls(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificate));
            }

            using var chain = new X509Chain();
            // Any chain build failure is logged and thrown with the chain status text, and the
            // certificate is not added.
            if (!chain.Build(certificate))
            {
                var errorMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture
                    , Resources.ERR_CERTIFICATE_VERIFICATION_FAILED
                    , certificate.Subject
                    , chain.ChainStatus.ToMessage());
                this.Error(errorMessage);
                throw new ArgumentException(errorMessage);
            }

            // Trace for leaf, intermediate, root: CRLs of the leaf's and the intermediate's
            // issuers are downloaded (the root returns early), and the intermediate and the root
            // go to ca, the leaf being excluded by thumbprint.
            var enumerator = chain.ChainElements.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Certificate2 currentCert = enumerator.Current.Certificate;
                ExtractCrls(currentCert);
                if (currentCert.Thumbprint != certificate.Thumbprint)
                {
                    ExtractCas(currentCert);
                }
            }
        }

        private void ExtractCrls(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificate));
            }

            if (certificate.Issuer == certificate.Subject)
            {
                // we must not extract crl stuff from root certificate since this will cause cert-validation error due to chain broken:
                //
                //   A certificate chain could not be built to a trusted root authority. (0x800B010A)
                //   A certificate chain processed, but terminated in a root certificate which is not trusted by the trust provider. (0x800B0109)
                //
                return;
            }

            // Takes the first distribution point URL containing "HTTP:" in any letter case; other
            // URL kinds are ignored, and a certificate with no HTTP URL is rejected below.
            var url = certificate.Extensions.Cast<X509Extension>()
                .Where(extension => extension.Oid.Value.Equals("2.5.29.31", StringComparison.Ordinal)) // 2.5.29.31 = CRLs
                .Select(extension => new { extension, data = new AsnEncodedData(extension.Oid, extension.RawData) })
                .Select(t => new { t.data, text = t.data.Format(true) })
                .SelectMany(t => t.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries), (@t, line) => new { @t, line })
                .Select(t => new { t, match = CrlUrlRegEx.Match(t.line) })
                .Where(t => t.match.Success && t.match.Groups.Count > 0 && !string.IsNullOrEmpty(t.match.Groups[1].Value))
                .Select(t => t.match.Groups[1].Value)
                .Where(url => url.ToUpperInvariant().Contains("HTTP:"))
                .FirstOrDefault();

            if (string.IsNullOrEmpty(url))
            {
                var errorMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.ERR_CERTIFICATE_CRL_MISSING, certificate.Subject);
                this.Error(errorMessage);
                throw new ArgumentException(errorMessage);
            }

            var httpIndex = url.IndexOf("(http:", StringComparison.InvariantCulture);
            var closingIndex = url.LastIndexOf(")", StringComparison.InvariantCulture);
            if (httpIndex >= 0 && closingIndex > httpIndex)
            {
                url = url.Substring(httpIndex + 1, closingIndex - httpIndex - 1);
            }

            this.Debug($"Downloading CRL from '{url}'.");

            // Named after the issuer's common name, so certificates sharing an issuer write to the
            // same file and a later download replaces an earlier one.
            var crlPath = Path.Combine(_crlDirectory, ExtractCommonName(certificate.Issuer) + ".crl");
            var request = WebRequest.CreateHttp(new Uri(url));
            // 30000 ms, a 30-second limit on the request.
            request.Timeout = 30000;
            {
                var read = 0;
                var buffer = new byte[1024];
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var fileStream = File.Create(crlPath))
                {
                    // Copies the response in 1 KB chunks until Read returns 0 at the end of the
                    // stream.
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fileStream.Write(buffer, 0, read);
                    }
                    fileStream.Flush();
                }
            }

            this.Debug($"Download of CRL from '{url}' finished.");
        }

        private void ExtractCas(X509Certificate2 certificate)
        {
            if (certificate == null)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificate));
            }

            // Combines subject CN and serial, e.g. "Issuing-CA-1-1A2B.crt"; a CA reached from
            // several added certificates is rewritten to the same file.
            var fileName = $"{ExtractCommonName(certificate.Subject)}-{certificate.SerialNumber}.crt";
            var caPath = Path.Combine(_caDirectory, fileName);

            this.Debug($"Extracting ca '{fileName}'.");

            using (var fileStream = File.Create(caPath))
            {
                // X509ContentType.Cert gives DER bytes without a key, which CertificateBundle
                // reads back with CreateFromCertFile.
                var bytes = certificate.Export(X509ContentType.Cert);
                fileStream.Write(bytes, 0, bytes.Length);
            }
        }

        private void ExportPfx(X509Certificate2 certificate, string pfxPassword)
        {
            if (certificate == null)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificate));
            }

            var fileName = $"{ExtractCommonName(certificate.Subject)}-{certificate.SerialNumber}.pfx";
            var pfxPath = Path.Combine(_pfxDirectory, fileName);

            this.Debug($"Exporting pfx '{fileName}'.");

            // The private key keeps the password that the given pfx file had.
            using (var fileStream = File.Create(pfxPath))
            {
                var bytes = certificate.Export(X509ContentType.Pfx, pfxPassword);
                fileStream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Turns a distinguished name into a file-name part: the last CN value with spaces replaced
        /// by hyphens, or a fresh GUID when the name is empty or has no CN.
        /// </summary>
        private static string ExtractCommonName(string certificateSubject)
        {
            if (string.IsNullOrEmpty(certificateSubject))
            {
                return Guid.NewGuid().ToString();
            }

            var match = CnRegEx.Match(certificateSubject);
            if (!match.Success || match.Groups.Count < 2)
            {
                return Guid.NewGuid().ToString();
            }

            return match.Groups[1].Value.Replace(" ", "-");
        }
    }
}
