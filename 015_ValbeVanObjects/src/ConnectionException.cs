/*
 * Reports an unreachable SQL database, naming the catalog and server from the given connection
 * string builder in its message.
 */
namespace ValbeVan.Objects
{
    using System.Data.SqlClient;
    using System;

    public class ConnectionException : Exception
    {
        public ConnectionException(SqlConnectionStringBuilder builder)
            : base($"A connection could not be established to the database at this time\n" +
                 $"Please ensure that the database: {builder.InitialCatalog} on server: {builder.DataSource} is accessible.")
        {
        }
    }
}
