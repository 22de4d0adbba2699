using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace DualConnector
{
    /// <summary>
    /// Holds certificates alongside a parallel list of their types; the index in certCollection
    /// matches the index in certTypes.
    /// </summary>
    internal class CertLocalStore
    {
        /// <summary>
        /// набор сертификатов
        /// </summary>
        public X509Certificate2Collection certCollection = new X509Certificate2Collection();
        /// <summary>
        /// типизация сертификатов
        /// </summary>
        public enum CertTypes
        {
            /// <summary>
            /// сертификат центра сертификации
            /// </summary>
            CERT_CA,
            CERT_CC,
            /// <summary>
            /// сертификат с приватным ключем
            /// </summary>
            CERT_PK
        };
        /// <summary>
        /// типизация сертификатов соответствующая записям в коллекции сертификатов
        /// </summary>
        private readonly List<CertTypes> certTypes = new List<CertTypes>();
        /// <summary>
        /// массив, содержащий сертификат в формате PKCS12
        /// </summary>
        public byte[] cryptPKCS12cert;
        /// <summary>
        /// признак того, что PKCS12-файл зашифрован паролем
        /// </summary>
        public bool NeedPKCS12psw;

        /// <summary>
        /// конструктор
        /// </summary>
        public CertLocalStore()
        {
            cryptPKCS12cert = null;
            NeedPKCS12psw = false;
        }

        /// <summary>
        /// очистка 
        /// </summary>
        public void Clear()
        {
            // Both lists must be cleared together to keep indexes aligned.
            certCollection.Clear();
            certTypes.Clear();
        }

        /// <summary>
        /// добавление сертификата
        /// </summary>
        /// <param name="cert">сертификат</param>
        /// <param name="type">тип сертификата</param>
        public void Add(X509Certificate2 cert, CertTypes type)
        {
            // Adds to both lists in the same order to keep index alignment.
            certCollection.Add(cert);
            certTypes.Add(type);
        }

        /// <summary>
        /// получение первого сертификата по типу
        /// </summary>
        /// <param name="type">тип (ca, cc, pk)</param>
        /// <returns>сертификат</returns>
        public X509Certificate2 GetCertByType(CertTypes type)
        {
            X509Certificate2 res = null;
            // Returns the first certificate of that type, or null if none matches.
            int idx = certTypes.FindIndex((CertTypes crttype) => { return (crttype == type); });
            if (idx >= 0)
            {
                res = certCollection[idx];
            }
            return res;
        }

        /// <summary>
        /// parsing pkcs12 container
        /// </summary>
        /// <param name="password"></param>
        /// <returns>
        /// 0 - Ok
        /// 1 - any problems
        /// 2 - wrong password
        /// </returns>
        public int ParsePKCS12(string password)
        {
            int res = 1;
            if (cryptPKCS12cert != null)
            {
                PfxModule pfxExtr = new PfxModule();
                // The password is passed by ref, so LoadPfx may replace it.
                res = pfxExtr.LoadPfx(cryptPKCS12cert, ref password);
                if (res == 0)
                {
                    foreach (X509Certificate2 cert in pfxExtr.SertCollects)
                        this.Add(cert, CertTypes.CERT_PK);
                }
                // On a wrong password (2) the container is kept and NeedPKCS12psw is set, so it
                // can be parsed again with another password. Any other result discards it.
                if (res != 2)
                {
                    cryptPKCS12cert = null;
                }
                else
                {
                    NeedPKCS12psw = true;
                }
            }
            return res;
        }
    } // class CertLocalStore
}
