using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	/// <summary>
	/// Common base of the request objects. Encode builds the request from the properties set before it.
	/// </summary>
	[ComImport, Guid("728AB341-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier]
	public interface IX509CertificateRequest
	{
		[DispId(1610743809)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Encode();

		[DispId(1610743821)]
		CObjectId HashAlgorithm
		{
			[DispId(1610743821)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[DispId(1610743821)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}
	}
}
