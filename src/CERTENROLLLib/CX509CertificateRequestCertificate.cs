/*
 * Declares a COM request interface, derived from IX509CertificateRequestPkcs10, that adds an
 * issuer name and a validity window. Each property's getter and setter share one DispId, and the
 * runtime implements them as calls into the COM object rather than as managed code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	/// <summary>
	/// A certificate request that Encode signs itself, giving a self-signed certificate when Issuer equals Subject.
	/// </summary>
	[ComImport, Guid("728AB343-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier]
	public interface CX509CertificateRequestCertificate : IX509CertificateRequestPkcs10
	{
		/// <summary>
		/// The name object is taken and returned as a COM interface pointer.
		/// </summary>
		[DispId(1610874881)]
		CX500DistinguishedName Issuer
		{
			[DispId(1610874881)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[DispId(1610874881)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}

		/// <summary>
		/// DateTime crosses as an OLE Automation DATE, which carries no DateTimeKind.
		/// </summary>
		[DispId(1610874882)]
		DateTime NotBefore
		{
			[DispId(1610874882)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[DispId(1610874882)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}

		[DispId(1610874883)]
		DateTime NotAfter
		{
			[DispId(1610874883)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[DispId(1610874883)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}
	}
}
