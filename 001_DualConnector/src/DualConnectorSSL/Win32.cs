/*
 * Exposes crypt32.dll functions for encoding an X.500 name, creating a self-signed certificate and
 * freeing its context; SetLastError lets callers read the Win32 error code after a failure.
 */
using System;
using System.Runtime.InteropServices;

namespace DualConnectorSSL
{
    class Win32
    {
        /// <summary>
        /// A null pointer means failure; a non-null context must be released with
        /// CertFreeCertificateContext.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertCreateSelfSignCertificate(IntPtr hProv, ref CERT_NAME_BLOB pSubjectIssuerBlob, UInt32 dwFlagsm,
            ref CRYPT_KEY_PROV_INFO pKeyProvInfo, IntPtr pSignatureAlgorithm, IntPtr pStartTime, IntPtr pEndTime, IntPtr other);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertStrToName(uint dwCertEncodingType, String pszX500,
         uint dwStrType, IntPtr pvReserved,
         [In, Out] byte[] pbEncoded, ref uint pcbEncoded,
         IntPtr other);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertFreeCertificateContext(IntPtr hCertStore);
    }
}
