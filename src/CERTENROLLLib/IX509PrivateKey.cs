/*
 * Describes the CertEnroll private-key COM object to the runtime. Each member is an InternalCall
 * stub that the runtime turns into a COM call through the vtable in declaration order, so members
 * must stay in this order. Strings cross as BSTRs that the marshaler allocates and frees, and
 * CspInformations crosses as an interface pointer. ProviderType and KeySpec take X509ProviderType
 * and X509KeySpec values, so the provider type 24 and the key number 1 used in Program map onto
 * XCN_PROV_RSA_AES and XCN_AT_KEYEXCHANGE.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	/// <summary>
	/// The key pair in a CSP container. Set the container and provider before Open or Create; Existing tells whether Verify found the container.
	/// </summary>
	[ComImport, Guid("728AB30C-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier]
	public interface IX509PrivateKey
	{
		/// <summary>
		/// Opens the key already held in the container named by ContainerName, under the provider
		/// given by ProviderName and ProviderType.
		/// </summary>
		[DispId(1610743808)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Open();

		/// <summary>
		/// Makes a new key pair described by Length, KeySpec, ExportPolicy, KeyUsage and
		/// MachineContext, so set those first.
		/// </summary>
		[DispId(1610743809)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Create();

		/// <summary>
		/// The argument picks how far the check may involve the user, from VerifyNone to
		/// VerifyAllowUI.
		/// </summary>
		[DispId(1610743812)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Verify([In] X509PrivateKeyVerify VerifyType);

		[DispId(1610743815)]
		string ContainerName
		{
			// The marshaler copies the returned BSTR into a managed string and frees the native
			// one.
			[DispId(1610743815)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(1610743815)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// A list of candidate providers, passed and returned as a COM interface pointer.
		/// </summary>
		[DispId(1610743818)]
		CCspInformations CspInformations
		{
			[DispId(1610743818)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[DispId(1610743818)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}

		[DispId(1610743820)]
		string ProviderName
		{
			[DispId(1610743820)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(1610743820)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(1610743821)]
		X509ProviderType ProviderType
		{
			[DispId(1610743821)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[DispId(1610743821)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}

		[DispId(1610743824)]
		X509KeySpec KeySpec
		{
			[DispId(1610743824)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[DispId(1610743824)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}

		/// <summary>
		/// Key size in bits, for example 2048 for an RSA key.
		/// </summary>
		[DispId(1610743825)]
		int Length
		{
			[DispId(1610743825)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[DispId(1610743825)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}

		[DispId(1610743826)]
		X509PrivateKeyExportFlags ExportPolicy
		{
			[DispId(1610743826)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[DispId(1610743826)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}

		[DispId(1610743827)]
		X509PrivateKeyUsageFlags KeyUsage
		{
			[DispId(1610743827)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[DispId(1610743827)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}

		/// <summary>
		/// True places the container in the machine key set, false in the current user's.
		/// </summary>
		[DispId(1610743829)]
		bool MachineContext
		{
			[DispId(1610743829)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
			[DispId(1610743829)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			[param: In]
			set;
		}

		[DispId(1610743835)]
		bool Existing
		{
			[DispId(1610743835)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}
	}
}
