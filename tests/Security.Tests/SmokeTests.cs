using NCryptoAPI;
using Xunit;
public class SmokeTests
{
    [Fact]
    public void Works()
    {
        var ctx = new CertContext();
        Assert.Equal("", ctx.InitProvider(null, "Microsoft Enhanced RSA and AES Cryptographic Provider", 24, 0xF0000000));
        var hash = new Hash();
        Assert.Equal("", hash.GetHash(ctx, 0x800c, new byte[] { 1, 2, 3 }, out var d));
        Assert.Equal(System.Security.Cryptography.SHA256.HashData(new byte[] { 1, 2, 3 }), d);
    }
}
