/*
 * Reads RSA private keys from DER bytes with a BinaryReader. DecodePrivateKeyInfo checks the
 * PKCS#8 wrapper and its rsaEncryption OID, then passes the inner octet string to
 * DecodeRSAPrivateKey. DecodeRSAPrivateKey reads the PKCS#1 integers into RSAParameters and
 * imports them into an RSACryptoServiceProvider. ReadLength and ReadInteger decode DER headers,
 * and Fit left-pads values to the lengths RSAParameters needs. Both public methods return null,
 * not an exception, on a tag mismatch or any failure while reading.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace DualConnectorSSL
{
    /// <summary>
    /// Reads RSA private keys in DER form (PKCS#8 PrivateKeyInfo and PKCS#1 RSAPrivateKey).
    /// </summary>
    internal static class opensslkey
    {
        // OID 1.2.840.113549.1.1.1 (rsaEncryption)
        private static readonly byte[] RsaOid = { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01 };

        /// <summary>
        /// PKCS#8: SEQUENCE { version, SEQUENCE { rsaEncryption, NULL }, OCTET STRING { RSAPrivateKey } }
        /// </summary>
        public static RSACryptoServiceProvider DecodePrivateKeyInfo(byte[] pkcs8)
        {
            try
            {
                using (var rd = new BinaryReader(new MemoryStream(pkcs8)))
                {
                    if (rd.ReadByte() != 0x30) return null;
                    // The outer length only moves the reader past the header; nothing checks the
                    // contents against it.
                    ReadLength(rd);
                    // Skips the version integer.
                    ReadInteger(rd);
                    if (rd.ReadByte() != 0x30) return null;
                    int algLen = ReadLength(rd);
                    // algEnd lets the reader jump past anything after the OID, such as the NULL
                    // parameters, without parsing it.
                    long algEnd = rd.BaseStream.Position + algLen;
                    if (rd.ReadByte() != 0x06) return null;
                    byte[] oid = rd.ReadBytes(ReadLength(rd));
                    if (!Equal(oid, RsaOid)) return null;
                    // Moves the reader past the algorithm parameters so that the next byte read is
                    // the octet string tag.
                    rd.BaseStream.Position = algEnd;
                    if (rd.ReadByte() != 0x04) return null;
                    return DecodeRSAPrivateKey(rd.ReadBytes(ReadLength(rd)));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// PKCS#1: SEQUENCE { version, n, e, d, p, q, dp, dq, qinv }
        /// </summary>
        public static RSACryptoServiceProvider DecodeRSAPrivateKey(byte[] privkey)
        {
            try
            {
                using (var rd = new BinaryReader(new MemoryStream(privkey)))
                {
                    if (rd.ReadByte() != 0x30) return null;
                    ReadLength(rd);
                    ReadInteger(rd);
                    byte[] modulus = ReadInteger(rd);
                    // D gets the modulus length, and the five CRT values get half of it rounded
                    // up. For example, a 256-byte modulus gives 128, and a 255-byte modulus gives
                    // (255+1)/2 = 128.
                    int size = modulus.Length, half = (size + 1) / 2;
                    var prm = new RSAParameters
                    {
                        Modulus = modulus,
                        Exponent = ReadInteger(rd),
                        D = Fit(ReadInteger(rd), size),
                        P = Fit(ReadInteger(rd), half),
                        Q = Fit(ReadInteger(rd), half),
                        DP = Fit(ReadInteger(rd), half),
                        DQ = Fit(ReadInteger(rd), half),
                        InverseQ = Fit(ReadInteger(rd), half)
                    };
                    var rsa = new RSACryptoServiceProvider();
                    // If the parameter lengths are inconsistent, ImportParameters throws
                    // CryptographicException, and the catch below turns that into null.
                    rsa.ImportParameters(prm);
                    return rsa;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static int ReadLength(BinaryReader rd)
        {
            // In the short form, a first byte below 0x80 is the length itself. Otherwise its low
            // seven bits count the big-endian length bytes that follow, so 0x82 0x01 0x00 gives
            // 256.
            int b = rd.ReadByte();
            if (b < 0x80) return b;
            int len = 0;
            for (int i = b & 0x7F; i > 0; i--)
                len = (len << 8) | rd.ReadByte();
            return len;
        }

        /// <summary>
        /// INTEGER value without its sign byte
        /// </summary>
        private static byte[] ReadInteger(BinaryReader rd)
        {
            // A wrong tag throws, and the public callers' catch turns that into a null result.
            if (rd.ReadByte() != 0x02) throw new CryptographicException("INTEGER expected");
            byte[] val = rd.ReadBytes(ReadLength(rd));
            // Strips leading zero bytes, such as the sign pad DER adds before a high top bit, but
            // keeps at least one byte, so zero stays as {0}.
            int skip = 0;
            while (skip < val.Length - 1 && val[skip] == 0) skip++;
            byte[] res = new byte[val.Length - skip];
            Array.Copy(val, skip, res, 0, res.Length);
            return res;
        }

        private static byte[] Fit(byte[] val, int size)
        {
            // Values that are long enough are returned unchanged. A shorter one gets leading
            // zeros, so a 127-byte P with size 128 gets one zero byte in front.
            if (val.Length >= size) return val;
            byte[] res = new byte[size];
            Array.Copy(val, 0, res, size - val.Length, val.Length);
            return res;
        }

        private static bool Equal(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i]) return false;
            return true;
        }
    }
}
