using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using NCryptoAPI;

/// <summary>
/// Makes the tests' input: RSA keys in containers of Wine's rsaenh (type 24), certificates over
/// them that carry the key-provider property, and CRLs, all through the CSP.
/// </summary>
public static class TestCerts
{
    public const string Provider = "Microsoft Enhanced RSA and AES Cryptographic Provider";
    public const uint ProviderType = 24;
    public const uint CALG_SHA_256 = 0x800c;
    public const string Sha256Oid = "2.16.840.1.101.3.4.2.1";
    static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>A name that no earlier run used: containers and stores outlive a test.</summary>
    public static string Name(string name) => name + "-" + Run;

    public static RSACryptoServiceProvider Key(string container) =>
        new RSACryptoServiceProvider(2048, new CspParameters((int)ProviderType, Provider, container) { KeyNumber = 1 })
        { PersistKeyInCsp = true };

    /// <summary>A certificate signed by its own key, or by the issuer's key, with the key-provider property set
    /// (the key is the container's exchange key; keySpec is what the property names).</summary>
    public static X509Certificate2 Make(string container, string subject, int serial, DateTimeOffset notBefore,
        DateTimeOffset notAfter, X509Certificate2 issuer = null, string issuerContainer = null, uint keySpec = 1)
    {
        using RSACryptoServiceProvider key = Key(container);
        var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using RSACryptoServiceProvider signer = issuerContainer == null ? null : Key(issuerContainer);
        X509Certificate2 cert = request.Create(issuer?.SubjectName ?? request.SubjectName,
            X509SignatureGenerator.CreateForRSA(signer ?? key, RSASignaturePadding.Pkcs1), notBefore, notAfter,
            new byte[] { (byte)serial });
        var info = new CryptoAPI.CRYPT_KEY_PROV_INFO
        {
            pwszContainerName = container, pwszProvName = Provider, dwProvType = ProviderType, dwKeySpec = keySpec
        };
        IntPtr pInfo = Marshal.AllocHGlobal(Marshal.SizeOf(info));
        Marshal.StructureToPtr(info, pInfo, false);
        Assert.True(CryptoAPI.CertSetCertificateContextProperty(cert.Handle,
            (uint)CertSetContextProperty.CERT_KEY_PROV_INFO_PROP_ID, 0, pInfo));
        Marshal.DestroyStructure(pInfo, typeof(CryptoAPI.CRYPT_KEY_PROV_INFO));
        Marshal.FreeHGlobal(pInfo);
        return cert;
    }

    public static X509Certificate2 Make(string container, string subject) =>
        Make(container, subject, 1, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));

    /// <summary>A CertContext on the certificate, with its private key acquired.</summary>
    public static CertContext Context(X509Certificate2 cert)
    {
        var context = new CertContext();
        Assert.Equal("", context.InitFromCertificate(cert));
        Assert.Equal("", context.InitPrivateKey(false, ""));
        return context;
    }

    public static void AddToStore(string store, params X509Certificate2[] certs)
    {
        using var s = new X509Store(store, StoreLocation.CurrentUser);
        s.Open(OpenFlags.ReadWrite);
        foreach (var cert in certs) s.Add(cert);
    }

    /// <summary>A DER CRL signed by the issuer's container, revoking the given serial numbers.</summary>
    public static byte[] Crl(X509Certificate2 issuer, string issuerContainer, int number, params int[] revoked)
    {
        var builder = new CertificateRevocationListBuilder();
        foreach (int serial in revoked)
            builder.AddEntry(new byte[] { (byte)serial }, DateTimeOffset.UtcNow.AddDays(-2));
        using RSACryptoServiceProvider key = Key(issuerContainer);
        DateTimeOffset thisUpdate = new DateTimeOffset(DateTime.UtcNow.Date.AddHours(number), TimeSpan.Zero);
        return builder.Build(issuer.SubjectName, X509SignatureGenerator.CreateForRSA(key, RSASignaturePadding.Pkcs1),
            number, thisUpdate.AddDays(7), HashAlgorithmName.SHA256,
            X509AuthorityKeyIdentifierExtension.CreateFromIssuerNameAndSerialNumber(issuer.IssuerName, issuer.SerialNumberBytes.Span), thisUpdate);
    }
}
