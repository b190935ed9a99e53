/*
 * Opens a named system certificate store and lets callers list, add and delete CRLs in it through
 * CryptoAPI. The store handle is null until Open runs, so CRLs and Add need Open first. Close
 * disposes the handle, after which those members cannot use it. Failures of the native calls raise
 * exceptions carrying the Win32 error code and its system message.
 */
using System;
using System.Runtime.InteropServices;
using LicenseLib;
using System.Collections.Generic;

namespace NCryptoAPI
{
    /// <summary>
    /// Класс хранилища списков отзыва
    /// </summary>
    public class CRLStore
    {
        /// <summary>
        /// Буфер дескриптора хранилища
        /// </summary>
        SafeHandles.CertStoreSafeHandle hStore;

        /// <summary>
        /// Имя хранилища
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// Списки отзыва в хранилище
        /// </summary>
        public List<CRL> CRLs
        {
            get
            {
                // CertEnumCRLsInStore frees the context passed in as the previous one. Each CRL
                // therefore duplicates the context in its constructor before the loop advances, so
                // every CRL in the list holds its own reference.
                List<CRL> crls = new List<CRL>();
                IntPtr pCRL = CryptoAPI.CertEnumCRLsInStore(hStore.Handle, IntPtr.Zero);
                while (pCRL != IntPtr.Zero)
                {
                    CRL crl = new CRL(pCRL);
                    crls.Add(crl);

                    pCRL = CryptoAPI.CertEnumCRLsInStore(hStore.Handle, pCRL);
                }
                return crls;
            }
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="StoreName">Имя хранилища</param>
        public CRLStore(string StoreName)
        {
            this.StoreName = StoreName;
        }
        /// <summary>
        /// Открытие хранилища
        /// </summary>
        public void Open()
        {
            // A null provider handle lets CertOpenSystemStore choose the default provider, and the
            // store is then opened by name.
            hStore = new SafeHandles.CertStoreSafeHandle(CryptoAPI.CertOpenSystemStore(IntPtr.Zero, StoreName));
            if (hStore.IsInvalid)
            {
                int error = Marshal.GetLastWin32Error();
                throw new Exception(string.Format(LicenseOperations.StringDeCrypt("258ac952-ab65-47dc-9b64-9848478ab639", "AMDuj/DH66MjRsrWj1yQpbsC6LeL1mDkftcsQz6gkOcFEDStRAHHLOyyZYojqQcC"), error, WinErrors.GetSystemMessage(error)));
            }
        }
        /// <summary>
        /// Добавление списка в хранилище
        /// </summary>
        /// <param name="crl">Добавляемый список</param>
        public void Add(CRL crl)
        {
            // Adds the CRL's context to the store; the store takes its own copy, and the CRL
            // object keeps its handle.
            if (!CryptoAPI.CertAddCRLContextToStore(hStore.Handle, crl.Handle, 4u, IntPtr.Zero))
            {
                int error = Marshal.GetLastWin32Error();
                throw new Exception(string.Format(LicenseOperations.StringDeCrypt("258ac952-ab65-47dc-9b64-9848478ab639", "KqgERuEg0UKZLmNkwlrBR0k1z2jI6kdFSIQYclprMPcJgTFR6eHEA/DWVWkBXmMZ"), error, WinErrors.GetSystemMessage(error)));
            }
        }
        /// <summary>
        /// Удаление списка из хранилища
        /// </summary>
        /// <param name="crl">Удаляемый список</param>
        public void Remove(CRL crl)
        {
            // CertDeleteCRLFromStore frees the context it is given. Suppressing the safe handle's
            // finalizer stops that context from being released a second time later. After this
            // call, the CRL object should no longer be used.
            GC.SuppressFinalize(crl.SafeCRLcontext);
            if (!CryptoAPI.CertDeleteCRLFromStore(crl.Handle))
            {
                int error = Marshal.GetLastWin32Error();
                throw new Exception(string.Format(LicenseOperations.StringDeCrypt("258ac952-ab65-47dc-9b64-9848478ab639", "Jo3/SwANEqHZevPCrdNNG6dSJ358F6hI7H2TegG/a5q50aON98dmeyWpmCLDB6v9"), error, WinErrors.GetSystemMessage(error)));
            }
        }
        /// <summary>
        /// Закрытие хранилища
        /// </summary>
        public void Close()
        {
            // Releases the store handle; Open must be called again before any further use.
            hStore.Dispose();
        }
    }
}
