using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	/// <summary>
	/// One object identifier, given as a dotted value or looked up by algorithm name.
	/// </summary>
	[ComImport, Guid("728AB300-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier]
	public interface IObjectId
	{
		[DispId(1610743809)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InitializeFromValue([In][MarshalAs(UnmanagedType.BStr)] string strValue);

		[DispId(1610743810)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void InitializeFromAlgorithmName([In] ObjectIdGroupId GroupId, [In] ObjectIdPublicKeyFlags KeyFlags, [In] AlgorithmFlags AlgFlags, [In][MarshalAs(UnmanagedType.BStr)] string strAlgorithmName);
	}
}
