using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using NCryptoAPI;

/// <summary>
/// Reading a CRL and keeping CRLs in a system store.
/// </summary>
public class CrlTests
{
    static readonly string CaContainer = TestCerts.Name("crl-ca");
    static readonly X509Certificate2 Ca = TestCerts.Make(CaContainer, "CN=Test CRL CA, O=Security Tests");
    static readonly string OtherCaContainer = TestCerts.Name("crl-ca-other");
    static readonly X509Certificate2 OtherCa = TestCerts.Make(OtherCaContainer, "CN=Other CRL CA, O=Security Tests");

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
        Assert.Equal(new[] { ThisUpdate(3), ThisUpdate(4) }, store.CRLs.Select(crl => crl.ThisUpdate.ToUniversalTime()).OrderBy(t => t));
        store.Close();
    }

    [Fact]
    public void StoreRemovesAListTakenFromCRLs()
    {
        var store = new CRLStore(TestCerts.Name("crl-remove"));
        store.Open();
        store.Add(new CRL(TestCerts.Crl(Ca, CaContainer, 5, 9)));
        store.Add(new CRL(TestCerts.Crl(OtherCa, OtherCaContainer, 6, 10)));
        // Wine's Collection_deleteCRL releases the store's inner context of the removed list once
        // more than it holds, so the list's last release would write to freed memory. A second
        // listing holds one more reference to it and is never released in this run.
        store.CRLs.ForEach(crl => GC.SuppressFinalize(crl.SafeCRLcontext));

        store.Remove(store.CRLs.Single(crl => crl.ThisUpdate.ToUniversalTime() == ThisUpdate(5)));
        Assert.Equal(new[] { ThisUpdate(6) }, store.CRLs.Select(crl => crl.ThisUpdate.ToUniversalTime()));
        store.Close();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void AddAndList(CRLStore store)
    {
        Assert.Empty(store.CRLs);
        store.Add(new CRL(TestCerts.Crl(Ca, CaContainer, 3, 5, 6)));
        // Wine reads a written store back with CERT_STORE_ADD_REPLACE_EXISTING, which keeps one
        // CRL per issuer, so the two lists come from two issuers.
        store.Add(new CRL(TestCerts.Crl(OtherCa, OtherCaContainer, 4, 7, 8)));

        List<CRL> listed = store.CRLs;
        Assert.Equal(new[] { (Ca.SubjectName.Name, ThisUpdate(3)), (OtherCa.SubjectName.Name, ThisUpdate(4)) },
            listed.Select(crl => (crl.Issuer.Name, crl.ThisUpdate.ToUniversalTime())).OrderBy(pair => pair.Item2));
    }
}
