/*
 * Implements IDataService without a database. Every execute call, sync or async, appends its SQL
 * to Executed. Every query appends its SQL to Queried and answers with the preset rows, whatever
 * the SQL says. Async methods wrap the sync ones in completed tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ValbeVan.Sync;

namespace ValbeVan.Tests.ValbeVanSync
{
    /// <summary>
    /// A data service that records the SQL it is given and answers queries with the rows set up front.
    /// </summary>
    class RecordingDataService<TContext> : IDataService<TContext> where TContext : DbContext
    {
        public RecordingDataService(TContext context, params object[] rows)
        {
            Context = context;
            Rows = rows.ToList();
        }

        public TContext Context { get; }

        public List<object> Rows { get; }

        public List<string> Executed { get; } = new List<string>();

        public List<string> Queried { get; } = new List<string>();

        public void Execute(string sql) => Executed.Add(sql);

        public List<T> Query<T>(string sql)
        {
            Queried.Add(sql);
            // Rows are matched by type only, so a query for string returns every string row in
            // setup order. If no row matches, the list is empty.
            return Rows.OfType<T>().ToList();
        }

        /// <summary>
        /// Goes through Query, so the SQL is still recorded. It returns default of T when no row of
        /// that type exists.
        /// </summary>
        public T QueryFirstOfDefault<T>(string sql) => Query<T>(sql).FirstOrDefault();

        public Task ExecuteAsync(string sql)
        {
            Execute(sql);
            return Task.CompletedTask;
        }

        public Task<List<T>> QueryAsync<T>(string sql) => Task.FromResult(Query<T>(sql));

        public Task<T> QueryFirstOfDefaultAsync<T>(string sql) => Task.FromResult(QueryFirstOfDefault<T>(sql));

        /// <summary>
        /// The options are built with no provider configured; the factory passed in turns them into
        /// the context.
        /// </summary>
        public static TContext NewContext(Func<DbContextOptions<TContext>, TContext> create) =>
            create(new DbContextOptionsBuilder<TContext>().Options);
    }
}
