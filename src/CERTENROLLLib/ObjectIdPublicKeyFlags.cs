/*
 * Public-key flag argument of IObjectId.InitializeFromAlgorithmName; zero restricts nothing.
 */
namespace CERTENROLLLib
{
	public enum ObjectIdPublicKeyFlags
	{
		XCN_CRYPT_OID_INFO_PUBKEY_ANY = 0
	}
}
