/*
 * Grants an account read access to the private key of a certificate in the local machine personal
 * store by rewriting the key container's DACL. The constructor opens the store, finds the
 * certificate by its hex thumbprint and acquires its private key handle, and these three handles
 * stay open for the object's lifetime. Each AllowAccess method turns its input into a SID, reads
 * the key's current security descriptor, merges in one allow entry for that SID and writes the
 * result back through the same key handle. Dispose, or the finalizer as a fallback, releases the
 * handles in reverse order of acquisition.
 */
using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Native;
using Fenriria.Lib.Security.Properties;
using System;
using System.Runtime.InteropServices;

namespace Fenriria.Lib.Security.Certificates
{
    /// <summary>
    /// Helper class to modify a certificate's private key access rights.
    /// </summary>
    internal sealed class CertificateKeyAcl
        : IDisposable
    {
        #region Private Constants

        /// <summary>
        /// LocalAlloc flags for fixed, zero-initialized memory.
        /// </summary>
        private const uint LPTR = 0x0040;

        /// <summary>
        /// Provider parameter for the key container security descriptor.
        /// </summary>
        private const uint PP_KEYSET_SEC_DESCR = 8;

        /// <summary>
        /// Security information flag for the DACL.
        /// </summary>
        private const uint DACL_SECURITY_INFORMATION = 4;

        /// <summary>
        /// Access permission granted on the private key.
        /// </summary>
        private const uint FILE_READ_DATA = 0x0001;

        /// <summary>
        /// Number of bytes allocated for the new security descriptor.
        /// </summary>
        private const uint SecurityDescriptorLength = 48;

        #endregion

        #region Private Fields

        /// <summary>
        /// The store, certificate context and key handles are acquired in that order, and each
        /// depends on the one before it; ReleaseUnmanagedResources frees them in reverse and resets
        /// each to zero so a second release does nothing.
        /// </summary>
        private nint _hCertStore = IntPtr.Zero;
        private nint _pCertContext = IntPtr.Zero;
        private nint _hKey = IntPtr.Zero;
        /// <summary>
        /// Receives the key spec from CryptAcquireCertificatePrivateKey, which later decides how
        /// the key handle is released; readonly fields may be passed by ref here only because that
        /// call happens inside the constructor.
        /// </summary>
        private readonly uint _keyFlags = 0;
        /// <summary>
        /// When CryptAcquireCertificatePrivateKey reports false, the key handle belongs to the
        /// certificate context and must not be released on its own.
        /// </summary>
        private readonly bool _keyNeedsExplicitCleanup = false;

        #endregion

        #region CTOR

        /// <summary>
        /// CertificateKeyAcl constructor on the local machine.
        /// </summary>
        /// <param name="certificateThumbPrint">
        /// Certificate thumbprint for which the private key ACL should be accessible. The thumbprint must be given in HEX format, seperated by spaces.
        /// </param>
        /// <exception cref="System.ArgumentException">
        /// When <paramref name="certificateThumbPrint"/> is invalid.
        /// </exception>
        /// <exception cref="System.UnauthorizedAccessException">
        /// Opening the private key ACL failed.
        /// </exception>
        public CertificateKeyAcl(string certificateThumbPrint)
        {
            // Rejects bad input before any native handle is opened, so there is nothing to clean
            // up on this path.
            if (string.IsNullOrEmpty(certificateThumbPrint))
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(certificateThumbPrint));

            this.Debug($"Opening private key ACL for certificate '{certificateThumbPrint}'.");

            // Open a local machine keystore
            this._hCertStore = Crypt32.CertOpenStore(Crypt32.CERT_STORE_PROV_SYSTEM, Crypt32.X509_ASN_ENCODING, IntPtr.Zero,
                Crypt32.CERT_SYSTEM_STORE_LOCAL_MACHINE,
                "MY");

            // A zero handle means the store could not be opened; no other handle exists yet, so
            // the method throws without cleanup.
            if (this._hCertStore == IntPtr.Zero)
            {
                // The last Win32 error is read straight after the failing call, before logging can
                // overwrite it.
                var errorCode = Marshal.GetLastWin32Error();
                var errorMessage = $"CertOpenStore for local machine personal store failed with error '{errorCode}'.";
                this.Error(errorMessage);
                throw new UnauthorizedAccessException(errorMessage);
            }

            // Load the certificate
            if (!LoadCertificateByThumbPrint(certificateThumbPrint))
            {
                // Closes and zeroes the store before throwing, because the caller gets no object
                // to dispose; the zero keeps the finalizer's release from closing the handle
                // again.
                Crypt32.CertCloseStore(this._hCertStore, 0);
                this._hCertStore = IntPtr.Zero;
                throw new ArgumentException(Resources.ERR_INVALID_CLIENT_CERT);
            }

            // Acquire the private key 
            if (!Crypt32.CryptAcquireCertificatePrivateKey(this._pCertContext, 0, IntPtr.Zero, ref this._hKey, ref this._keyFlags, ref this._keyNeedsExplicitCleanup))
            {
                // The error code is captured before the cleanup calls, which could replace the
                // last Win32 error.
                var errorCode = Marshal.GetLastWin32Error();
                var errorMessage = $"CryptAcquireCertificatePrivateKey for certificate '{certificateThumbPrint}' failed with error '{errorCode}'.";
                Crypt32.CertFreeCertificateContext(this._pCertContext);
                Crypt32.CertCloseStore(this._hCertStore, 0);
                this._pCertContext = IntPtr.Zero;
                this._hCertStore = IntPtr.Zero;
                throw new UnauthorizedAccessException(errorMessage);
            }
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~CertificateKeyAcl()
        {
            // Runs only if Dispose was not called, since Dispose suppresses finalization.
            ReleaseUnmanagedResources();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Makes the certificates private key accessible to the account with the given name.
        /// </summary>
        /// <param name="accountName">Account name for permission granting.</param>
        /// <exception cref="System.UnauthorizedAccessException">
        /// When granting failed.
        /// </exception>
        public void AllowAccessForAccountName(string accountName)
        {
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(accountName));

            this.Debug($"Allowing private key access for account name '{accountName}'.");

            IntPtr pSid = IntPtr.Zero;
            IntPtr pSecDesc = IntPtr.Zero;

            // The finally block frees the SID and the descriptor on success and on every throw;
            // both come from LocalAlloc, so LocalFree matches their allocation.
            try
            {
                pSid = GetAccountSid(accountName);

                // GetAccountSid returns zero instead of throwing for unknown accounts, which is
                // turned into an ArgumentException here.
                if (pSid == IntPtr.Zero)
                    throw new ArgumentException($"Invalid or unknown account name '{accountName}' specified.");

                pSecDesc = GetSecurityDescriptor();

                if (pSecDesc == IntPtr.Zero)
                    throw new UnauthorizedAccessException(Resources.ERR_LOAD_SECDESC_FAILED);

                // The descriptor must stay allocated until this call returns, because the old DACL
                // it reads points into that buffer.
                if (!PatchDaclAccessRights(pSecDesc, pSid))
                    throw new UnauthorizedAccessException(Resources.ERR_PATCH_SECDESC_FAILED);
            }
            finally
            {
                if (pSecDesc != IntPtr.Zero)
                    Kernel32.LocalFree(pSecDesc);

                if (pSid != IntPtr.Zero)
                    Kernel32.LocalFree(pSid);
            }
        }

        /// <summary>
        /// Makes the certificates private key accessible to the account with the given SECURITY_IDENTIFIER (SID).
        /// </summary>
        /// <param name="accountSid">Account SID for permission granting.</param>
        /// <exception cref="System.UnauthorizedAccessException">
        /// When granting failed.
        /// </exception>
        public void AllowAccessForAccountSid(string accountSid)
        {
            if (string.IsNullOrEmpty(accountSid))
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(accountSid));

            this.Debug($"Allowing private key access for account sid '{accountSid}'.");

            IntPtr pSid = IntPtr.Zero;
            IntPtr pSecDesc = IntPtr.Zero;

            try
            {
                // ConvertStringSidToSid allocates the SID with LocalAlloc, which is why the
                // finally block frees it the same way as a SID from GetAccountSid; for example
                // "S-1-5-19" parses, while a malformed string returns false and throws.
                if (!Advapi32.ConvertStringSidToSid(accountSid, out pSid))
                    throw new ArgumentException($"Invalid or unknown account sid '{accountSid}' specified.");

                pSecDesc = GetSecurityDescriptor();

                if (pSecDesc == IntPtr.Zero)
                    throw new UnauthorizedAccessException(Resources.ERR_LOAD_SECDESC_FAILED);

                if (!PatchDaclAccessRights(pSecDesc, pSid))
                    throw new UnauthorizedAccessException(Resources.ERR_PATCH_SECDESC_FAILED);
            }
            finally
            {
                if (pSecDesc != IntPtr.Zero)
                    Kernel32.LocalFree(pSecDesc);

                if (pSid != IntPtr.Zero)
                    Kernel32.LocalFree(pSid);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Removes all unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Release comes first, so if it throws the finalizer is not suppressed and can still
            // run.
            ReleaseUnmanagedResources();

            // Suppress finalization because the object has just been disposed properly
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Removes all unmanaged resources.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (this._hKey != IntPtr.Zero)
            {
                // With the flag false the handle is only forgotten, not freed, since the
                // certificate context owns it.
                if (this._keyNeedsExplicitCleanup)
                {
                    // uint.MaxValue is the key spec the API reports for a CNG key, which needs
                    // NCryptFreeObject; any other value means a CryptoAPI provider handle.
                    if (this._keyFlags == uint.MaxValue)
                        Ncrypt.NCryptFreeObject(this._hKey);
                    else
                        Advapi32.CryptReleaseContext(this._hKey, 0);
                }

                this._hKey = IntPtr.Zero;
            }

            // The key is released before the certificate context that it may be tied to, and the
            // context before the store it came from.
            if (this._pCertContext != IntPtr.Zero)
            {
                Crypt32.CertFreeCertificateContext(this._pCertContext);
                this._pCertContext = IntPtr.Zero;
            }

            if (this._hCertStore != IntPtr.Zero)
            {
                Crypt32.CertCloseStore(this._hCertStore, 0);
                this._hCertStore = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Opens the certificate with the given thumb print.
        /// </summary>
        /// <param name="certificateThumbPrint">Certificate thumbprint in HEX format.</param>
        /// <returns>True when succseeded, otherwise false.</returns>
        private bool LoadCertificateByThumbPrint(string certificateThumbPrint)
        {
            uint certificateThumbPrintLength = 0;
            uint skip = 0;
            Crypt32.CRYPTOAPI_BLOB certificateThumbPrintBinary = new Crypt32.CRYPTOAPI_BLOB
            {
                cbData = 0,
                pbData = IntPtr.Zero,
            };

            // First call with a null buffer only asks for the decoded size; its return value is
            // ignored and success is judged by cbData, so a thumbprint "a1 b2 …" of 20 hex pairs
            // yields cbData 20.
            Crypt32.CryptStringToBinary(certificateThumbPrint, Convert.ToUInt32(certificateThumbPrint.Length), Crypt32.CRYPT_STRING_HEX, IntPtr.Zero, ref certificateThumbPrintBinary.cbData, ref skip, ref certificateThumbPrintLength);

            // Zero bytes means the string could not be decoded as hex, for example when it holds a
            // non-hex character.
            if (certificateThumbPrintBinary.cbData == 0)
            {
                var errorCode = Marshal.GetLastWin32Error();
                this.Error($"CryptStringToBinary for certificate thumbprint '{certificateThumbPrint}' failed with error '{errorCode}'.");
                return false;
            }

            // LPTR gives fixed, zeroed memory of exactly the size the first call reported.
            certificateThumbPrintBinary.pbData = Kernel32.LocalAlloc(LPTR, new UIntPtr(certificateThumbPrintBinary.cbData));

            if (certificateThumbPrintBinary.pbData == IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                this.Error($"LocalAlloc for '{certificateThumbPrintBinary.cbData}' bytes failed with error '{errorCode}'.");
                return false;
            }

            try
            {
                // The second call fills the buffer, and cbData is updated to the number of bytes
                // written, which is the length the search uses.
                if (!Crypt32.CryptStringToBinary(certificateThumbPrint, Convert.ToUInt32(certificateThumbPrint.Length), Crypt32.CRYPT_STRING_HEX, certificateThumbPrintBinary.pbData, ref certificateThumbPrintBinary.cbData, ref skip, ref certificateThumbPrintLength))
                {
                    var errorCode = Marshal.GetLastWin32Error();
                    this.Error($"CryptStringToBinary for certificate thumbprint '{certificateThumbPrint}' failed with error '{errorCode}'.");
                    return false;
                }

                // CERT_FIND_SHA1_HASH compares the blob with each certificate's SHA-1 hash,
                // starting from the first certificate because the previous context is zero; the
                // blob is only the search key, so the finally block can free it while the found
                // context stays in use.
                this._pCertContext = Crypt32.CertFindCertificateInStore(this._hCertStore, Crypt32.X509_ASN_ENCODING, 0, Crypt32.CERT_FIND_SHA1_HASH, ref certificateThumbPrintBinary, IntPtr.Zero);

                if (this._pCertContext == IntPtr.Zero)
                {
                    var errorCode = Marshal.GetLastWin32Error();
                    this.Error($"CertFindCertificateInStore for certificate thumbprint '{certificateThumbPrint}' failed with error '{errorCode}'.");
                    return false;
                }
            }
            finally
            {
                // Runs on every return after allocation, including the failed second decode and
                // the failed search.
                if (certificateThumbPrintBinary.pbData != IntPtr.Zero)
                    Kernel32.LocalFree(certificateThumbPrintBinary.pbData);
            }

            return true;
        }

        /// <summary>
        /// Gets the SID for an account.
        /// </summary>
        /// <param name="accountName">Account for which the SID should be retrieved.</param>
        /// <returns>Account SID or IntPtr.Zero when failed.</returns>
        private nint GetAccountSid(string accountName)
        {
            // Callers already check this, so the guard only matters if the method is called from
            // elsewhere.
            if (string.IsNullOrEmpty((accountName)))
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(accountName));

            uint sidLength = 0;
            uint domainLength = 0;
            Advapi32.SID_NAME_USE sidType = Advapi32.SID_NAME_USE.SidTypeUser;

            // Sizing call: with null buffers it is expected to fail with ERROR_INSUFFICIENT_BUFFER
            // and report the SID and domain lengths.
            Advapi32.LookupAccountName(null, accountName, IntPtr.Zero, ref sidLength, null, ref domainLength, ref sidType);
            int errorCode = Marshal.GetLastWin32Error();

            // Any other error, or a zero SID length, means the account could not be resolved, so
            // zero is returned and no memory has been allocated yet.
            if (errorCode != WinError.ERROR_INSUFFICIENT_BUFFER || sidLength == 0)
            {
                // For unknown accounts the call should fail with ERR_NONE_MAPPED
                this.Error($"LookupAccountName for '{accountName}' failed with error '{errorCode}'.");
                return IntPtr.Zero;
            }

            // One extra character leaves room for the terminating null of the domain name.
            var domainName = new System.Text.StringBuilder(Convert.ToInt32(domainLength + 1));
            var pSid = Kernel32.LocalAlloc(LPTR, new UIntPtr(sidLength));

            if (pSid == IntPtr.Zero)
            {
                errorCode = Marshal.GetLastWin32Error();
                this.Error($"LocalAlloc for '{sidLength}' bytes failed with error '{errorCode}'.");
                return IntPtr.Zero;
            }

            // The domain name is filled in but not used; only the SID buffer is returned.
            if (!Advapi32.LookupAccountName(null, /* Local computer account */ accountName, pSid, ref sidLength, domainName, ref domainLength, ref sidType))
            {
                errorCode = Marshal.GetLastWin32Error();
                this.Error($"LookupAccountName for '{accountName}' failed with error '{errorCode}'.");
                Kernel32.LocalFree(pSid);
                return IntPtr.Zero;
            }

            // The caller owns the returned SID and must free it with LocalFree.
            return pSid;
        }

        /// <summary>
        /// Loads the security descriptor of the certificates associated private key.
        /// </summary>
        /// <returns>Security descriptor or IntPtr.Zero when failed</returns>
        private nint GetSecurityDescriptor()
        {
            uint length = 0;
            // Sizing call: passing a null buffer makes the provider report the needed length, and
            // DACL_SECURITY_INFORMATION limits the descriptor to its DACL.
            Advapi32.CryptGetProvParam(this._hKey, PP_KEYSET_SEC_DESCR, IntPtr.Zero, ref length, DACL_SECURITY_INFORMATION);

            if (length == 0)
            {
                var errorCode = Marshal.GetLastWin32Error();
                this.Error($"CryptGetProvParam failed with error '{errorCode}'.");
                return IntPtr.Zero;
            }

            // The buffer is sized from the first call, so the second call should fit unless the
            // DACL changes in between.
            var pSecDesc = Kernel32.LocalAlloc(LPTR, new UIntPtr(length));

            if (pSecDesc == IntPtr.Zero)
            {
                var errorCode = Marshal.GetLastWin32Error();
                this.Error($"LocalAlloc for '{length}' bytes failed with error '{errorCode}'.");
                return IntPtr.Zero;
            }

            // On failure the buffer is freed here, because callers treat a zero return as nothing
            // to free.
            if (!Advapi32.CryptGetProvParam(this._hKey, PP_KEYSET_SEC_DESCR, pSecDesc, ref length, DACL_SECURITY_INFORMATION))
            {
                var errorCode = Marshal.GetLastWin32Error();
                this.Error($"CryptGetProvParam failed with error '{errorCode}'.");
                Kernel32.LocalFree(pSecDesc);
                return IntPtr.Zero;
            }

            // The caller owns the returned descriptor and must free it with LocalFree.
            return pSecDesc;
        }

        /// <summary>
        /// Patches the permissions for a given security identifier (SID).
        /// </summary>
        /// <param name="pSecDesc">Private key security descriptor (SECURITY_DESCRIPTOR) to modify.</param>
        /// <param name="pSid">SID for which the access rights should be granted.</param>
        /// <returns>True when succeeded, otherwise false.</returns>
        private bool PatchDaclAccessRights(nint pSecDesc, nint pSid)
        {
            if (pSecDesc == IntPtr.Zero)
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(pSecDesc));

            if (pSid == IntPtr.Zero)
                throw new ArgumentException(Resources.ERR_INVALID_PARAMETER, nameof(pSid));

            IntPtr pAcl = IntPtr.Zero;
            IntPtr pNewAcl = IntPtr.Zero;
            IntPtr pNewSecDesc = IntPtr.Zero;
            bool aclPresent = false;
            bool aclDefaulted = false;

            // pAcl points into pSecDesc rather than into its own allocation, so it is never freed
            // here and is valid only while the caller keeps pSecDesc alive.
            if (!Advapi32.GetSecurityDescriptorDacl(pSecDesc, ref aclPresent, ref pAcl, ref aclDefaulted))
            {
                var errorCode = Marshal.GetLastWin32Error();
                this.Error($"GetSecurityDescriptorDacl failed with error '{errorCode}'.");
                return false;
            }

            // SET_ACCESS replaces any existing entries for this SID with one allow entry for
            // FILE_READ_DATA, and grfInheritance 0 keeps the entry from being inherited.
            var explicitAccess = new Advapi32.EXPLICIT_ACCESS
            {
                grfAccessPermissions = FILE_READ_DATA,
                grfAccessMode = Advapi32.ACCESS_MODE.SET_ACCESS,
                grfInheritance = 0,
                Trustee = new Advapi32.TRUSTEE
                {
                    TrusteeForm = Advapi32.TRUSTEE_FORM.TRUSTEE_IS_SID,
                    TrusteeType = Advapi32.TRUSTEE_TYPE.TRUSTEE_IS_USER,
                    MultipleTrusteeOperation =
                        Advapi32.MULTIPLE_TRUSTEE_OPERATION
                            .NO_MULTIPLE_TRUSTEE,
                    pMultipleTrustee = IntPtr.Zero,
                    ptstrName = pSid,
                },
            };

            // Without a DACL a zero old ACL is passed, so the new ACL holds only this entry;
            // otherwise existing entries for other trustees are kept. pNewAcl is allocated by
            // SetEntriesInAcl and freed in the finally block.
            var win32Error = Advapi32.SetEntriesInAcl(1, ref explicitAccess, aclPresent ? pAcl : IntPtr.Zero, ref pNewAcl);

            // SetEntriesInAcl returns its error code directly instead of setting the last Win32
            // error, so that value is logged.
            if (win32Error != Kernel32.ERROR_SUCCESS)
            {
                this.Error($"SetEntriesInAcl failed with error '{win32Error}'.");
                return false;
            }

            try
            {
                // A new descriptor is built instead of editing pSecDesc in place, because the
                // merged ACL lives in a separate buffer.
                pNewSecDesc = Kernel32.LocalAlloc(LPTR, new UIntPtr(SecurityDescriptorLength));

                if (pNewSecDesc == IntPtr.Zero)
                {
                    var errorCode = Marshal.GetLastWin32Error();
                    this.Error($"LocalAlloc for '{SecurityDescriptorLength}' bytes failed with error '{errorCode}'.");
                    return false;
                }

                // The new descriptor starts empty, with no owner, group or DACL.
                if (!Advapi32.InitializeSecurityDescriptor(pNewSecDesc, Advapi32.SECURITY_DESCRIPTOR_CURRENT_REVISION))
                {
                    var errorCode = Marshal.GetLastWin32Error();
                    this.Error($"InitializeSecurityDescriptor failed with error '{errorCode}'.");
                    return false;
                }

                // The descriptor only points at pNewAcl, so the ACL must stay allocated until
                // CryptSetProvParam has run; the finally block frees it only afterwards. true
                // marks the DACL as present, false as not defaulted.
                if (!Advapi32.SetSecurityDescriptorDacl(pNewSecDesc, true, pNewAcl, false))
                {
                    var errorCode = Marshal.GetLastWin32Error();
                    this.Error($"SetSecurityDescriptorDacl failed with error '{errorCode}'.");
                    return false;
                }

                // With DACL_SECURITY_INFORMATION only the DACL is written, so the descriptor's
                // empty owner and group are not applied to the key.
                if (!Advapi32.CryptSetProvParam(this._hKey, PP_KEYSET_SEC_DESCR, pNewSecDesc, DACL_SECURITY_INFORMATION))
                {
                    var errorCode = Marshal.GetLastWin32Error();
                    this.Error($"CryptSetProvParam failed with error '{errorCode}'.");
                    return false;
                }
            }
            finally
            {
                // The descriptor is freed before the ACL it points to, and both are freed on every
                // path, including the early returns.
                if (pNewSecDesc != IntPtr.Zero)
                    Kernel32.LocalFree(pNewSecDesc);

                if (pNewAcl != IntPtr.Zero)
                    Kernel32.LocalFree(pNewAcl);
            }

            // Reached only when CryptSetProvParam succeeded; every failure returns false, which
            // the callers turn into an UnauthorizedAccessException.
            return true;
        }

        #endregion
    }
}
