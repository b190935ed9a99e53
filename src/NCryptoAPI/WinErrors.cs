using System.ComponentModel;

namespace NCryptoAPI
{
    /// <summary>
    /// Тексты системных ошибок
    /// </summary>
    public static class WinErrors
    {
        /// <summary>
        /// Системное сообщение для кода ошибки
        /// </summary>
        public static string GetSystemMessage(int code)
        {
            return new Win32Exception(code).Message;
        }
    }
}
