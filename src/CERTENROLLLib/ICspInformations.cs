/*
 * COM collection of CCspInformation objects. It can be walked through IEnumerable, ItemByIndex is
 * its default member, and Add takes each entry as a COM interface pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTENROLLLib
{
	[ComImport, Guid("728AB308-217D-11DA-B2A4-000E7BBB2B09"), TypeIdentifier, DefaultMember("ItemByIndex")]
	public interface ICspInformations : IEnumerable
	{
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void Add([In][MarshalAs(UnmanagedType.Interface)] CCspInformation pVal);
	}
}
