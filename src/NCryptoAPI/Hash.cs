/*
 * Computes a digest, signs a digest, or checks a signature over a byte array through the CryptoAPI
 * hash functions, using the provider and keys held by a CertContext. Each method takes the same
 * path: it creates a hash object on cert.hProv with the given algorithm id, hashes all of Data in
 * one CryptHashData call, and then either reads the value, signs it with cert.dwKeySpec, or
 * verifies it against cert.hPublicKey. The result is a string: empty on success, otherwise a
 * formatted message with the Win32 code and its system text, or the text of any caught exception.
 */
using System;
using System.Runtime.InteropServices;
using NCryptoAPI.SafeHandles;

namespace NCryptoAPI
{
    public class Hash
    {
        /// <summary>
        /// OutData is null after a failure in creating or hashing; after a failure in the final
        /// read it is already allocated to the reported size, so callers should test the returned
        /// string before using it.
        /// </summary>
        public string GetHash(CertContext cert, uint HashAlg, byte[] Data, out byte[] OutData)
        {
            OutData = null;
            HashSafeHandle hHash = null;
            try
            {
                IntPtr hashHandle = IntPtr.Zero;
                if (!CryptoAPI.CryptCreateHash(cert.hProv, HashAlg, IntPtr.Zero, 0, ref hashHandle))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptCreateHashError, code,
                        WinErrors.GetSystemMessage(code));
                }
                // Wrapping the raw handle right after creation lets the finally block release it
                // on every later return or exception; while hHash is still null, nothing is
                // disposed.
                hHash = new HashSafeHandle(hashHandle);
                // Data must not be null: Data.Length would throw, and the catch turns that into
                // the exception message.
                if (!CryptoAPI.CryptHashData(hHash.Handle, Data, (uint)Data.Length, 0))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptHashDataError, code,
                        WinErrors.GetSystemMessage(code));
                }
                // HP_HASHSIZE comes back as a 4-byte DWORD and is converted with BitConverter in
                // machine byte order; for SHA-1 it is 20, so OutData becomes 20 bytes.
                // HashDataLenLen serves twice, first as the buffer length 4 and then as the digest
                // size.
                byte[] HashDataLen = new byte[4];
                uint HashDataLenLen = 4;
                if (!CryptoAPI.CryptGetHashParam(hHash.Handle, CryptoAPI.HP_HASHSIZE, HashDataLen, ref HashDataLenLen, 0))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptGetHashParamError1, code,
                        WinErrors.GetSystemMessage(code));
                }
                HashDataLenLen = BitConverter.ToUInt32(HashDataLen, 0);
                OutData = new byte[(int)HashDataLenLen];
                if (!CryptoAPI.CryptGetHashParam(hHash.Handle, CryptoAPI.HP_HASHVAL, OutData, ref HashDataLenLen, 0))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptGetHashParamError2, code,
                        WinErrors.GetSystemMessage(code));
                }
                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                if (hHash != null)
                {
                    hHash.Dispose();
                }
            }
        }

        /// <summary>
        /// Sign is produced with the private key that cert.dwKeySpec selects in the same provider
        /// that created the hash, so cert.hProv must hold that key.
        /// </summary>
        public string SignHash(CertContext cert, uint HashAlg, byte[] Data, out byte[] Sign)
        {
            Sign = null;
            HashSafeHandle hHash = null;
            try
            {
                IntPtr hashHandle = IntPtr.Zero;
                if (!CryptoAPI.CryptCreateHash(cert.hProv, HashAlg, IntPtr.Zero, 0, ref hashHandle))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptCreateHashError, code,
                        WinErrors.GetSystemMessage(code));
                }
                hHash = new HashSafeHandle(hashHandle);
                if (!CryptoAPI.CryptHashData(hHash.Handle, Data, (uint)Data.Length, 0))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptHashDataError, code,
                        WinErrors.GetSystemMessage(code));
                }
                uint SignLen = 0;
                // The first CryptSignHash call passes a null buffer to learn the signature size in
                // SignLen, and the second call fills Sign; if that second call fails, Sign is
                // already allocated.
                if (!CryptoAPI.CryptSignHash(hHash.Handle, cert.dwKeySpec, null, 0, null, ref SignLen))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptSignHashError1, code,
                        WinErrors.GetSystemMessage(code));
                }
                Sign = new byte[SignLen];
                if (!CryptoAPI.CryptSignHash(hHash.Handle, cert.dwKeySpec, null, 0, Sign, ref SignLen))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptSignHashError2, code,
                        WinErrors.GetSystemMessage(code));
                }
                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                if (hHash != null)
                {
                    hHash.Dispose();
                }
            }
        }

        /// <summary>
        /// A signature that does not match is reported like any other failure, as a formatted error
        /// string rather than a separate value; a null Sign ends in the exception message.
        /// </summary>
        public string VerifySignHash(CertContext cert, uint HashAlg, byte[] Data, byte[] Sign)
        {
            HashSafeHandle hHash = null;
            try
            {
                IntPtr hashHandle = IntPtr.Zero;
                if (!CryptoAPI.CryptCreateHash(cert.hProv, HashAlg, IntPtr.Zero, 0, ref hashHandle))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptCreateHashError, code,
                        WinErrors.GetSystemMessage(code));
                }
                hHash = new HashSafeHandle(hashHandle);
                if (!CryptoAPI.CryptHashData(hHash.Handle, Data, (uint)Data.Length, 0))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptHashDataError, code,
                        WinErrors.GetSystemMessage(code));
                }
                if (!CryptoAPI.CryptVerifySignature(hHash.Handle, Sign, (uint)Sign.Length, cert.hPublicKey, null, 0))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(HashStrings.CryptVerifySignatureError, code,
                        WinErrors.GetSystemMessage(code));
                }
                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                if (hHash != null)
                {
                    hHash.Dispose();
                }
            }
        }
    }
}
