using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Properties;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Fenriria.Lib.Security.Signatures
{
    /// <summary>
    /// Provider class for creation and verification of digital signatures for an arbitrary byte array based on a
    /// certificate.
    /// </summary>
    public static class DataSignature
    {
        /// <summary>
        /// Creates a digital signature for an arbitrary byte array based on the certificate's private key, using the SHA-256 
        /// hash algorithm and the RSASSA-PSS (PKCS #1 v2.2) padding mode.
        /// </summary>
        /// <param name="certificate">Certificate contaning a private key for signature creation.</param>
        /// <param name="data">Arbitrary byte array that has to be secured by digital signature.</param>
        /// <returns>Digital signature of byte array.</returns>
        public static byte[] Create(X509Certificate2 certificate, byte[] data)
        {
            // All argument checks run before any key is touched, so invalid input fails with an
            // argument exception instead of a cryptographic one.
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Only RSA keys are supported; a certificate without a private key or with another key
            // type is rejected here.
            if (certificate.PrivateKey as RSA == null)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PRIVATE_KEY);
            }

            // The certificate chain must validate under the current machine's policy, including
            // revocation checks, before it may sign; an expired or untrusted certificate throws.
            if (!certificate.Verify())
            {
                throw new ArgumentException(Resources.ERR_INVALID_CERTIFICATE);
            }

            try
            {
                // GetRSAPrivateKey returns a new key object that this method owns, hence the
                // disposal.
                using (RSA rsa = certificate.GetRSAPrivateKey())
                {
                    // The hash is computed separately and signed with PSS padding; Verify must use
                    // the same SHA-256 and PSS settings or every signature fails to check.
                    return rsa.SignHash(ComputeSha256Hash(data), HashAlgorithmName.SHA256, RSASignaturePadding.Pss);
                }
            }
            catch (Exception ex)
            {
                // Signing errors are logged with the data size only and rethrown unchanged.
                typeof(DataSignature).Error(ex, string.Format("Creating digital signature for {0} bytes of data failed.", data.Length));
                throw;
            }
        }

        /// <summary>
        /// Verifies a digital signature of an arbitrary byte array based on the certificate's public key, using the SHA-256 
        /// hash algorithm and the RSASSA-PSS (PKCS #1 v2.2) padding mode.
        /// </summary>
        /// <param name="certificate">Certificate contaning a public key for signature verification.</param>
        /// <param name="data">Arbitrary byte array that has to be verfied by digital signature.</param>
        /// <param name="signature">Digital signature of byte array.</param>
        /// <returns><c>true</c> if signature is valid, <c>false</c> otherwise.</returns>
        public static bool Verify(X509Certificate2 certificate, byte[] data, byte[] signature)
        {
            if (certificate == null)
            {
                throw new ArgumentNullException("certificate");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            // An empty signature is rejected up front rather than reported as a failed
            // verification.
            if (signature.Length == 0)
            {
                throw new ArgumentException(Resources.ERR_INVALID_EMPTY_SIGNATURE);
            }

            // Only RSA public keys are supported, matching the keys accepted by Create.
            if (certificate.PublicKey.Key as RSA == null)
            {
                throw new ArgumentException(Resources.ERR_INVALID_PUBLIC_KEY);
            }

            // The signing certificate must also validate at verification time, so a signature made
            // before the certificate expired or was revoked now throws instead of returning false.
            if (!certificate.Verify())
            {
                throw new ArgumentException(Resources.ERR_INVALID_CERTIFICATE);
            }

            try
            {
                using (var rsa = certificate.GetRSAPublicKey())
                {   // Alternative: VerifyData()
                    // Returns false for a mismatching signature; exceptions mean the check itself
                    // could not run.
                    return rsa.VerifyHash(ComputeSha256Hash(data), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pss);
                }
            }
            catch(Exception ex)
            {
                // Logged with the signature length only and rethrown unchanged.
                typeof(DataSignature).Error(ex, string.Format("Verification of digital signature with {0} bytes failed.", 
                                                               signature.Length));
                throw;
            }
        }

        /// <summary>
        /// Computes the SHA-256 hash of a byte array.
        /// </summary>
        /// <param name="data">Byte array for that SHA-256 hash has to be computed.</param>
        /// <returns>SHA-256 hash of byte array.</returns>
        private static byte[] ComputeSha256Hash(byte[] data)
        {
            // Disposed after each use so no hash state is shared between calls.
            using (SHA256Managed sha256 = new SHA256Managed())
            {
                return sha256.ComputeHash(data);
            }
        }
    }
}
