/*
 * Loads a certificate revocation list from a file through the Windows CryptoAPI and holds the
 * native CRL context for the object's lifetime. It can also add that CRL to a system certificate
 * store. The constructor queries the file, then reads the CRL number, issuer name, entry count and
 * next-update time from the native structures into read-only properties. Install copies the held
 * context into a store and then asks for the CRL cache to be cleared. Dispose or the finalizer
 * frees the context once, and Install refuses to run after that.
 */
using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Native;
using Fenriria.Lib.Security.Utils;
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using NEResources = Fenriria.Lib.Security.Properties.Resources;

namespace Fenriria.Lib.Security.Certificates
{
    #region class X509Crl

    public sealed class X509Crl : IDisposable
    {
        #region properties

        public string FilePath
        {
            get;
        }

        /// <summary>
        /// Hexadecimal text of the CRL number extension; stays empty when the CRL carries no such
        /// extension.
        /// </summary>
        public string CrlNumber
        {
            get;
            private set;
        } = string.Empty;

        /// <summary>
        /// Count of revoked-certificate entries as reported by the native CRL info.
        /// </summary>
        public uint NumberOfEntries
        {
            get;
        }

        /// <summary>
        /// Local time, because DateTime.FromFileTime converts the native FILETIME to local time.
        /// </summary>
        public DateTime NextUpdate
        {
            get;
        }

        /// <summary>
        /// Issuer name as an X.500 string with its relative distinguished names in reversed order,
        /// set once by DecodeIssuerSubject.
        /// </summary>
        public string IssuerSubject
        {
            get;
            private set;
        } = string.Empty;

        #endregion

        #region ctor & dtor

        /// <summary>
        /// Throws ArgumentException for a null, empty or nonexistent path, and InvalidDataException
        /// when the content is not a CRL or a field cannot be decoded.
        /// </summary>
        public X509Crl(string crlFilePath)
        {
            if (string.IsNullOrEmpty(crlFilePath))
            {
                throw new ArgumentException(NEResources.ERR_INVALID_PARAMETER, nameof(crlFilePath));
            }
            if (!File.Exists(crlFilePath))
            {
                throw new ArgumentException(NEResources.ERR_INVALID_PARAMETER, nameof(crlFilePath));
            }

            this.Info("Opening CRL file '" + crlFilePath + "'.");
            // Only CRL content is accepted, in either raw binary or Base64 form; on success the
            // native context pointer is written into the field this object owns.
            if (!Crypt32.CryptQueryObject(Crypt32.CERT_QUERY_OBJECT_FILE, crlFilePath,
                                          Crypt32.CERT_QUERY_CONTENT_FLAG_CRL,
                                          Crypt32.CERT_QUERY_FORMAT_FLAG_BINARY | Crypt32.CERT_QUERY_FORMAT_FLAG_BASE64_ENCODED, 0u,
                                          IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero,
                                          ref _pCrlContext))
            {
                this.Error($"CryptQueryObject for '{crlFilePath}' failed with error {Marshal.GetLastWin32Error()}.");
                throw new InvalidDataException("The crl file '" + crlFilePath + "' has an invalid file format.");
            }

            // Assigned before decoding because the decode helpers put FilePath into their error
            // messages.
            this.FilePath = crlFilePath;

            var ctx = (Crypt32.CRL_CONTEXT)Marshal.PtrToStructure(this._pCrlContext, typeof(Crypt32.CRL_CONTEXT))!;
            var crlInfo = (Crypt32.CRL_INFO)Marshal.PtrToStructure(ctx.pCrlInfo, typeof(Crypt32.CRL_INFO))!;
            this.DecodeCrlNumber(crlInfo);
            this.DecodeIssuerSubject(crlInfo);
            this.NumberOfEntries = crlInfo.cCRLEntry;

            // The FILETIME halves are joined as high × 2^32 + low; for example, high 1 and low 5
            // give 4294967301 intervals of 100 nanoseconds.
            this.NextUpdate = DateTime.FromFileTime((long)crlInfo.NextUpdate.dwHighDateTime * 4294967296L +
                                                    crlInfo.NextUpdate.dwLowDateTime);
        }

        /// <summary>
        /// Covers callers that never call Dispose; ReleaseUnmanagedResources does nothing once the
        /// pointer has been zeroed.
        /// </summary>
        ~X509Crl()
        {
            this.ReleaseUnmanagedResources();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Requires an undisposed object; CertificateAuthority maps to the "CA" store and Root to
        /// "ROOT", and any other StoreName throws ArgumentException. Failure to open the store or
        /// to add the CRL is raised as UnauthorizedAccessException.
        /// </summary>
        public void Install(StoreName storeName)
        {
            if (this._pCrlContext == IntPtr.Zero)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }

            string sStoreName;
            switch (storeName)
            {
                case StoreName.CertificateAuthority:
                    sStoreName = "CA";
                    break;
                case StoreName.Root:
                    sStoreName = "ROOT";
                    break;
                default:
                    throw new ArgumentException($"StoreName.{storeName} not supported");
            }

            var hStore = Crypt32.CertOpenStore(Crypt32.CERT_STORE_PROV_SYSTEM, Crypt32.X509_ASN_ENCODING, IntPtr.Zero,
                                               131072u,
                                               sStoreName);
            if (hStore == IntPtr.Zero)
            {
                var iLastError = Marshal.GetLastWin32Error();
                var sError = $"CertOpenStore for store '{sStoreName}' failed with error {iLastError}.";
                this.Error(sError);
                throw new UnauthorizedAccessException(sError);
            }

            try
            {
                var pCrlContext = IntPtr.Zero;
                // A matching CRL already in the store is replaced rather than causing a failure.
                if (!Crypt32.CertAddCRLContextToStore(hStore, this._pCrlContext, Crypt32.CERT_STORE_ADD_REPLACE_EXISTING,
                                                      ref pCrlContext))
                {
                    var iLastError = Marshal.GetLastWin32Error();
                    var sError =
                        $"CertAddCRLContextToStore for store '{sStoreName}' failed with error {iLastError}.";
                    this.Error(sError);
                    throw new UnauthorizedAccessException(sError);
                }
                this.Info("Successfully installed CRL '" + this.IssuerSubject + "/" + this.CrlNumber + "/" + this.FilePath +
                     "' into store '" + sStoreName + "'.");

                // clear crl caches so newly installed crls become active in windows certificate manager
                if (!CertUtil.ClearCrlCache())
                {
                    // A failed cache clear is only logged; the install itself still counts as
                    // successful.
                    this.Error("Clearing the CRL caches failed -> newly installed CRL will become active after next reboot.");
                }
            }
            finally
            {
                // Runs whether or not adding succeeded, so the store handle is closed on every
                // path after a successful open.
                Crypt32.CertCloseStore(hStore, 0u);
            }
        }

