using System;
using System.Security.Cryptography.X509Certificates;

namespace NCryptoAPI.Intefaces
{
    /// <summary>
    /// Поиск сертификата по издателю и серийному номеру
    /// </summary>
    public interface ICertLoader
    {
        X509Certificate2 GetCert(string Issuer, string SerialNumber);
    }
}
