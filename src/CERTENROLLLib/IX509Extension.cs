using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	/// <summary>
	/// Base of the extension objects that a request's extension list holds.
	/// </summary>
	[ComImport, Guid("728AB30D-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier]
	public interface IX509Extension
	{
	}
}
