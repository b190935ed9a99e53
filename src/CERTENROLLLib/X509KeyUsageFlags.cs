/*
 * Key usage bits meant to be combined with OR, for example key cert sign plus CRL sign gives 4 | 2
 * = 6.
 */
namespace CERTENROLLLib
{
	public enum X509KeyUsageFlags
	{
		XCN_CERT_NO_KEY_USAGE = 0,
		XCN_CERT_DIGITAL_SIGNATURE_KEY_USAGE = 128,
		XCN_CERT_NON_REPUDIATION_KEY_USAGE = 64,
		XCN_CERT_KEY_ENCIPHERMENT_KEY_USAGE = 32,
		XCN_CERT_DATA_ENCIPHERMENT_KEY_USAGE = 16,
		XCN_CERT_KEY_AGREEMENT_KEY_USAGE = 8,
		XCN_CERT_KEY_CERT_SIGN_KEY_USAGE = 4,
		XCN_CERT_OFFLINE_CRL_SIGN_KEY_USAGE = 2,
		/// <summary>
		/// This name shares the value 2 with the offline CRL sign entry, so both stand for the same
		/// bit.
		/// </summary>
		XCN_CERT_CRL_SIGN_KEY_USAGE = 2,
		XCN_CERT_ENCIPHER_ONLY_KEY_USAGE = 1,
		XCN_CERT_DECIPHER_ONLY_KEY_USAGE = 32768
	}
}
