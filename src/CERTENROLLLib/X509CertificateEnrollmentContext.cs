/*
 * Enrollment context numbers: user, machine, and forced machine.
 */
namespace CERTENROLLLib
{
	public enum X509CertificateEnrollmentContext
	{
		ContextUser = 1,
		ContextMachine = 2,
		ContextAdministratorForceMachine = 3
	}
}
