/*
 * Unpacks a zipped certificate bundle into a temporary directory and checks that it holds a top
 * folder with pfx, ca and crl subfolders. While the constructor runs, it loads the files in those
 * subfolders into certificate and revocation-list arrays. Install then writes them into the local
 * machine stores in this order: certificate authorities, then revocation lists, then the pfx
 * certificates, whose private keys are also opened to service accounts and a local account. The
 * self-signed authority found during loading is kept aside so that the CA step and the CRL step
 * can both route it and its lists to the Root store. Dispose releases the loaded objects and
 * deletes the extracted files.
 */
using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Native;
using Fenriria.Lib.Security.Properties;
using Fenriria.Lib.Security.Utils;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

// ReSharper disable once CheckNamespace
namespace Fenriria.Lib.Security.Certificates
{
    /// <summary>
    /// Installs a Fenriria certificate bundle
    /// </summary>
    public sealed class CertificateBundle : IDisposable
    {
        /// <summary>
        /// Owns the extraction target; disposing it removes the unpacked bundle files.
        /// </summary>
        private readonly TempDirectory _tempDir = new TempDirectory();
        private readonly string _certificateBundleFilePath;

        /// <summary>
        /// Gets a collection of certificates in the bundle
        /// </summary>
        public X509Certificate2[] Certificates { get; private set; } = Array.Empty<X509Certificate2>();
        /// <summary>
        /// Gets a collection of certificate authorities in the bundle
        /// </summary>
        public X509Certificate2[] CertificateAuthorities { get; private set; } = Array.Empty<X509Certificate2>();
        /// <summary>
        /// Gets a collection of certificate revocation lists in the bundle
        /// </summary>
        public X509Crl[] CertificateRevocationLists { get; private set; } = Array.Empty<X509Crl>();

        /// <summary>
        /// Set during loading to a CA whose subject equals its issuer; when several are self-signed
        /// the last one loaded wins, and when none is it stays null, which sends every CA to the
        /// intermediate store.
        /// </summary>
        X509Certificate2 _fenririaRootCa;

