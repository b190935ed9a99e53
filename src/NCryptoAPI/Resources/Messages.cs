/*
 * Texts for the encrypt and decrypt paths, given by methods rather than constants; success is an
 * empty string, and each error is a format string with the error code as {0} and the system
 * message as {1}.
 */
namespace NCryptoAPI
{
    /// <summary>
    /// Тексты шифрования и расшифрования: успех - пустая строка, ошибка - {0} код, {1} системное сообщение
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// The success text is empty, so success can be told from any error text, none of which is
        /// empty.
        /// </summary>
        public static string Library_init() { return ""; }
        public static string Open_Message_Error() { return "Ошибка открытия сообщения для шифрования (CryptMsgOpenToEncode): {0} {1}"; }
        public static string Write_Data_Error() { return "Ошибка записи данных в шифруемое сообщение (CryptMsgUpdate): {0} {1}"; }
        public static string Decrypt_Message_Error() { return "Ошибка открытия сообщения для расшифрования (CryptMsgOpenToDecode): {0} {1}"; }
        public static string CryptMsgUpdate_error() { return "Ошибка чтения зашифрованного сообщения (CryptMsgUpdate): {0} {1}"; }
        public static string Err_Get_Cert() { return "Ошибка получения сведений о получателе (CryptMsgGetParam): {0} {1}"; }
        public static string ProtInfo_error() { return "Ошибка расшифрования сообщения (CryptMsgControl): {0} {1}"; }
        public static string Recipients_Open_Error() { return "Ошибка открытия сообщения для чтения получателей (CryptMsgOpenToDecode): {0} {1}"; }
        /// <summary>
        /// Has no placeholders, so formatting it with a code and a message leaves it unchanged.
        /// </summary>
        public static string Not_Found_Suitable_Cert() { return "Не найден сертификат получателя с закрытым ключом"; }
    }
}
