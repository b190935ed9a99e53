/*
 * COM interface for a PKCS #10 request built on an existing private key. InitializeFromPrivateKey
 * sets the enrollment context, the key and the template name. After that, Subject can be assigned
 * and extensions added, and the request can be passed on as an IX509CertificateRequest.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	[ComImport, Guid("728AB342-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier]
	public interface IX509CertificateRequestPkcs10 : IX509CertificateRequest
	{
		[DispId(1610809345)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InitializeFromPrivateKey([In] X509CertificateEnrollmentContext Context, [In][MarshalAs(UnmanagedType.Interface)] IX509PrivateKey pPrivateKey, [In][MarshalAs(UnmanagedType.BStr)] string strTemplateName);

		[DispId(1610809357)]
		CX500DistinguishedName Subject
		{
			[DispId(1610809357)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[DispId(1610809357)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}

		/// <summary>
		/// X509Extensions is read-only, so extensions are added to the returned collection instead
		/// of a new collection being assigned.
		/// </summary>
		[DispId(1610809366)]
		CX509Extensions X509Extensions
		{
			[DispId(1610809366)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
