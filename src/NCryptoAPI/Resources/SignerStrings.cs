/*
 * Texts for building a PKCS#7 signed message and adding a signature to one; success is the empty
 * CreateSignSuccses, and every other text takes the error code as {0} and the system message as
 * {1}.
 */
namespace NCryptoAPI
{
    /// <summary>
    /// Тексты формирования подписи: успех - пустая строка, ошибка - {0} код, {1} системное сообщение
    /// </summary>
    public static class SignerStrings
    {
        public const string CreateSignSuccses = "";
        public const string CryptEncodeObjectError2 = "Ошибка кодирования времени подписи (CryptEncodeObject): {0} {1}";
        public const string CryptMsgOpenToEncodeError = "Ошибка открытия сообщения для подписи (CryptMsgOpenToEncode): {0} {1}";
        public const string CryptMsgUpdateError1 = "Ошибка записи данных в подписываемое сообщение (CryptMsgUpdate): {0} {1}";
        /// <summary>
        /// From here on the texts belong to the path that opens an existing signed message, reads
        /// it and adds a signer to it, unlike the encode texts above that build a new message.
        /// </summary>
        public const string CryptMsgOpenToDecodeError = "Ошибка открытия подписанного сообщения (CryptMsgOpenToDecode): {0} {1}";
        public const string CryptMsgUpdateError2 = "Ошибка чтения подписанного сообщения (CryptMsgUpdate): {0} {1}";
        public const string CryptMsgControlError = "Ошибка добавления подписи (CryptMsgControl): {0} {1}";
        public const string CryptMsgGetParamError1 = "Ошибка получения размера подписанного сообщения (CryptMsgGetParam): {0} {1}";
        public const string CryptMsgGetParamError2 = "Ошибка получения подписанного сообщения (CryptMsgGetParam): {0} {1}";
    }
}
