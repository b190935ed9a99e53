using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CERTCLILib
{
    /// <summary>
    /// The ICertConfig interface exposes methods that enable access to the 
    /// certification authority (CA)  configuration names available on the client 
    /// computer and to obtain information about the selected configuration.
    /// </summary>
    [ComImport]
    [Guid("372fce34-4324-11d0-8810-00a0c903b83c")]
    [TypeIdentifier]
    public interface ICertConfig
    {
        /// <summary>
        /// Returns a CA configuration string, which Submit and RetrievePending take as strConfig.
        /// Flags controls how the CA is chosen.
        /// </summary>
        [DispId(1610743811)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        String GetConfig([In, MarshalAs(UnmanagedType.I4)] Int32 Flags);
    }
}
