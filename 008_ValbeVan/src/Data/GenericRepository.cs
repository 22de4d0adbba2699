/*
 * Runs raw SQL strings through Dapper on one SqlConnection that lives as long as the repository,
 * and maps each row to T. Execute is not part of IGenericRepository, so callers need the concrete
 * type to use it.
 */
using System.Data.SqlClient;
using System.Collections.Generic;
using Dapper;

namespace ValbeVan.Data
{
    public class GenericRepository : IGenericRepository
    {
        /// <summary>
        /// This value is in seconds, as Dapper's commandTimeout expects, which gives ten minutes.
        /// </summary>
        private const int CommandTimeout = 600;
        private readonly SqlConnection _conn;

        public GenericRepository(string connectionString)
        {
            _conn = new SqlConnection(connectionString);
        }

        public List<T> GetList<T>(string query)
        {
            return _conn.Query<T>(query, commandTimeout: CommandTimeout).AsList();
        }

        public T Get<T>(string query)
        {
            // When the query returns no row, this gives default(T).
            return _conn.QueryFirstOrDefault<T>(query, commandTimeout: CommandTimeout);
        }

        public void Execute(string query)
        {
            _conn.Execute(query, commandTimeout: CommandTimeout);
        }
    }
}
