/*
 * Runs an Authenticode signature check on one file through WinVerifyTrust and turns its result
 * code into text. WINTRUST_FILE_INFO copies the path into unmanaged memory. WINTRUST_DATA copies
 * that file info into a block of its own, with no UI, no revocation checking and the verify state
 * action. A verify call leaves state in hWVTStateData; WINTRUST_DATA.Cleanup closes it with a
 * second call and then frees its copy. The copy shares the path pointer, so
 * WINTRUST_FILE_INFO.Cleanup has to run after WINTRUST_DATA.Cleanup.
 */
using System;
using System.Runtime.InteropServices;
using Fenriria.Lib.Security.Logging;
using Fenriria.Lib.Security.Properties;

namespace Fenriria.Lib.Security.Native {
    internal static class Wintrust {
        #region structures

        /// <summary>
        /// Declared as a class, so the marshaller passes a pointer to these fields in the
        /// sequential order shown.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal class WINTRUST_FILE_INFO {
            public uint cbStruct;
            public IntPtr pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;

            /// <summary>
            /// The path is copied into UTF-16 CoTaskMem that this object owns until Cleanup.
            /// cbStruct is the marshalled size: 32 bytes in a 64-bit process (4, then 4 padding,
            /// then three 8-byte pointers) and 16 bytes in a 32-bit one.
            /// </summary>
            public WINTRUST_FILE_INFO(string filePath) {
                if (string.IsNullOrEmpty(filePath)) {
                    throw new ArgumentException(Resources.ERR_MISSING_VALID_PATH, nameof(filePath));
                }

                cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
                pcwszFilePath = Marshal.StringToCoTaskMemUni(filePath);
                hFile = IntPtr.Zero;
                pgKnownSubject = IntPtr.Zero;
            }

            /// <summary>Frees all related memory space.</summary>
            public void Cleanup() {
                // Checking for zero and then resetting to zero lets Cleanup run more than once
                // without freeing the same memory twice.
                if (pcwszFilePath != IntPtr.Zero) {
                    Marshal.FreeCoTaskMem(pcwszFilePath);
                    pcwszFilePath = IntPtr.Zero;
                }
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal class WINTRUST_DATA {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pFile;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;

            /// <summary>
            /// Sets the fields for a silent verification of the file described by fileInfo. It
            /// allocates unmanaged memory that only Cleanup releases.
            /// </summary>
            public WINTRUST_DATA(WINTRUST_FILE_INFO fileInfo) {
                if (fileInfo == null) {
                    throw new ArgumentNullException(nameof(fileInfo));
                }

                cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));
                pPolicyCallbackData = IntPtr.Zero;
                pSIPClientData = IntPtr.Zero;
                dwUIChoice = WTD_UI_NONE;
                fdwRevocationChecks = WTD_REVOKE_NONE;
                dwUnionChoice = WTD_CHOICE_FILE;
                dwStateAction = WTD_STATEACTION_VERIFY;
                hWVTStateData = IntPtr.Zero;
                pwszURLReference = IntPtr.Zero;
                // The flags are ORed together: 4096 | 8192 = 12288. No URL retrieval over the
                // network is requested, and MD2 and MD4 hashes are rejected.
                dwProvFlags = (WTD_CACHE_ONLY_URL_RETRIEVAL | WTD_DISABLE_MD2_MD4);
                dwUIContext = WTD_UICONTEXT_EXECUTE;
                // StructureToPtr copies the field values, including the path pointer. The
                // unmanaged copy therefore points at memory that fileInfo still owns.
                pFile = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
                Marshal.StructureToPtr(fileInfo, pFile, false);
            }

