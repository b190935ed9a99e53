/*
 * Wraps raw CryptoAPI handles and HGlobal memory in SafeHandle types so that the runtime frees
 * each one once, through the matching CryptoAPI close or free call or through Marshal.FreeHGlobal.
 * Each sealed type only chooses its release call, while the shared base takes ownership of the
 * pointer at construction and exposes it for interop. Zero and minus one count as invalid, so a
 * failed acquisition wrapped here is never released.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace NCryptoAPI.SafeHandles
{
    /// <summary>
    /// Общая основа буферов дескрипторов: владеет дескриптором и освобождает его своим вызовом
    /// </summary>
    public abstract class CryptoSafeHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// base(true) marks the handle as owned, so ReleaseHandle runs when the wrapper is disposed
        /// or finalized; without it the native object would not be freed.
        /// </summary>
        protected CryptoSafeHandle(IntPtr handle) : base(true)
        {
            SetHandle(handle);
        }

        /// <summary>
        /// Gives the raw pointer for P/Invoke calls; it refers to a live object only while this
        /// wrapper is neither disposed nor finalized.
        /// </summary>
        public IntPtr Handle
        {
            get { return handle; }
        }
    }

    public sealed class CertStoreSafeHandle : CryptoSafeHandle
    {
        public CertStoreSafeHandle(IntPtr handle) : base(handle) { }
        protected override bool ReleaseHandle() { return CryptoAPI.CertCloseStore(handle, 0); }
    }

    public sealed class CertContextSafeHandle : CryptoSafeHandle
    {
        public CertContextSafeHandle(IntPtr handle) : base(handle) { }
        protected override bool ReleaseHandle() { return CryptoAPI.CertFreeCertificateContext(handle); }
    }

    public sealed class CRLContextSafeHandle : CryptoSafeHandle
    {
        public CRLContextSafeHandle(IntPtr handle) : base(handle) { }
        protected override bool ReleaseHandle() { return CryptoAPI.CertFreeCRLContext(handle); }
    }

    public sealed class ProviderContextSafeHandle : CryptoSafeHandle
    {
        public ProviderContextSafeHandle(IntPtr handle) : base(handle) { }
        protected override bool ReleaseHandle() { return CryptoAPI.CryptReleaseContext(handle, 0); }
    }

    public sealed class KeySafeHandle : CryptoSafeHandle
    {
        public KeySafeHandle(IntPtr handle) : base(handle) { }
        protected override bool ReleaseHandle() { return CryptoAPI.CryptDestroyKey(handle); }
    }

    public sealed class HashSafeHandle : CryptoSafeHandle
    {
        public HashSafeHandle(IntPtr handle) : base(handle) { }
        protected override bool ReleaseHandle() { return CryptoAPI.CryptDestroyHash(handle); }
    }

    public sealed class MsgSafeHandle : CryptoSafeHandle
    {
        public MsgSafeHandle(IntPtr handle) : base(handle) { }
        protected override bool ReleaseHandle() { return CryptoAPI.CryptMsgClose(handle); }
    }

    /// <summary>
    /// Память, выделенная Marshal.AllocHGlobal
    /// </summary>
    public sealed class MemorySafeHandle : CryptoSafeHandle
    {
        public MemorySafeHandle(IntPtr handle) : base(handle) { }
        /// <summary>
        /// FreeHGlobal returns nothing, so success is reported unconditionally.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            Marshal.FreeHGlobal(handle);
            return true;
        }
    }
}
