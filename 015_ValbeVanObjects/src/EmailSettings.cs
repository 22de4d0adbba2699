/*
 * Plain values for a mail server connection and its sender identity, with no behaviour.
 */
namespace ValbeVan.Objects
{
    public class EmailSettings
    {
        public string Host { get; set; }

        public string SenderEmail { get; set; }

        public string SenderName { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public int Port { get; set; }
    }
}
