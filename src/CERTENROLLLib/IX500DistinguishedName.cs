/*
 * COM interface that encodes a distinguished name string. NameFlags tells how the string is parsed
 * and falls back to XCN_CERT_NAME_STR_NONE when the caller leaves it out.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	[ComImport, TypeIdentifier, Guid("728AB303-217D-11DA-B2A4-000E7BBB2B09")]
	public interface IX500DistinguishedName
	{
		[DispId(1610743809)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Encode([In][MarshalAs(UnmanagedType.BStr)] string strName, [In] X500NameFlags NameFlags = X500NameFlags.XCN_CERT_NAME_STR_NONE);
	}
}