            /// <summary>Frees all related memory space and closes handles, if any.</summary>
            public void Cleanup() {
                // This handle is non-zero only after a verify call has written it back through the
                // [In, Out] parameter.
                if (hWVTStateData != IntPtr.Zero) {
                    // First state-action stored inside the handle was verify, this should be the final state to close the handle.
                    dwStateAction = WTD_STATEACTION_CLOSE;
                    // The close call has to use the same action GUID as the verify call that
                    // opened the state.
                    var windowsError = WinVerifyTrust(INVALID_HANDLE_VALUE, WINTRUST_ACTION_GENERIC_VERIFY_V2, this);

                    if (windowsError != 0 /* as found on msdn */) {
                        // A failed close is only logged. The handle is still zeroed below, so a
                        // second Cleanup does not try again.
                        this.Error($"WinVerifyTrust(WTD_STATEACTION_CLOSE) failed with error {windowsError}.");
                    }

                    hWVTStateData = IntPtr.Zero;
                }

                if (pFile != IntPtr.Zero) {
                    // DestroyStructure releases only what the marshaller owns in the copy.
                    // pcwszFilePath is a plain IntPtr, so the path stays allocated until the file
                    // info's own Cleanup frees it.
                    Marshal.DestroyStructure(pFile, typeof(WINTRUST_FILE_INFO));
                    Marshal.FreeCoTaskMem(pFile);
                    pFile = IntPtr.Zero;
                }
            }
        }

        #endregion


        #region functions

        /// <summary>
        /// LPStruct passes the Guid by pointer. [In, Out] copies hWVTStateData back into the
        /// managed object after the call. The result is 0 on success and an error code otherwise.
        /// </summary>
        [DllImport("Wintrust.dll", ExactSpelling = true, EntryPoint = "WinVerifyTrust", CharSet = CharSet.Unicode)]
        public static extern uint WinVerifyTrust([In] IntPtr hWnd, [In, MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, [In, Out] WINTRUST_DATA pWVTData);

        /// <summary>Resolves HRESULT error codes returned by <see cref="WinVerifyTrust"/>.</summary>
        /// <remarks>See also: https://learn.microsoft.com/en-us/windows/win32/seccrypto/common-hresult-values </remarks>
        public static string GetVerificationResultText(uint verificationResult) {
            // Any code not listed falls to the default, for example 5 becomes "Unknown error with
            // error code 0x5 occurred."
            return verificationResult switch {
                0 => "The file is signed and the signature was verified.",
                0x800B0100 /* TRUST_E_NOSIGNATURE */ => "The file is not signed.",
                0x800B0111 /* TRUST_E_EXPLICIT_DISTRUST */ => "The signature is present, but specifically disallowed.",
                0x800B0004 /* TRUST_E_SUBJECT_NOT_TRUSTED */ => "The signature is present, but not trusted.",
                0x80092026 /* CRYPT_E_SECURITY_SETTINGS */ => "The hash representing the subject or the publisher wasn't explicitly trusted by the admin and admin policy has disabled user trust. No signature, publisher or timestamp errors.",
                _ => $"Unknown error with error code 0x{verificationResult:X} occurred.",
            };
        }

        #endregion


        #region constants

        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        // wintrust constants
        // action id to use with winverifytrust, (msdn: Generic Authenticode Policy Provider)
        public static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00AAC56B-CD44-11D0-8CC2-00C04FC295EE}");
        public const uint WTD_UI_NONE = 2; // disable all user interface on check key
        public const uint WTD_REVOKE_NONE = 0;
        public const uint WTD_UICONTEXT_EXECUTE = 0; // flag used for process execution
        public const uint WTD_CACHE_ONLY_URL_RETRIEVAL = 4096;
        public const uint WTD_DISABLE_MD2_MD4 = 8192; // MD2 and MD4 are considered weak
        /// <summary>
        /// Tells WinVerifyTrust that pFile points to a WINTRUST_FILE_INFO.
        /// </summary>
        public const uint WTD_CHOICE_FILE = 1;
        /// <summary>
        /// Verify keeps state in hWVTStateData until a later call with the close action releases
        /// it.
        /// </summary>
        public const uint WTD_STATEACTION_VERIFY = 1;
        public const uint WTD_STATEACTION_CLOSE = 2;

        #endregion
    }
}
