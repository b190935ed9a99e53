using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	/// <summary>
	/// Creatable object of IObjectId.
	/// </summary>
	[ComImport, Guid("728AB300-217D-11DA-B2A4-000E7BBB2B09"), CoClass(typeof(object)), TypeIdentifier]
	public interface CObjectId : IObjectId
	{
	}
}
