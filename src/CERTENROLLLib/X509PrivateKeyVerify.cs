/*
 * Choices for IX509PrivateKey.Verify, from zero (none) to four (allow UI).
 */
namespace CERTENROLLLib
{
	public enum X509PrivateKeyVerify
	{
		VerifyNone = 0,
		VerifySilent = 1,
		VerifySmartCardNone = 2,
		VerifySmartCardSilent = 3,
		VerifyAllowUI = 4
	}
}
