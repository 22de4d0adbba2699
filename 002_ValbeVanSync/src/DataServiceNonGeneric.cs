/*
 * Runs raw SQL text against SQL Server through Dapper, creating a new connection from the stored
 * string on every call. The sync and async methods mirror each other: run with no result, return
 * all rows as a list, or return the first row or default.
 */
using Dapper;
using ValbeVan.Common.Abstractions;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ValbeVan.Sync
{
    public class DataService : IDataContext
    {
        private readonly string _connectionString;
        /// <summary>
        /// This is in seconds, as Dapper's commandTimeout expects, so each command gets up to ten
        /// minutes.
        /// </summary>
        private const int _commandTimeout = 600;

        public DataService(string connectionString)
        {
            _connectionString = connectionString;
        }

        private SqlConnection CreateConnection()
        {
            return new SqlConnection(_connectionString);
        }

        public void Execute(string sql)
        {
            IDbConnection db = CreateConnection();
            db.Execute(sql, commandTimeout: _commandTimeout);
        }

        public List<T> Query<T>(string sql)
        {
            IDbConnection db = CreateConnection();
            return db.Query<T>(sql, commandTimeout: _commandTimeout).ToList();
        }

        /// <summary>
        /// Returns default(T) when the query yields no rows, which is null for reference types.
        /// </summary>
        public T QueryFirstOfDefault<T>(string sql)
        {
            IDbConnection db = CreateConnection();
            return db.QueryFirstOrDefault<T>(sql, commandTimeout: _commandTimeout);
        }

        public async Task ExecuteAsync(string sql) => await CreateConnection().ExecuteAsync(sql, commandTimeout: _commandTimeout);

        /// <summary>
        /// ToList turns Dapper's sequence into the List the caller gets.
        /// </summary>
        public async Task<List<T>> QueryAsync<T>(string sql) => (await CreateConnection().QueryAsync<T>(sql, commandTimeout: _commandTimeout)).ToList();

        public async Task<T> QueryFirstOfDefaultAsync<T>(string sql) => await CreateConnection().QueryFirstOrDefaultAsync<T>(sql, commandTimeout: _commandTimeout);
    }
}