        /// <summary>
        /// Suppressing finalization after freeing the context avoids a redundant second release
        /// from the finalizer.
        /// </summary>
        public void Dispose()
        {
            this.ReleaseUnmanagedResources();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region private methods

        private void DecodeCrlNumber(Crypt32.CRL_INFO crlInfo)
        {
            var pExtension = crlInfo.rgExtension;
            for (var i = 0u; i < crlInfo.cExtension; i++)
            {
                var extension = (Crypt32.CERT_EXTENSION)Marshal.PtrToStructure(pExtension, typeof(Crypt32.CERT_EXTENSION))!;
                if (string.Compare(extension.pszObjId, "2.5.29.20", StringComparison.Ordinal) != 0)
                {
                    pExtension = IntPtr.Add(pExtension, Marshal.SizeOf(typeof(Crypt32.CERT_EXTENSION)));
                }
                else
                {
                    int crlNumber = 0;
                    // The decode writes at most cbSize bytes into the single int, and a failed
                    // decode throws InvalidDataException.
                    uint cbSize = sizeof(int);
                    if (
                        !Crypt32.CryptDecodeObject(Crypt32.X509_ASN_ENCODING, extension.pszObjId,
                                                   extension.Value.pbData, extension.Value.cbData,
                                                   1u,
                                                   ref crlNumber,
                                                   ref cbSize))
                    {
                        var iLastError = Marshal.GetLastWin32Error();
                        this.Error($"CryptDecodeObject for CRL number of '{this.FilePath}' failed with error {iLastError}.");
                        throw new InvalidDataException("The crl file '" + this.FilePath +
                                                              "' has an invalid file format.");
                    }
                    // Formatted as uppercase hex without leading zeros, so a CRL number of 255
                    // becomes "FF".
                    this.CrlNumber = crlNumber.ToString("X", CultureInfo.InvariantCulture);
                    return;
                }
            }
        }

        /// <summary>
        /// Uses the two-call pattern of CertNameToStr: the first call passes no buffer and returns
        /// the required length including the terminator, and the second fills a builder of that
        /// size. A zero return from either call is treated as a decoding failure.
        /// </summary>
        private void DecodeIssuerSubject(Crypt32.CRL_INFO crlInfo)
        {
            var cbName = Crypt32.CertNameToStr(Crypt32.X509_ASN_ENCODING, ref crlInfo.Issuer,
                                               Crypt32.CERT_X500_NAME_STR | Crypt32.CERT_NAME_STR_REVERSE_FLAG,
                                               null, 0);
            if (cbName == 0u)
            {
                var iLastError = Marshal.GetLastWin32Error();
                this.Error(
                    $"CertNameToStr for issuer subject of '{this.FilePath}' failed with error {iLastError}.");
                throw new InvalidDataException("The crl file '" + this.FilePath + "' has an invalid file format.");
            }

            // Adds one character of capacity beyond the reported length; Convert.ToInt32 throws
            // OverflowException if the length exceeds int.MaxValue.
            var sb = new StringBuilder(Convert.ToInt32(cbName + 1));
            cbName = Crypt32.CertNameToStr(Crypt32.X509_ASN_ENCODING, ref crlInfo.Issuer,
                                           Crypt32.CERT_X500_NAME_STR | Crypt32.CERT_NAME_STR_REVERSE_FLAG,
                                           sb, cbName);
            if (cbName == 0u)
            {
                var iLastError = Marshal.GetLastWin32Error();
                this.Error(
                    $"CertNameToStr for issuer subject of '{this.FilePath}' failed with error {iLastError}.");
                throw new InvalidDataException("The crl file '" + this.FilePath + "' has an invalid file format.");
            }

            this.IssuerSubject = sb.ToString();
        }

        /// <summary>
        /// Zeroing the pointer after freeing it makes repeated calls harmless and lets Install
        /// detect disposal.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (this._pCrlContext != IntPtr.Zero)
            {
                Crypt32.CertFreeCRLContext(this._pCrlContext);
                this._pCrlContext = IntPtr.Zero;
            }
        }

        #endregion

        /// <summary>
        /// Owned native CRL context; IntPtr.Zero means it was never loaded or has already been
        /// released.
        /// </summary>
        private IntPtr _pCrlContext = IntPtr.Zero;
    }

    #endregion
}
