/*
 * Encrypts and decrypts CMS enveloped messages through the CryptoAPI streaming message functions.
 * Input goes to CryptMsgUpdate in fixed-size chunks, and output comes back through a callback that
 * writes to the stream field. The byte-array methods wrap their data in memory streams and hand it
 * to the stream methods. Decryption feeds chunks until the envelope header is decoded, picks a key
 * from the stores set by InitStores or from the caller, and issues the decrypt control.
 * GetRecipients decodes only far enough to list recipients. Because stream and progress are shared
 * fields, one instance can run only one operation at a time.
 */
namespace NCryptoAPI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;
    using LicenseLib;
    using Models;
    using SafeHandles;
    using Implements;
    using static NCryptoAPI.CryptoAPI;
    public class CryptDecryptData : IDisposable
    {
        /// <summary>
        /// Target of StreamOutputCallback. Each encrypt or decrypt method points it at its own
        /// output stream before opening the message, and the callback writes to whichever stream
        /// was set last.
        /// </summary>
        Stream stream;
        /// <summary>
        /// Held in a field so the delegate stays reachable for as long as native code may call the
        /// function pointer marshaled from CMSG_STREAM_INFO. A delegate that is only a local could
        /// be collected while CryptoAPI still calls back into it.
        /// </summary>
        StreamOutputCallbackDelegate outputDelegate;
        /// <summary>
        /// Store names handed to DefaultCertLoader when the recipient's certificate is looked up
        /// automatically. InitStores sets them, so it has to run before that DecryptMessageStream
        /// overload.
        /// </summary>
        List<string> NameStores;
        /// <summary>
        /// Written before each chunk by the encrypt and decrypt loops, with values from 1 to 100.
        /// GetRecipients leaves it unchanged.
        /// </summary>
        public int progress { get; set; }
        const uint CMSG_ENVELOPED = 3;
        const uint CMSG_CTRL_DECRYPT = 2;
        const uint CMSG_ENVELOPE_ALGORITHM_PARAM = 15;
        const uint CMSG_RECIPIENT_COUNT_PARAM = 17;
        const uint CMSG_RECIPIENT_INFO_PARAM = 19;
        /// <summary>
        /// The combined certificate and PKCS #7 encoding type passed to every CryptMsgOpenToEncode
        /// and CryptMsgOpenToDecode call in this class.
        /// </summary>
        uint Encoding = X509_ASN_ENCODING | PKCS_7_ASN_ENCODING;
        public CryptDecryptData()
        {
            // Assigned once in the constructor, so every operation passes the same delegate
            // instance to native code.
            outputDelegate = StreamOutputCallback;
        }

        /// <summary>
        /// Frees a block from Marshal.AllocHGlobal. It skips pointers that were never allocated, so
        /// the finally blocks can call it unconditionally.
        /// </summary>
        void FreePtr(IntPtr ptr)
        {
            if (ptr != IntPtr.Zero)
                Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Releases memory that Marshal.StructureToPtr allocated for the structure's fields, such
        /// as marshaled strings. It must run before FreePtr frees the block that holds those field
        /// pointers.
        /// </summary>
        void FreeStructure(IntPtr ptr, Type type)
        {
            if (ptr != IntPtr.Zero)
                Marshal.DestroyStructure(ptr, type);
        }

        /// <summary>
        /// Only stores the list; nothing is opened or checked here. The return value follows the
        /// same convention as the other methods.
        /// </summary>
        public string InitStores(List<string> NameStores)
        {
            this.NameStores = NameStores;
            return Messages.Library_init();
        }
        public string EncryptMessage(CertContext Sender, List<CertContext> Receivers, string szOIDAlg,
            byte[] Mess, out byte[] CryptMess)
        {
            // CryptMess stays null on every failure path, so callers must check the returned
            // string before using it.
            CryptMess = null;
            MemoryStream Fs = null;
            MemoryStream Fe = null;
            try
            {
                Fs = new MemoryStream(Mess);
                Fe = new MemoryStream();

                // The whole array is the input, so its length is the content size. The stream
                // method returns a null or empty string on success.
                string res = EncryptMessageStream(Sender, Receivers, szOIDAlg, Fs, (uint)Mess.Length, Fe);
                if (!string.IsNullOrEmpty(res))
                    return res;

                CryptMess = Fe.ToArray();
                return Messages.Library_init();
            }
            catch (Exception ex)
            {
                // Exceptions become the returned message, so this method reports failures through
                // the returned string rather than by throwing.
                return ex.Message;
            }
            finally
            {
                Fs?.Dispose();
                Fe?.Dispose();
            }
        }

        /// <summary>
        /// CryptoAPI calls this with each piece of encoded or decrypted output. The data is copied
        /// out of native memory at once, because the pointer is only valid for the duration of the
        /// call. Returning true tells CryptoAPI to continue.
        /// </summary>
        bool StreamOutputCallback(IntPtr pvArg, IntPtr pbData, int cbData, bool fFinal)
        {
            byte[] data = new byte[cbData];
            Marshal.Copy(pbData, data, 0, cbData);
            stream.Write(data, 0, cbData);
            return true;
        }

        /// <summary>
        /// The loop keeps calling Read until the buffer is full, since a single Read may return
        /// fewer bytes than asked for; it throws EndOfStreamException if the stream ends first.
        /// </summary>
        public void ReadBuffFromStream(Stream stream, byte[] buff)
        {
            // The buffer's length decides how many bytes are read. This is why callers shrink the
            // buffer to the exact tail size before the last chunk.
            int len = buff.Length;
            int AllRead = 0;
            do
            {
                int read = stream.Read(buff, AllRead, len);
                if (read <= 0)
                    throw new EndOfStreamException();
                AllRead += read;
                len -= read;
            } while (len > 0);
        }

        public string EncryptMessageStream(CertContext Sender, List<CertContext> Receivers, string szOIDAlg,
            Stream MessStream, uint LenMessStream, Stream CryptMessStream)
        {
            IntPtr infoPtr = IntPtr.Zero;
            IntPtr structPtr = IntPtr.Zero;
            MsgSafeHandle hMsg = null;
            try
            {
                CMSG_ENVELOPED_ENCODE_INFO info = new CMSG_ENVELOPED_ENCODE_INFO();
                // cbSize must hold the managed structure's marshaled size, which CryptoAPI uses to
                // tell the structure's layout.
                info.cbSize = (uint)Marshal.SizeOf(info);
                info.ContentEncryptionAlgorithm.pszObjId = szOIDAlg;
                info.cRecipients = (uint)Receivers.Count;
                // The array is allocated pinned, so the address taken from it stays fixed while
                // native code reads the recipients' CERT_INFO pointers during encoding.
                IntPtr[] recipients = GC.AllocateArray<IntPtr>(Receivers.Count, true);
                Receivers.Select(c => c.CertInfo).ToArray().CopyTo(recipients, 0);
                info.rgpRecipients = Marshal.UnsafeAddrOfPinnedArrayElement(recipients, 0);
                // The sender's provider handle is the cryptographic provider CryptoAPI uses for
                // the encryption.
                info.hCryptProv = Sender.hProv;
                structPtr = Marshal.AllocHGlobal(Marshal.SizeOf(info));
                // fDeleteOld is false because the block is freshly allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(info, structPtr, false);

                CMSG_STREAM_INFO CMsgStreamInfo = new CMSG_STREAM_INFO();
                // The content length is declared up front, because the streaming encoder writes a
                // definite-length encoding. LenMessStream must therefore match the bytes actually
                // supplied.
                CMsgStreamInfo.cbContent = LenMessStream;
                CMsgStreamInfo.pfnStreamOutput = outputDelegate;
                // Set before the message is opened, so output produced by any update lands in the
                // caller's stream.
                stream = CryptMessStream;
                infoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(CMsgStreamInfo));

                Marshal.StructureToPtr(CMsgStreamInfo, infoPtr, false);

                // The stream info is passed as the last argument, so the encoded result goes to
                // StreamOutputCallback rather than being kept inside the message handle.
                hMsg = new MsgSafeHandle(CryptMsgOpenToEncode(Encoding, 0u, CMSG_ENVELOPED,
                    structPtr, null, infoPtr));

                if (hMsg.IsInvalid)
                {
                    int err = Marshal.GetLastWin32Error();
                    return string.Format(Messages.Open_Message_Error(), err,
                        WinErrors.GetSystemMessage(err));
                }
                uint LenToRead = LenMessStream;
                uint ByteToRead = 4096;
                byte[] buff = new byte[ByteToRead];

                while (LenToRead > 0)
                {
                    // Progress runs from 1 to 100 before each chunk is sent. For example, with
                    // 10000 bytes and 5904 still left it is (4096*100)/10000+1 = 41. The ulong
                    // cast keeps the multiplication from overflowing. A length of zero never
                    // enters the loop, so the division never sees zero; its final update follows
                    // the loop.
                    progress = (int)(((ulong)(LenMessStream - LenToRead) * 100) / LenMessStream) + 1;

                    // For 10000 bytes the chunks are 4096, 4096 and 1808. The third one gets a new
                    // 1808-byte buffer, so that ReadBuffFromStream reads exactly the remaining
                    // bytes.
                    if (LenToRead < ByteToRead)
                    {
                        ByteToRead = LenToRead;
                        buff = new byte[ByteToRead];
                    }
                    ReadBuffFromStream(MessStream, buff);
                    // The final flag is true only on the chunk that uses up LenToRead. In the
                    // example above, that is the 1808-byte chunk, and it lets CryptoAPI finish the
                    // encoding.
                    if (!CryptMsgUpdate(hMsg.Handle, buff, ByteToRead, (LenToRead - ByteToRead) == 0))
                    {
                        int err = Marshal.GetLastWin32Error();
                        return string.Format(Messages.Write_Data_Error(), err,
                            WinErrors.GetSystemMessage(err));
                    }
                    LenToRead -= ByteToRead;
                }
                // An empty input never enters the loop, so one zero-length final update is still
                // needed to complete the message.
                if (LenMessStream == 0 && !CryptMsgUpdate(hMsg.Handle, buff, 0, true))
                {
                    int err = Marshal.GetLastWin32Error();
                    return string.Format(Messages.Write_Data_Error(), err,
                        WinErrors.GetSystemMessage(err));
                }
                // The recipients' array stays pinned and reachable until the last update.
                GC.KeepAlive(recipients);
                return Messages.Library_init();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                // The message handle is closed before the stream and encode structures it was
                // opened with are freed.
                hMsg?.Dispose();
                FreeStructure(infoPtr, typeof(CMSG_STREAM_INFO));
                FreePtr(infoPtr);
                FreeStructure(structPtr, typeof(CMSG_ENVELOPED_ENCODE_INFO));
                FreePtr(structPtr);
            }
        }

        public string DecryptMessage(byte[] CryptMess, out byte[] Mess)
        {
            Mess = null;

            MemoryStream FsOut = null;
            MemoryStream FsIn = null;
            try
            {
                FsOut = new MemoryStream();
                FsIn = new MemoryStream(CryptMess);
                // The cast to uint limits the declared length to what CMSG_STREAM_INFO accepts,
                // and the array length is passed as the whole encoded message.
                string res = DecryptMessageStream(FsIn, (uint)CryptMess.Length, FsOut);
                if (!string.IsNullOrEmpty(res))
                    return res;

                Mess = FsOut.ToArray();
                return Messages.Library_init();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                FsOut?.Dispose();
                FsIn?.Dispose();
            }
        }
        public string DecryptMessageStream(Stream StreamIn, uint LenStreamIn, Stream StreamOut)
        {
            MsgSafeHandle hMsg = null;
            IntPtr infoPtr = IntPtr.Zero, infoPtrDecrypt = IntPtr.Zero;
            // The loader is built from the store names InitStores saved. Each certificate it finds
            // is wrapped in a CertContext and collected in certificates so the finally block
            // disposes it.
            DefaultCertLoader CertLoader = new DefaultCertLoader(NameStores);
            List<CertContext> certificates = new List<CertContext>();
            try
            {
                CMSG_STREAM_INFO MsgStreamInfo = new CMSG_STREAM_INFO();
                MsgStreamInfo.cbContent = LenStreamIn;
                MsgStreamInfo.pfnStreamOutput = outputDelegate;
                infoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(MsgStreamInfo));
                Marshal.StructureToPtr(MsgStreamInfo, infoPtr, false);

                // Decrypted content reaches StreamOut through the callback, but only after the
                // decrypt control below has succeeded.
                stream = StreamOut;

                // A zero message type lets CryptoAPI detect the type from the data, and the stream
                // info routes the decoded content to the callback.
                hMsg = new MsgSafeHandle(CryptMsgOpenToDecode(Encoding, 0u, 0u,
                    IntPtr.Zero, IntPtr.Zero, infoPtr));

                if (hMsg.IsInvalid)
                {
                    int err = Marshal.GetLastWin32Error();
                    return string.Format(Messages.Decrypt_Message_Error(), err,
                        WinErrors.GetSystemMessage(err));
                }

                bool HasData = false;
                uint LenToRead = LenStreamIn;
                uint ByteToRead = 4096;
                byte[] buff = new byte[ByteToRead];
                while (LenToRead > 0)
                {
                    // This uses the same progress formula as in encryption, so an empty input
                    // leaves progress unchanged.
                    progress = (int)(((ulong)(LenStreamIn - LenToRead) * 100) / LenStreamIn) + 1;
                    if (LenToRead < ByteToRead)
                    {
                        ByteToRead = LenToRead;
                        buff = new byte[ByteToRead];
                    }
                    ReadBuffFromStream(StreamIn, buff);

                    // The chunking and the final flag work as in EncryptMessageStream: the last
                    // chunk is shrunk to the exact remainder.
                    if (!CryptMsgUpdate(hMsg.Handle, buff, ByteToRead, (LenToRead - ByteToRead) == 0))
                    {
                        int err = Marshal.GetLastWin32Error();
                        return string.Format(Messages.CryptMsgUpdate_error(), err,
                            WinErrors.GetSystemMessage(err));
                    }

                    LenToRead -= ByteToRead;

                    // Recipient lookup runs after each chunk until a key has been applied. Before
                    // the envelope header is decoded, the parameter queries fail and the loop
                    // simply reads on.
                    if (!HasData)
                    {
                        uint needed = 0u;
                        // A size query with a null buffer. Its success shows that the header with
                        // the content encryption algorithm is decoded, so the recipient
                        // information can now be read.
                        if (CryptMsgGetParam(hMsg.Handle, CMSG_ENVELOPE_ALGORITHM_PARAM, 0u, null, ref needed))
                        {
                            byte[] result = new byte[4];
                            needed = 4;
                            // The recipient count is a 4-byte value, so needed is reset to 4 as
                            // the buffer size for this query.
                            if (CryptMsgGetParam(hMsg.Handle, CMSG_RECIPIENT_COUNT_PARAM, 0u, result, ref needed))
                            {
                                int RecipientCount = BitConverter.ToInt32(result, 0);
                                for (int i = 0; i < RecipientCount; i++)
                                {
                                    // A size-only query that overwrites needed with the byte count
                                    // of this recipient's CERT_INFO block.
                                    if (!CryptMsgGetParam(hMsg.Handle, CMSG_RECIPIENT_INFO_PARAM, (uint)i, null, ref needed))
                                    {
                                        int err = Marshal.GetLastWin32Error();
                                        return string.Format(Messages.Err_Get_Cert(), err,
                                            WinErrors.GetSystemMessage(err));
                                    }

                                    // Pinned, so that the pointers CryptoAPI writes into it stay valid.
                                    result = GC.AllocateArray<byte>((int)needed, true);
                                    if (!CryptMsgGetParam(hMsg.Handle, CMSG_RECIPIENT_INFO_PARAM, (uint)i, result, ref needed))
                                    {
                                        int err = Marshal.GetLastWin32Error();
                                        return string.Format(Messages.Err_Get_Cert(), err,
                                            WinErrors.GetSystemMessage(err));
                                    }

                                    // The block is copied to unmanaged memory so PtrToStructure
                                    // can read it. The Issuer and SerialNumber pointers inside
                                    // still point into result, which is why result stays pinned
                                    // and alive until both blobs are copied out.
                                    using (MemorySafeHandle msh = new MemorySafeHandle(Marshal.AllocHGlobal((int)needed)))
                                    {
                                        Marshal.Copy(result, 0, msh.Handle, (int)needed);
                                        CERT_INFO info = (CERT_INFO)Marshal.PtrToStructure(msh.Handle, typeof(CERT_INFO));

                                        byte[] BuffIssuer = new byte[info.Issuer.cbData];
                                        Marshal.Copy(info.Issuer.pbData, BuffIssuer, 0, (int)info.Issuer.cbData);
                                        X500DistinguishedName name = new X500DistinguishedName(BuffIssuer);

                                        byte[] BuffSerialNum = new byte[info.SerialNumber.cbData];
                                        Marshal.Copy(info.SerialNumber.pbData, BuffSerialNum, 0, (int)info.SerialNumber.cbData);
                                        GC.KeepAlive(result);
                                        // CryptoAPI stores serial numbers least significant byte
                                        // first. Reversing gives the usual order: bytes 01 0A
                                        // become "0A" then "01", each joined with the separator
                                        // that Messages.Library_init returns.
                                        string szSerialNum = string.Join(Messages.Library_init(), BuffSerialNum.Select(b => $"{b:X2}").Reverse());

                                        X509Certificate2 cert = CertLoader.GetCert(name.Name, szSerialNum);
                                        if (cert != null)
                                        {
                                            CRYPT_KEY_PROV_INFO provInfo = new CRYPT_KEY_PROV_INFO();
                                            CertContext certContext = new CertContext();
                                            // The context is added before it is initialised, so
                                            // the finally block disposes it even when
                                            // initialisation or the key lookup fails.
                                            certificates.Add(certContext);
                                            certContext.InitFromCertificate(cert);
                                            // Both calls report success with a null or empty
                                            // string. A recipient whose provider info or private
                                            // key can't be obtained is passed over, and the next
                                            // one is tried.
                                            if (string.IsNullOrEmpty(certContext.GetProviderInfo(ref provInfo)) &&
                                                string.IsNullOrEmpty(certContext.InitPrivateKey(false, Messages.Library_init())))
                                            {

                                                CMSG_CTRL_DECRYPT_PARA decryptPara = new CMSG_CTRL_DECRYPT_PARA();
                                                decryptPara.cbSize = (uint)Marshal.SizeOf(decryptPara);
                                                // The recipient index tells CryptoAPI which
                                                // encrypted key to unwrap with this certificate's
                                                // private key.
                                                decryptPara.dwRecipientIndex = (uint)i;
                                                decryptPara.dwKeySpec = certContext.dwKeySpec;
                                                decryptPara.prov.hCryptProv = certContext.hProv;

                                                infoPtrDecrypt = Marshal.AllocHGlobal(Marshal.SizeOf(decryptPara));
                                                Marshal.StructureToPtr(decryptPara, infoPtrDecrypt, false);

                                                // After this control succeeds, later updates decrypt
                                                // the content and hand it to StreamOutputCallback.
                                                if (!CryptMsgControl(hMsg.Handle, 0u, CMSG_CTRL_DECRYPT, infoPtrDecrypt))
                                                {
                                                    int err = Marshal.GetLastWin32Error();
                                                    return string.Format(Messages.ProtInfo_error(), err,
                                                        WinErrors.GetSystemMessage(err));
                                                }
                                                // The message is decrypted once, so later
                                                // recipients are not checked.
                                                HasData = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // No recipient could be matched with a usable private key, so the
                                // method stops here without reading the rest of the input.
                                if (!HasData)
                                    return Messages.Not_Found_Suitable_Cert();
                            }
                        }
                    }
                }
                return Messages.Library_init();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                // The contexts are disposed before the message handle is closed, and the native
                // structures are freed last.
                foreach (CertContext cert in certificates)
                    cert.Dispose();
                hMsg?.Dispose();
                
                FreeStructure(infoPtr, typeof(CMSG_STREAM_INFO));
                FreePtr(infoPtr);
                FreeStructure(infoPtrDecrypt, typeof(CMSG_CTRL_DECRYPT_PARA));
                FreePtr(infoPtrDecrypt);
            }
        }

        /// <summary>
        /// The caller supplies the key context and the recipient index directly, so no certificate
        /// stores are searched. Input is fed in chunks of 4194304 bytes, which is 4 MiB.
        /// </summary>
        public string DecryptMessageStream(CertContext context, uint RecipientIndex, Stream StreamIn, uint LenStreamIn,
            Stream StreamOut)
        {
            MsgSafeHandle hMsg = null;
            IntPtr infoPtr = IntPtr.Zero, infoPtrDecrypt = IntPtr.Zero;
            try
            {
                CMSG_STREAM_INFO MsgStreamInfo = new CMSG_STREAM_INFO();
                MsgStreamInfo.cbContent = LenStreamIn;
                MsgStreamInfo.pfnStreamOutput = outputDelegate;
                infoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(MsgStreamInfo));
                Marshal.StructureToPtr(MsgStreamInfo, infoPtr, false);

                stream = StreamOut;

                hMsg = new MsgSafeHandle(CryptMsgOpenToDecode(Encoding, 0u, 0u,
                    IntPtr.Zero, IntPtr.Zero, infoPtr));

                if (hMsg.IsInvalid)
                {
                    int err = Marshal.GetLastWin32Error();
                    return string.Format(Messages.Decrypt_Message_Error(), err,
                        WinErrors.GetSystemMessage(err));
                }

                bool HasData = false;
                uint LenToRead = LenStreamIn;
                uint ByteToRead = 4194304;
                byte[] buff = new byte[ByteToRead];
                while (LenToRead > 0)
                {
                    // This uses the same progress formula as the other loops; an empty input skips
                    // it.
                    progress = (int)(((ulong)(LenStreamIn - LenToRead) * 100) / LenStreamIn) + 1;
                    if (LenToRead < ByteToRead)
                    {
                        ByteToRead = LenToRead;
                        buff = new byte[ByteToRead];
                    }
                    ReadBuffFromStream(StreamIn, buff);

                    if (!CryptMsgUpdate(hMsg.Handle, buff, ByteToRead, (LenToRead - ByteToRead) == 0))
                    {
                        int err = Marshal.GetLastWin32Error();
                        return string.Format(Messages.CryptMsgUpdate_error(), err,
                            WinErrors.GetSystemMessage(err));
                    }

                    LenToRead -= ByteToRead;

                    if (!HasData)
                    {
                        uint needed = 0u;
                        if (CryptMsgGetParam(hMsg.Handle, CMSG_ENVELOPE_ALGORITHM_PARAM, 0u, null, ref needed))
                        {
                            byte[] result = new byte[4];
                            needed = 4;
                            if (CryptMsgGetParam(hMsg.Handle, CMSG_RECIPIENT_COUNT_PARAM, 0u, result, ref needed))
                            {
                                // The decrypt control is issued only when the message lists at
                                // least one recipient. RecipientIndex is used as given, without
                                // checking it against the count.
                                if (BitConverter.ToInt32(result, 0) > 0)
                                {
                                    CMSG_CTRL_DECRYPT_PARA decryptPara = new CMSG_CTRL_DECRYPT_PARA();
                                    decryptPara.cbSize = (uint)Marshal.SizeOf(decryptPara);
                                    decryptPara.dwRecipientIndex = RecipientIndex;
                                    decryptPara.dwKeySpec = context.dwKeySpec;
                                    decryptPara.prov.hCryptProv = context.hProv;

                                    infoPtrDecrypt = Marshal.AllocHGlobal(Marshal.SizeOf(decryptPara));
                                    Marshal.StructureToPtr(decryptPara, infoPtrDecrypt, false);

                                    if (!CryptMsgControl(hMsg.Handle, 0u, CMSG_CTRL_DECRYPT, infoPtrDecrypt))
                                    {
                                        int err = Marshal.GetLastWin32Error();
                                        return string.Format(Messages.ProtInfo_error(), err,
                                            WinErrors.GetSystemMessage(err));
                                    }
                                }
                                // Set once the recipient count has been read, even when there were
                                // no recipients, so the header queries are not repeated for later
                                // chunks.
                                HasData = true;
                            }
                        }
                    }
                }
                return Messages.Library_init();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                hMsg?.Dispose();
                FreeStructure(infoPtr, typeof(CMSG_STREAM_INFO));
                FreePtr(infoPtr);
                FreeStructure(infoPtrDecrypt, typeof(CMSG_CTRL_DECRYPT_PARA));
                FreePtr(infoPtrDecrypt);
            }
        }

        /// <summary>
        /// Lists each recipient's issuer name and serial number without decrypting. Unlike the
        /// other methods, failures are thrown as exceptions, because there is no catch block. The
        /// stream field is not set here.
        /// </summary>
        public List<RecipientInfoModel> GetRecipients(Stream StreamIn, uint LenStreamIn)
        {
            MsgSafeHandle hMsg = null;
            IntPtr infoPtr = IntPtr.Zero;
            try
            {
                List<RecipientInfoModel> modelList = new List<RecipientInfoModel>();

                CMSG_STREAM_INFO MsgStreamInfo = new CMSG_STREAM_INFO();
                MsgStreamInfo.cbContent = LenStreamIn;
                MsgStreamInfo.pfnStreamOutput = outputDelegate;
                infoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(MsgStreamInfo));
                Marshal.StructureToPtr(MsgStreamInfo, infoPtr, false);

                hMsg = new MsgSafeHandle(CryptMsgOpenToDecode(Encoding, 0u, 0u,
                    IntPtr.Zero, IntPtr.Zero, infoPtr));

                if (hMsg.IsInvalid)
                {
                    int err = Marshal.GetLastWin32Error();
                    throw new Exception(string.Format(Messages.Recipients_Open_Error(), err,
                        WinErrors.GetSystemMessage(err)));
                }

                bool HasData = false;
                uint LenToRead = LenStreamIn;
                uint ByteToRead = 4194304;
                byte[] buff = new byte[ByteToRead];
                // No progress is reported here. The read loop stops at the break below once the
                // recipients have been listed, so StreamIn can be left partway through.
                while (LenToRead > 0)
                {
                    if (LenToRead < ByteToRead)
                    {
                        ByteToRead = LenToRead;
                        buff = new byte[ByteToRead];
                    }
                    ReadBuffFromStream(StreamIn, buff);

                    if (!CryptMsgUpdate(hMsg.Handle, buff, ByteToRead, (LenToRead - ByteToRead) == 0))
                    {
                        int err = Marshal.GetLastWin32Error();
                        throw new Exception(string.Format(Messages.CryptMsgUpdate_error(), err,
                            WinErrors.GetSystemMessage(err)));
                    }

                    LenToRead -= ByteToRead;

                    if (!HasData)
                    {
                        uint needed = 0u;
                        if (CryptMsgGetParam(hMsg.Handle, CMSG_ENVELOPE_ALGORITHM_PARAM, 0u, null, ref needed))
                        {
                            byte[] result = new byte[4];
                            needed = 4;
                            if (CryptMsgGetParam(hMsg.Handle, CMSG_RECIPIENT_COUNT_PARAM, 0u, result, ref needed))
                            {
                                // With a count of zero the loop adds nothing, and the method
                                // returns an empty list.
                                int RecipientCount = BitConverter.ToInt32(result, 0);
                                for (int i = 0; i < RecipientCount; i++)
                                {
                                    if (!CryptMsgGetParam(hMsg.Handle, CMSG_RECIPIENT_INFO_PARAM, (uint)i, null, ref needed))
                                    {
                                        int err = Marshal.GetLastWin32Error();
                                        throw new Exception(string.Format(Messages.Err_Get_Cert(), err,
                                            WinErrors.GetSystemMessage(err)));
                                    }

                                    // Pinned, so that the pointers CryptoAPI writes into it stay valid.
                                    result = GC.AllocateArray<byte>((int)needed, true);
                                    if (!CryptMsgGetParam(hMsg.Handle, CMSG_RECIPIENT_INFO_PARAM, (uint)i, result, ref needed))
                                    {
                                        int err = Marshal.GetLastWin32Error();
                                        throw new Exception(string.Format(Messages.Err_Get_Cert(), err,
                                            WinErrors.GetSystemMessage(err)));
                                    }

                                    using (MemorySafeHandle msh = new MemorySafeHandle(Marshal.AllocHGlobal((int)needed)))
                                    {
                                        Marshal.Copy(result, 0, msh.Handle, (int)needed);
                                        CERT_INFO info = (CERT_INFO)Marshal.PtrToStructure(msh.Handle, typeof(CERT_INFO));

                                        byte[] BuffIssuer = new byte[info.Issuer.cbData];
                                        Marshal.Copy(info.Issuer.pbData, BuffIssuer, 0, (int)info.Issuer.cbData);
                                        X500DistinguishedName name = new X500DistinguishedName(BuffIssuer);

                                        byte[] BuffSerialNum = new byte[info.SerialNumber.cbData];
                                        Marshal.Copy(info.SerialNumber.pbData, BuffSerialNum, 0, (int)info.SerialNumber.cbData);
                                        GC.KeepAlive(result);
                                        // The serial number is formatted as in
                                        // DecryptMessageStream: hex bytes in reverse stored order,
                                        // so both methods produce strings in the same form.
                                        string szSerialNum = string.Join(Messages.Library_init(), BuffSerialNum.Select(b => $"{b:X2}").Reverse());

                                        modelList.Add(new RecipientInfoModel()
                                        {
                                            Issuer = name.Name,
                                            SerialNumber = szSerialNum,
                                        });
                                    }
                                }
                                // This leaves the outer read loop as soon as the recipient
                                // information has been read. Once the header is decoded, no
                                // further input is needed.
                                break;
                            }
                        }
                    }
                }
                // The list is empty if the input ended before the envelope header could be
                // decoded.
                return modelList;
            }
            finally
            {
                hMsg?.Dispose();
                FreeStructure(infoPtr, typeof(CMSG_STREAM_INFO));
                FreePtr(infoPtr);
            }
        }

        /// <summary>
        /// Nothing is released here. Each operation frees its own handles and native memory in its
        /// finally block.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
