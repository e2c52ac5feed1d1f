using Fenriria.Lib.Security.Native;
using Fenriria.Lib.Security.Properties;
using System;
using System.Security.Cryptography.X509Certificates;

namespace Fenriria.Lib.Security.Certificates
{
    /// <summary>
    /// Helper class for PKI operations
    /// </summary>
    [Obsolete("Use Fenriria.Lib.Security.Signatures.DataSignature instead.")]
    public static class Signature
    {
        #region Public Methods

        /// <summary>
        /// Signs data with given RSA certificate.
        /// </summary>
        /// <param name="certificate">X.509 certificate to use for signing including the private key.</param>
        /// <param name="data">Data to sign.</param>
        /// <returns>Signed data as byte array.</returns>
        /// <exception cref="System.NotSupportedException">Always, this method is no longer supported.</exception>
        [Obsolete("Use Fenriria.Lib.Security.Signatures.DataSignature.Create instead.")]
        public static byte[] Create(X509Certificate2 certificate, byte[] data)
        {
            // Kept only so existing callers still compile; every call throws.
            throw new NotSupportedException("Use Fenriria.Lib.Security.Signatures.DataSignature.Create instead.");
        }

        /// <summary>
        /// Verifies the given signature was generated from the given data.
        /// </summary>
        /// <param name="certificate">Certificate which was used to generate the signature.</param>
        /// <param name="data">Data to verify.</param>
        /// <param name="signature">Signature to verify.</param>
        /// <returns>True when verification succeeds, false when verification fails.</returns>
        /// <exception cref="System.NotSupportedException">Always, this method is no longer supported.</exception>
        [Obsolete("Use Fenriria.Lib.Security.Signatures.DataSignature.Verify instead.")]
        public static bool Verify(X509Certificate2 certificate, byte[] data, byte[] signature)
        {
            throw new NotSupportedException("Use Fenriria.Lib.Security.Signatures.DataSignature.Verify instead.");
        }

        #endregion
    }
}
