/*
 * Plain settable data for a request: provider name, type and container, identity and location
 * fields, key length, and a validity window from NotBefore to NotAfter.
 */
using System;

namespace NCryptoAPI.Models
{
    public class RequestModel
    {
        public string ProviderName { get; set; }
        public int ProviderType { get; set; }
        public string ContainerName { get; set; }
        
        public string ClientName {get; set;}
        public string UserName {get; set;}
        public string State {get; set;}
        public string City {get; set;}
        public string KterName {get; set;}
        public string OrganizationalUnit {get; set;}
        public string Email {get; set;}
        public int KeyLength {get; set;}
        public DateTime NotBefore {get; set;}
        public DateTime NotAfter {get; set;}

    }
}
