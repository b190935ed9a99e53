using System.Security.Cryptography.X509Certificates;
using NCryptoAPI;
using NCryptoAPI.Implements;

/// <summary>
/// Finding a recipient's certificate in the listed stores. Wine's crypt32 cannot stream
/// enveloped messages, so encryption and decryption give no output here.
/// </summary>
public class EnvelopeTests
{
    static readonly string CaContainer = TestCerts.Name("loader-ca");
    static readonly X509Certificate2 Ca = TestCerts.Make(CaContainer, "CN=Loader CA");

    static X509Certificate2 Issued(string subject) =>
        TestCerts.Make(TestCerts.Name("loader"), subject, 7, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30), Ca, CaContainer);

    [Fact]
    public void LoaderTakesTheCertificateFromTheFirstListedStoreThatHasIt()
    {
        string first = TestCerts.Name("first"), second = TestCerts.Name("second"), empty = TestCerts.Name("empty");
        X509Certificate2 inFirst = Issued("CN=In First"), inSecond = Issued("CN=In Second");
        TestCerts.AddToStore(first, inFirst);
        TestCerts.AddToStore(second, inSecond);

        Assert.Equal(inFirst.Thumbprint, new DefaultCertLoader(new List<string> { empty, first, second }).GetCert(Ca.Subject, "07").Thumbprint);
        Assert.Equal(inSecond.Thumbprint, new DefaultCertLoader(new List<string> { second, first }).GetCert(Ca.Subject, "07").Thumbprint);
    }

    [Fact]
    public void LoaderGivesNullWhenNoListedStoreHasTheCertificate()
    {
        string store = TestCerts.Name("other");
        TestCerts.AddToStore(store, Issued("CN=Other"));
        var loader = new DefaultCertLoader(new List<string> { store });
        Assert.Null(loader.GetCert(Ca.Subject, "08"));
        Assert.Null(loader.GetCert("CN=Unknown CA", "07"));

        var decrypt = new CryptDecryptData();
        decrypt.InitStores(new List<string> { store });
        // A message that is not enveloped stops at its first update.
        Assert.Contains("CryptMsgUpdate", decrypt.DecryptMessage(new byte[] { 0x30, 0x03, 0x02, 0x01, 0x01 }, out byte[] message));
        Assert.Null(message);
    }

    /// <summary>A stream that throws once it has been read at its end a hundred times, so that a read loop that never
    /// stops fails instead of hanging.</summary>
    class ShortStream(byte[] data) : MemoryStream(data)
    {
        int readsAtEnd;

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = base.Read(buffer, offset, count);
            if (read == 0 && ++readsAtEnd > 100) throw new InvalidOperationException("read at its end for ever");
            return read;
        }
    }

    [Fact]
    public void InputShorterThanItsStatedLengthStopsWithAnError()
    {
        Assert.Equal(new EndOfStreamException().Message,
            new CryptDecryptData().DecryptMessageStream(new ShortStream(new byte[3]), 10, new MemoryStream()));
    }
}
