namespace DualConnector
{
    /// <summary>
    /// Parameters of the connections that the terminal asks the library to open to its host.
    /// </summary>
    class OutputParameters
    {
        public enum SslUse { OFF, ON };
        public bool IsSsl = false;                                                  /*TLS to the host*/
        public string SslCertName;                                                  /*server name expected in the certificate*/
        public bool CheckCertName = true;                                           /*check the server name*/
    }
}
