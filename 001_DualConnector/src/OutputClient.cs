/*
 * Wraps a TCP connection so callers can read and write bytes either directly or through TLS. A
 * client is built around an existing TcpClient. If CreateSslStream is called next, the SslStream
 * it creates over the same network stream takes over, and Read and Write use whichever stream is
 * present. During the handshake the SslStream calls ValidateServerCertificate, which reads the
 * certificate collection and name-check flag that CreateSslStream stored, so both must be set
 * before authentication begins. Chain errors are accepted only when a rebuilt chain reaches a
 * certificate from that collection.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace DualConnector
{
	class OutputClient
	{
		/// <summary>
		/// Объект TCP-соединения
		/// </summary>
		public TcpClient Client;

		/// <summary>
		/// Объект TLS-соединения 
		/// </summary>
		public SslStream SecurityStream;

		// Ссылка на коллекцию необходимых сертиикатов, если используется TLSv1
		X509Certificate2Collection certCollect;
		/// <summary>
		/// When true (the constructor default), a certificate name mismatch rejects the server;
		/// when false, that error is dropped before the other checks.
		/// </summary>
		bool needCheckServerName;

		public OutputClient()
		{
			// Инициализация переменных
			Client = null;
			SecurityStream = null;
            certCollect = null;
		    needCheckServerName = true;
		}
		/// <summary>
		/// Runs the parameterless constructor first so the defaults are in place. CreateSslStream,
		/// Read and Write all use Client, so Client must be set before any of them is called.
		/// </summary>
		public OutputClient(TcpClient client) : this()
		{
			Client = client;
		}

        public void CreateSslStream(string serverName, X509Certificate2Collection certCollection, bool checkName)
	    {
	        needCheckServerName = checkName;
            // The flag is stored before delegating because validation runs inside the handshake
            // started there.
            CreateSslStream(serverName, certCollection);
	    }
        /// <summary>
        /// Calling this overload directly keeps the stored name-check setting, which is true unless
        /// changed. The stream is created with leaveInnerStreamOpen false, so closing it also
        /// closes the network stream.
        /// </summary>
        public void CreateSslStream(string serverName, X509Certificate2Collection certCollection)
		{
            SecurityStream = new SslStream(Client.GetStream(), false, ValidateServerCertificate, null);
            // The collection goes into a field before AuthenticateAsClient because the validation
            // callback reads it during the handshake. The handshake allows TLS 1.0, 1.1 and 1.2,
            // with revocation checking off.
            try
            {
                // Запоминаем сертификаты для последующей проверки
                certCollect = certCollection;

                System.Diagnostics.Trace.TraceWarning("ServerName: {0}", serverName);
                // Установить SSL соединение
                SecurityStream.AuthenticateAsClient(serverName, certCollection, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
			} 
			catch (AuthenticationException ex)
			{
				System.Diagnostics.Trace.TraceError("Auth Exception: {0}", ex.Message);
				if (ex.InnerException != null)
				{
					System.Diagnostics.Trace.TraceError("Inner exception: {0}", ex.InnerException.Message);
				}
				System.Diagnostics.Trace.TraceError("Authentication failed - closing the connection.");
				// On failure the TCP connection is closed and SecurityStream is cleared, so Read
				// and Write no longer pick the failed TLS stream; the exception is then rethrown.
				Client.Close();
				SecurityStream = null;
				throw;
			}
		}

        // Функция проверки сертификата сервера
        public bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // No policy errors means the certificate is accepted at once, whatever the stored
            // settings.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            System.Diagnostics.Trace.TraceError("sslPolicyErrors: {0}", sslPolicyErrors);
            // With name checking on, a mismatch is rejected right away, even if other errors are
            // also present.
            if (needCheckServerName)
                // Осуждествляем проверку имени получателя в сертификате
                if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.RemoteCertificateNameMismatch) // ошибка проверки имени сервера в сертификате
                {
                    System.Diagnostics.Trace.TraceError("SslPolicyErrors: {0}. Validate failure.", sslPolicyErrors);
                    return false;
                }

            // With name checking off, the mismatch bit is cleared so only the remaining errors
            // decide; for example, errors equal to RemoteCertificateNameMismatch alone become None
            // and pass the final check.
            if (!needCheckServerName)
                sslPolicyErrors &= ~SslPolicyErrors.RemoteCertificateNameMismatch;

            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) == SslPolicyErrors.RemoteCertificateNotAvailable)
            {
                System.Diagnostics.Trace.TraceError("SslPolicyErrors: {0}. Validate failure.", sslPolicyErrors);
                return false;
            }

            // In case of RemoteCertificateChainErrors accept only a chain leading to one of the given certificates
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.RemoteCertificateChainErrors)
            {
                // The chain is rebuilt with the stored certificates as an extra store, unknown
                // roots allowed and no revocation check. It is accepted only if some element's
                // thumbprint matches, ignoring case, a certificate in the collection.
                X509Certificate2 certificate2 = new X509Certificate2(certificate);
                X509Chain chain2 = new X509Chain();
                chain2.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain2.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                chain2.ChainPolicy.ExtraStore.AddRange(certCollect);
                bool flag = chain2.Build(certificate2);
                if (flag)
                {
                    foreach (X509ChainElement chainElement in chain2.ChainElements)
                    {
                        foreach (X509Certificate2 trusted in certCollect)
                        {
                            if (string.Equals(chainElement.Certificate.Thumbprint, trusted.Thumbprint, StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // Reached when the chain check did not return; any remaining chain error keeps the
            // flags non-zero, so only the cleared-mismatch case passes.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            System.Diagnostics.Trace.TraceError("Certificate error: {0}", sslPolicyErrors);
            return false;
        }

        // Прочитать данные из потока в буфер
		public int Read(byte[] buf, int offset, int bytes)
		{
			int bytesRead = 0;
			// Uses the TLS stream once it exists, otherwise the raw network stream; returns the
			// byte count read, which may be below the request and is 0 once the peer has closed.
			if (SecurityStream != null)
			{
				bytesRead = SecurityStream.Read(buf, offset, bytes);
			}
			else
			{
				NetworkStream ns = Client.GetStream();
				bytesRead = ns.Read(buf, offset, bytes);
			}
			return bytesRead;
		}
        // Записать данные из буфера в поток
		public void Write(byte[] buf, int offset, int bytes)
		{
			// Same stream choice as Read, so data is encrypted only after CreateSslStream has
			// succeeded.
			if (SecurityStream != null)
			{
				SecurityStream.Write(buf, offset, bytes);
			}
			else
			{
				NetworkStream ns = Client.GetStream();
				ns.Write(buf, offset, bytes);
			}
		}
	}
}
