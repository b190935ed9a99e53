/*
 * Wraps a certificate revocation list held as a native CryptoAPI context and exposes its issuer,
 * validity times, entries and encoded bytes as managed values. Each CRL owns one context reference
 * through SafeCRLcontext, and InitStructures copies the CRL_CONTEXT and CRL_INFO structures once
 * after that handle is set. The properties then read from those copies, caching most results on
 * first access. CRLEntry turns each native CRL_ENTRY into a serial-number string and a local
 * revocation date. The info structure still points into native memory, so reads are only valid
 * while the safe handle is alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using LicenseLib;

namespace NCryptoAPI
{
    /// <summary>
    /// Класс списка отзыва CRL
    /// </summary>
    public class CRL
    {
        /// <summary>
        /// Контекст списка
        /// </summary>
        CryptoAPI.CRL_CONTEXT context;
        /// <summary>
        /// Информационная структура списка
        /// </summary>
        CryptoAPI.CRL_INFO info;
        /// <summary>
        /// Буфер контекста списка
        /// </summary>
        public SafeHandles.CRLContextSafeHandle SafeCRLcontext;
        /// <summary>
        /// Издатель списка
        /// </summary>
        X500DistinguishedName m_IssuerName;
        /// <summary>
        /// Время начала действия списка
        /// </summary>
        DateTime m_ThisUpdate;
        /// <summary>
        /// Время потери актуальности списка
        /// </summary>
        DateTime m_NextUpdate;
        /// <summary>
        /// Сырые данные списка
        /// </summary>
        byte[] m_RawData;

        /// <summary>
        /// Сырые данные списка
        /// </summary>
        public byte[] RawData
        {
            // Copies the encoded bytes out of native memory on the first call only.
            get
            {
                if (m_RawData == null)
                {
                    m_RawData = new byte[context.cbCrlEncoded];
                    Marshal.Copy(context.pbCrlEncoded, m_RawData, 0, m_RawData.Length);
                }
                // Returns a copy so that callers cannot change the cached buffer.
                return (byte[])m_RawData.Clone();
            }
        }

        /// <summary>
        /// Дескриптор контекста списка
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return SafeCRLcontext.Handle;
            }
        }

        /// <summary>
        /// Издатель списка
        /// </summary>
        public X500DistinguishedName Issuer
        {
            get
            {
                if (m_IssuerName == null)
                {
                    // The issuer is a DER-encoded name blob, so cbData bytes are copied from
                    // pbData and parsed once.
                    byte[] buff = new byte[info.Issuer.cbData];
                    Marshal.Copy(info.Issuer.pbData, buff, 0, (int)info.Issuer.cbData);
                    m_IssuerName = new X500DistinguishedName(buff);
                }
                return m_IssuerName;
            }
        }

        /// <summary>
        /// Время начала действия списка
        /// </summary>
        public DateTime ThisUpdate
        {
            get
            {
                // DateTime.MinValue marks the value as not yet computed. If a conversion ever
                // yields MinValue, it is recomputed on every call.
                if (m_ThisUpdate == DateTime.MinValue)
                {
                    // The native value is a FILETIME, which is UTC, so it is converted to local
                    // time before caching.
                    m_ThisUpdate = CryptoAPI.FiletimeToDateTime(info.ThisUpdate).ToLocalTime();
                }
                return m_ThisUpdate;
            }
        }

        /// <summary>
        /// Время потери актуальности списка
        /// </summary>
        public DateTime NextUpdate
        {
            get
            {
                if (m_NextUpdate == DateTime.MinValue)
                {
                    m_NextUpdate = CryptoAPI.FiletimeToDateTime(info.NextUpdate).ToLocalTime();
                }
                return m_NextUpdate;
            }
        }

        /// <summary>
        /// Элементы списка
        /// </summary>
        public List<CRLEntry> CrlCentryes
        {
            // Builds a fresh list on every get, with no caching. Callers should read this property
            // once rather than inside a loop.
            get
            {
                List<CRLEntry> entries = new List<CRLEntry>();
                uint count = info.cCRLEntry;
                // The entries form a contiguous native array of CRL_ENTRY. Entry i is at
                // rgCRLEntry + i * structSize: with a 40-byte struct, entry 2 starts 80 bytes past
                // the base.
                int structSize = Marshal.SizeOf(typeof(CryptoAPI.CRL_ENTRY));
                for (int i = 0; i < count; i++)
                {
                    // The address is computed as a 64-bit value, so the pointer arithmetic also
                    // holds in a 64-bit process.
                    CryptoAPI.CRL_ENTRY ent = (CryptoAPI.CRL_ENTRY)Marshal.PtrToStructure(new IntPtr(info.rgCRLEntry.ToInt64() + (long)i * structSize), typeof(CryptoAPI.CRL_ENTRY));
                    CRLEntry entry = new CRLEntry(ent);
                    entries.Add(entry);
                }
                return entries;
            }
        }

        /// <summary>
        /// Идентификатор списка
        /// </summary>
        public string Id
        {
            get
            {
                // Concatenates the issuer name with ThisUpdate, formatted by a pattern that
                // LicenseOperations.StringDeCrypt returns.
                return Issuer?.Name + ThisUpdate.ToString(LicenseOperations.StringDeCrypt("116d268a-1edf-45bd-93d6-04ce4d0531d1", "iPejp0mUbw5T7eNgOq+H3g=="));
            }
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="handle">Дескриптор контекста списка</param>
        public CRL(IntPtr handle)
        {
            // Duplicating the context gives this object its own reference, so the caller's handle
            // can be freed or passed on independently, as CRLStore enumeration does.
            SafeCRLcontext = new SafeHandles.CRLContextSafeHandle(CryptoAPI.CertDuplicateCRLContext(handle));
            InitStructures();
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="RawData">Сырые данные списка</param>
        public CRL(byte[] RawData)
        {
            // Parses the encoded bytes into a new context. An invalid handle means the data could
            // not be decoded.
            SafeCRLcontext = new SafeHandles.CRLContextSafeHandle(CryptoAPI.CertCreateCRLContext(CryptoAPI.X509_ASN_ENCODING | CryptoAPI.PKCS_7_ASN_ENCODING, RawData, (uint)RawData.Length));
            if(SafeCRLcontext.IsInvalid)
            {
                // The error code is read right after the failing call, before any other call could
                // overwrite it.
                int error = Marshal.GetLastWin32Error();
                throw new Exception(string.Format(LicenseOperations.StringDeCrypt("116d268a-1edf-45bd-93d6-04ce4d0531d1", "VPPnMNyN+i6AvctW38snOUTcbriVxZmodubEbXFPNVgQtLCN9nDSmGTf/tQoj4e2"), error, WinErrors.GetSystemMessage(error)));
            }
            // Runs only after SafeCRLcontext is set, because InitStructures reads the structures
            // through Handle.
            InitStructures();
        }

        /// <summary>
        /// Заполнение информационных структур
        /// </summary>
        private void InitStructures()
        {
            // Copies the context structure first, because the info structure is reached only
            // through its pCrlInfo pointer.
            context = (CryptoAPI.CRL_CONTEXT)Marshal.PtrToStructure(Handle, typeof(CryptoAPI.CRL_CONTEXT));
            info = (CryptoAPI.CRL_INFO)Marshal.PtrToStructure(context.pCrlInfo, typeof(CryptoAPI.CRL_INFO));
        }

        public override string ToString()
        {
            // Joins the issuer, ThisUpdate and NextUpdate with label and date-format strings that
            // LicenseOperations.StringDeCrypt returns.
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append(LicenseOperations.StringDeCrypt("116d268a-1edf-45bd-93d6-04ce4d0531d1", "hcaWAxklN0m4ws8sk2X8ng=="));
            s.Append(Issuer.Name);
            s.Append(LicenseOperations.StringDeCrypt("116d268a-1edf-45bd-93d6-04ce4d0531d1", "caCODMb6qL3hpMiq24h/Ng=="));
            s.Append(ThisUpdate.ToString(LicenseOperations.StringDeCrypt("116d268a-1edf-45bd-93d6-04ce4d0531d1", "LdnVXk6GLW4x1rVGBeDaG/EsePODEqCIcSOaBc91PGc=")));
            s.Append(LicenseOperations.StringDeCrypt("116d268a-1edf-45bd-93d6-04ce4d0531d1", "3BotecIhSsKnXIzSusyC7Q=="));
            s.Append(NextUpdate.ToString(LicenseOperations.StringDeCrypt("116d268a-1edf-45bd-93d6-04ce4d0531d1", "LdnVXk6GLW4x1rVGBeDaG/EsePODEqCIcSOaBc91PGc=")));
            return s.ToString();
        }
    }

    /// <summary>
    /// Класс элемента списка отзыва CRL
    /// </summary>
    public class CRLEntry
    {
        /// <summary>
        /// Серийный номер сертификата
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Дата отзыва сертификата
        /// </summary>
        public DateTime RevocationDate { get; set; }


        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="entry">Элемент списка</param>
        public CRLEntry(CryptoAPI.CRL_ENTRY entry)
        {
            // Copies the serial-number blob out of native memory before formatting it.
            byte[] sn = new byte[entry.SerialNumber.cbData];
            Marshal.Copy(entry.SerialNumber.pbData, sn, 0, (int)entry.SerialNumber.cbData);
            // Each byte is formatted with a decrypted pattern, and the order is reversed because
            // CryptoAPI stores integer blobs least significant byte first. A blob of 0x34 0x12 is
            // therefore written with 0x12 first.
            this.SerialNumber = string.Join(LicenseOperations.StringDeCrypt("faab39ef-96b4-4741-9ffb-2ad998d0af8e", "5Gu8ZshMcS1vZPcjO7OHeQ=="), sn.Select(b => string.Format(LicenseOperations.StringDeCrypt("376ef0ad-adc3-4ea2-84d1-4aef313a3b4a", "lB369owRwoxvUz8x+qF+UA=="), b)).Reverse());

            // The FILETIME revocation date is converted to local time, matching ThisUpdate and
            // NextUpdate in CRL.
            this.RevocationDate = CryptoAPI.FiletimeToDateTime(entry.RevocationDate).ToLocalTime();
        }
        public override string ToString()
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            s.Append(LicenseOperations.StringDeCrypt("faab39ef-96b4-4741-9ffb-2ad998d0af8e", "+lDabNFsNVaSQiFdNbdATg=="));
            s.Append(SerialNumber);
            s.Append(LicenseOperations.StringDeCrypt("faab39ef-96b4-4741-9ffb-2ad998d0af8e", "Fr1PVdoYc467vLF+5MfLB02HxmkTPiYO0+rb5F+ozOM="));
            s.Append(RevocationDate.ToString(LicenseOperations.StringDeCrypt("faab39ef-96b4-4741-9ffb-2ad998d0af8e", "pAs6shZtJLGC3WxjkdyCl4JZlUey7INAlrXys0Oicn8=")));
            return s.ToString();
        }


    }
}
