/*
 * Wraps one certificate's native context, the CSP handle that holds its private key, and the
 * certificate's public key imported into that same CSP, so that signing and verifying code can
 * read hProv, dwKeySpec, hPublicKey and CertInfo. InitFromCertificate must run first:
 * GetProviderInfo and InitPrivateKey dereference the handle it stores, and InitPublicKey, which
 * ends both provider-opening methods, does nothing while Certificate is unset. Each method returns
 * "" on success or formatted error text, so callers can chain steps. Re-initializing releases the
 * handles that are replaced, and Dispose releases the rest.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NCryptoAPI.SafeHandles;

namespace NCryptoAPI
{
    /// <summary>
    /// Контекст сертификата: сертификат, его провайдер, закрытый и открытый ключи
    /// </summary>
    public class CertContext : IDisposable
    {
        /// <summary>
        /// Each message has two slots: Error fills {0} with the Win32 error code and {1} with the
        /// system text for it.
        /// </summary>
        const string CertCreateError = "Ошибка получения контекста сертификата (CertDuplicateCertificateContext): {0} {1}";
        const string ProviderInfoError = "Ошибка получения сведений о ключе сертификата (CertGetCertificateContextProperty): {0} {1}";
        const string PrivateKeyError = "Ошибка получения закрытого ключа сертификата (CryptAcquireCertificatePrivateKey): {0} {1}";
        const string PinError = "Ошибка установки пароля контейнера (CryptSetProvParam): {0} {1}";
        const string AcquireError = "Ошибка открытия контейнера (CryptAcquireContext): {0} {1}";
        const string ImportPublicKeyError = "Ошибка импорта открытого ключа сертификата (CryptImportPublicKeyInfo): {0} {1}";
        const string ExportPublicKeyError = "Ошибка экспорта открытого ключа сертификата (CryptExportKey): {0} {1}";

        /// <summary>
        /// These safe handles own the three native resources; the raw values exposed by hProv and
        /// hPublicKey stay valid only while these handles are not disposed.
        /// </summary>
        CertContextSafeHandle certHandle;
        ProviderContextSafeHandle provHandle;
        KeySafeHandle publicKeyHandle;

        /// <summary>
        /// Сертификат
        /// </summary>
        public X509Certificate2 Certificate { get; private set; }

        /// <summary>
        /// Указатель на CERT_INFO собственного контекста сертификата
        /// </summary>
        public IntPtr CertInfo { get; private set; }

        /// <summary>
        /// Дескриптор провайдера
        /// </summary>
        public IntPtr hProv
        {
            get { return provHandle == null ? IntPtr.Zero : provHandle.Handle; }
        }

        /// <summary>
        /// Назначение закрытого ключа (AT_KEYEXCHANGE, AT_SIGNATURE)
        /// </summary>
        public uint dwKeySpec { get; private set; }

        /// <summary>
        /// Дескриптор открытого ключа сертификата в провайдере
        /// </summary>
        public IntPtr hPublicKey
        {
            get { return publicKeyHandle == null ? IntPtr.Zero : publicKeyHandle.Handle; }
        }

        /// <summary>
        /// Открытый ключ сертификата в виде PUBLICKEYBLOB
        /// </summary>
        public byte[] PubKeyBlob { get; private set; }

        /// <summary>
        /// Reads the last Win32 error, so it must run right after the failing call, before anything
        /// else can overwrite that value.
        /// </summary>
        static string Error(string format)
        {
            int code = Marshal.GetLastWin32Error();
            return string.Format(format, code, WinErrors.GetSystemMessage(code));
        }

        /// <summary>
        /// Загрузка сертификата: собственная ссылка на его контекст и CERT_INFO
        /// </summary>
        public string InitFromCertificate(X509Certificate2 certificate)
        {
            // Duplicating adds a reference to the native context, so the copy kept here stays
            // usable even after the X509Certificate2 releases its own reference.
            CertContextSafeHandle handle = new CertContextSafeHandle(CryptoAPI.CertDuplicateCertificateContext(certificate.Handle));
            if (handle.IsInvalid)
            {
                return Error(CertCreateError);
            }
            // The old context is released only after the new one proved valid, so a failed call
            // leaves the previous state in place.
            certHandle?.Dispose();
            certHandle = handle;
            Certificate = certificate;
            CryptoAPI.CERT_CONTEXT context = (CryptoAPI.CERT_CONTEXT)Marshal.PtrToStructure(certHandle.Handle, typeof(CryptoAPI.CERT_CONTEXT));
            CertInfo = context.pCertInfo;
            return "";
        }

        /// <summary>
        /// Сведения о контейнере закрытого ключа сертификата (CERT_KEY_PROV_INFO_PROP_ID)
        /// </summary>
        public string GetProviderInfo(ref CryptoAPI.CRYPT_KEY_PROV_INFO info)
        {
            // The first call passes no buffer and only learns the property size; it fails, and an
            // error is returned, when the certificate has no key-provider property.
            uint size = 0;
            uint propId = (uint)CertSetContextProperty.CERT_KEY_PROV_INFO_PROP_ID;
            if (!CryptoAPI.CertGetCertificateContextProperty(certHandle.Handle, propId, IntPtr.Zero, ref size))
            {
                return Error(ProviderInfoError);
            }
            using (MemorySafeHandle buffer = new MemorySafeHandle(Marshal.AllocHGlobal((int)size)))
            {
                if (!CryptoAPI.CertGetCertificateContextProperty(certHandle.Handle, propId, buffer.Handle, ref size))
                {
                    return Error(ProviderInfoError);
                }
                // PtrToStructure copies the two wide strings into managed strings, so info stays
                // valid after the buffer is freed at the end of the using block.
                info = (CryptoAPI.CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure(buffer.Handle, typeof(CryptoAPI.CRYPT_KEY_PROV_INFO));
            }
            return "";
        }

        /// <summary>
        /// Открытие контейнера закрытого ключа сертификата
        /// </summary>
        /// <param name="AllowUI">Провайдеру можно показывать окна</param>
        /// <param name="Pin">Пароль контейнера, пустой - без пароля</param>
        public string InitPrivateKey(bool AllowUI, string Pin)
        {
            IntPtr prov = IntPtr.Zero;
            uint keySpec = 0;
            bool callerFree = false;
            // When AllowUI is false the silent flag is passed, so a provider that would have to
            // show a window fails the call instead.
            if (!CryptoAPI.CryptAcquireCertificatePrivateKey(certHandle.Handle, AllowUI ? 0 : CryptoAPI.CRYPT_ACQUIRE_SILENT_FLAG,
                IntPtr.Zero, ref prov, ref keySpec, ref callerFree))
            {
                return Error(PrivateKeyError);
            }
            SetProvider(prov);
            dwKeySpec = keySpec;
            if (!string.IsNullOrEmpty(Pin))
            {
                // A signature key takes PP_SIGNATURE_PIN (33); any other key spec takes
                // PP_KEYEXCHANGE_PIN (32).
                uint param = keySpec == (uint)Algorithm.AT_SIGNATURE ? CryptoAPI.PP_SIGNATURE_PIN : CryptoAPI.PP_KEYEXCHANGE_PIN;
                // The PIN is sent as ASCII with a terminating zero byte, so "1234" goes as five
                // bytes; any non-ASCII character becomes '?'.
                if (!CryptoAPI.CryptSetProvParam(prov, param, System.Text.Encoding.ASCII.GetBytes(Pin + "\0"), 0))
                {
                    return Error(PinError);
                }
            }
            return InitPublicKey();
        }

        /// <summary>
        /// Открытие провайдера по имени контейнера
        /// </summary>
        public string InitProvider(string ContainerName, string ProviderName, uint ProviderType, uint Flags)
        {
            IntPtr prov = IntPtr.Zero;
            if (!CryptoAPI.CryptAcquireContext(ref prov, ContainerName, ProviderName, ProviderType, Flags))
            {
                return Error(AcquireError);
            }
            SetProvider(prov);
            return InitPublicKey();
        }

        void SetProvider(IntPtr prov)
        {
            // The public key was imported into the old provider, so it is released first and
            // nulled, and hPublicKey reads zero until InitPublicKey succeeds again.
            publicKeyHandle?.Dispose();
            publicKeyHandle = null;
            provHandle?.Dispose();
            provHandle = new ProviderContextSafeHandle(prov);
        }

        /// <summary>
        /// Импорт открытого ключа загруженного сертификата в провайдер и его экспорт в PUBLICKEYBLOB
        /// </summary>
        string InitPublicKey()
        {
            // Without a loaded certificate there is no key to import, and the method reports
            // success.
            if (Certificate == null)
            {
                return "";
            }
            IntPtr key = IntPtr.Zero;
            // Adding the offset of SubjectPublicKeyInfo in the marshaled CERT_INFO layout to
            // CertInfo gives the native address of that CERT_PUBLIC_KEY_INFO, which
            // CryptImportPublicKeyInfo reads in place.
            IntPtr publicKeyInfo = CertInfo + (int)Marshal.OffsetOf(typeof(CryptoAPI.CERT_INFO), "SubjectPublicKeyInfo");
            if (!CryptoAPI.CryptImportPublicKeyInfo(hProv, CryptoAPI.X509_ASN_ENCODING | CryptoAPI.PKCS_7_ASN_ENCODING, publicKeyInfo, ref key))
            {
                return Error(ImportPublicKeyError);
            }
            publicKeyHandle = new KeySafeHandle(key);
            uint size = 0;
            uint blobType = (uint)ExportImportBlobType.PUBLICKEYBLOB;
            // This uses the two-call pattern: the first CryptExportKey, with a null buffer,
            // reports the PUBLICKEYBLOB size, and the second fills a buffer of that size.
            if (!CryptoAPI.CryptExportKey(key, IntPtr.Zero, blobType, 0, null, ref size))
            {
                return Error(ExportPublicKeyError);
            }
            byte[] blob = new byte[size];
            if (!CryptoAPI.CryptExportKey(key, IntPtr.Zero, blobType, 0, blob, ref size))
            {
                return Error(ExportPublicKeyError);
            }
            PubKeyBlob = blob;
            return "";
        }

        public void Dispose()
        {
            // Releases in order of dependency: the key, then the provider it was imported into,
            // then the certificate context.
            publicKeyHandle?.Dispose();
            provHandle?.Dispose();
            certHandle?.Dispose();
        }
    }
}
