/*
 * Error texts for hashing, signing and verifying a hash, each a format string that takes the error
 * code as {0} and the system message as {1}.
 */
namespace NCryptoAPI
{
    /// <summary>
    /// Тексты ошибок хеширования: {0} - код ошибки, {1} - системное сообщение
    /// </summary>
    public static class HashStrings
    {
        public const string CryptCreateHashError = "Ошибка создания объекта хеширования (CryptCreateHash): {0} {1}";
        public const string CryptHashDataError = "Ошибка хеширования данных (CryptHashData): {0} {1}";
        /// <summary>
        /// Size and value queries get separate texts, so a message shows which of the two calls
        /// failed; the two signing texts split the same way.
        /// </summary>
        public const string CryptGetHashParamError1 = "Ошибка получения размера хеша (CryptGetHashParam): {0} {1}";
        public const string CryptGetHashParamError2 = "Ошибка получения значения хеша (CryptGetHashParam): {0} {1}";
        public const string CryptSignHashError1 = "Ошибка получения размера подписи хеша (CryptSignHash): {0} {1}";
        public const string CryptSignHashError2 = "Ошибка подписи хеша (CryptSignHash): {0} {1}";
        public const string CryptVerifySignatureError = "Ошибка проверки подписи хеша (CryptVerifySignature): {0} {1}";
    }
}
