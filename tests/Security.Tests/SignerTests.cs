using System.Security.Cryptography.X509Certificates;
using NCryptoAPI;

/// <summary>
/// PKCS#7 signed messages. Wine's crypt32 gives no output for a streamed signed message
/// and cannot add a signer to a decoded one, so what is tested here is what runs under Wine.
/// </summary>
public class SignerTests
{
    static readonly string Container = TestCerts.Name("signer");
    static readonly X509Certificate2 Cert = TestCerts.Make(Container, "CN=Signer");
    static readonly byte[] Data = new byte[10000];

    [Fact]
    public void StreamedSigningFeedsEveryChunkWithCrlsAndSigningTime()
    {
        using CertContext context = TestCerts.Context(Cert);
        var signer = new Signer();
        signer.SetCRLsList(new List<CRL> { new CRL(TestCerts.Crl(Cert, Container, 1, 3, 4)) });
        Assert.Equal("", signer.CreateSignStream(context, TestCerts.Sha256Oid, new MemoryStream(Data), (uint)Data.Length,
            new MemoryStream(), false, true));
        // Three chunks of at most 4 KiB: the last one starts at 8192 of 10000 bytes.
        Assert.Equal(82, signer.progress);
    }

    [Fact]
    public void UnknownHashMissingKeyAndNoSignedMessageGiveErrorTexts()
    {
        using CertContext context = TestCerts.Context(Cert);
        Assert.Contains("CryptMsgOpenToEncode", new Signer().CreateSign(context, "1.2.3.4.5", Data, out byte[] sign, false, true));
        Assert.Null(sign);

        using var noKey = new CertContext();
        Assert.Equal("", noKey.InitFromCertificate(Cert));
        Assert.Contains("CryptMsgOpenToEncode", new Signer().CreateSign(noKey, TestCerts.Sha256Oid, Data, out sign, true, false));

        // The property names a signature key that the container lacks, so the final update fails; empty content
        // gets its final update too.
        using CertContext noSignatureKey = TestCerts.Context(TestCerts.Make(TestCerts.Name("nosigkey"), "CN=No Signature Key", 1,
            DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30), keySpec: 2));
        Assert.Contains("CryptMsgUpdate", new Signer().CreateSign(noSignatureKey, TestCerts.Sha256Oid, new byte[0], out sign, false, false));

        Assert.Contains("CryptMsgUpdate", new Signer().AddSign(context, TestCerts.Sha256Oid, new byte[] { 1, 2, 3 }, Data,
            out byte[] result, false, false));
        Assert.Null(result);
    }
}
