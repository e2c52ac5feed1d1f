/*
 * Declares the crypt32.dll entry points and the structures and constants needed to call them from
 * managed code. The structures copy the native field order, so code can read a native CRL through
 * a pointer: CryptQueryObject loads a CRL file into a CRL_CONTEXT, whose pCrlInfo leads to a
 * CRL_INFO and then to its extension array. Handles and contexts that these functions return are
 * unmanaged. Each one has to be released with its matching close or free function: CertCloseStore,
 * CertFreeCertificateContext or CertFreeCRLContext.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Fenriria.Lib.Security.Native {
    internal static class Crypt32 {
        #region structures

        /// <summary>
        /// A counted byte buffer: cbData is the number of bytes at pbData. The memory pbData points
        /// to belongs to the native side and is not freed by the marshaller.
        /// </summary>
        public struct CRYPTOAPI_BLOB {
            public UInt32 cbData;
            public IntPtr pbData;
        }

        /// <summary>
        /// Read with Marshal.PtrToStructure from the context pointer that CryptQueryObject returns.
        /// The field order must stay as it is, because it matches the native layout.
        /// </summary>
        public struct CRL_CONTEXT {
            public UInt32 dwCertEncodingType;
            public IntPtr pbCrlEncoded;
            public UInt32 cbCrlEncoded;
            public IntPtr pCrlInfo;
            public IntPtr hCertStore;
        }

        /// <summary>
        /// cCRLEntry and cExtension are element counts for the arrays at rgCRLEntry and
        /// rgExtension. Extensions are CERT_EXTENSION items, such as the one identified by
        /// szOID_CRL_NUMBER.
        /// </summary>
        public struct CRL_INFO {
            /// <summary>CRL Version number</summary>
            public uint dwVersion;

            public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
            public CRYPTOAPI_BLOB Issuer;
            public FILETIME ThisUpdate;
            public FILETIME NextUpdate;
            public uint cCRLEntry;
            public IntPtr rgCRLEntry;
            public uint cExtension;
            public IntPtr rgExtension;
        }

        /// <summary>
        /// Two halves of one 64-bit value, combined as ((ulong)dwHighDateTime &lt;&lt; 32) |
        /// dwLowDateTime. For example, high 1 and low 0 give 4294967296.
        /// </summary>
        public struct FILETIME {
            public uint dwLowDateTime;
            public uint dwHighDateTime;
        }

        /// <summary>
        /// Object identifiers are narrow character strings in native memory, which is why they are
        /// marshalled as LPStr rather than as wide strings.
        /// </summary>
        public struct CRYPT_ALGORITHM_IDENTIFIER {
            [MarshalAs(UnmanagedType.LPStr)]
            public string pszObjId;

            public CRYPTOAPI_BLOB Parameters;
        }

        public struct CERT_EXTENSION {
            [MarshalAs(UnmanagedType.LPStr)]
            public string pszObjId;

            /// <summary>
            /// A bool field in a marshalled struct defaults to the 4-byte Win32 BOOL, which matches
            /// the native size.
            /// </summary>
            public bool fCritical;
            public CRYPTOAPI_BLOB Value;
        }

        #endregion


        #region constants

        public const int PROV_RSA_AES = 24;
        /// <summary>
        /// Store locations sit in bit 16 and above of the dwFlags argument, so they can be ORed
        /// with lower flags: 1 &lt;&lt; 16 is 0x10000 and 2 &lt;&lt; 16 is 0x20000.
        /// </summary>
        public const Int32 CERT_SYSTEM_STORE_CURRENT_USER = (1 << 16);
        public const Int32 CERT_SYSTEM_STORE_LOCAL_MACHINE = (2 << 16);
        public const UInt32 X509_ASN_ENCODING = 0x00000001;
        public const UInt32 CERT_QUERY_OBJECT_FILE = 0x00000001;
        public const UInt32 CERT_QUERY_CONTENT_FLAG_CRL = 0x00000008;
        public const UInt32 CERT_QUERY_FORMAT_FLAG_BINARY = 0x00000002;
        public const UInt32 CERT_QUERY_FORMAT_FLAG_BASE64_ENCODED = 0x00000004;
        public const string szOID_CRL_NUMBER = "2.5.29.20";
        public const UInt32 CERT_X500_NAME_STR = 3;
        public const UInt32 CERT_NAME_STR_REVERSE_FLAG = 0x02000000;
        public const UInt32 CERT_STORE_ADD_REPLACE_EXISTING = 3;
        public const UInt32 CERT_FIND_SHA1_HASH = 0x00010000;
        /// <summary>
        /// An IntPtr because CertOpenStore's provider argument takes either a string pointer or a
        /// small integer id carried in a pointer.
        /// </summary>
        public static readonly IntPtr CERT_STORE_PROV_SYSTEM = new IntPtr(10);
        /// <summary>
        /// Passed as pvPara of CertOpenStore together with CERT_STORE_PROV_SYSTEM. The Unicode
        /// CharSet marshals them as wide strings.
        /// </summary>
        public const string STORE_NAME_ROOT = "ROOT";
        public const string STORE_NAME_CA = "CA";
        public const string STORE_NAME_MY = "MY";
        public const UInt32 CRYPT_STRING_HEX = 0x00000004;
        public const UInt32 CRYPT_DECODE_NOCOPY_FLAG = 0x00000001;

        #endregion


        #region functions

        /// <summary>
        /// Returns IntPtr.Zero on failure. Because SetLastError is set, Marshal.GetLastWin32Error
        /// gives the cause. A non-zero handle must be closed with CertCloseStore.
        /// </summary>
        [DllImport("crypt32.dll", EntryPoint = "CertOpenStore", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr CertOpenStore(IntPtr storeProvider, uint dwEncodingType, IntPtr hCryptProv, uint dwFlags, string pvPara);

        [DllImport("crypt32.dll", EntryPoint = "CertCloseStore", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CertCloseStore(IntPtr hCertStore, uint dwFlags);

        /// <summary>
        /// Passing IntPtr.Zero as pPrevCertContext starts the search, and passing the previous
        /// result continues it. A result that is not passed back in must be freed with
        /// CertFreeCertificateContext.
        /// </summary>
        [DllImport("crypt32.dll", EntryPoint = "CertFindCertificateInStore", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr CertFindCertificateInStore(IntPtr hCertStore, uint dwCertEncodingType, uint dwFindFlags, uint dwFindType, ref CRYPTOAPI_BLOB pvFindPara, IntPtr pPrevCertContext);

        [DllImport("crypt32.dll", EntryPoint = "CertFreeCertificateContext", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        /// <summary>
        /// Returns the number of characters including the terminator. Calling with a zero csz
        /// yields the capacity the StringBuilder needs.
        /// </summary>
        [DllImport("crypt32.dll", EntryPoint = "CertNameToStr", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern uint CertNameToStr(uint dwCertEncodingType, ref CRYPTOAPI_BLOB pName, uint dwStrType, StringBuilder psz, uint csz);

        [DllImport("crypt32.dll", EntryPoint = "CertAddCRLContextToStore", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CertAddCRLContextToStore(IntPtr hCertStore, IntPtr pCrlContext, uint dwAddDisposition, ref IntPtr ppStoreContext);

        [DllImport("crypt32.dll", EntryPoint = "CertFreeCRLContext", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CertFreeCRLContext(IntPtr pCrlContext);

        /// <summary>
        /// With CERT_QUERY_OBJECT_FILE, pvObject is a file path. Output arguments given as
        /// IntPtr.Zero are skipped. ppvContext receives a CRL context that must be released with
        /// CertFreeCRLContext.
        /// </summary>
        [DllImport("crypt32.dll", EntryPoint = "CryptQueryObject", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptQueryObject(uint dwObjectType, [MarshalAs(UnmanagedType.LPWStr)] string pvObject, uint dwExpectedContentTypeFlags, uint dwExpectedFormatTypeFlags, uint dwFlags, IntPtr pdwMsgAndCertEncodingType, IntPtr pdwContentType, IntPtr pdwFormatType, IntPtr phCertStore, IntPtr phMsg, ref IntPtr ppvContext);

        /// <summary>
        /// The decoded result is written into a single int, so pcbStructInfo goes in as 4 and comes
        /// back with the size that was written.
        /// </summary>
        [DllImport("crypt32.dll", EntryPoint = "CryptDecodeObject", SetLastError = true, CharSet = CharSet.Auto, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        public static extern bool CryptDecodeObject(uint dwCertEncodingType, [MarshalAs(UnmanagedType.LPStr)] string lpszStructType, IntPtr pbEncoded, uint cbEncoded,
                uint dwFlags, ref int pvStructInfo, ref uint pcbStructInfo);

        /// <summary>
        /// Usually called twice: first with pbBinary as IntPtr.Zero to get the byte count in
        /// pcbBinary, then with a buffer of that size.
        /// </summary>
        [DllImport("crypt32.dll", EntryPoint = "CryptStringToBinary", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CryptStringToBinary(string pszString, uint cchString, uint dwFlags, IntPtr pbBinary, ref uint pcbBinary, ref uint pdwSkip, ref uint pdwFlags);

        /// <summary>
        /// pfCallerFreeProvOrNCryptKey reports whether the caller must release the returned key
        /// handle.
        /// </summary>
        [DllImport("crypt32.dll", EntryPoint = "CryptAcquireCertificatePrivateKey", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Boolean CryptAcquireCertificatePrivateKey(IntPtr pCert, uint dwFlags, IntPtr pvParameters, ref IntPtr phCryptProvOrNCryptKey, ref uint pdwKeySpec, ref Boolean pfCallerFreeProvOrNCryptKey);

        #endregion
    }
}
