/*
 * Declares the P/Invoke signatures, marshaling layouts and constants for the crypt32 and advapi32
 * functions the library uses, plus two FILETIME conversions. Every import sets SetLastError, so
 * Marshal.GetLastWin32Error, which CertContext.Error reads, returns the code of the call that
 * failed. Structures mirror the native layouts field by field, and pointer fields stay IntPtr so
 * callers decide how to read the arrays and strings behind them. Several functions follow the
 * two-call size pattern: a null buffer first yields the length needed, and a second call fills a
 * buffer of that length.
 */
using System;
using System.Runtime.InteropServices;

namespace NCryptoAPI
{
    /// <summary>
    /// Объявления функций, структур и констант CryptoAPI (crypt32.dll, advapi32.dll)
    /// </summary>
    public static class CryptoAPI
    {
        #region Константы

        /// <summary>
        /// Encoding types are ORed where a function accepts both, as InitPublicKey does: 0x00000001
        /// | 0x00010000 gives 0x00010001.
        /// </summary>
        public const uint X509_ASN_ENCODING = 0x00000001;
        public const uint PKCS_7_ASN_ENCODING = 0x00010000;
        /// <summary>
        /// Message type and flag for CryptMsgOpenToEncode; the detached flag keeps the signed
        /// content out of the encoded message.
        /// </summary>
        public const uint CMSG_SIGNED = 2;
        public const uint CMSG_DETACHED_FLAG = 0x00000004;
        public const uint CMSG_CTRL_ADD_SIGNER = 6;
        /// <summary>
        /// CryptMsgGetParam parameter that returns the encoded message, read with the two-call size
        /// pattern; the constant above is a CryptMsgControl code.
        /// </summary>
        public const uint CMSG_ENCODED_MESSAGE = 29;
        public const string szOID_RSA_signingTime = "1.2.840.113549.1.9.5";
        /// <summary>
        /// CryptGetHashParam parameters: HP_HASHVAL returns the digest bytes, and HP_HASHSIZE
        /// returns their length as a four-byte integer.
        /// </summary>
        public const uint HP_HASHVAL = 0x0002;
        public const uint HP_HASHSIZE = 0x0004;
        /// <summary>
        /// When a PIN is given, CertContext.InitPrivateKey picks between these two provider
        /// parameters by key spec.
        /// </summary>
        public const uint PP_KEYEXCHANGE_PIN = 32;
        public const uint PP_SIGNATURE_PIN = 33;
        /// <summary>
        /// Passed to CryptAcquireCertificatePrivateKey when UI is not allowed.
        /// </summary>
        public const uint CRYPT_ACQUIRE_SILENT_FLAG = 0x00000040;
        /// <summary>
        /// Смена пароля на контейнере (параметр провайдера ГОСТ)
        /// </summary>
        public const uint PP_CHANGE_PIN = 108;
        /// <summary>
        /// Тип пароля: тип и значение запрашиваются в окне провайдера
        /// </summary>
        public const byte CRYPT_PIN_QUERY = 4;

        #endregion

        #region Структуры

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPTOAPI_BLOB
        {
            public uint cbData;
            public IntPtr pbData;
        }

        /// <summary>
        /// cUnusedBits counts the bits of the last byte that are not part of the value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_BIT_BLOB
        {
            public uint cbData;
            public IntPtr pbData;
            public uint cUnusedBits;
        }

