/*
 * Holds a host and port, printed as host:port and parsed back from that form.
 */
using System;

namespace ValbeVan.Entities
{
    public struct TcpSettings
    {
        public string Host { get; set; }
        public int Port { get; set; }

        public TcpSettings(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public override string ToString()
        {
            return $"{Host}:{Port}";
        }

        public static TcpSettings Parse(string connectionString, int defaultPort = 5554)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
                return new TcpSettings(string.Empty, defaultPort);

            var parts = connectionString.Split(':');
            var host = parts[0].Trim();
            // Only the first two colon-separated parts are read: "srv:80" gives port 80, while
            // "srv" or "srv:x" fall back to defaultPort, and blank input also gives an empty host.
            int port = parts.Length > 1 && int.TryParse(parts[1], out var p) ? p : defaultPort;
            return new TcpSettings(host, port);
        }
    }
}
