using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	/// <summary>
	/// Creatable object of IX500DistinguishedName.
	/// </summary>
	[ComImport, Guid("728AB303-217D-11DA-B2A4-000E7BBB2B09"), CoClass(typeof(object)), TypeIdentifier]
	public interface CX500DistinguishedName : IX500DistinguishedName
	{
	}
}
