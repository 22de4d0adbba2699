/*
 * Pairs a SQL Server connection string with a display name built from its database and server, and
 * ToString returns that name.
 */
using System.Data.SqlClient;

namespace ValbeVan.Objects
{
    public class Connection
    {
        /// <summary>
        /// This constructor leaves Name and ConnectionString unset, so ToString returns null until
        /// they are assigned.
        /// </summary>
        public Connection()
        {
        }

        public Connection(string connectionString)
        {
            ConnectionString = connectionString;
            Name = GetConnectionName(connectionString);
        }

        public string Name { get; set; }

        public string ConnectionString { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public static string GetConnectionName(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            // For example, "Data Source=.;Initial Catalog=storedb" gives "STOREDB ON THIS SERVER",
            // and "Data Source=srv1;Initial Catalog=shop" gives "SHOP ON SRV1".
            return builder.InitialCatalog.ToUpper() + " ON " + (builder.DataSource == "." ? "THIS SERVER" : builder.DataSource.ToUpper());
        }
    }
}
