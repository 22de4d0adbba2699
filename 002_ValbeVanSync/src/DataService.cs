/*
 * Gives a typed EF context together with raw-SQL helpers that run through Dapper on their own SQL
 * Server connections. Every helper applies one shared command timeout, and the list results are
 * materialised before returning.
 */
namespace ValbeVan.Sync;

using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using ValbeVan.Common.Abstractions;

public class DataService<TContext> : IDataService<TContext>, IDataContext where TContext : DbContext
{
    private readonly string _connectionString;
    private readonly int _commandTimeout;

    /// <summary>
    /// Dapper reads commandTimeout in seconds, so the default allows 15 minutes per command.
    /// </summary>
    public DataService(TContext context, string connectionString, int commandTimeout = 900)
    {
        _connectionString = connectionString;
        _commandTimeout = commandTimeout;
        Context = context;
    }

    public TContext Context { get; }

    /// <summary>
    /// Each helper call builds a fresh connection from the stored string, independent of the EF
    /// context's connection.
    /// </summary>
    private SqlConnection CreateConnection() => new(_connectionString);

    public void Execute(string sql) => CreateConnection().Execute(sql, commandTimeout: _commandTimeout);

    public List<T> Query<T>(string sql) => CreateConnection().Query<T>(sql, commandTimeout: _commandTimeout).ToList();

    public T? QueryFirstOfDefault<T>(string sql) => CreateConnection().QueryFirstOrDefault<T>(sql, commandTimeout: _commandTimeout);

    public async Task ExecuteAsync(string sql) => await CreateConnection().ExecuteAsync(sql, commandTimeout: _commandTimeout);

    public async Task<List<T>> QueryAsync<T>(string sql) => (await CreateConnection().QueryAsync<T>(sql, commandTimeout: _commandTimeout)).ToList();

    public async Task<T?> QueryFirstOfDefaultAsync<T>(string sql) => await CreateConnection().QueryFirstOrDefaultAsync<T>(sql, commandTimeout: _commandTimeout);
}
