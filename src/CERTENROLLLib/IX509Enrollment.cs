/*
 * COM interface that turns a certificate request into encoded request text. InitializeFromRequest
 * has to run first, because CreateRequest builds its output from that request. The certificate
 * friendly name is read and written as a BSTR.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace CERTENROLLLib
{
	[ComImport, Guid("728AB346-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier]
	public interface IX509Enrollment
	{
		[DispId(1610743810)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InitializeFromRequest([In][MarshalAs(UnmanagedType.Interface)] IX509CertificateRequest pRequest);

		/// <summary>
		/// When no encoding is passed, XCN_CRYPT_STRING_BASE64 is used and the result comes back as
		/// base64 text in a BSTR.
		/// </summary>
		[DispId(1610743811)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string CreateRequest([In] EncodingType Encoding = EncodingType.XCN_CRYPT_STRING_BASE64);

		[DispId(1610743825)]
		string CertificateFriendlyName
		{
			[DispId(1610743825)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(1610743825)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}
}