        /// <summary>
        /// Two 32-bit halves of one 64-bit count of 100-nanosecond ticks; see FiletimeToDateTime.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FILETIME
        {
            public uint dwLowDateTime;
            public uint dwHighDateTime;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_ALGORITHM_IDENTIFIER
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string pszObjId;
            public CRYPTOAPI_BLOB Parameters;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CERT_PUBLIC_KEY_INFO
        {
            public CRYPT_ALGORITHM_IDENTIFIER Algorithm;
            public CRYPT_BIT_BLOB PublicKey;
        }

        /// <summary>
        /// Only the header of a native certificate context; CertContext reads pCertInfo from it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CERT_CONTEXT
        {
            public uint dwCertEncodingType;
            public IntPtr pbCertEncoded;
            public uint cbCertEncoded;
            public IntPtr pCertInfo;
            public IntPtr hCertStore;
        }

        /// <summary>
        /// Field order must match the native CERT_INFO exactly, because CertContext computes the
        /// address of SubjectPublicKeyInfo with Marshal.OffsetOf on this layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CERT_INFO
        {
            public uint dwVersion;
            public CRYPTOAPI_BLOB SerialNumber;
            public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
            public CRYPTOAPI_BLOB Issuer;
            public FILETIME NotBefore;
            public FILETIME NotAfter;
            public CRYPTOAPI_BLOB Subject;
            public CERT_PUBLIC_KEY_INFO SubjectPublicKeyInfo;
            public CRYPT_BIT_BLOB IssuerUniqueId;
            public CRYPT_BIT_BLOB SubjectUniqueId;
            public uint cExtension;
            public IntPtr rgExtension;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_CONTEXT
        {
            public uint dwCertEncodingType;
            public IntPtr pbCrlEncoded;
            public uint cbCrlEncoded;
            public IntPtr pCrlInfo;
            public IntPtr hCertStore;
        }

        /// <summary>
        /// rgCRLEntry points at cCRLEntry consecutive CRL_ENTRY structures, so entry i starts at
        /// rgCRLEntry + i * Marshal.SizeOf(typeof(CRL_ENTRY)).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_INFO
        {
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

        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_ENTRY
        {
            public CRYPTOAPI_BLOB SerialNumber;
            public FILETIME RevocationDate;
            public uint cExtension;
            public IntPtr rgExtension;
        }

        /// <summary>
        /// rgValue points at cValue CRYPTOAPI_BLOB structures, each holding one encoded attribute
        /// value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_ATTRIBUTE
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string pszObjId;
            public uint cValue;
            public IntPtr rgValue;
        }

        /// <summary>
        /// Объединение HCRYPTPROV / NCRYPT_KEY_HANDLE
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HCRYPTPROV_OR_NCRYPT_KEY_HANDLE
        {
            /// <summary>
            /// A single pointer-sized field lays out exactly like the native union, whether it
            /// holds a CSP handle or a CNG key handle.
            /// </summary>
            public IntPtr hCryptProv;
        }

        /// <summary>
        /// cbSize must hold Marshal.SizeOf of this structure before use. dwKeySpec names the key in
        /// prov that signs, and rgAuthAttr points at cAuthAttr CRYPT_ATTRIBUTE entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CMSG_SIGNER_ENCODE_INFO
        {
            public uint cbSize;
            public IntPtr pCertInfo;
            public HCRYPTPROV_OR_NCRYPT_KEY_HANDLE prov;
            public uint dwKeySpec;
            public CRYPT_ALGORITHM_IDENTIFIER HashAlgorithm;
            public IntPtr pvHashAuxInfo;
            public uint cAuthAttr;
            public IntPtr rgAuthAttr;
            public uint cUnauthAttr;
            public IntPtr rgUnauthAttr;
        }

        /// <summary>
        /// rgSigners points at cSigners CMSG_SIGNER_ENCODE_INFO structures; rgCertEncoded and
        /// rgCrlEncoded point at CRYPTOAPI_BLOB arrays of encoded certificates and CRLs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CMSG_SIGNED_ENCODE_INFO
        {
            public uint cbSize;
            public uint cSigners;
            public IntPtr rgSigners;
            public uint cCertEncoded;
            public IntPtr rgCertEncoded;
            public uint cCrlEncoded;
            public IntPtr rgCrlEncoded;
        }

        /// <summary>
        /// Marshaled as a native function pointer. The delegate object must stay referenced for as
        /// long as the message can still call it, because the pointer does not keep the delegate
        /// alive.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        public delegate bool StreamOutputCallbackDelegate(IntPtr pvArg, IntPtr pbData, int cbData, bool fFinal);

        [StructLayout(LayoutKind.Sequential)]
        public struct CMSG_STREAM_INFO
        {
            public uint cbContent;
            public StreamOutputCallbackDelegate pfnStreamOutput;
            public IntPtr pvArg;
        }

        /// <summary>
        /// rgpRecipients is an array of cRecipients pointers to recipient CERT_INFO structures, not
        /// an array of the structures themselves.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CMSG_ENVELOPED_ENCODE_INFO
        {
            public uint cbSize;
            public IntPtr hCryptProv;
            public CRYPT_ALGORITHM_IDENTIFIER ContentEncryptionAlgorithm;
            public IntPtr pvEncryptionAuxInfo;
            public uint cRecipients;
            public IntPtr rgpRecipients;
        }

        /// <summary>
        /// Identifies the decrypting key by provider handle, key spec and recipient index; cbSize
        /// must be set as for the signer structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CMSG_CTRL_DECRYPT_PARA
        {
            public uint cbSize;
            public HCRYPTPROV_OR_NCRYPT_KEY_HANDLE prov;
            public uint dwKeySpec;
            public uint dwRecipientIndex;
        }

        /// <summary>
        /// Field order follows the native structure so that StructureToPtr and PtrToStructure can
        /// move it across; the two names travel as UTF-16 strings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_KEY_PROV_INFO
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwszContainerName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwszProvName;
            public uint dwProvType;
            public uint dwFlags;
            public uint cProvParam;
            public IntPtr rgProvParam;
            public uint dwKeySpec;
        }

        /// <summary>
        /// Параметр смены пароля провайдера ГОСТ: тип пароля и объединение CRYPT_PIN_SOURCE
        /// (указатель на пароль, дескриптор или пара n/k с массивом частей)
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_PIN_PARAM
        {
            /// <summary>
            /// Sequential layout pads after the one-byte type so that dest starts on a pointer
            /// boundary: offset 8 in a 64-bit process, 4 in a 32-bit one.
            /// </summary>
            public byte type;
            public IntPtr dest;
            public IntPtr destParts;
        }

        /// <summary>
        /// rgDistPoint points at cDistPoint CRL_DIST_POINT structures, laid out as
        /// CryptDecodeObject writes them into its output buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_DIST_POINTS_INFO
        {
            public uint cDistPoint;
            public IntPtr rgDistPoint;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CERT_ALT_NAME_INFO
        {
            public uint cAltEntry;
            public IntPtr rgAltEntry;
        }

        /// <summary>
        /// Only the full-name member of the native union is declared, so only that form of name can
        /// be read through it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_DIST_POINT_NAME_UNION
        {
            public CERT_ALT_NAME_INFO FullName;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_DIST_POINT_NAME
        {
            public uint dwDistPointNameChoice;
            public CRL_DIST_POINT_NAME_UNION FullName;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CRL_DIST_POINT
        {
            public CRL_DIST_POINT_NAME DistPointName;
            public CRYPT_BIT_BLOB ReasonFlags;
            public CERT_ALT_NAME_INFO CRLIssuer;
        }

        /// <summary>
        /// All members share offset 0, so the union is as large as its biggest member,
        /// CRYPTOAPI_BLOB: 16 bytes in a 64-bit process, 8 in a 32-bit one.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct CERT_ALT_NAME_ENTRY_UNION
        {
            [FieldOffset(0)] public IntPtr pOtherName;
            [FieldOffset(0)] public IntPtr pwszRfc822Name;
            [FieldOffset(0)] public IntPtr pwszDNSName;
            [FieldOffset(0)] public CRYPTOAPI_BLOB DirectoryName;
            [FieldOffset(0)] public IntPtr pwszURL;
            [FieldOffset(0)] public CRYPTOAPI_BLOB IPAddress;
            [FieldOffset(0)] public IntPtr pszRegisteredID;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CERT_ALT_NAME_ENTRY
        {
            /// <summary>
            /// dwAltNameChoice says which union member is valid; reading any other member
            /// reinterprets the same bytes.
            /// </summary>
            public uint dwAltNameChoice;
            public CERT_ALT_NAME_ENTRY_UNION AltName;
        }

        #endregion

        #region crypt32.dll

        /// <summary>
        /// The W entry point takes the store name as UTF-16; the store handle it returns is closed
        /// with CertCloseStore.
        /// </summary>
        [DllImport("crypt32.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "CertOpenSystemStoreW")]
        public static extern IntPtr CertOpenSystemStore(IntPtr hProv, string szSubsystemProtocol);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertCloseStore(IntPtr hCertStore, uint dwFlags);

        /// <summary>
        /// Passing IntPtr.Zero starts the enumeration. Each call frees the context passed in and
        /// returns the next one, or IntPtr.Zero after the last.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertEnumCRLsInStore(IntPtr hCertStore, IntPtr pPrevCrlContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertAddCRLContextToStore(IntPtr hCertStore, IntPtr pCrlContext, uint dwAddDisposition, IntPtr ppStoreContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertDeleteCRLFromStore(IntPtr pCrlContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertDuplicateCRLContext(IntPtr pCrlContext);

        /// <summary>
        /// Copies the encoded CRL into a new context and returns IntPtr.Zero on failure; the result
        /// is released with CertFreeCRLContext.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertCreateCRLContext(uint dwCertEncodingType, byte[] pbCrlEncoded, uint cbCrlEncoded);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertFreeCRLContext(IntPtr pCrlContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertCreateCertificateContext(uint dwCertEncodingType, byte[] pbCertEncoded, uint cbCertEncoded);

        /// <summary>
        /// Returns the same pointer with its reference count raised, so every duplicate needs its
        /// own CertFreeCertificateContext.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertDuplicateCertificateContext(IntPtr pCertContext);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        /// <summary>
        /// With pvData zero, only pcbData is filled, with the size needed;
        /// CertContext.GetProviderInfo uses this two-call form.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertGetCertificateContextProperty(IntPtr pCertContext, uint dwPropId, IntPtr pvData, ref uint pcbData);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertSetCertificateContextProperty(IntPtr pCertContext, uint dwPropId, uint dwFlags, IntPtr pvData);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertAddCertificateContextToStore(IntPtr hCertStore, IntPtr pCertContext, uint dwAddDisposition, IntPtr ppStoreContext);

        /// <summary>
        /// pfCallerFreeProvOrNCryptKey reports whether the caller must release the handle that is
        /// returned.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptAcquireCertificatePrivateKey(IntPtr pCert, uint dwFlags, IntPtr pvParameters,
            ref IntPtr phCryptProvOrNCryptKey, ref uint pdwKeySpec, ref bool pfCallerFreeProvOrNCryptKey);

        /// <summary>
        /// pInfo is a native pointer to a CERT_PUBLIC_KEY_INFO, so CertContext can pass an address
        /// inside the certificate's own CERT_INFO without copying it.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptImportPublicKeyInfo(IntPtr hCryptProv, uint dwCertEncodingType, IntPtr pInfo, ref IntPtr phKey);

        /// <summary>
        /// pvMsgEncodeInfo points at a structure chosen by dwMsgType, such as
        /// CMSG_SIGNED_ENCODE_INFO for CMSG_SIGNED; pStreamInfo is zero unless output goes through
        /// a CMSG_STREAM_INFO callback.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CryptMsgOpenToEncode(uint dwMsgEncodingType, uint dwFlags, uint dwMsgType, IntPtr pvMsgEncodeInfo,
            [MarshalAs(UnmanagedType.LPStr)] string pszInnerContentObjID, IntPtr pStreamInfo);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CryptMsgOpenToDecode(uint dwMsgEncodingType, uint dwFlags, uint dwMsgType, IntPtr hCryptProv,
            IntPtr pRecipientInfo, IntPtr pStreamInfo);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptMsgUpdate(IntPtr hCryptMsg, byte[] pbData, uint cbData, bool fFinal);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptMsgGetParam(IntPtr hCryptMsg, uint dwParamType, uint dwIndex, byte[] pvData, ref uint pcbData);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptMsgControl(IntPtr hCryptMsg, uint dwFlags, uint dwCtrlType, IntPtr pvCtrlPara);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptMsgClose(IntPtr hCryptMsg);

        /// <summary>
        /// lpszStructType is marshaled only as an ANSI OID string, so structure types that the
        /// native API gives as small integers cannot be passed through this declaration.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptEncodeObject(uint dwCertEncodingType, [MarshalAs(UnmanagedType.LPStr)] string lpszStructType,
            IntPtr pvStructInfo, byte[] pbEncoded, ref uint pcbEncoded);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptDecodeObject(uint dwCertEncodingType, [MarshalAs(UnmanagedType.LPStr)] string lpszStructType,
            byte[] pbEncoded, uint cbEncoded, uint dwFlags, IntPtr pvStructInfo, ref uint pcbStructInfo);

        #endregion

        #region advapi32.dll

        /// <summary>
        /// The W entry point with CharSet.Unicode sends the container and provider names as UTF-16;
        /// a null container selects the provider's default container.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "CryptAcquireContextW")]
        public static extern bool CryptAcquireContext(ref IntPtr phProv, string szContainer, string szProvider, uint dwProvType, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptGetUserKey(IntPtr hProv, uint dwKeySpec, ref IntPtr phUserKey);

        /// <summary>
        /// hExpKey is zero for a PUBLICKEYBLOB; when pbData is null, only pdwDataLen receives the
        /// size.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptExportKey(IntPtr hKey, IntPtr hExpKey, uint dwBlobType, uint dwFlags, byte[] pbData, ref uint pdwDataLen);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptDestroyKey(IntPtr hKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptGetProvParam(IntPtr hProv, uint dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptSetProvParam(IntPtr hProv, uint dwParam, byte[] pbData, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptGetKeyParam(IntPtr hKey, uint dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptSetKeyParam(IntPtr hKey, uint dwParam, byte[] pbData, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptCreateHash(IntPtr hProv, uint Algid, IntPtr hKey, uint dwFlags, ref IntPtr phHash);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptHashData(IntPtr hHash, byte[] pbData, uint dwDataLen, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptGetHashParam(IntPtr hHash, uint dwParam, byte[] pbData, ref uint pdwDataLen, uint dwFlags);

        /// <summary>
        /// Follows the two-call size pattern as well; szDescription is passed as UTF-16 through the
        /// W entry point.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "CryptSignHashW")]
        public static extern bool CryptSignHash(IntPtr hHash, uint dwKeySpec, string szDescription, uint dwFlags, byte[] pbSignature, ref uint pdwSigLen);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "CryptVerifySignatureW")]
        public static extern bool CryptVerifySignature(IntPtr hHash, byte[] pbSignature, uint dwSigLen, IntPtr hPubKey, string szDescription, uint dwFlags);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool CryptDestroyHash(IntPtr hHash);

        #endregion

        #region Преобразование времени

        /// <summary>
        /// FILETIME (UTC) в DateTime (UTC)
        /// </summary>
        public static DateTime FiletimeToDateTime(FILETIME time)
        {
            // The low half is a uint, so it widens to long without sign extension: a high half of
            // 1 and a low half of 0xFFFFFFFF give 8589934591 ticks.
            long ticks = ((long)time.dwHighDateTime << 32) | time.dwLowDateTime;
            // Throws ArgumentOutOfRangeException when the combined value is negative, which
            // happens when dwHighDateTime has its top bit set.
            return DateTime.FromFileTimeUtc(ticks);
        }

        /// <summary>
        /// DateTime в FILETIME (UTC)
        /// </summary>
        public static FILETIME DateTimeToFiletime(DateTime time)
        {
            // A Local value is converted to UTC first; a time before the FILETIME epoch throws
            // ArgumentOutOfRangeException.
            long ticks = time.ToFileTimeUtc();
            // The mask keeps the low 32 bits and the shift the high ones, so 8589934591 splits
            // into a low half of 0xFFFFFFFF and a high half of 1.
            return new FILETIME() { dwLowDateTime = (uint)(ticks & 0xFFFFFFFF), dwHighDateTime = (uint)(ticks >> 32) };
        }

        #endregion
    }
}
