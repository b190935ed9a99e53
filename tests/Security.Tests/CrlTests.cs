using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using NCryptoAPI;

/// <summary>
/// Issue 4: reading a CRL and keeping CRLs in a system store.
/// </summary>
public class CrlTests
{
    static readonly string CaContainer = TestCerts.Name("crl-ca");
    static readonly X509Certificate2 Ca = TestCerts.Make(CaContainer, "CN=Test CRL CA, O=Security Tests");

    static DateTime ThisUpdate(int number) => DateTime.UtcNow.Date.AddHours(number);

    [Fact]
    public void CrlFromBytesGivesIssuerDatesAndRawData()
    {
        byte[] bytes = TestCerts.Crl(Ca, CaContainer, 1, 5, 6, 7);
        var crl = new CRL(bytes);
        Assert.Equal(Ca.SubjectName.Name, crl.Issuer.Name);
        Assert.Equal(ThisUpdate(1), crl.ThisUpdate.ToUniversalTime());
        Assert.Equal(ThisUpdate(1).AddDays(7), crl.NextUpdate.ToUniversalTime());
        Assert.Equal(bytes, crl.RawData);
    }

    [Fact]
    public void BytesThatAreNotACrlThrow()
    {
        Assert.ThrowsAny<Exception>(() => new CRL(new byte[] { 0x30, 0x03, 0x02, 0x01, 0x01 }));
        Assert.ThrowsAny<Exception>(() => new CRL(Ca.RawData));
    }

    // Remove is not run here: under Wine, deleting a CRL taken from a system store releases the
    // store's inner context twice (Collection_deleteCRL) and corrupts the process heap. Wine also
    // keeps only one of the two CRLs once the store is written, where Windows keeps both.
    [Fact]
    public void StoreAddsListsAndOpensAgain()
    {
        var store = new CRLStore(TestCerts.Name("crls"));
        store.Open();
        AddAndList(store);
        store.Close();
        // Wine writes a system store when its last context is freed; the CRLs listed above hold
        // contexts until they are collected.
        GC.Collect();
        GC.WaitForPendingFinalizers();

        store.Open();
        List<CRL> kept = store.CRLs;
        Assert.NotEmpty(kept);
        Assert.All(kept, crl => Assert.Contains(crl.NextUpdate.ToUniversalTime(), new[] { ThisUpdate(3), ThisUpdate(4) }.Select(t => t.AddDays(7))));
        store.Close();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void AddAndList(CRLStore store)
    {
        Assert.Empty(store.CRLs);
        store.Add(new CRL(TestCerts.Crl(Ca, CaContainer, 3, 5, 6)));
        store.Add(new CRL(TestCerts.Crl(Ca, CaContainer, 4, 7, 8)));

        List<CRL> listed = store.CRLs;
        Assert.All(listed, crl => Assert.Equal(Ca.SubjectName.Name, crl.Issuer.Name));
        Assert.Equal(new[] { ThisUpdate(3), ThisUpdate(4) }, listed.Select(crl => crl.ThisUpdate.ToUniversalTime()).OrderBy(t => t));
    }
}
