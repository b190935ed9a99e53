/*
 * Plain settable results: separate flags for signature, certificate and total verification, plus
 * the certificate, error text, signing time as a string, and the hash.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace NCryptoAPI.Models
{
    public class SignModel
    {

        public Boolean TotalVerify { get; set; }
        public Boolean SignVerify { get; set; }
        public Boolean CertVerify { get; set; }
        public X509Certificate2 Certificate { get;  set; }
        public  String Error { get;  set; }
        public string SignTime { get;  set; }
        public String Hash { get;  set; }
    }
}
