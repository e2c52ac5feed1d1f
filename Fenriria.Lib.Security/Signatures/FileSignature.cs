using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Native;
using Fenriria.Lib.Security.Properties;
using System;
using System.IO;

namespace Fenriria.Lib.Security.Signatures
{
    /// <summary>
    /// Provider class for verification of digital signature of files.
    /// </summary>
    public static class FileSignature
    {
        /// <summary>
        /// Verifies the digital signature of the given file based on its certificate.
        /// </summary>
        /// <param name="filePath">Path of file that has to be verified.</param>
        /// <returns><c>true</c> if signature is valid, <c>false</c> otherwise.</returns>
        public static bool Verify(string filePath)
        {
            // Basic input checks
            if (string.IsNullOrEmpty(filePath))
            {
                // Throws for a missing path, a file that does not exist, or a file that is neither
                // a DLL nor an EXE.
                throw new ArgumentException(Resources.ERR_MISSING_VALID_PATH, "filePath");
            }
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(Resources.ERR_FILE_NOT_FOUND, filePath);
            }
            // Comparison is case-insensitive because the extension is normalized to upper case
            // first.
            string extension = Path.GetExtension(filePath).ToUpperInvariant();
            if ((extension != ".DLL") && (extension != ".EXE"))
            {
                throw new ArgumentException(Resources.ERR_FILE_NOT_DLL_EXE);
            }

            // Declared outside the try so the finally block can release the native memory held by
            // both structures.
            Wintrust.WINTRUST_FILE_INFO verificationFile = null;
            Wintrust.WINTRUST_DATA verificationData = null;
            try
            {
                // The data structure references the file info, so the file info must stay alive
                // until the data is cleaned up.
                verificationFile = new Wintrust.WINTRUST_FILE_INFO(filePath);
                verificationData = new Wintrust.WINTRUST_DATA(verificationFile);
                // Verification uses the generic Authenticode policy; any non-zero result means the
                // signature is not trusted.
                uint verificationResult = Wintrust.WinVerifyTrust(Wintrust.INVALID_HANDLE_VALUE,
                    Wintrust.WINTRUST_ACTION_GENERIC_VERIFY_V2, verificationData);

                if (verificationResult == 0)
                {
                    typeof(FileSignature).Debug("Verification of of digital signature for '" + filePath + "' succeeded.");
                }
                else
                {
                    typeof(FileSignature).Error("Verification of of digital signature for '{0}' failed with error '{1}'.",
                                                filePath, Wintrust.GetVerificationResultText(verificationResult));
                }

                // A failed verification returns false; only errors while calling the check itself
                // are thrown.
                return verificationResult == 0;
            }
            catch (Exception ex)
            {   // Handle anything other than a failed verification
                typeof(FileSignature).Error(ex, "Verification of digital signature for '" + filePath + "' failed.");
                throw;
            }
            finally
            {
                // The data is released before the file info it points to.
                verificationData?.Cleanup();
                verificationFile?.Cleanup();
            }
        }
    }
}
