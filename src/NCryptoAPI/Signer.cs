/*
 * Builds PKCS#7 signed messages with the CryptoAPI low-level message functions, either by
 * streaming content through an encoder or by adding a signer to an already encoded message.
 * CreateSign wraps a byte array in memory streams and passes them to CreateSignStream. That method
 * fills native signer and signed-info structures, opens a streaming encoder whose output callback
 * writes to the stream field, and feeds the input in 4 KB chunks while it updates progress.
 * AddSign instead decodes the given message, adds a signer through CryptMsgControl and reads back
 * the whole encoding. Both can attach a signing-time attribute, and both report through status
 * strings rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using NCryptoAPI.SafeHandles;
using System.IO;

namespace NCryptoAPI
{
    public class Signer
    {
        /// <summary>
        /// Set before each chunk in CreateSignStream to a value from 1 to 100; nothing resets it
        /// between calls.
        /// </summary>
        public int progress { get; set; }
        /// <summary>
        /// Target of StreamOutputCallback; each CreateSignStream call sets it before the encoder
        /// opens, so one instance writes to whichever stream its latest call set.
        /// </summary>
        Stream stream;
        /// <summary>
        /// Both PKCS#7 and X.509 ASN.1 encoding types are passed to every encode, decode and
        /// attribute-encoding call in this class.
        /// </summary>
        private uint Encoding = CryptoAPI.PKCS_7_ASN_ENCODING | CryptoAPI.X509_ASN_ENCODING;
        /// <summary>
        /// The delegate is held in a field so it stays reachable while native code may call it
        /// through the pointer marshalled from StreamInfo; a delegate created inline could be
        /// collected mid-encode.
        /// </summary>
        private CryptoAPI.StreamOutputCallbackDelegate outputDelegate;
        /// <summary>
        /// Encoded into each message that CreateSignStream builds; AddSign does not use them.
        /// </summary>
        private List<CRL> CRLs = new List<CRL>();

        public Signer()
        {
            progress = 0;
            outputDelegate = new CryptoAPI.StreamOutputCallbackDelegate(this.StreamOutputCallback);
        }

        private void FreePtr(IntPtr ptr)
        {
            if (ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// DestroyStructure frees memory that the marshaller allocated for a structure's fields,
        /// such as marshalled strings, but not the block itself, which FreePtr releases afterwards.
        /// </summary>
        private void FreeStructure(IntPtr ptr, Type type)
        {
            if (ptr != IntPtr.Zero)
            {
                Marshal.DestroyStructure(ptr, type);
            }
        }

        /// <summary>
        /// A null argument empties the list currently held, in place; any other list is stored by
        /// reference, so later changes by the caller show up in the next signature.
        /// </summary>
        public void SetCRLsList(List<CRL> CRLs)
        {
            if (CRLs == null)
            {
                this.CRLs.Clear();
                return;
            }
            this.CRLs = CRLs;
        }

        /// <summary>
        /// The encoder calls this with each piece of encoded output; the bytes are copied out of
        /// native memory and appended to stream. Returning true lets encoding continue, and pvArg
        /// and fFinal are not used.
        /// </summary>
        private bool StreamOutputCallback(IntPtr pvArg, IntPtr pbData, int cbData, bool fFinal)
        {
            byte[] arr = new byte[cbData];
            Marshal.Copy(pbData, arr, 0, cbData);
            stream.Write(arr, 0, cbData);
            return true;
        }

        public string CreateSign(CertContext cert, string szOIDHashAlg, byte[] Data,
            out byte[] Sign, bool DetachedSignature, bool AddDefaultAttributes)
        {
            Sign = null;
            MemoryStream ms = null;
            MemoryStream outms = null;
            try
            {
                ms = new MemoryStream(Data);
                outms = new MemoryStream();
                // Data.Length is given as the known content length, and outms collects everything
                // the callback writes.
                string resErr = CreateSignStream(cert, szOIDHashAlg, ms, (uint)Data.Length, outms,
                    DetachedSignature, AddDefaultAttributes);
                if (!String.IsNullOrEmpty(resErr))
                {
                    return resErr;
                }
                Sign = outms.ToArray();
                return SignerStrings.CreateSignSuccses;
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                if (ms != null)
                {
                    ms.Dispose();
                }
                if (outms != null)
                {
                    outms.Dispose();
                }
            }
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so reading repeats until buff is full; if
        /// the stream ends first, EndOfStreamException is thrown, which CreateSignStream's catch
        /// turns into its result. An empty buff makes one zero-length read and returns.
        /// </summary>
        public void ReadBuffFromStream(Stream stream, byte[] buff)
        {
            int needRead = buff.Length;
            int totalRead = 0;
            do {
                int read = stream.Read(buff, totalRead, needRead);
                if (read <= 0 && needRead > 0)
                    throw new EndOfStreamException();
                totalRead += read;
                needRead -= read;
            } while (needRead > 0);
        }
        /// <summary>
        /// DataLenIn must equal the number of bytes StreamIn will supply: it sets
        /// StreamInfo.cbContent and drives the read loop, so a shorter stream ends in
        /// EndOfStreamException and extra bytes are left unread.
        /// </summary>
        public string CreateSignStream(CertContext cert, string szOIDHashAlg, Stream StreamIn, uint DataLenIn,
            Stream StreamOut, bool DetachedSignature, bool AddDefaultAttributes)
        {
            IntPtr pSignInfo = IntPtr.Zero;
            IntPtr pSignedInfo = IntPtr.Zero;
            MsgSafeHandle msgHandle = null;
            IntPtr Time = IntPtr.Zero;
            IntPtr TimeBLOB = IntPtr.Zero;
            IntPtr AttrBLOB = IntPtr.Zero;
            IntPtr pAttr = IntPtr.Zero;
            IntPtr pStreamInfo = IntPtr.Zero;
            try
            {
                CryptoAPI.CMSG_SIGNER_ENCODE_INFO SignInfo = new CryptoAPI.CMSG_SIGNER_ENCODE_INFO();
                // cbSize is taken from the managed layout and later sizes the native block, so the
                // two agree.
                SignInfo.cbSize = (uint)Marshal.SizeOf(SignInfo);
                SignInfo.pCertInfo = cert.CertInfo;
                SignInfo.prov.hCryptProv = cert.hProv;
                SignInfo.dwKeySpec = cert.dwKeySpec;
                SignInfo.HashAlgorithm.pszObjId = szOIDHashAlg;
                if (AddDefaultAttributes)
                {
                    CryptoAPI.FILETIME time = CryptoAPI.DateTimeToFiletime(DateTime.Now);
                    Time = Marshal.AllocHGlobal(Marshal.SizeOf(time));
                    Marshal.StructureToPtr(time, Time, false);

                    CryptoAPI.CRYPTOAPI_BLOB blob = new CryptoAPI.CRYPTOAPI_BLOB();
                    // CryptEncodeObject runs twice: once with a null buffer to get the encoded
                    // size in blob.cbData, then again to encode into an array of that size.
                    if (!CryptoAPI.CryptEncodeObject(Encoding, CryptoAPI.szOID_RSA_signingTime,
                        Time, null, ref blob.cbData))
                    {
                        int code = Marshal.GetLastWin32Error();
                        return String.Format(SignerStrings.CryptEncodeObjectError2, code,
                            WinErrors.GetSystemMessage(code));
                    }
                    byte[] TimeBLOBData = new byte[blob.cbData];
                    if (!CryptoAPI.CryptEncodeObject(Encoding, CryptoAPI.szOID_RSA_signingTime,
                        Time, TimeBLOBData, ref blob.cbData))
                    {
                        int code = Marshal.GetLastWin32Error();
                        return String.Format(SignerStrings.CryptEncodeObjectError2, code,
                            WinErrors.GetSystemMessage(code));
                    }
                    // The encoded time, the blob that points at it and the attribute that points
                    // at the blob each live in a separate HGlobal block, because the native
                    // structures hold raw pointers; all three must outlive the encoding and are
                    // freed only in finally.
                    TimeBLOB = Marshal.AllocHGlobal((int)blob.cbData);
                    Marshal.Copy(TimeBLOBData, 0, TimeBLOB, (int)blob.cbData);
                    blob.pbData = TimeBLOB;
                    AttrBLOB = Marshal.AllocHGlobal(Marshal.SizeOf(blob));
                    Marshal.StructureToPtr(blob, AttrBLOB, false);

                    CryptoAPI.CRYPT_ATTRIBUTE CryptAttr = new CryptoAPI.CRYPT_ATTRIBUTE();
                    CryptAttr.pszObjId = CryptoAPI.szOID_RSA_signingTime;
                    CryptAttr.cValue = 1;
                    CryptAttr.rgValue = AttrBLOB;
                    pAttr = Marshal.AllocHGlobal(Marshal.SizeOf(CryptAttr));
                    Marshal.StructureToPtr(CryptAttr, pAttr, false);

                    SignInfo.cAuthAttr = 1;
                    SignInfo.rgAuthAttr = pAttr;

                }
                // The signer info is marshalled only after the attribute fields are set, since
                // StructureToPtr copies their values at that moment.
                pSignInfo = Marshal.AllocHGlobal((int)SignInfo.cbSize);
                Marshal.StructureToPtr(SignInfo, pSignInfo, false);
                
                CryptoAPI.CMSG_SIGNED_ENCODE_INFO SignedInfo = new CryptoAPI.CMSG_SIGNED_ENCODE_INFO();
                SignedInfo.cbSize = (uint)Marshal.SizeOf(SignedInfo);
                SignedInfo.cSigners = 1;
                SignedInfo.rgSigners = pSignInfo;
                // The CRLs are laid out as a contiguous native array of blobs, each pointing at
                // its own copy of the CRL bytes.
                // The blob memory is kept reachable until the last update has encoded the CRLs.
                List<MemorySafeHandle> CRLBlobs = new List<MemorySafeHandle>();
                if (CRLs.Count > 0)
                {
                    SignedInfo.cCrlEncoded = (uint)CRLs.Count;
                    int CRLSize = Marshal.SizeOf(typeof(CryptoAPI.CRYPTOAPI_BLOB));
                    MemorySafeHandle CRLsBlob = new MemorySafeHandle(Marshal.AllocHGlobal(
                        CRLSize * (int)SignedInfo.cCrlEncoded));
                    int MovePoint = 0;
                    foreach (CRL crl in CRLs)
                    {
                        MemorySafeHandle CRLBlob = new MemorySafeHandle(Marshal.AllocHGlobal(
                            crl.RawData.Length));
                        CRLBlobs.Add(CRLBlob);
                        Marshal.Copy(crl.RawData, 0, CRLBlob.Handle, crl.RawData.Length);
                        CryptoAPI.CRYPTOAPI_BLOB newBlob = new CryptoAPI.CRYPTOAPI_BLOB()
                        {
                            cbData = (uint)crl.RawData.Length,
                            pbData = CRLBlob.Handle
                        };
                        // Each blob is written at its index times CRLSize, so three CRLs land at
                        // offsets 0, CRLSize and 2*CRLSize in one contiguous array of cCrlEncoded
                        // entries.
                        Marshal.StructureToPtr(newBlob, new IntPtr(CRLsBlob.Handle.ToInt64() + MovePoint), false);
                        MovePoint += CRLSize;
                    }
                    SignedInfo.rgCrlEncoded = CRLsBlob.Handle;
                    // The array block joins the list so that it stays reachable together with the
                    // per-CRL copies.
                    CRLBlobs.Add(CRLsBlob);
                    
                }

                pSignedInfo = Marshal.AllocHGlobal((int)SignedInfo.cbSize);
                Marshal.StructureToPtr(SignedInfo, pSignedInfo, false);
                CryptoAPI.CMSG_STREAM_INFO StreamInfo = new CryptoAPI.CMSG_STREAM_INFO();
                StreamInfo.cbContent = DataLenIn;
                // The callback and its target stream are set before the encoder opens, because
                // output may arrive as soon as the updates begin.
                StreamInfo.pfnStreamOutput = this.outputDelegate;
                this.stream = StreamOut;

                pStreamInfo = Marshal.AllocHGlobal(Marshal.SizeOf(StreamInfo));
                Marshal.StructureToPtr(StreamInfo, pStreamInfo, false);
                // With CMSG_DETACHED_FLAG the content is left out of the output, and only the
                // signature structure is written; without it the content is embedded.
                msgHandle = new MsgSafeHandle(CryptoAPI.CryptMsgOpenToEncode(Encoding,
                    DetachedSignature? CryptoAPI.CMSG_DETACHED_FLAG : 0, CryptoAPI.CMSG_SIGNED, pSignedInfo,
                    null, pStreamInfo));
                if (msgHandle.IsInvalid)
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(SignerStrings.CryptMsgOpenToEncodeError, code,
                        WinErrors.GetSystemMessage(code));
                }
                // BuffLenIn counts the bytes still to send. With DataLenIn of 10000, the chunks
                // are 4096, 4096 and 1808, progress is set to 1, 41 and 82, and only the third
                // update passes fFinal true, because BuffLenIn - BuffLen is 0 there.
                uint BuffLenIn = DataLenIn;
                uint BuffLen = 1024 * 4;
                byte[] Buff = new byte[BuffLen];
                // With DataLenIn of zero the loop never runs, and the final update is sent after it.
                while (BuffLenIn > 0)
                {
                    progress = (int)((((ulong)DataLenIn - BuffLenIn) * 100) / DataLenIn) + 1;
                    if (BuffLenIn < BuffLen)
                    {
                        // The last partial chunk gets a buffer of its exact size, because
                        // ReadBuffFromStream fills the whole buffer and CryptMsgUpdate is given
                        // BuffLen.
                        BuffLen = BuffLenIn;
                        Buff = new byte[BuffLen];
                    }
                    ReadBuffFromStream(StreamIn, Buff);
                    if (!CryptoAPI.CryptMsgUpdate(msgHandle.Handle, Buff, BuffLen,
                        ((BuffLenIn - BuffLen) == 0)))
                    {
                        int code = Marshal.GetLastWin32Error();
                        return String.Format(SignerStrings.CryptMsgUpdateError1, code,
                            WinErrors.GetSystemMessage(code));
                    }
                    BuffLenIn -= BuffLen;
                }
                if (DataLenIn == 0 && !CryptoAPI.CryptMsgUpdate(msgHandle.Handle, Buff, 0, true))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(SignerStrings.CryptMsgUpdateError1, code,
                        WinErrors.GetSystemMessage(code));
                }
                GC.KeepAlive(CRLBlobs);

                return SignerStrings.CreateSignSuccses;
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                // The message handle is closed before the native structures it was opened with are
                // freed.
                if (msgHandle != null)
                {
                    msgHandle.Dispose();
                }
                // Each structure block first has its marshalled fields destroyed and is then
                // freed; Time and TimeBLOB hold plain bytes and are only freed. Pointers still
                // zero after an early return are skipped by both helpers.
                FreeStructure(pStreamInfo, typeof(CryptoAPI.CMSG_STREAM_INFO));
                FreeStructure(pSignInfo, typeof(CryptoAPI.CMSG_SIGNER_ENCODE_INFO));
                FreeStructure(pSignedInfo, typeof(CryptoAPI.CMSG_SIGNED_ENCODE_INFO));
                FreeStructure(AttrBLOB, typeof(CryptoAPI.CRYPTOAPI_BLOB));
                FreeStructure(pAttr, typeof(CryptoAPI.CRYPT_ATTRIBUTE));
                FreePtr(pStreamInfo);
                FreePtr(pSignInfo);
                FreePtr(pSignedInfo);
                FreePtr(Time);
                FreePtr(TimeBLOB);
                FreePtr(AttrBLOB);
                FreePtr(pAttr);
            }

        }

        /// <summary>
        /// Sign must be an encoded signed message; Data is read only when DetachedSignature is true
        /// and supplies the content. The result is the whole message re-encoded in memory with one
        /// more signer, and no CRLs are added.
        /// </summary>
        public string AddSign(CertContext cert, string szOIDHashAlg, byte[] Sign, byte[] Data,
            out byte[] ResultSign, bool DetachedSignature, bool AddDefaultAttributes)
        {
            ResultSign = null;
            IntPtr pSignInfo = IntPtr.Zero;
            MsgSafeHandle msgHandle = null;
            IntPtr Time = IntPtr.Zero;
            IntPtr TimeBLOB = IntPtr.Zero;
            IntPtr AttrBLOB = IntPtr.Zero;
            IntPtr pAttr = IntPtr.Zero;
            try
            {
               
                // Opening to decode with message type 0 and no stream info leaves the message type
                // to be read from Sign itself.
                msgHandle = new MsgSafeHandle(CryptoAPI.CryptMsgOpenToDecode(Encoding,
                    DetachedSignature ? CryptoAPI.CMSG_DETACHED_FLAG : 0,
                    0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
                                   
                if (msgHandle.IsInvalid)
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(SignerStrings.CryptMsgOpenToDecodeError, code,
                        WinErrors.GetSystemMessage(code));
                }
                if (!CryptoAPI.CryptMsgUpdate(msgHandle.Handle, Sign, (uint)Sign.Length, true))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(SignerStrings.CryptMsgUpdateError2, code,
                        WinErrors.GetSystemMessage(code));
                }
                // For a detached message, the content is fed after the signature as a second final
                // update, so that the new signer can hash it.
                if (DetachedSignature && !CryptoAPI.CryptMsgUpdate(msgHandle.Handle, Data, (uint)Data.Length, true))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(SignerStrings.CryptMsgUpdateError2, code,
                        WinErrors.GetSystemMessage(code));
                }

                CryptoAPI.CMSG_SIGNER_ENCODE_INFO SignInfo = new CryptoAPI.CMSG_SIGNER_ENCODE_INFO();
                SignInfo.cbSize = (uint)Marshal.SizeOf(SignInfo);
                SignInfo.pCertInfo = cert.CertInfo;
                SignInfo.prov.hCryptProv = cert.hProv;
                SignInfo.dwKeySpec = cert.dwKeySpec;
                SignInfo.HashAlgorithm.pszObjId = szOIDHashAlg;
                
                if (AddDefaultAttributes)
                {
                    CryptoAPI.FILETIME time = CryptoAPI.DateTimeToFiletime(DateTime.Now);
                    Time = Marshal.AllocHGlobal(Marshal.SizeOf(time));
                    Marshal.StructureToPtr(time, Time, false);

                    CryptoAPI.CRYPTOAPI_BLOB blob = new CryptoAPI.CRYPTOAPI_BLOB();
                    if (!CryptoAPI.CryptEncodeObject(Encoding, CryptoAPI.szOID_RSA_signingTime,
                        Time, null, ref blob.cbData))
                    {
                        int code = Marshal.GetLastWin32Error();
                        return String.Format(SignerStrings.CryptEncodeObjectError2, code,
                            WinErrors.GetSystemMessage(code));
                    }
                    byte[] TimeBLOBData = new byte[blob.cbData];
                    if (!CryptoAPI.CryptEncodeObject(Encoding, CryptoAPI.szOID_RSA_signingTime,
                        Time, TimeBLOBData, ref blob.cbData))
                    {
                        int code = Marshal.GetLastWin32Error();
                        return String.Format(SignerStrings.CryptEncodeObjectError2, code,
                            WinErrors.GetSystemMessage(code));
                    }
                    TimeBLOB = Marshal.AllocHGlobal((int)blob.cbData);
                    Marshal.Copy(TimeBLOBData, 0, TimeBLOB, (int)blob.cbData);
                    blob.pbData = TimeBLOB;
                    AttrBLOB = Marshal.AllocHGlobal(Marshal.SizeOf(blob));
                    Marshal.StructureToPtr(blob, AttrBLOB, false);

                    CryptoAPI.CRYPT_ATTRIBUTE CryptAttr = new CryptoAPI.CRYPT_ATTRIBUTE();
                    CryptAttr.pszObjId = CryptoAPI.szOID_RSA_signingTime;
                    CryptAttr.cValue = 1;
                    CryptAttr.rgValue = AttrBLOB;
                    pAttr = Marshal.AllocHGlobal(Marshal.SizeOf(CryptAttr));
                    Marshal.StructureToPtr(CryptAttr, pAttr, false);

                    SignInfo.cAuthAttr = 1;
                    SignInfo.rgAuthAttr = pAttr;
                }
                pSignInfo = Marshal.AllocHGlobal((int)SignInfo.cbSize);
                Marshal.StructureToPtr(SignInfo, pSignInfo, false);
                // With no flags, CMSG_CTRL_ADD_SIGNER adds the signer described by pSignInfo,
                // which signs with cert's provider and key spec.
                if (!CryptoAPI.CryptMsgControl(msgHandle.Handle, 0,
                    CryptoAPI.CMSG_CTRL_ADD_SIGNER, pSignInfo))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(SignerStrings.CryptMsgControlError, code,
                        WinErrors.GetSystemMessage(code));
                }

                uint EncodedMessageLen = 0;
                // CMSG_ENCODED_MESSAGE is read in two calls: first with a null buffer to get the
                // length, then into an array of that size.
                if (!CryptoAPI.CryptMsgGetParam(msgHandle.Handle, CryptoAPI.CMSG_ENCODED_MESSAGE,
                    0, null, ref EncodedMessageLen))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(SignerStrings.CryptMsgGetParamError1, code,
                        WinErrors.GetSystemMessage(code));
                }
                ResultSign = new byte[EncodedMessageLen];

                if (!CryptoAPI.CryptMsgGetParam(msgHandle.Handle, CryptoAPI.CMSG_ENCODED_MESSAGE,
                    0, ResultSign, ref EncodedMessageLen))
                {
                    int code = Marshal.GetLastWin32Error();
                    return String.Format(SignerStrings.CryptMsgGetParamError2, code,
                        WinErrors.GetSystemMessage(code));
                }
                return SignerStrings.CreateSignSuccses;
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                if (msgHandle != null)
                {
                    msgHandle.Dispose();
                }
                // The blocks are released as in CreateSignStream: fields destroyed first, then the
                // blocks freed, with zero pointers skipped.
                FreeStructure(pSignInfo, typeof(CryptoAPI.CMSG_SIGNER_ENCODE_INFO));
                FreeStructure(AttrBLOB, typeof(CryptoAPI.CRYPTOAPI_BLOB));
                FreeStructure(pAttr, typeof(CryptoAPI.CRYPT_ATTRIBUTE));
                FreePtr(pSignInfo);
                FreePtr(Time);
                FreePtr(TimeBLOB);
                FreePtr(AttrBLOB);
                FreePtr(pAttr);
            }
        }
    }
}
