using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	/// <summary>
	/// The extension list of a request; Add appends one encoded extension.
	/// </summary>
	[ComImport, Guid("728AB30E-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier]
	public interface CX509Extensions
	{
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Add([In][MarshalAs(UnmanagedType.Interface)] CX509Extension pVal);
	}
}
