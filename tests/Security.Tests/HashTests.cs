/*
 * Tests CertContext, Hash and CryptoAPIUtils against keys and certificates made by TestCerts under
 * per-run names. Each test checks that a call returns the empty success text, or an error text
 * that names the failed CryptoAPI function, and that its out values are filled. Digests are
 * compared with .NET's SHA256, and signatures are checked through VerifySignHash.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using NCryptoAPI;

/// <summary>
/// A certificate's key and provider, hashing, signing a hash, stores and key containers.
/// </summary>
public class HashTests
{
    static readonly byte[] Data = Encoding.UTF8.GetBytes("data hashed and signed by the certificate's provider");

    [Fact]
    public void CertificateKeyAndProviderAreLoaded()
    {
        string container = TestCerts.Name("load");
        X509Certificate2 cert = TestCerts.Make(container, "CN=Load");
        using var context = new CertContext();
        Assert.Equal("", context.InitFromCertificate(cert));
        var info = new CryptoAPI.CRYPT_KEY_PROV_INFO();
        // GetProviderInfo reads back the key-provider property that TestCerts.Make set on the
        // certificate, so the container name and provider type must match those given there.
        Assert.Equal("", context.GetProviderInfo(ref info));
        Assert.Equal(container, info.pwszContainerName);
        Assert.Equal(TestCerts.ProviderType, info.dwProvType);
        Assert.Equal("", context.InitPrivateKey(false, ""));
        // Make writes 1, AT_KEYEXCHANGE, into the property, so that is the key spec the private
        // key is acquired with.
        Assert.Equal(1u, context.dwKeySpec);
        Assert.NotEqual(IntPtr.Zero, context.hPublicKey);

        using var provider = new CertContext();
        // InitProvider opens the same container by name alone, without any certificate.
        Assert.Equal("", provider.InitProvider(container, TestCerts.Provider, TestCerts.ProviderType, 0));
        Assert.NotEqual(IntPtr.Zero, provider.hProv);
    }

    [Fact]
    public void GetHashGivesTheDigestOfTheData()
    {
        using CertContext context = TestCerts.Context(TestCerts.Make(TestCerts.Name("hash"), "CN=Hash"));
        // The CSP digest is compared byte for byte with SHA256.HashData of the same data.
        Assert.Equal("", new Hash().GetHash(context, TestCerts.CALG_SHA_256, Data, out byte[] digest));
        Assert.Equal(SHA256.HashData(Data), digest);
    }

    [Fact]
    public void SignedHashVerifiesAndAChangedByteDoesNot()
    {
        using CertContext context = TestCerts.Context(TestCerts.Make(TestCerts.Name("sign"), "CN=Sign"));
        var hash = new Hash();
        Assert.Equal("", hash.SignHash(context, TestCerts.CALG_SHA_256, Data, out byte[] signature));
        Assert.Equal("", hash.VerifySignHash(context, TestCerts.CALG_SHA_256, Data, signature));

        // Flipping the lowest bit of one data byte, and then of one signature byte, must each make
        // verification fail with a text naming CryptVerifySignature.
        byte[] otherData = (byte[])Data.Clone();
        otherData[0] ^= 1;
        Assert.Contains("CryptVerifySignature", hash.VerifySignHash(context, TestCerts.CALG_SHA_256, otherData, signature));
        byte[] otherSignature = (byte[])signature.Clone();
        otherSignature[10] ^= 1;
        Assert.Contains("CryptVerifySignature", hash.VerifySignHash(context, TestCerts.CALG_SHA_256, Data, otherSignature));
    }

    [Fact]
    public void StoreGivesOnlyTimeValidCertificates()
    {
        string store = TestCerts.Name("valid");
        X509Certificate2 valid = TestCerts.Make(TestCerts.Name("valid"), "CN=Valid");
        // This certificate's validity ended thirty days ago, so getCertificatesFromStore must
        // leave it out and return exactly one certificate.
        X509Certificate2 expired = TestCerts.Make(TestCerts.Name("expired"), "CN=Expired", 2,
            DateTimeOffset.UtcNow.AddDays(-60), DateTimeOffset.UtcNow.AddDays(-30));
        TestCerts.AddToStore(store, valid, expired);

        X509Certificate2Collection found = CryptoAPIUtils.getCertificatesFromStore(store);
        Assert.Equal(valid.Thumbprint, Assert.Single(found).Thumbprint);
    }

    [Fact]
    public void PublicKeyBlobAndContainerListAreFilledBeforeTheirHiddenSuccessText()
    {
        string container = TestCerts.Name("blob");
        using CertContext context = TestCerts.Context(TestCerts.Make(container, "CN=Blob"));

        // The text is checked only for naming LicenseLib; the blob exported from the container
        // must equal the PubKeyBlob that CertContext holds.
        string result = CryptoAPIUtils.GetPublicKeyBlobFromContainer(container, TestCerts.Provider, TestCerts.ProviderType, out byte[] key);
        Assert.Contains("LicenseLib", result);
        Assert.Equal(context.PubKeyBlob, key);

        var containers = new List<string>();
        // containers is filled in place, and the freshly made container must be among the names
        // found.
        Assert.Contains("LicenseLib", CryptoAPIUtils.GetListContainers(context, containers));
        Assert.Contains(container, containers);
    }

    [Fact]
    public void MissingContainerAndMissingKeyPropertyGiveErrorTexts()
    {
        string missing = TestCerts.Name("missing");
        // The CryptAcquireContext error path: its text is hidden too, but no key is exported.
        CryptoAPIUtils.GetPublicKeyBlobFromContainer(missing, TestCerts.Provider, TestCerts.ProviderType, out byte[] key);
        // No key is exported for a container that does not exist, so the out value stays null.
        Assert.Null(key);
        Assert.Contains("CryptAcquireContext", new CertContext().InitProvider(missing, TestCerts.Provider, TestCerts.ProviderType, 0));

        X509Certificate2 withProperty = TestCerts.Make(TestCerts.Name("noprop"), "CN=No Property");
        using var context = new CertContext();
        // Loading from RawData gives a new context without the key-provider property set on the
        // original, so InitFromCertificate succeeds while both lookups below fail.
        Assert.Equal("", context.InitFromCertificate(X509CertificateLoader.LoadCertificate(withProperty.RawData)));
        var info = new CryptoAPI.CRYPT_KEY_PROV_INFO();
        Assert.Contains("CertGetCertificateContextProperty", context.GetProviderInfo(ref info));
        Assert.Contains("CryptAcquireCertificatePrivateKey", context.InitPrivateKey(false, ""));
    }
}
