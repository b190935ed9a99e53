/*
 * COM interface for the enhanced key usage extension. InitializeEncode takes a CObjectIds
 * collection of usage identifiers and encodes it as the extension value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	[ComImport, TypeIdentifier, Guid("728AB310-217D-11DA-B2A4-000E7BBB2B09")]
	public interface IX509ExtensionEnhancedKeyUsage : IX509Extension
	{
		[DispId(1610809344)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InitializeEncode([In][MarshalAs(UnmanagedType.Interface)] CObjectIds pValue);
	}
}
