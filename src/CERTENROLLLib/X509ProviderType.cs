namespace CERTENROLLLib
{
	/// <summary>
	/// The CSP type; other types are passed as their number.
	/// </summary>
	public enum X509ProviderType
	{
		XCN_PROV_NONE = 0,
		XCN_PROV_RSA_FULL = 1,
		XCN_PROV_RSA_AES = 24
	}
}
