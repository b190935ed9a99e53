namespace NCryptoAPI
{
    /// <summary>
    /// Флаги функций CryptoAPI
    /// </summary>
    public enum dwFlags : uint
    {
        None = 0,
        CRYPT_FIRST = 1,
        CRYPT_NEXT = 2
    }

    /// <summary>
    /// Типы кодирования
    /// </summary>
    public enum dwEncodingType : uint
    {
        X509_ASN_ENCODING = 0x00000001,
        PKCS_7_ASN_ENCODING = 0x00010000
    }

    /// <summary>
    /// Назначение ключа в контейнере
    /// </summary>
    public enum Algorithm : uint
    {
        AT_KEYEXCHANGE = 1,
        AT_SIGNATURE = 2
    }

    /// <summary>
    /// Типы ключевых блобов экспорта и импорта
    /// </summary>
    public enum ExportImportBlobType : uint
    {
        PUBLICKEYBLOB = 0x6
    }

    /// <summary>
    /// Параметры провайдера (CryptGetProvParam)
    /// </summary>
    public enum RequestParametersType : uint
    {
        PP_ENUMCONTAINERS = 2
    }

    /// <summary>
    /// Параметры ключа (CryptGetKeyParam, CryptSetKeyParam)
    /// </summary>
    public enum KeyParameters : uint
    {
        KP_CERTIFICATE = 26,
        KP_KEYVAL = 30
    }

    /// <summary>
    /// Типы провайдеров
    /// </summary>
    public enum ProviderTypes : uint
    {
        CryptoPro3410_2012_512_81 = 81
    }

    /// <summary>
    /// Свойства контекста сертификата
    /// </summary>
    public enum CertSetContextProperty : uint
    {
        CERT_KEY_PROV_INFO_PROP_ID = 2
    }

    /// <summary>
    /// Режимы добавления сертификата в хранилище
    /// </summary>
    public enum CertAddEncodedCertificateToStore : uint
    {
        CERT_STORE_ADD_REPLACE_EXISTING = 3
    }

    /// <summary>
    /// Типы альтернативного имени
    /// </summary>
    public enum AltNameChoice : uint
    {
        CERT_ALT_NAME_OTHER_NAME = 1,
        CERT_ALT_NAME_RFC822_NAME = 2,
        CERT_ALT_NAME_DNS_NAME = 3,
        CERT_ALT_NAME_X400_ADDRESS = 4,
        CERT_ALT_NAME_DIRECTORY_NAME = 5,
        CERT_ALT_NAME_EDI_PARTY_NAME = 6,
        CERT_ALT_NAME_URL = 7,
        CERT_ALT_NAME_IP_ADDRESS = 8,
        CERT_ALT_NAME_REGISTERED_ID = 9
    }
}
