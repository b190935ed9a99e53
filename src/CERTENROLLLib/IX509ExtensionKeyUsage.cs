/*
 * COM interface for the key usage extension. InitializeEncode encodes OR-ed X509KeyUsageFlags
 * bits, for example 128 | 32 = 160.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	[ComImport, TypeIdentifier, Guid("728AB30F-217D-11DA-B2A4-000E7BBB2B09")]
	public interface IX509ExtensionKeyUsage : IX509Extension
	{
		[DispId(1610809344)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InitializeEncode([In] X509KeyUsageFlags UsageFlags);
	}
}
