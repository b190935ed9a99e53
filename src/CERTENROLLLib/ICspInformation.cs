/*
 * COM interface that fills a CspInformation object with the details of the provider named by the
 * BSTR passed to InitializeFromName.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	[ComImport, Guid("728AB307-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier]
	public interface ICspInformation
	{
		[DispId(1610743808)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InitializeFromName([In][MarshalAs(UnmanagedType.BStr)] string strName);
	}
}
