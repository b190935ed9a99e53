using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	/// <summary>
	/// Creatable object of IX509Extension.
	/// </summary>
	[ComImport, Guid("728AB30D-217D-11DA-B2A4-000E7BBB2B09"), CoClass(typeof(object)), TypeIdentifier]
	public interface CX509Extension : IX509Extension
	{
	}
}
