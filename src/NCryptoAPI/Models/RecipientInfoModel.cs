/*
 * Holds an issuer and serial number pair, the same two strings GetCert searches by.
 */
using System;

namespace NCryptoAPI.Models
{
    public class RecipientInfoModel
    {
        public String Issuer { get; set; }
        public String SerialNumber { get; set; }
    }
}
