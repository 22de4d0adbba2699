/*
 * Gives the backup job its database access through Dapper: every call builds a new SqlConnection
 * from the stored connection string and runs with one shared command timeout. Fixed queries from
 * SqlFactory.Backup read the app config and the batch messages and delete processed ones. The
 * generic Execute and Query members run SQL the caller supplies, either synchronously or
 * asynchronously.
 */
using Dapper;
using ValbeVan.Backup.Entities;
using ValbeVan.Common;
using ValbeVan.Common.Abstractions;
using ValbeVan.Objects;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ValbeVan.Backup
{
    public class DataService : IDataContext
    {
        private readonly string _connectionString;
        /// <summary>
        /// Passed as Dapper's commandTimeout, which counts seconds, and every query and command in
        /// this class uses it.
        /// </summary>
        private const int _commandTimeout = 600; //10 minutes
        public DataService(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Each call gets a new connection that is not yet open; Dapper opens it for the command
        /// and closes it again afterwards.
        /// </summary>
        private SqlConnection CreateConnection()
        {
            return new SqlConnection(_connectionString);
        }

        public AppConfig GetConfig()
        {
            var sql = SqlFactory.Backup.GetAppConfig();
            // Only the first row is read. When there is no row, the null result becomes an
            // InvalidOperationException, so callers never get a null config.
            return CreateConnection().QueryFirstOrDefault<AppConfig>(sql, commandTimeout: _commandTimeout) ?? throw new InvalidOperationException("Config not found");
        }

        public List<BatchMessage> GetMessages()
        {
            var sql = SqlFactory.Backup.GetBatchMessages();
            return CreateConnection().Query<BatchMessage>(sql, commandTimeout: _commandTimeout).ToList();
        }

        public void DeleteMessages(List<int> processedIds)
        {
            // SqlFactory builds the SQL text from the id list; the ids are not sent as Dapper
            // parameters.
            var sql = SqlFactory.Backup.DeleteMessages(processedIds);
            CreateConnection().Execute(sql, commandTimeout: _commandTimeout);
        }

        public void Execute(string sql)
        {
            CreateConnection().Execute(sql, commandTimeout: _commandTimeout);
        }

        public List<T> Query<T>(string sql)
        {
            return CreateConnection().Query<T>(sql, commandTimeout: _commandTimeout).ToList();
        }

        public T QueryFirstOfDefault<T>(string sql)
        {
            // When there are no rows this returns default(T): null for reference types, zero or
            // the like for value types.
            return CreateConnection().QueryFirstOrDefault<T>(sql, commandTimeout: _commandTimeout);
        }

        public async Task ExecuteAsync(string sql)
        {
            await CreateConnection().ExecuteAsync(sql, commandTimeout: _commandTimeout);
        }

        public async Task<List<T>> QueryAsync<T>(string sql)
        {
            // The awaited sequence is copied into a List, so callers get a materialized result.
            return (await CreateConnection().QueryAsync<T>(sql, commandTimeout: _commandTimeout)).ToList();
        }

        public async Task<T> QueryFirstOfDefaultAsync<T>(string sql)
        {
            return await CreateConnection().QueryFirstOrDefaultAsync<T>(sql, commandTimeout: _commandTimeout);
        }
    }
}
