// Example: puts a certificate's RSA key into a CSP container, hashes a data file with the
// certificate's provider, signs the hash and verifies it, and reads a CRL file when one is given.
// Usage: Example <certificate.pem> <key.pem> <data file> [crl file]
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using NCryptoAPI;

const string Provider = "Microsoft Enhanced RSA and AES Cryptographic Provider";
const uint ProviderType = 24;
const uint CALG_SHA_256 = 0x800c;
Console.OutputEncoding = System.Text.Encoding.UTF8;
if (args.Length < 3)
{
    Console.WriteLine("Usage: Example <certificate.pem> <key.pem> <data file> [crl file]");
    return 2;
}

// The key goes into the container "Example" of the RSA provider as its exchange key.
using (RSACryptoServiceProvider csp = new RSACryptoServiceProvider(new CspParameters((int)ProviderType, Provider, "Example") { KeyNumber = 1 }))
{
    csp.PersistKeyInCsp = true;
    csp.ImportFromPem(File.ReadAllText(args[1]));
}
X509Certificate2 certificate = X509Certificate2.CreateFromPem(File.ReadAllText(args[0]));
// The certificate's key-provider property names that container, as a certificate store would.
CryptoAPI.CRYPT_KEY_PROV_INFO keyInfo = new CryptoAPI.CRYPT_KEY_PROV_INFO
{
    pwszContainerName = "Example", pwszProvName = Provider, dwProvType = ProviderType, dwKeySpec = 1
};
IntPtr pKeyInfo = Marshal.AllocHGlobal(Marshal.SizeOf(keyInfo));
Marshal.StructureToPtr(keyInfo, pKeyInfo, false);
CryptoAPI.CertSetCertificateContextProperty(certificate.Handle, (uint)CertSetContextProperty.CERT_KEY_PROV_INFO_PROP_ID, 0, pKeyInfo);
byte[] data = File.ReadAllBytes(args[2]);

using CertContext context = new CertContext();
CryptoAPI.CRYPT_KEY_PROV_INFO provInfo = new CryptoAPI.CRYPT_KEY_PROV_INFO();
string error = context.InitFromCertificate(certificate);
if (error == "") error = context.GetProviderInfo(ref provInfo);
if (error == "") error = context.InitPrivateKey(false, "");
if (error != "")
{
    Console.WriteLine("Certificate: " + error);
    return 1;
}
Console.WriteLine($"Certificate: {certificate.Subject}, key container {provInfo.pwszContainerName} ({provInfo.pwszProvName})");

Hash hash = new Hash();
error = hash.GetHash(context, CALG_SHA_256, data, out byte[] digest);
Console.WriteLine(error == "" ? "SHA-256: " + Convert.ToHexString(digest) : "Hash: " + error);

error = hash.SignHash(context, CALG_SHA_256, data, out byte[] signature);
if (error == "") error = hash.VerifySignHash(context, CALG_SHA_256, data, signature);
Console.WriteLine(error == "" ? $"Signature ({signature.Length} bytes): verified" : "Signature: " + error);

if (args.Length > 3)
{
    CRL crl = new CRL(File.ReadAllBytes(args[3]));
    Console.WriteLine($"CRL: issuer {crl.Issuer.Name}, this update {crl.ThisUpdate}, next update {crl.NextUpdate}");
}
return error == "" ? 0 : 1;
