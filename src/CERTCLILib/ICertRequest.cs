/*
 * Declares the managed COM view of the CA request object. A request string is sent to a CA
 * configuration, or an earlier request is polled by its id. Status, request id, disposition
 * message and certificate are then read back from the same object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace CERTCLILib
{
    /// <summary>
    /// The ICertRequest interface exposes methods that allow a client application to 
    /// request a certificate from a certification authority (CA).
    /// </summary>
    [ComImport()]
    [Guid("014e4840-5523-11d0-8812-00a0c903b83c")]
    [TypeIdentifier]
    public interface ICertRequest
    {
        /// <summary>
        /// Flags, request text, attribute text and configuration string are passed as a 32-bit
        /// integer and BSTRs. The returned integer is the request's disposition.
        /// </summary>
        [DispId(1610743808)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Int32 Submit([In, MarshalAs(UnmanagedType.I4)] Int32 Flags, [In, MarshalAs(UnmanagedType.BStr)] String strRequest, [In, MarshalAs(UnmanagedType.BStr)] String strAttributes, [In, MarshalAs(UnmanagedType.BStr)] String strConfig);

        /// <summary>
        /// Polls an earlier request, using the id that GetRequestId reported, against a
        /// configuration string.
        /// </summary>
        [DispId(1610743809)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Int32 RetrievePending([In, MarshalAs(UnmanagedType.I4)] Int32 RequestId, [In, MarshalAs(UnmanagedType.BStr)] String strConfig);

        [DispId(1610743810)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Int32 GetLastStatus();

        [DispId(1610743811)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        Int32 GetRequestId();

        [DispId(1610743812)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        String GetDispositionMessage();

        /// <summary>
        /// Flags choose the encoding of the returned certificate text.
        /// </summary>
        [DispId(1610743814)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        String GetCertificate([In, MarshalAs(UnmanagedType.I4)] Int32 Flags);
    }
}
