/*
 * Group argument of IObjectId.InitializeFromAlgorithmName; zero searches any group.
 */
namespace CERTENROLLLib
{
	public enum ObjectIdGroupId
	{
		XCN_CRYPT_ANY_GROUP_ID = 0,
		XCN_CRYPT_HASH_ALG_OID_GROUP_ID = 1
	}
}