        /// <param name="pfxPassword">the password of the bundled pfx files: the one that they had when they were added</param>
        public CertificateBundle(string certificateBundleFilePath, string pfxPassword = null)
        {
            if (string.IsNullOrEmpty(certificateBundleFilePath))
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificateBundleFilePath));
            }

            _certificateBundleFilePath = certificateBundleFilePath;
            this.Debug($"Opening certificate bundle file '{_certificateBundleFilePath}'.");
            try
            {
                // Extraction must come first because verification and loading read only the
                // extracted folders; an unreadable archive throws here and reaches the catch
                // below.
                ZipFile.ExtractToDirectory(_certificateBundleFilePath, _tempDir.FullPath);
                VerifyBundleContent();
                // A null password becomes an empty string, which is then used for every pfx in the
                // bundle.
                LoadBundleContent(pfxPassword ?? string.Empty);
            }
            catch
            {
                // A bundle that cannot be read leaves neither its extracted files nor loaded
                // certificates behind.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Authorities and revocation lists reach the machine stores before the certificates are
        /// added; the CA and certificate steps replace entries with the same serial number, so
        /// running Install again does not create copies.
        /// </summary>
        public void Install()
        {
            this.Info($"Installing contents of certificate bundle file '{_certificateBundleFilePath}'.");
            InstallCertificateAuthorities();
            InstallCertificateRevocationLists();
            InstallCertificates();
            this.Info($"Installation of certificate bundle file '{_certificateBundleFilePath}' finished.");
        }

        /// <summary>
        /// Also runs after a failed load: the arrays start empty, and a loading loop that stopped
        /// partway leaves null slots, which the null-conditional calls skip.
        /// </summary>
        public void Dispose()
        {
            foreach (var certificate in Certificates)
            {
                certificate?.Dispose();
            }
            foreach (var ca in CertificateAuthorities)
            {
                ca?.Dispose();
            }
            foreach (var crl in CertificateRevocationLists)
            {
                crl?.Dispose();
            }
            _tempDir.Dispose();
            _fenririaRootCa?.Dispose();
        }

        private void VerifyBundleContent()
        {
            // Only the first top-level folder is examined; the bundle creator writes exactly one,
            // named with a GUID.
            var dir = Directory.GetDirectories(_tempDir.FullPath).FirstOrDefault();
            if (string.IsNullOrEmpty(dir))
            {
                throw new InvalidDataException(Resources.ERR_BUNDLE_ROOT_MISSING);
            }

            var pfxPath = Path.Combine(dir, "pfx");
            var caPath = Path.Combine(dir, "ca");
            var crlPath = Path.Combine(dir, "crl");
            if (!Directory.Exists(pfxPath))
            {
                throw new InvalidDataException(Resources.ERR_BUNDLE_PFX_MISSING);
            }
            if (!Directory.Exists(caPath))
            {
                throw new InvalidDataException(Resources.ERR_BUNDLE_CA_MISSING);
            }
            if (!Directory.Exists(crlPath))
            {
                throw new InvalidDataException(Resources.ERR_BUNDLE_CRL_MISSING);
            }
            // A bundle with at least one .crt must also carry at least one .crl; a single CRL
            // satisfies this for any number of CAs.
            if (Directory.GetFiles(caPath, "*.crt").Any() && !Directory.GetFiles(crlPath, "*.crl").Any())
            {
                throw new InvalidDataException(Resources.ERR_BUNDLE_CA_WITHOUT_CRL);
            }
        }

        private void LoadBundleContent(string pfxPassword)
        {
            var dir = Directory.GetDirectories(_tempDir.FullPath).FirstOrDefault();
            if (string.IsNullOrEmpty(dir))
            {
                throw new InvalidDataException(Resources.ERR_BUNDLE_ROOT_MISSING);
            }

            var pfxPath = Path.Combine(dir, "pfx");
            var caPath = Path.Combine(dir, "ca");
            var crlPath = Path.Combine(dir, "crl");

            // Each array is allocated at full length before its files load, so a file that fails
            // to load aborts the constructor with the remaining slots still null.
            var pfxFiles = Directory.GetFiles(pfxPath, "*.pfx");
            if (pfxFiles.Any())
            {
                Certificates = new X509Certificate2[pfxFiles.Length];
                for (int i = 0; i < pfxFiles.Length; i++)
                {
                    // MachineKeySet puts the private key in the machine key store and
                    // PersistKeySet keeps it after this object is disposed, so the key stays
                    // usable once the certificate sits in the LocalMachine My store.
                    Certificates[i] = new X509Certificate2(pfxFiles[i], pfxPassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
                }
            }

            var caFiles = Directory.GetFiles(caPath, "*.crt");
            if (caFiles.Any())
            {
                CertificateAuthorities = new X509Certificate2[caFiles.Length];
                for (var i = 0; i < caFiles.Length; i++)
                {
                    // The .crt files hold DER certificates; the temporary X509Certificate is
                    // disposed after being copied into an X509Certificate2.
                    using var x509 = X509Certificate.CreateFromCertFile(caFiles[i]);
                    var cert = new X509Certificate2(x509);
                    if (cert.Subject == cert.Issuer)
                    {
                        _fenririaRootCa = cert;
                    }
                    CertificateAuthorities[i] = cert;
                }
            }

            var crlFiles = Directory.GetFiles(crlPath, "*.crl");
            if (crlFiles.Any())
            {
                CertificateRevocationLists = new X509Crl[crlFiles.Length];
                for (int i = 0; i < crlFiles.Length; i++)
                {
                    CertificateRevocationLists[i] = new X509Crl(crlFiles[i]);
                }
            }

            this.Info($"Loaded {pfxFiles.Length} certificates, {caFiles.Length} cas and {crlFiles.Length} crls.");
        }

        private void InstallCertificateAuthorities()
        {
            this.Info($"Installing {CertificateAuthorities.Length} certificate authorities.");

            foreach (var ca in CertificateAuthorities)
            {
                // A serial-number match routes the self-signed CA to Root and every other CA to
                // the intermediate store; with no root found the right side is null and matches no
                // serial.
                var targetStore = ca.SerialNumber == _fenririaRootCa?.SerialNumber
                    ? new X509Store(StoreName.Root, StoreLocation.LocalMachine)
                    : new X509Store(StoreName.CertificateAuthority, StoreLocation.LocalMachine);

                using (targetStore)
                {
                    targetStore.Open(OpenFlags.ReadWrite);
                    // Certificates with the same serial number, expired ones included since
                    // validOnly is false, are removed before adding so the new copy replaces them.
                    var existingCaCerts = targetStore.Certificates.Find(X509FindType.FindBySerialNumber, ca.SerialNumber, false);
                    if (existingCaCerts.Count > 0)
                    {
                        targetStore.RemoveRange(existingCaCerts);
                    }
                    targetStore.Add(ca);
                    this.Info($"Successfully installed certificate authority '{ca.SerialNumber}/{ca.Subject}'.");
                }
            }
        }

        private void InstallCertificateRevocationLists()
        {
            this.Info($"Installing {CertificateRevocationLists.Length} crls.");

            foreach (var crl in CertificateRevocationLists)
            {
                // Every list goes to the intermediate authority store; a list whose issuer subject
                // equals the root CA's subject is also placed in Root.
                crl.Install(StoreName.CertificateAuthority);
                if (_fenririaRootCa != null && crl.IssuerSubject == _fenririaRootCa.Subject)
                {
                    crl.Install(StoreName.Root);
                }
            }
        }

        private void InstallCertificates()
        {
            this.Info($"Installing {Certificates.Length} certificates.");

            // One store handle serves all certificates and is disposed when the method returns.
            using var targetStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            targetStore.Open(OpenFlags.ReadWrite);

            foreach (var cert in Certificates)
            {
                var existingCerts = targetStore.Certificates.Find(X509FindType.FindBySerialNumber, cert.SerialNumber, false);
                if (existingCerts.Count > 0)
                {
                    targetStore.RemoveRange(existingCerts);
                }
                targetStore.Add(cert);

                // Built from the thumbprint of the certificate just added and disposed at the end
                // of each loop iteration.
                using var keyAcl = new CertificateKeyAcl(cert.Thumbprint);
                // S-1-5-20 and S-1-5-19 are the well-known SIDs of the Network Service and Local
                // Service accounts; they get key access whatever branch follows.
                keyAcl.AllowAccessForAccountSid("S-1-5-20");
                keyAcl.AllowAccessForAccountSid("S-1-5-19");

                // The local account named Fenriria on this machine, e.g. "HOST01\Fenriria" on
                // machine HOST01.
                var fenririaLocalUser = Environment.MachineName + @"\Fenriria";
                // As a service only the local Fenriria account is added, and only if it exists;
                // interactively the current user always gets access, plus the local Fenriria
                // account unless the current user is already named fenriria in any letter case.
                if (ServiceEnvironment.IsRunningAsService)
                {
                    if (UserExists(fenririaLocalUser))
                    {
                        keyAcl.AllowAccessForAccountName(fenririaLocalUser);
                    }
                }
                else
                {
                    keyAcl.AllowAccessForAccountName(Environment.UserName);
                    if (!Environment.UserName.Equals("fenriria", StringComparison.InvariantCultureIgnoreCase)
                        && UserExists(fenririaLocalUser))
                    {
                        keyAcl.AllowAccessForAccountName(fenririaLocalUser);
                    }
                }

                this.Info($"Successfully installed certificate '{cert.SerialNumber}/{cert.Subject}'.");
            }
        }

        /// <summary>
        /// Probes with a sizing call that passes no buffers: for a known name LookupAccountName
        /// fails with ERROR_INSUFFICIENT_BUFFER and reports the sizes it needs, so either that
        /// error or a nonzero SID size counts as existing. An empty name throws instead of
        /// returning false.
        /// </summary>
        private static bool UserExists(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(userName));
            }

            uint domainSize = 0;
            uint dataSize = 0;
            var sidType = Advapi32.SID_NAME_USE.SidTypeAlias;

            Advapi32.LookupAccountName(null, userName, IntPtr.Zero, ref dataSize, null, ref domainSize, ref sidType);
            var win32Error = Marshal.GetLastWin32Error();
            // ERROR_INSUFFICIENT_BUFFER: the data area passed to a system call is too small.
            return win32Error == WinError.ERROR_INSUFFICIENT_BUFFER || dataSize != 0;
        }
    }
}
