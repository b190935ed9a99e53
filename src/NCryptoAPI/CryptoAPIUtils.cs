/*
 * Builds certificate requests with the Windows CertEnroll and CertCli COM objects and calls native
 * CryptoAPI to create or open key containers, submit requests to a certification authority, find
 * the container that holds a certificate's key, bind an issued certificate to that container and
 * read CRL distribution points. The request builders first set up a private key, opening or
 * creating it in its container, and then encode a PKCS#10 or self-signed request as Base64. The CA
 * methods submit that text and later poll by request ID. The container methods take a CertContext
 * whose provider handle, public key handle and certificate are prepared elsewhere. Most of them
 * report failure as a message string built from the last Win32 error, and they release native
 * handles through wrapper types in finally blocks. ProgIDs, CLSID text, format strings and other
 * literals come from the resource methods at the end, each of which returns the result of
 * LicenseOperations.StringDeCrypt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CERTCLILib;
using CERTENROLLLib;
using X509KeyUsageFlags = CERTENROLLLib.X509KeyUsageFlags;
using LicenseLib;
using NCryptoAPI.Models;
using NCryptoAPI.SafeHandles;

namespace NCryptoAPI
{
    /// <summary>
    /// Утилиты для работы с выпуском, загрузкой сертификатов и работы с контейнерами
    /// </summary>
    public static class CryptoAPIUtils
    {
        #region Вспомогательные функции для отправки запроса в УЦ дополнительные функции

        /// <summary>
        /// Flags and disposition codes of the CertCli interfaces. CC_ values tell
        /// ICertConfig.GetConfig how to pick a CA, and CR_IN_ values describe the request given to
        /// ICertRequest.Submit. CR_DISP_ values are the dispositions returned by Submit and
        /// RetrievePending, and CR_OUT_ values choose the output encoding of GetCertificate.
        /// </summary>
        private const Int32 CC_DEFAULTCONFIG = 0x00000000;
        /// <summary>
        /// Passed to GetConfig in GetCAAddress, so the user chooses the CA in a dialog.
        /// </summary>
        private const Int32 CC_UIPICKCONFIG = 0x00000001;
        /// <summary>
        /// CR_IN_BASE64 alone equals CR_IN_BASE64 | CR_IN_FORMATANY, because CR_IN_FORMATANY is
        /// zero. Submit therefore reads Base64 text and detects the request format itself.
        /// </summary>
        private const Int32 CR_IN_BASE64 = 0x00000001;
        private const Int32 CR_IN_FORMATANY = 0x00000000;
        private const Int32 CR_IN_PKCS10 = 0x00000100;
        /// <summary>
        /// SendRequestToCA and GetStateResponse treat these two dispositions, issued and pending,
        /// as non-failures. Every other value counts as failure.
        /// </summary>
        private const Int32 CR_DISP_ISSUED = 0x00000003;
        private const Int32 CR_DISP_UNDER_SUBMISSION = 0x00000005;
        /// <summary>
        /// Used with GetCertificate so the issued certificate comes back as Base64 text.
        /// </summary>
        private const Int32 CR_OUT_BASE64 = 0x00000001;
        private const Int32 CR_OUT_CHAIN = 0x00000100;

        #endregion

        #region Работа со справочником

        /// <summary>
        /// Получаем список всех сертификатов из хранилища, которые актуальны на текущую дату и время
        /// </summary>
        /// <param name="StoreName">Имя хранилища (По умолчанию My)</param>
        /// <returns>Возвращаем перечень сертификатов</returns>
        public static X509Certificate2Collection getCertificatesFromStore(string StoreName)
        {
            // The one-argument constructor uses the current user's store location, so machine
            // stores are not searched.
            X509Store store = new X509Store(StoreName);
            store.Open(OpenFlags.ReadOnly);

            // FindByTimeValid keeps certificates whose validity period contains the local time
            // now. The last argument false means no chain or revocation check is made, so an
            // untrusted or revoked certificate still appears.
            X509Certificate2Collection collection =
                store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false);

            store.Close();

            return collection;
        }

        #endregion

        #region Создание запроса на закрытие

        /// <summary>
        /// Создаем запрос для подписанного
        /// </summary>
        /// <param name="req">Модель для выпуска запроса</param>
        /// <param name="TemplateName">Имя используемого шаблона</param>
        /// <param name="bExternal">Внешний флаг при обращении к УЦ</param>
        /// <returns></returns>
        public static string GenCertificateRequest(RequestModel req, string TemplateName, bool bExternal)
        {
            // Each COM object is created from the ProgID returned by a resource method. An
            // unregistered ProgID makes GetTypeFromProgID return null and Activator.CreateInstance
            // throw. Nothing in this method catches that exception, so it reaches the caller.
            IX509CertificateRequestPkcs10 pkcs10 = (IX509CertificateRequestPkcs10) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_0()));

            IX509PrivateKey privKey = (IX509PrivateKey) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_1()));

            ICspInformation cspInformation = (ICspInformation) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_2()));
            ICspInformations cspInformations = (ICspInformations) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_3()));

            IX500DistinguishedName dnSubject = (IX500DistinguishedName) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_4()));

            IX509Enrollment enroll = (IX509Enrollment) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_5()));
            IObjectIds oids = (IObjectIds) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_6()));
            IObjectId oid = (IObjectId) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_7()));

            // Both extension objects are created on every call, but they are filled and attached
            // to the request only when bExternal is true.
            IX509ExtensionKeyUsage extensionKeyUsage = (IX509ExtensionKeyUsage) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_8()));
            IX509ExtensionEnhancedKeyUsage extensionEKU = (IX509ExtensionEnhancedKeyUsage) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_9()));

            // The CSP information is looked up by provider name and put into a one-element
            // collection. That collection is later assigned to the key, so the key is created with
            // that provider.
            cspInformation.InitializeFromName(req.ProviderName);

            cspInformations.Add((CCspInformation) cspInformation);

            // Key settings come from the request model: container name, key length in bits,
            // provider name and provider type, cast to the CertEnroll enum. The key is an exchange
            // key allowed for all usages, exportable including plaintext export, and kept in the
            // current user's context rather than the machine's.
            privKey.ContainerName = req.ContainerName;
            privKey.Length = req.KeyLength;
            privKey.ProviderName = req.ProviderName;
            privKey.ProviderType = (X509ProviderType) req.ProviderType;
            privKey.KeySpec = X509KeySpec.XCN_AT_KEYEXCHANGE;
            privKey.KeyUsage = X509PrivateKeyUsageFlags.XCN_NCRYPT_ALLOW_ALL_USAGES;
            privKey.ExportPolicy = X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG |
                                   X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_EXPORT_FLAG;
            privKey.MachineContext = false;
            privKey.CspInformations = (CCspInformations) cspInformations;

            // Open or create: Verify with VerifySilent checks the settings without showing UI, and
            // Existing tells whether the named container already holds a key. Any exception from
            // Verify, Open or the first Create is swallowed, and Create is tried once more. An
            // exception from that second Create is not caught and reaches the caller.
            try
            {
                privKey.Verify(X509PrivateKeyVerify.VerifySilent);

                if (privKey.Existing)
                {
                    privKey.Open();
                }
                else
                {
                    privKey.Create();
                }
            }
            catch
            {
                privKey.Create();
            }


            // The PKCS#10 request is built from the prepared key in the user context. TemplateName
            // is passed as the template string, which InitializeFromPrivateKey accepts as a
            // template name or OID.
            pkcs10.InitializeFromPrivateKey(X509CertificateEnrollmentContext.ContextUser, privKey, TemplateName);

            if (bExternal)
            {
                // External requests carry four key usage bits: data encipherment, non-repudiation,
                // key encipherment and digital signature.
                extensionKeyUsage.InitializeEncode(X509KeyUsageFlags.XCN_CERT_DATA_ENCIPHERMENT_KEY_USAGE |
                                                   X509KeyUsageFlags.XCN_CERT_NON_REPUDIATION_KEY_USAGE |
                                                   X509KeyUsageFlags.XCN_CERT_KEY_ENCIPHERMENT_KEY_USAGE |
                                                   X509KeyUsageFlags.XCN_CERT_DIGITAL_SIGNATURE_KEY_USAGE);

                pkcs10.X509Extensions.Add((CX509Extension) extensionKeyUsage);

                // The enhanced key usage list holds exactly one OID, whose dotted value comes from
                // CryptoAPIUtils_10.
                oid.InitializeFromValue(CryptoAPIUtils.CryptoAPIUtils_10());
                oids.Add((CObjectId) oid);

                extensionEKU.InitializeEncode((CObjectIds) oids);

                pkcs10.X509Extensions.Add((CX509Extension) extensionEKU);
            }

            // The subject DN is the concatenation of seven formatted fragments in this fixed
            // order. Each format string comes from a resource method and is filled with one
            // request field. string.Format writes a null field as an empty string, so a missing
            // value does not throw here.
            StringBuilder certDN = new StringBuilder();
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_11(), req.UserName));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_12(), req.OrganizationalUnit));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_13(), req.ClientName));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_14(), req.State));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_15(), req.City));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_16(), req.KterName));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_17(), req.Email));

            // The disable-UTF8 flag makes Encode store the directory strings in a type other than
            // UTF8String. Text that does not parse as an X.500 name makes Encode fail with an
            // exception.
            dnSubject.Encode(certDN.ToString(), X500NameFlags.XCN_CERT_NAME_STR_DISABLE_UTF8_DIR_STR_FLAG);
            pkcs10.Subject = (CX500DistinguishedName)dnSubject;
            // The request already carries its subject when the enrollment object takes it.
            // CreateRequest encodes the request and returns it as Base64 text, and the private key
            // stays in its container for the later CA response.
            enroll.InitializeFromRequest(pkcs10);

            string csr = enroll.CreateRequest(EncodingType.XCN_CRYPT_STRING_BASE64);

            return csr;
        }

        /// <summary>
        /// Создаем самоподписанный сертификат
        /// </summary>
        /// <param name="req">Модель для выпуска запроса</param>
        /// <returns></returns>
        public static string GenCertificateSelfSigned(RequestModel req)
        {
            // Key creation and the open-or-create logic repeat those of GenCertificateRequest, so
            // a change to one copy usually needs the same change in the other.
            IX509PrivateKey privKey = (IX509PrivateKey) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_18()));

            ICspInformation cspInformation = (ICspInformation) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_19()));
            ICspInformations cspInformations = (ICspInformations) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_20()));
            IX500DistinguishedName dnSubject = (IX500DistinguishedName) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_21()));

            IX509Enrollment enroll = (IX509Enrollment) Activator.CreateInstance(
                Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_22()));


            cspInformation.InitializeFromName(req.ProviderName);
            cspInformations.Add((CCspInformation) cspInformation);

            privKey.ContainerName = req.ContainerName;
            privKey.Length = req.KeyLength;
            privKey.ProviderName = req.ProviderName;
            privKey.ProviderType = (X509ProviderType) req.ProviderType;
            privKey.KeySpec = X509KeySpec.XCN_AT_KEYEXCHANGE;
            privKey.KeyUsage = X509PrivateKeyUsageFlags.XCN_NCRYPT_ALLOW_ALL_USAGES;
            privKey.ExportPolicy = X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG |
                                   X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_EXPORT_FLAG;
            privKey.MachineContext = false;
            privKey.CspInformations = (CCspInformations) cspInformations;

            // Same fallback as in GenCertificateRequest: an exception in Verify, Open or the first
            // Create leads to a second Create, and a failure of that second Create reaches the
            // caller.
            try
            {
                privKey.Verify(X509PrivateKeyVerify.VerifySilent);

                if (privKey.Existing)
                {
                    privKey.Open();
                }
                else
                {
                    privKey.Create();
                }
            }
            catch
            {
                privKey.Create();
            }

            // Same seven DN fragments in the same order as the PKCS#10 request. The resource
            // methods here take the same arguments as CryptoAPIUtils_11 to _17.
            StringBuilder certDN = new StringBuilder();
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_23(), req.UserName));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_24(), req.OrganizationalUnit));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_25(), req.ClientName));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_26(), req.State));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_27(), req.City));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_28(), req.KterName));
            certDN.Append(string.Format(CryptoAPIUtils.CryptoAPIUtils_29(), req.Email));


            dnSubject.Encode(certDN.ToString(), X500NameFlags.XCN_CERT_NAME_STR_DISABLE_UTF8_DIR_STR_FLAG);

            // The hash algorithm OID object is created from CLSID text, and new Guid throws
            // FormatException if that text is not a GUID.
            CObjectId hashobj = (CObjectId) Activator.CreateInstance(Type.GetTypeFromCLSID(
                new Guid(CryptoAPIUtils.CryptoAPIUtils_30())));
            // The hash name depends on the provider type. CryptoPro3410_2012_512_81 takes the name
            // from CryptoAPIUtils_32, and every other type takes it from CryptoAPIUtils_31.
            hashobj.InitializeFromAlgorithmName(ObjectIdGroupId.XCN_CRYPT_HASH_ALG_OID_GROUP_ID,
                ObjectIdPublicKeyFlags.XCN_CRYPT_OID_INFO_PUBKEY_ANY,
                AlgorithmFlags.AlgorithmFlagsNone,
                req.ProviderType == (long) ProviderTypes.CryptoPro3410_2012_512_81
                    ? CryptoAPIUtils.CryptoAPIUtils_32()
                    : CryptoAPIUtils.CryptoAPIUtils_31());


            // The certificate request object is created by CLSID and initialized from the same
            // key, so the certificate's public key is the container's key.
            CX509CertificateRequestCertificate cert =
                (CX509CertificateRequestCertificate) Activator.CreateInstance(Type.GetTypeFromCLSID(
                    new Guid(CryptoAPIUtils.CryptoAPIUtils_33())));
            cert.InitializeFromPrivateKey(X509CertificateEnrollmentContext.ContextUser, privKey,
                CryptoAPIUtils.CryptoAPIUtils_34());

            // Setting Issuer to the same DN as Subject makes the certificate self-issued. The
            // validity period comes straight from req.NotBefore and req.NotAfter. Encode fixes all
            // properties before the enrollment object takes the request.
            cert.Subject = (CX500DistinguishedName) dnSubject;
            cert.Issuer = (CX500DistinguishedName) dnSubject;
            cert.NotBefore = req.NotBefore;
            cert.NotAfter = req.NotAfter;
            cert.HashAlgorithm = hashobj;
            cert.Encode();

            enroll.InitializeFromRequest(cert);
            // The certificate's friendly name is the user name. CreateRequest returns the encoded
            // request object as Base64 text, and that text is the method's result.
            enroll.CertificateFriendlyName = req.UserName;

            string certdata = enroll.CreateRequest(EncodingType.XCN_CRYPT_STRING_BASE64);
            return certdata;
        }

        #endregion

        #region Взаимодействие с УЦ

        /// <summary>
        /// Получаем адрес УЦ
        /// </summary>
        /// <returns></returns>
        public static string GetCAAddress()
        {
            // ICertConfig comes from the ProgID in CryptoAPIUtils_35. GetConfig with
            // CC_UIPICKCONFIG shows a dialog and returns the chosen CA's configuration string, the
            // value the other CA methods expect as AddressCA.
            ICertConfig CertConfig = (ICertConfig) Activator.CreateInstance(Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_35()));

            return CertConfig.GetConfig(CC_UIPICKCONFIG);
        }

        /// <summary>
        /// Отправка запроса в УЦ
        /// </summary>
        /// <param name="Request">Запрос</param>
        /// <param name="AddressCA">Адрес УЦ</param>
        /// <param name="Response">Ответ от УЦ</param>
        /// <param name="Certificate">Сертификат</param>
        /// <returns>У спешность выполнения</returns>
        public static Int32 SendRequestToCA(string Request, string AddressCA, out string Response, out string Certificate)
        {
            // Both out values start with resource values, so they are assigned on every path.
            // Certificate keeps its start value unless the CA issues the certificate.
            Response = CryptoAPIUtils.CryptoAPIUtils_36();
            Certificate = CryptoAPIUtils.CryptoAPIUtils_37();

            ICertRequest certRequest = (ICertRequest) Activator.CreateInstance(Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_38()));
            // Submit sends the Base64 request to AddressCA with no extra attributes and returns
            // the disposition code.
            int disposition = certRequest.Submit(CR_IN_BASE64, Request, null, AddressCA);

            if (CR_DISP_ISSUED != disposition)
            {
                string errorMsg = certRequest.GetDispositionMessage();

                // Pending: the request ID is returned so the caller can poll with
                // GetStateResponse, and Response holds the CA's disposition message.
                if (CR_DISP_UNDER_SUBMISSION == disposition)
                {
                    var RequestID = certRequest.GetRequestId();

                    Response = errorMsg;
                    return RequestID;
                }
                else
                {
                    // Any other disposition that is not issued, for example a denied request,
                    // returns -1. Response is then built from the last status code and its system
                    // text.
                    int LastStatus = certRequest.GetLastStatus();

                    Response = string.Format(CryptoAPIUtils.CryptoAPIUtils_39(), LastStatus, WinErrors.GetSystemMessage(LastStatus));
                    return -1;
                }
            }

            // Issued: the request ID is returned together with the Base64 certificate. The return
            // value is a request ID for both issued and pending requests, so callers tell them
            // apart by whether Certificate was filled.
            int RequestId = certRequest.GetRequestId();
            Certificate = certRequest.GetCertificate(CR_OUT_BASE64);

            return RequestId;
        }

        /// <summary>
        /// Получение ответа от УЦ
        /// </summary>
        /// <param name="RequestId"></param>
        /// <param name="AddressCA"></param>
        /// <param name="Response"></param>
        /// <param name="Certificate"></param>
        /// <returns></returns>
        public static bool GetStateResponse(Int32 RequestId, string AddressCA, out string Response, out string Certificate)
        {
            // Same start values as in SendRequestToCA, so both out values are assigned on every
            // path.
            Response = CryptoAPIUtils.CryptoAPIUtils_40();
            Certificate = CryptoAPIUtils.CryptoAPIUtils_41();

            ICertRequest certRequest = (ICertRequest) Activator.CreateInstance(Type.GetTypeFromProgID(CryptoAPIUtils.CryptoAPIUtils_42()));
            // RetrievePending asks the CA again about the request ID that SendRequestToCA
            // returned.
            int disposition = certRequest.RetrievePending(RequestId, AddressCA);

            if (CR_DISP_ISSUED != disposition)
            {
                string errorMsg = certRequest.GetDispositionMessage();

                // true means either still pending, with Response set and Certificate unchanged, or
                // issued, with Certificate set. false comes only from other dispositions, with
                // Response built from the last status code.
                if (CR_DISP_UNDER_SUBMISSION == disposition)
                {
                    Response = errorMsg;
                    return true;
                }
                else
                {
                    int LastStatus = certRequest.GetLastStatus();

                    Response = string.Format(CryptoAPIUtils.CryptoAPIUtils_43(), LastStatus,
                        WinErrors.GetSystemMessage(LastStatus));

                    return false;
                }
            }

            Certificate = certRequest.GetCertificate(CR_OUT_BASE64);
            return true;
        }
        #endregion

        #region Работа с контейнером

        /// <summary>
        /// Получение PublicKeyBlob из контейнера
        /// </summary>
        /// <param name="ContainerName">Имя контейнера</param>
        /// <param name="ProviderName">Имя ключевого носителя</param>
        /// <param name="ProviderType">Тип ключевого носителя</param>
        /// <param name="Key">PublicKeyBlob</param>
        /// <returns></returns>
        public static string GetPublicKeyBlobFromContainer(string ContainerName, string ProviderName, uint ProviderType, out byte[] Key)
        {
            // Key stays null unless the sizing export succeeds. After that it holds the allocated
            // array even if the second export fails.
            Key = null;
            ProviderContextSafeHandle hProv = null;
            KeySafeHandle hKey = null;

            try
            {
                IntPtr hCryptProv = IntPtr.Zero;
                IntPtr hCryptUserKey = IntPtr.Zero;

                // Flags None opens an existing container by name and does not create one. An
                // unknown container fails here, and the last Win32 error is formatted into the
                // result.
                if (!CryptoAPI.CryptAcquireContext(ref hCryptProv, ContainerName, ProviderName, ProviderType,
                    (uint) dwFlags.None))
                {
                    int LastError = Marshal.GetLastWin32Error();

                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_44(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                // These wrappers take ownership of the native handles; the finally block releases
                // the key before its provider on every return.
                hProv = new ProviderContextSafeHandle(hCryptProv);

                // Only the AT_KEYEXCHANGE key pair is read, the same key spec used when keys are
                // created in this class.
                if (!CryptoAPI.CryptGetUserKey(hCryptProv, (uint) Algorithm.AT_KEYEXCHANGE, ref hCryptUserKey))
                {
                    int LastError = Marshal.GetLastWin32Error();

                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_45(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }


                hKey = new KeySafeHandle(hCryptUserKey);
                uint KeySize = 0;

                // Two-call pattern: the first export passes a null buffer, so CryptExportKey only
                // writes the needed size into KeySize, and the second call fills an array of
                // exactly that size. IntPtr.Zero means no wrapping key is used, and a
                // PUBLICKEYBLOB holds only public key material.
                if (!CryptoAPI.CryptExportKey(hCryptUserKey, IntPtr.Zero, (uint) ExportImportBlobType.PUBLICKEYBLOB,
                    (uint) dwFlags.None, null, ref KeySize))
                {
                    int LastError = Marshal.GetLastWin32Error();

                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_46(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }


                Key = new byte[KeySize];


                if (!CryptoAPI.CryptExportKey(hCryptUserKey, IntPtr.Zero, (uint) ExportImportBlobType.PUBLICKEYBLOB,
                    (uint) dwFlags.None, Key, ref KeySize))
                {
                    int LastError = Marshal.GetLastWin32Error();

                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_47(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                // On success the method returns CryptoAPIUtils_48. FindConatainerForCertificate
                // treats any non-empty result as a failure for that container.
                return CryptoAPIUtils.CryptoAPIUtils_48();
            }
            catch (Exception err)
            {
                // Managed exceptions become their message text, so callers get the same kind of
                // string result as for API errors.
                return err.Message;
            }
            finally
            {
                // The key handle is released before the provider handle it was obtained from. Both
                // are null-checked because an early return can leave either one unset.
                hKey?.Dispose();
                hProv?.Dispose();
            }
        }

        /// <summary>
        /// Получение  всех считанных контейнеров
        /// </summary>
        /// <param name="context">Контекст провайдера</param>
        /// <param name="ListConteiners">Список контейнеров</param>
        /// <returns></returns>
        public static string GetListContainers(CertContext context, List<string> ListConteiners)
        {
            // Names are appended to the caller's list, which is not cleared first. Entries added
            // before a failure remain in it.
            try
            {
                uint Len = 0;
                // Sizing call: with a null buffer and CRYPT_FIRST, the provider writes the buffer
                // size for a container name into Len. That size is then used as the fixed buffer
                // size for the whole enumeration.
                if (!CryptoAPI.CryptGetProvParam(context.hProv, (uint) RequestParametersType.PP_ENUMCONTAINERS, null,
                    ref Len, (uint) dwFlags.CRYPT_FIRST))
                {
                    int LastError = Marshal.GetLastWin32Error();

                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_49(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                dwFlags Flags = dwFlags.CRYPT_FIRST;
                uint MaxLen = Len;

                byte[] ByteContainerName = new byte[Len];
                // Enumeration starts again with CRYPT_FIRST and switches to CRYPT_NEXT after the
                // first name. It stops at the first false return and no error code is read, so the
                // end of the list and other failures both return CryptoAPIUtils_50.
                while (CryptoAPI.CryptGetProvParam(context.hProv, (uint) RequestParametersType.PP_ENUMCONTAINERS,
                    ByteContainerName, ref Len, (uint) Flags))
                {
                    // Each name arrives as null-terminated bytes in a MaxLen buffer and is decoded
                    // with the system default code page. Trimming 0x00 removes the terminator and
                    // padding: a 10-byte buffer holding a 4-character name becomes just those 4
                    // characters.
                    string ContainerName =
                        Encoding.Default.GetString(ByteContainerName).Trim(new char[] { (char) 0x00 });
                    ListConteiners.Add(ContainerName);

                    // Len is reset because each call overwrites it with the length just returned,
                    // and a smaller Len could be too short for the next name. A fresh buffer keeps
                    // the bytes of the previous name out of the next one.
                    Len = MaxLen;
                    ByteContainerName = new byte[Len];
                    Flags = dwFlags.CRYPT_NEXT;
                }

                return CryptoAPIUtils.CryptoAPIUtils_50();
            }
            catch (Exception err)
            {
                return err.Message;
            }
        }

        /// <summary>
        /// Поиск контейнера
        /// </summary>
        /// <param name="context">Контекст провайдера</param>
        /// <param name="ProviderName">Имя ключевого носителя</param>
        /// <param name="ProviderType">Тип ключевого носителя</param>
        /// <param name="ContainerName">Найденный контейнер</param>
        /// <returns></returns>
        public static string FindConatainerForCertificate(CertContext context, string ProviderName, uint ProviderType,
            out string ContainerName)
        {
            // ContainerName keeps this resource value unless a match is found.
            ContainerName = CryptoAPIUtils.CryptoAPIUtils_51();

            try
            {
                // Получем список имен контейнеров
                List<string> ContainerNames = new List<string>();

                // Any non-empty result from GetListContainers is returned unchanged as the error.
                string Response = GetListContainers(context, ContainerNames);

                if (!string.IsNullOrEmpty(Response))
                {
                    return Response;
                }

                // Перерберем полученные контейнеры
                foreach (var Candidate in ContainerNames)
                {
                    byte[] key = null;

                    // Если схема ГОСТ 2001 года - штатными функциями сравниваем PublicKeyBlob - для потребителя
                    if (ProviderType != (long) ProviderTypes.CryptoPro3410_2012_512_81)
                    {
                        // Every provider type except CryptoPro3410_2012_512_81 takes this branch,
                        // which always ends in continue or return, so the KP_KEYVAL code below
                        // runs only for that one type. A candidate whose blob cannot be read is
                        // skipped rather than reported. A match needs byte-for-byte equality with
                        // context.PubKeyBlob.
                        Response = GetPublicKeyBlobFromContainer(Candidate, ProviderName, ProviderType, out key);

                        if (!string.IsNullOrEmpty(Response) || !context.PubKeyBlob.SequenceEqual(key))
                            continue;

                        // Нашли то что нужно
                        ContainerName = Candidate;
                        return CryptoAPIUtils.CryptoAPIUtils_52();
                    }

                    // Если схема ГОСТ 2012 - используем расширенные средывыдачи по идентификатору ключа
                    uint KEY_ID_SIZE = 0x0;

                    // For the 2012-512 type the comparison uses KP_KEYVAL of context.hPublicKey:
                    // its size is read first, then its value. These reads happen inside the loop,
                    // once per candidate, and a failure ends the whole search with a message.
                    if (!CryptoAPI.CryptGetKeyParam(context.hPublicKey, (UInt32) KeyParameters.KP_KEYVAL, null,
                        ref KEY_ID_SIZE, 0))
                    {
                        int LastError = Marshal.GetLastWin32Error();

                        return string.Format(CryptoAPIUtils.CryptoAPIUtils_53(), LastError,
                            WinErrors.GetSystemMessage(LastError));
                    }

                    // Выделяем память для получения ключевого идентификатора
                    byte[] KEY_ID_CONTEXT = new byte[KEY_ID_SIZE];
                    // Both buffers use the size reported for the context key. KEY_ID_SIZE, now
                    // holding the context value's length, is also passed to the container read, so
                    // a longer container value makes that read fail and return an error.
                    byte[] KEY_ID_CONTAINER = new byte[KEY_ID_SIZE];

                    // Получаем идентификатор ключа для контекста
                    if (!CryptoAPI.CryptGetKeyParam(context.hPublicKey, (UInt32) KeyParameters.KP_KEYVAL, KEY_ID_CONTEXT,
                        ref KEY_ID_SIZE, 0))
                    {
                        int LastError = Marshal.GetLastWin32Error();

                        return string.Format(CryptoAPIUtils.CryptoAPIUtils_54(), LastError,
                            WinErrors.GetSystemMessage(LastError));
                    }

                    // Ассоциируем наш открытый ключ с именем контейнера - получаем его контекст
                    IntPtr hourProv = IntPtr.Zero;

                    // Unlike the blob branch, failing to open or read a candidate here returns an
                    // error and leaves the remaining containers unchecked.
                    if (!CryptoAPI.CryptAcquireContext(ref hourProv, Candidate, ProviderName, ProviderType,
                        (UInt32) dwFlags.None))
                    {
                        int LastError = Marshal.GetLastWin32Error();

                        return string.Format(CryptoAPIUtils.CryptoAPIUtils_55(), LastError,
                            WinErrors.GetSystemMessage(LastError));
                    }

                    ProviderContextSafeHandle hProv = new ProviderContextSafeHandle(hourProv);
                    IntPtr hourKey = IntPtr.Zero;

                    // Получаем ключ
                    if (!CryptoAPI.CryptGetUserKey(hourProv, (UInt32) Algorithm.AT_KEYEXCHANGE, ref hourKey) ||
                        !CryptoAPI.CryptGetKeyParam(hourKey, (UInt32) KeyParameters.KP_KEYVAL, KEY_ID_CONTAINER, ref KEY_ID_SIZE, 0))
                    {
                        // The error is read first, because releasing the handles can overwrite it.
                        // The key and provider handles are released on both the failure and
                        // success paths before leaving this iteration. Otherwise each container
                        // visited would leak one acquired context.
                        int LastError = Marshal.GetLastWin32Error();
                        new KeySafeHandle(hourKey).Dispose();
                        hProv.Dispose();

                        return string.Format(CryptoAPIUtils.CryptoAPIUtils_56(), LastError,
                            WinErrors.GetSystemMessage(LastError));
                    }

                    new KeySafeHandle(hourKey).Dispose();
                    hProv.Dispose();

                    // Сравниваем лдюч контекста и ключ контейнера
                    if (KEY_ID_CONTEXT.SequenceEqual(KEY_ID_CONTAINER))
                    {
                        // Нашли то что нужно
                        ContainerName = Candidate;

                        return CryptoAPIUtils.CryptoAPIUtils_57();
                    }
                }

                // Reached when no candidate matched or the list was empty. ContainerName then
                // keeps its start value, and the result comes from CryptoAPIUtils_58.
                return CryptoAPIUtils.CryptoAPIUtils_58();
            }
            catch (Exception err)
            {
                return err.Message;
            }
        }

        /// <summary>
        /// Ассоциируем полученный сертификат с контейнером
        /// </summary>
        /// <param name="context">Контекст провайдера</param>
        /// <param name="ContainerName">Имя контейнера</param>
        /// <param name="ProviderName">Имя ключевого носителя</param>
        /// <param name="ProviderType">Тип пключевого носителя</param>
        /// <returns></returns>
        public static string AssociationCertWithKeyContainer(CertContext context, string ContainerName,
            string ProviderName, UInt32 ProviderType)
        {
            // Raw pointers are kept beside the handle wrappers so that finally can release
            // whatever was created before an early return.
            IntPtr pKeyInfo = IntPtr.Zero;
            IntPtr hourProv = IntPtr.Zero;
            IntPtr hourKey = IntPtr.Zero;

            CertStoreSafeHandle store = null;
            CertContextSafeHandle CertCtx = null;
            ProviderContextSafeHandle prov = null;
            KeySafeHandle key = null;

            try
            {
                // CRYPT_KEY_PROV_INFO tells CryptoAPI which container and provider hold the
                // certificate's private key. It names the exchange key spec and carries no
                // provider parameters.
                CryptoAPI.CRYPT_KEY_PROV_INFO KeyInfo = new CryptoAPI.CRYPT_KEY_PROV_INFO();
                KeyInfo.pwszContainerName = ContainerName;
                KeyInfo.pwszProvName = ProviderName;
                KeyInfo.dwProvType = ProviderType;
                KeyInfo.dwFlags = 0;
                KeyInfo.cProvParam = 0;
                KeyInfo.dwKeySpec = (UInt32) Algorithm.AT_KEYEXCHANGE;

                // The structure is copied to unmanaged memory because the property call takes a
                // pointer. StructureToPtr also allocates unmanaged copies of the string fields,
                // which DestroyStructure frees in finally.
                pKeyInfo = Marshal.AllocHGlobal(Marshal.SizeOf(KeyInfo));
                Marshal.StructureToPtr(KeyInfo, pKeyInfo, false);


                // A new certificate context is decoded from the certificate's raw DER bytes, with
                // both X.509 and PKCS#7 encoding types. An invalid handle means the bytes could
                // not be decoded.
                CertCtx =
                    new CertContextSafeHandle(CryptoAPI.CertCreateCertificateContext(
                        (UInt32) dwEncodingType.X509_ASN_ENCODING | (UInt32) dwEncodingType.PKCS_7_ASN_ENCODING,
                        context.Certificate.RawData, (UInt32) context.Certificate.RawData.Length));

                if (CertCtx.IsInvalid)
                {
                    int LastError = Marshal.GetLastWin32Error();
                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_59(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                // Setting CERT_KEY_PROV_INFO_PROP_ID links the certificate to the container. This
                // is done before the context is added to the store, so the store receives the
                // context together with this property.
                if (!CryptoAPI.CertSetCertificateContextProperty(CertCtx.Handle,
                    (uint) NCryptoAPI.CertSetContextProperty.CERT_KEY_PROV_INFO_PROP_ID, 0x00, pKeyInfo))
                {
                    int LastError = Marshal.GetLastWin32Error();
                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_60(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                // Opening the container and its exchange key checks that the named container
                // exists and holds a key before anything is written to a store.
                if (!CryptoAPI.CryptAcquireContext(ref hourProv, ContainerName, ProviderName, ProviderType,
                    (uint) dwFlags.None))
                {
                    int LastError = Marshal.GetLastWin32Error();
                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_61(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                prov = new ProviderContextSafeHandle(hourProv);

                if (!CryptoAPI.CryptGetUserKey(prov.Handle, (uint) Algorithm.AT_KEYEXCHANGE, ref hourKey))
                {
                    int LastError = Marshal.GetLastWin32Error();
                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_62(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                key = new KeySafeHandle(hourKey);

                // Only for CryptoPro3410_2012_512_81 is the certificate also written into the
                // container itself through KP_CERTIFICATE. Other types rely on the property link
                // alone.
                if (ProviderType == (uint) ProviderTypes.CryptoPro3410_2012_512_81)
                {
                    // Устанавливаем сертификат для ключа (для уменьшения количества операций)
                    if (!CryptoAPI.CryptSetKeyParam(key.Handle, (uint) KeyParameters.KP_CERTIFICATE,
                        context.Certificate.RawData, 0x00))
                    {
                        int LastError = Marshal.GetLastWin32Error();
                        return string.Format(CryptoAPIUtils.CryptoAPIUtils_63(), LastError,
                            WinErrors.GetSystemMessage(LastError));
                    }
                }

                // The system store name comes from CryptoAPIUtils_64, and CertOpenSystemStore
                // opens it for the current user.
                store =
                    new CertStoreSafeHandle(CryptoAPI.CertOpenSystemStore(IntPtr.Zero, CryptoAPIUtils.CryptoAPIUtils_64()));
                if (store.IsInvalid)
                {
                    int LastError = Marshal.GetLastWin32Error();
                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_65(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                // CERT_STORE_ADD_REPLACE_EXISTING replaces a matching certificate already in the
                // store. Associating the same certificate twice therefore leaves one entry,
                // carrying the newer key link.
                if (!CryptoAPI.CertAddCertificateContextToStore(store.Handle, CertCtx.Handle,
                    (uint) CertAddEncodedCertificateToStore.CERT_STORE_ADD_REPLACE_EXISTING, IntPtr.Zero))
                {
                    int LastError = Marshal.GetLastWin32Error();
                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_66(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                return CryptoAPIUtils.CryptoAPIUtils_67();
            }
            catch (Exception err)
            {
                return err.Message;
            }
            finally
            {
                // Cleanup runs in this order: store, key, provider, then the unmanaged key info
                // (its strings first, then the block), and the certificate context last. Each step
                // is skipped if that item was never created.
                store?.Dispose();
                key?.Dispose();
                prov?.Dispose();
                if (pKeyInfo != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(pKeyInfo, typeof(CryptoAPI.CRYPT_KEY_PROV_INFO));
                    Marshal.FreeHGlobal(pKeyInfo);
                }

                CertCtx?.Dispose();
            }
        }

        /// <summary>
        /// Смена пароля на контейнере
        /// </summary>
        /// <param name="NameContainer">Имя контейнера</param>
        /// <param name="ProviderName">Имя ключевого носителя</param>
        /// <param name="ProviderType">Тип ключевого ноителя</param>
        /// <returns></returns>
        public static string ChangePasswordContainerCryptoPRO(string NameContainer, string ProviderName,
            UInt32 ProviderType)
        {
            // CertContext owns the provider handle opened by InitProvider and is disposed in
            // finally on every path, including an early return on error.
            CertContext CertCtx = new CertContext();
            IntPtr pCRYPT_PIN_PARAM = IntPtr.Zero;

            try
            {
                // A non-empty string from InitProvider means failure and is passed straight back.
                string ResultStr = CertCtx.InitProvider(NameContainer, ProviderName, ProviderType,
                    (UInt32) dwFlags.None);

                if (!string.IsNullOrEmpty(ResultStr))
                {
                    return ResultStr;
                }

                // Only the type field is set, to CRYPT_PIN_QUERY. The structure is marshaled to
                // unmanaged memory and copied back into a byte array, because CryptSetProvParam
                // receives the data as bytes here.
                CryptoAPI.CRYPT_PIN_PARAM PinParam = new CryptoAPI.CRYPT_PIN_PARAM();
                PinParam.type = CryptoAPI.CRYPT_PIN_QUERY;

                pCRYPT_PIN_PARAM = Marshal.AllocHGlobal(Marshal.SizeOf(PinParam));
                Marshal.StructureToPtr(PinParam, pCRYPT_PIN_PARAM, false);

                byte[] pPIN_PARAM = new byte[Marshal.SizeOf(PinParam)];
                Marshal.Copy(pCRYPT_PIN_PARAM, pPIN_PARAM, 0, pPIN_PARAM.Length);

                // PP_CHANGE_PIN is sent to the provider with that byte layout. A failure returns
                // the last Win32 error with its system text.
                if (!CryptoAPI.CryptSetProvParam(CertCtx.hProv, CryptoAPI.PP_CHANGE_PIN, pPIN_PARAM, 0x00))
                {
                    int LastError = Marshal.GetLastWin32Error();
                    return string.Format(CryptoAPIUtils.CryptoAPIUtils_68(), LastError,
                        WinErrors.GetSystemMessage(LastError));
                }

                return CryptoAPIUtils.CryptoAPIUtils_69();
            }
            catch (Exception err)
            {
                return err.Message;
            }
            finally
            {
                // The unmanaged copy is freed only if it was allocated. DestroyStructure runs
                // first to release anything the marshaler allocated for the structure's fields.
                if (pCRYPT_PIN_PARAM != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(pCRYPT_PIN_PARAM, typeof(CryptoAPI.CRYPT_PIN_PARAM));
                    Marshal.FreeHGlobal(pCRYPT_PIN_PARAM);
                }

                CertCtx.Dispose();
            }
        }

        #endregion


        #region Работа с расширениями

        /// <summary>
        /// Получаем список адресов для своего УЦ
        /// </summary>
        /// <param name="context">Контекст провайдера</param>
        /// <returns></returns>
        public static List<string> GetCRLDistList(CertContext context)
        {
            // Unlike the other container methods, this one throws an Exception with the formatted
            // last error when decoding fails, instead of returning a string, so callers must catch
            // it.
            List<string> CRLDistLink = new List<string>();

            X509ExtensionEnumerator XExtEnum = context.Certificate.Extensions.GetEnumerator();

            while (XExtEnum.MoveNext())
            {
                X509Extension Extension = XExtEnum.Current;

                // Only extensions whose OID value equals CryptoAPIUtils_70 are decoded, and all
                // others are skipped.
                if (Extension.Oid.Value == CryptoAPIUtils.CryptoAPIUtils_70())
                {
                    uint cbStructInfo = 0;

                    // Two-call decode: the first call passes no output buffer to learn
                    // cbStructInfo, and the second writes into unmanaged memory of that size. The
                    // structure type string comes from CryptoAPIUtils_71 here and from
                    // CryptoAPIUtils_73, with the same arguments, in the second call.
                    if (!CryptoAPI.CryptDecodeObject((uint) dwEncodingType.X509_ASN_ENCODING | (uint) dwEncodingType.PKCS_7_ASN_ENCODING,
                        CryptoAPIUtils.CryptoAPIUtils_71(),
                        Extension.RawData,
                        (uint) Extension.RawData.Length, (uint) dwFlags.None, IntPtr.Zero, ref cbStructInfo))
                    {
                        int LastError = Marshal.GetLastWin32Error();
                        throw new Exception(string.Format(CryptoAPIUtils.CryptoAPIUtils_72(), LastError, WinErrors.GetSystemMessage(LastError)));
                    }

                    using MemorySafeHandle memory = new MemorySafeHandle(Marshal.AllocHGlobal((int) cbStructInfo));


                    if (!CryptoAPI.CryptDecodeObject((uint) dwEncodingType.X509_ASN_ENCODING | (uint) dwEncodingType.PKCS_7_ASN_ENCODING,
                        CryptoAPIUtils.CryptoAPIUtils_73(),
                        Extension.RawData,
                        (uint) Extension.RawData.Length, (uint) dwFlags.None, memory.Handle, ref cbStructInfo))
                    {
                        int LastError = Marshal.GetLastWin32Error();
                        throw new Exception(string.Format(CryptoAPIUtils.CryptoAPIUtils_74(), LastError, WinErrors.GetSystemMessage(LastError)));
                    }

                    // The decoded buffer starts with CRL_DIST_POINTS_INFO, and its pointers lead
                    // to arrays inside that same buffer. All reads therefore have to finish before
                    // the memory is disposed at the end of this if block.
                    CryptoAPI.CRL_DIST_POINTS_INFO CDPInfo =
                        (CryptoAPI.CRL_DIST_POINTS_INFO) Marshal.PtrToStructure(memory.Handle, typeof(CryptoAPI.CRL_DIST_POINTS_INFO));

                    int DPcbSize = Marshal.SizeOf(typeof(CryptoAPI.CRL_DIST_POINT));

                    // Entries are found by pointer arithmetic: entry i starts at rgDistPoint plus
                    // i times the marshaled struct size, so with a 24-byte struct entry 2 begins
                    // 48 bytes in. ToInt64 keeps the sum correct for 64-bit addresses.
                    for (int DPIndex = 0; DPIndex < CDPInfo.cDistPoint; ++DPIndex)
                    {
                        CryptoAPI.CRL_DIST_POINT DPEntry = (CryptoAPI.CRL_DIST_POINT) Marshal.PtrToStructure(
                            new IntPtr(CDPInfo.rgDistPoint.ToInt64() + DPIndex * DPcbSize), typeof(CryptoAPI.CRL_DIST_POINT));

                        // Each point's full-name list is walked the same way, stepping through
                        // rgAltEntry by the marshaled size of CERT_ALT_NAME_ENTRY.
                        uint cAltEntry = DPEntry.DistPointName.FullName.FullName.cAltEntry;

                        int AlEntrycbSize = Marshal.SizeOf(typeof(CryptoAPI.CERT_ALT_NAME_ENTRY));
                        for (int cAltIndex = 0; cAltIndex < cAltEntry; ++cAltIndex)
                        {
                            CryptoAPI.CERT_ALT_NAME_ENTRY cAlt = (CryptoAPI.CERT_ALT_NAME_ENTRY) Marshal.PtrToStructure(
                                new IntPtr(DPEntry.DistPointName.FullName.FullName.rgAltEntry.ToInt64() +
                                           cAltIndex * AlEntrycbSize), typeof(CryptoAPI.CERT_ALT_NAME_ENTRY));

                            uint dwAltNameChoice = cAlt.dwAltNameChoice;

                            // DistLink starts from a resource value. Choices with no readable text
                            // are given fixed resource values, and only non-empty results reach
                            // the list.
                            string DistLink = CryptoAPIUtils.CryptoAPIUtils_75();

                            // The choice tells which union member is valid. RFC822, DNS and URL
                            // names are read as UTF-16 strings and a registered ID as an ANSI
                            // string, while a choice not listed keeps the start value.
                            switch (dwAltNameChoice)
                            {
                                case (uint)AltNameChoice.CERT_ALT_NAME_OTHER_NAME:
                                {
                                    // Name - предопределенное имя для обозначения неизвестного типа
                                    DistLink = CryptoAPIUtils.CryptoAPIUtils_76();
                                    break;
                                }
                                case (uint)AltNameChoice.CERT_ALT_NAME_RFC822_NAME:
                                {
                                    // Если свойство RFC822
                                    DistLink = Marshal.PtrToStringUni(cAlt.AltName.pwszRfc822Name);
                                    break;
                                }
                                case (uint)AltNameChoice.CERT_ALT_NAME_DNS_NAME:
                                {
                                    // Свойство DNS
                                    DistLink = Marshal.PtrToStringUni(cAlt.AltName.pwszDNSName);
                                    break;
                                }
                                case (uint)AltNameChoice.CERT_ALT_NAME_X400_ADDRESS:
                                {
                                    // Зарезервированное имя, не используется
                                    DistLink = CryptoAPIUtils.CryptoAPIUtils_77();
                                    break;
                                }
                                case (uint)AltNameChoice.CERT_ALT_NAME_DIRECTORY_NAME:
                                {
                                    // Длинное имя по протоколу
                                    DistLink = CryptoAPIUtils.CryptoAPIUtils_78();
                                    break;
                                }
                                case (uint)AltNameChoice.CERT_ALT_NAME_EDI_PARTY_NAME:
                                {
                                    // EDI
                                    DistLink = CryptoAPIUtils.CryptoAPIUtils_79();
                                    break;
                                }
                                case (uint)AltNameChoice.CERT_ALT_NAME_URL:
                                {
                                    // Ссылка на CRL
                                    DistLink = Marshal.PtrToStringUni(cAlt.AltName.pwszURL);
                                    break;
                                }
                                case (uint)AltNameChoice.CERT_ALT_NAME_IP_ADDRESS:
                                {
                                    // Не реализовано читать как Blob
                                    DistLink = CryptoAPIUtils.CryptoAPIUtils_80();
                                    break;
                                }
                                case (uint)AltNameChoice.CERT_ALT_NAME_REGISTERED_ID:
                                {
                                    // Чтение ID
                                    DistLink = Marshal.PtrToStringAnsi(cAlt.AltName.pszRegisteredID);
                                    break;
                                }
                            }

                            // A certificate with one matching extension holding two URL entries
                            // thus yields a list of two links.
                            if (!string.IsNullOrEmpty(DistLink))
                            {
                                CRLDistLink.Add(DistLink);
                            }
                        }
                    }
                }
            }

            // An empty list means no matching extension was found, or none of its entries gave
            // non-empty text.
            return CRLDistLink;
        }

        #endregion
        #region Строковые ресурсы
        /// <summary>
        /// Each method in this region returns LicenseOperations.StringDeCrypt called with the same
        /// first argument and its own second argument. The results serve as COM ProgIDs (0 to 9, 18
        /// to 22, 35, 38, 42), CLSID text (30, 33), format strings, names and the result or start
        /// values used above.
        /// </summary>
        public static string CryptoAPIUtils_0()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY6vxfUvxijAa9gotfteD/1miqtAK/43Wm0hRBJpLYuXN");
        }

        public static string CryptoAPIUtils_1()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY6Ynd5DEqn36Tr7RPVSLeL0=");
        }

        public static string CryptoAPIUtils_2()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY/3/zsqBxH8SzbovqHeOmLU=");
        }

        public static string CryptoAPIUtils_3()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY9+lA4aZ1sej/Zu/R4nFegM=");
        }

        public static string CryptoAPIUtils_4()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY57BWMrNsh+ywSHwh0s2Zlj7laaJwgDI3vfyWHzy9N+k");
        }

        public static string CryptoAPIUtils_5()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY6UxddD4aE0ZTbKRT5lEpD0=");
        }

        public static string CryptoAPIUtils_6()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAYzRluWRm6FkJcnKWMaeFhQc=");
        }

        public static string CryptoAPIUtils_7()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAYyOk2eNKLZ9DM3V3UjqFX0A=");
        }

        public static string CryptoAPIUtils_8()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY8+L2tQrxD7qgdskE7dIOra83DE2jp609G/YYoAo9kvo");
        }

        public static string CryptoAPIUtils_9()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY6YQnz6jfiIHvkqSzdyJuI8HkH59SrsCzV9Del/NEvW/");
        }

        /// <summary>
        /// Used in GenCertificateRequest as the dotted OID value of the only enhanced key usage
        /// entry.
        /// </summary>
        public static string CryptoAPIUtils_10()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "W71ektNoS7ZXPaIhWY5v7i+v7y7EJF+QnquXnjqWha4=");
        }

        /// <summary>
        /// CryptoAPIUtils_11 to _17 are the subject DN format strings. In order, they are filled
        /// with UserName, OrganizationalUnit, ClientName, State, City, KterName and Email, one
        /// argument each.
        /// </summary>
        public static string CryptoAPIUtils_11()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "cTBqGNJ5b0ykxKjwsd/DaQ==");
        }

        public static string CryptoAPIUtils_12()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "QHbsfJdyCLXtH5WO1l30ng==");
        }

        public static string CryptoAPIUtils_13()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "nThRegO0hnIca8oaATrUbw==");
        }

        public static string CryptoAPIUtils_14()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "HlQILUO9s6K1q85PS7lIWQ==");
        }

        public static string CryptoAPIUtils_15()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "LT5gKg5cX8Wx0cZ2UXL+fQ==");
        }

        public static string CryptoAPIUtils_16()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "q/qFNlH3R4iLG2aXeuQCgQ==");
        }

        public static string CryptoAPIUtils_17()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "qiQj/2XZBdYF5Gux01ZZp/xdbb1uc33HzmmvvhctkJY=");
        }

        /// <summary>
        /// CryptoAPIUtils_18 to _22 pass the same arguments as _1 to _5, and _23 to _29 the same as
        /// _11 to _17. They serve the self-signed path.
        /// </summary>
        public static string CryptoAPIUtils_18()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY6Ynd5DEqn36Tr7RPVSLeL0=");
        }

        public static string CryptoAPIUtils_19()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY/3/zsqBxH8SzbovqHeOmLU=");
        }

        public static string CryptoAPIUtils_20()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY9+lA4aZ1sej/Zu/R4nFegM=");
        }

        public static string CryptoAPIUtils_21()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY57BWMrNsh+ywSHwh0s2Zlj7laaJwgDI3vfyWHzy9N+k");
        }

        public static string CryptoAPIUtils_22()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9C7T8OCGejJ49TBRtNTAY6UxddD4aE0ZTbKRT5lEpD0=");
        }

        public static string CryptoAPIUtils_23()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "cTBqGNJ5b0ykxKjwsd/DaQ==");
        }

        public static string CryptoAPIUtils_24()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "QHbsfJdyCLXtH5WO1l30ng==");
        }

        public static string CryptoAPIUtils_25()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "nThRegO0hnIca8oaATrUbw==");
        }

        public static string CryptoAPIUtils_26()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "HlQILUO9s6K1q85PS7lIWQ==");
        }

        public static string CryptoAPIUtils_27()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "LT5gKg5cX8Wx0cZ2UXL+fQ==");
        }

        public static string CryptoAPIUtils_28()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "q/qFNlH3R4iLG2aXeuQCgQ==");
        }

        public static string CryptoAPIUtils_29()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "qiQj/2XZBdYF5Gux01ZZp/xdbb1uc33HzmmvvhctkJY=");
        }

        /// <summary>
        /// Parsed with new Guid in GenCertificateSelfSigned, so text that is not a GUID makes that
        /// constructor throw FormatException.
        /// </summary>
        public static string CryptoAPIUtils_30()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "9FPNNPeHWUISNWyO5I0hFWr1GmVQhsNEVGdaau7waQFgllSDJX2n0eS0BJsv1+rQ");
        }

        /// <summary>
        /// Hash algorithm name for every provider type except CryptoPro3410_2012_512_81, which uses
        /// CryptoAPIUtils_32 instead.
        /// </summary>
        public static string CryptoAPIUtils_31()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "fGO9XXq6Pex3b9Xis94haw==");
        }

        public static string CryptoAPIUtils_32()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "xauzBtQTRKVer4LC52bjzSXbBEpw1x5u8rhYDJglLdk=");
        }

        /// <summary>
        /// Also parsed with new Guid, to create the certificate request object by CLSID.
        /// </summary>
        public static string CryptoAPIUtils_33()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "mIPIkoHcbdBNrZrVeESFXLwvEv49bq/hA5r+vHdju2Bw231KxOeA2ADyJBtY5H5x");
        }

        /// <summary>
        /// Template string for the self-signed certificate request. It takes the same arguments as
        /// _36, _37, _40 and _41, the start values of the CA methods' out parameters.
        /// </summary>
        public static string CryptoAPIUtils_34()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_35()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "79Sfx2/buLj3E3riiZRZxtZ76rpxAgl2LcFV9ue7kvE=");
        }

        public static string CryptoAPIUtils_36()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_37()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_38()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "79Sfx2/buLj3E3riiZRZxv7NidOTBYoFSA0sGJDLtrI=");
        }

        /// <summary>
        /// Format string for CA failures, filled with the last status code and its system message
        /// text. _43 takes the same arguments.
        /// </summary>
        public static string CryptoAPIUtils_39()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "PP9wDgmsngaZfoSSNJr5I/Mt+Wv9f+szz+wjhh4AHQ0=");
        }

        public static string CryptoAPIUtils_40()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_41()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_42()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "79Sfx2/buLj3E3riiZRZxv7NidOTBYoFSA0sGJDLtrI=");
        }

        public static string CryptoAPIUtils_43()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "PP9wDgmsngaZfoSSNJr5I/Mt+Wv9f+szz+wjhh4AHQ0=");
        }

        /// <summary>
        /// CryptoAPIUtils_44 to _47 format container read errors with the last Win32 error code and
        /// its message. _45, _46 and _47 share arguments.
        /// </summary>
        public static string CryptoAPIUtils_44()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "MwJ0xejz7OrTdPynzTxAMmzHNThyJfswd9F6kPJlzDJOAiG8pM6Cri/ucaOo9/2q57U8Tv0QdNqqJqXluePWug==");
        }

        public static string CryptoAPIUtils_45()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "MwJ0xejz7OrTdPynzTxAMmzHNThyJfswd9F6kPJlzDLVp2z5VOXjfRNZvY+feyFcKgRTWkT9scjREYQm5J1Q0g==");
        }

        public static string CryptoAPIUtils_46()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "MwJ0xejz7OrTdPynzTxAMmzHNThyJfswd9F6kPJlzDLVp2z5VOXjfRNZvY+feyFcKgRTWkT9scjREYQm5J1Q0g==");
        }

        public static string CryptoAPIUtils_47()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "MwJ0xejz7OrTdPynzTxAMmzHNThyJfswd9F6kPJlzDLVp2z5VOXjfRNZvY+feyFcKgRTWkT9scjREYQm5J1Q0g==");
        }

        public static string CryptoAPIUtils_48()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        /// <summary>
        /// Error format for a failed sizing call in GetListContainers, filled with the code and the
        /// message.
        /// </summary>
        public static string CryptoAPIUtils_49()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "i3+LoqY9rW06JwxO9WhmTmcpM0lwRq9U1WEdoYlSO8c7kvtqzbHkLmGtUrTXwYbZ");
        }

        public static string CryptoAPIUtils_50()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_51()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_52()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        /// <summary>
        /// CryptoAPIUtils_53 to _56 format the failures of the key identifier search. _53 and _54
        /// share arguments.
        /// </summary>
        public static string CryptoAPIUtils_53()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "n/svoDxiatKk9kJCkizcZ9BW7SwVVbd2QNSspQC6JqHkyTbxsHuT8mh5Drwg/+HYEcCJxa1sLv15WD5BsHDqVg==");
        }

        public static string CryptoAPIUtils_54()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "n/svoDxiatKk9kJCkizcZ9BW7SwVVbd2QNSspQC6JqHkyTbxsHuT8mh5Drwg/+HYEcCJxa1sLv15WD5BsHDqVg==");
        }

        public static string CryptoAPIUtils_55()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "n/svoDxiatKk9kJCkizcZ9BW7SwVVbd2QNSspQC6JqHkHCXtkjhNaFvx/XWeBy8rFORdzchMB2pjrCyt66Y37w==");
        }

        public static string CryptoAPIUtils_56()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "n/svoDxiatKk9kJCkizcZ9BW7SwVVbd2QNSspQC6JqH75IhnbLBKq3W0uMcsi20CxPC2+wy7Kujsjvnh6qyC6g==");
        }

        public static string CryptoAPIUtils_57()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_58()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        /// <summary>
        /// CryptoAPIUtils_59 to _63, _65 and _66 format, in order, the failures in
        /// AssociationCertWithKeyContainer of: context creation, setting the property, opening the
        /// container, getting the key, setting KP_CERTIFICATE, opening the store and adding to the
        /// store.
        /// </summary>
        public static string CryptoAPIUtils_59()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "KwSxotRBAmhOAYtV4RdzX7GFpA2IrVeSFf+3d2FL6xkNZco6bHUv2VxsxPLGdxZw4D3bYDArR+FPh/JIVufAiihgx0bIkXDYhtUh13om96M=");
        }

        public static string CryptoAPIUtils_60()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "KwSxokYSUsuJKRcK3LuoR7SEdP6YmKpQYl+5l0FT7bnxPaVTe0ls9o/f1Y3D6Eq7ud22Udp4UhitM4NeYFaT8yCUAvmz7ivgtDmmUfCLUTR=");
        }

        public static string CryptoAPIUtils_61()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "KwSxohIIXkxFBRyO8CffT7HMhI8KhDyXVw+6o4RZ6flkNXyY8+iEU9om4Rqebz2+b1Wj9qd3PtiOOsTO+SiACA==");
        }

        public static string CryptoAPIUtils_62()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "KwSxohIIXkxFBRyO8CffT7HMhI8KhDyXVw+6o4RZ6fm/S9sfIcRFhu0PJrlvUbgznfANy7Tg8w2/Bv4lnE6ZWA==");
        }

        public static string CryptoAPIUtils_63()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "KwSxohIIXkxFBRyO8CffT7HMhI8KhDyXVw+6o4RZ6fltHRMylLyyyKqFSmWn+Ae/ZZKtBv2mpCiBZCGqhM0Mkg==");
        }

        /// <summary>
        /// Name of the system store that AssociationCertWithKeyContainer adds the certificate to.
        /// </summary>
        public static string CryptoAPIUtils_64()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "r8exHHVFajeGqS4ueZ9Nkw==");
        }

        public static string CryptoAPIUtils_65()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "KwSxohIIXkxFBRyO8CffT7HMhI8KhDyXVw+6o4RZ6fkHfZNK8lL5ERKnzLvYFyMfBfG8P2UZYXBy2yyOjidLgg==");
        }

        public static string CryptoAPIUtils_66()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "KwSxocOKUbjEKGrE1BecF1LMpY2OgDxXFx+0u6KI8bv+WdieHP3/rsftHf2fFT9dTuyX4btIuMYqFDOgyy2v7dk34qZmzTq6xqgbV9lVCUH=");
        }

        public static string CryptoAPIUtils_67()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        /// <summary>
        /// Error format for a failed PP_CHANGE_PIN call, filled with the code and the message.
        /// </summary>
        public static string CryptoAPIUtils_68()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "fi5w/2W6rkgC3du5QzzoPgQ58u6PrT6KCNVojZCrZvADlrE7SEjaOAQyF6pougqIyIL3Ey2YX8ng1WQX12Iv9w==");
        }

        public static string CryptoAPIUtils_69()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        /// <summary>
        /// CryptoAPIUtils_70 is compared with extension OID values. _71 and _73, which take the
        /// same arguments, name the structure type given to CryptDecodeObject.
        /// </summary>
        public static string CryptoAPIUtils_70()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "DsAV7xk8Et2oyAuEdku5cA==");
        }

        public static string CryptoAPIUtils_71()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "DsAV7xk8Et2oyAuEdku5cA==");
        }

        /// <summary>
        /// CryptoAPIUtils_72 and _74 format the two decode failures with the last error code and
        /// its text.
        /// </summary>
        public static string CryptoAPIUtils_72()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lDbsnn8fBEJ4IHOlRL/8Sbpa3k6wonWCh9WokjvZXZjNs9r0Su1GvMO9lIQrmXaY");
        }

        public static string CryptoAPIUtils_73()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "DsAV7xk8Et2oyAuEdku5cA==");
        }

        public static string CryptoAPIUtils_74()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lDbsnn8fBEJ4IHOlRL/8Sbpa3k6wonWCh9WokjvZXZjNs9r0Su1GvMO9lIQrmXaY");
        }

        /// <summary>
        /// CryptoAPIUtils_75 to _80 are the start and fallback values of DistLink in
        /// GetCRLDistList. An entry is added only when the resulting text is non-empty.
        /// </summary>
        public static string CryptoAPIUtils_75()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_76()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_77()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_78()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_79()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }

        public static string CryptoAPIUtils_80()
        {
            return LicenseOperations.StringDeCrypt("79c9f94c-0751-4c22-9511-e112b367f43b", "lCdGOpSXE7wX/V5jIRCpDA==");
        }
        #endregion

    }
}
