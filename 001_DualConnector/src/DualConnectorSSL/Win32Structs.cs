/*
 * Declares two crypt32 structures for native calls. Sequential layout keeps the fields in declared
 * order, so their order and types must match the native structures.
 */
using System;
using System.Runtime.InteropServices;

namespace DualConnectorSSL
{
    /// <summary>
    /// crypt32 structures taken by the Win32 declarations.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct CERT_NAME_BLOB
    {
        /// <summary>
        /// Byte count of the buffer that pbData points to.
        /// </summary>
        public UInt32 cbData;
        public IntPtr pbData;
    }

    /// <summary>
    /// CharSet.Unicode marshals both string fields as wide-character pointers, which is what their
    /// pwsz names indicate.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct CRYPT_KEY_PROV_INFO
    {
        public string pwszContainerName;
        public string pwszProvName;
        public UInt32 dwProvType;
        public UInt32 dwFlags;
        public UInt32 cProvParam;
        public IntPtr rgProvParam;
        public UInt32 dwKeySpec;
    }
}
