/*
 * COM collection of CObjectId values. It can be enumerated through IEnumerable, and ItemByIndex is
 * its default member. Add places one object identifier into the collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	[ComImport, DefaultMember("ItemByIndex"), TypeIdentifier, Guid("728AB301-217D-11DA-B2A4-000E7BBB2B09")]
	public interface IObjectIds : IEnumerable
	{
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Add([In][MarshalAs(UnmanagedType.Interface)] CObjectId pVal);
	}
}
