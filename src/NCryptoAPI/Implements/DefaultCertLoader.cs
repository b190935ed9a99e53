/*
 * The store list is fixed when the object is built, either from two names decoded through
 * LicenseOperations.StringDeCrypt or from the caller's list. GetCert reads that list on every
 * call, and LoadCert returns the first match in a store or null.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;


namespace NCryptoAPI.Implements
{
    /// <summary>
    /// Finds a certificate by issuer distinguished name and serial number, searching the listed
    /// stores in order.
    /// </summary>
    public class DefaultCertLoader : NCryptoAPI.Intefaces.ICertLoader
    {

        /// <summary>
        /// This reference is shared by all lookups. The second constructor keeps the caller's list
        /// itself, so later edits to that list change what is searched, and a null list makes
        /// GetCert throw.
        /// </summary>
        List<String> StoresName;
                 
        public DefaultCertLoader()
        {
            StoresName = new List<String>() { 
                LicenseLib.LicenseOperations.StringDeCrypt("f452721d-6154-4482-b4c1-e4ecd8d73b7c",@"f2LRxsKLqJmahD5WtXv/IQ=="),
                LicenseLib.LicenseOperations.StringDeCrypt("f452721d-6154-4482-b4c1-e4ecd8d73b7c",@"m93bmPz79olGDW7aA1zWrg==")};
        }
        public DefaultCertLoader(List<String> StoresName)
        {
            this.StoresName = StoresName;
        }

        private X509Certificate2 LoadCert(String StoreName, String Issuer, String SerialNumber)
        {
            X509Certificate2Collection certificates = CryptoAPIUtils.getCertificatesFromStore(StoreName);

            // Both Find calls pass false for validOnly, so expired or untrusted certificates are
            // still returned. The serial-number filter runs only over certificates that already
            // matched the issuer.
            X509Certificate2Collection found = certificates.Find(X509FindType.FindByIssuerDistinguishedName, Issuer, false);
            found = found.Find(X509FindType.FindBySerialNumber,
                SerialNumber, false);
            if (found.Count == 0)
            {
                return null;
            }
            else
            {
                // When several certificates match, the first one in collection order is returned.
                return found[0];
            }
        }

        public X509Certificate2 GetCert(string Issuer, string SerialNumber)
        {
            // The stores are searched in list order; a later store is searched only when the
            // earlier ones return nothing.
            foreach (String StoreName in StoresName)
            {
                X509Certificate2 Result = LoadCert(StoreName, Issuer, SerialNumber);
                if (Result != null)
                {
                    return Result;
                }
            }
            return null;
        }
    }
}
