using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace DualConnector
{
    /// <summary>
    /// Opens a PKCS#12 (PFX) container received from the terminal.
    /// </summary>
    internal class PfxModule
    {
        /// <summary>
        /// Certificates of the last opened container
        /// </summary>
        public X509Certificate2Collection SertCollects = new X509Certificate2Collection();

        /// <returns>0 - Ok, 1 - any problems, 2 - wrong password</returns>
        public int LoadPfx(byte[] pfx, ref string password)
        {
            SertCollects.Clear();
            if (pfx == null || pfx.Length == 0)
                return 1;
            try
            {
                SertCollects.Import(pfx, password, X509KeyStorageFlags.Exportable);
                return SertCollects.Count > 0 ? 0 : 1;
            }
            catch (CryptographicException)
            {
                // A DER sequence that does not open is taken as a container locked by another password
                return pfx[0] == 0x30 ? 2 : 1;
            }
        }
    }
}
