/*
 * An exception whose message names the database and server that could not be reached; it carries
 * no other data.
 */
using System;

namespace ValbeVan.Common.Desktop.Exceptions
{
    public class ConnectionException : Exception
    {
        public ConnectionException(string database, string server) :
            base($"A connection could not be established to the database at this time\nPlease ensure that the database: {database} on server: {server} is accessible.")
        {

        }
    }
}
