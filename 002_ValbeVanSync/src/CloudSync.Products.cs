/*
 * Copies reference data for one outlet from the cloud database (_clouddb) into the local database
 * (_localdb). It covers products, services, prices, wholesale items, price profiles and their
 * products, transactors, suppliers and customers, and it also hands off transfer and stock command
 * processing. The table downloads mostly follow one path: return at once when SyncMode is 0, then
 * read cloud rows, then split them into _batchSize chunks, turn each chunk into SQL with
 * GenerateQuery and run that SQL locally. When _lastRunIsToday is set, only rows updated since
 * _lastDate are read; otherwise every row is read. Each method catches its own exceptions and logs
 * the message along with the last generated SQL.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Data.Linq;
using ValbeVan.Common;
using Dapper;
using Newtonsoft.Json;
using ValbeVan.Objects;
using System.Data;

using LocalDB = ValbeVan.Sync.Entities.Local;
using CloudDB = ValbeVan.Sync.Entities.Cloud;

#endregion

namespace ValbeVan.Sync
{
    public partial class CloudSync
    {
        /// <summary>
        /// Reads changed or missing products from vw_Products and upserts them locally in batches,
        /// with LogPrices(false) called before the download and LogPrices(true) after it.
        /// </summary>
        private void DownloadProducts()
        {
            // A SyncMode of 0 makes every download here return before logging or touching either
            // database.
            if (_localConfig.SyncMode == 0) return;

            // Declared outside the try so the catch can log the SQL of the batch that failed; it
            // is still empty if the failure came before the first batch was generated.
            var sql = string.Empty;

            try
            {
                LogPrices(false);
                _logger.LogLine("downloading product list...");

                // On a full run nothing is appended, so every row of vw_Products is read with no
                // Id filter.
                var sb = new StringBuilder("SELECT * FROM vw_Products ");

                if (_lastRunIsToday)
                {
                    // {0} and {1} are ExecuteQuery placeholders sent as parameters. The second
                    // SELECT adds products that appear in OutletStocks for some outlet but have no
                    // OutletStocks row for this outlet, even if they have not changed. UNION drops
                    // rows that both halves return.
                    sb.AppendLine("WHERE (Id <> '') AND (UpdatedOn > {0})");
                    sb.AppendLine("UNION");
                    sb.AppendLine("SELECT * FROM vw_Products WHERE (Id <> '') AND (Id IN (SELECT ProductId FROM OutletStocks WITH (NOLOCK))) AND (Id NOT IN (SELECT ProductId FROM OutletStocks WITH (NOLOCK) WHERE (OutletId = {1})))");
                }

                // Argument order must match the placeholders: _lastDate fills {0} and OutletId
                // fills {1}; the full-run query has no placeholders, so it takes no arguments.
                var list = _lastRunIsToday
                    ? _clouddb.ExecuteQuery<CloudDB.vw_Product>(sb.ToString(), _lastDate, _localConfig.OutletId).ToList()
                    : _clouddb.ExecuteQuery<CloudDB.vw_Product>(sb.ToString()).ToList();

                // The batch count is the ceiling of rows over batch size. For example, 2,350 rows
                // with a _batchSize of 1,000 gives 3 batches of 1,000, 1,000 and 350. The double
                // cast keeps integer division from giving 2, and an empty list runs no batch.
                for (var i = 0; i < Math.Ceiling((double)list.Count / _batchSize); i++)
                {
                    _logger.LogLine(string.Format("compiling {0} product list...", list.Skip(i * _batchSize).Take(_batchSize).Count()));

                    // Batch i is rows i*_batchSize up to the next _batchSize; the final batch
                    // takes whatever remains.
                    sql = GenerateQuery(list.Skip(i * _batchSize).Take(_batchSize).ToList());

                    // An empty or null result from GenerateQuery means there is nothing to run for
                    // this batch.
                    if (!string.IsNullOrEmpty(sql))
                    {
                        _logger.LogLine("updating product list...");
                        _localdb.ExecuteCommand(sql);
                    }

                    _logger.AddSpace();
                    // The log is saved after each batch, so progress is recorded even if a later
                    // batch throws.
                    _logger.SaveLog();
                }

                LogPrices(true);
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                // Batches already run on _localdb are not undone here; the remaining batches are
                // skipped.
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Fetches this outlet's pending transfer queries from the cloud and passes them, together
        /// with both database contexts, to DownloadTransfers.
        /// </summary>
        private void DownloadOutletTransfers()
        {
            if (_localConfig.SyncMode == 0) return;

            // Nothing in this method assigns sql, so the catch logs it as an empty string.
            var sql = string.Empty;

            try
            {
                _logger.LogLine("downloading outlet transfers...");

                // Only Queries rows for this outlet with TypeId Send are taken, ordered by Date so
                // that older transfers come first.
                var commands = _clouddb.Queries.Where(x => x.OutletId == _localConfig.OutletId && x.TypeId == (int)CloudDB.QueryType.Send).OrderBy(x => x.Date).ToList();

                _logger.LogLine(string.Format("executing {0} outlet transfers...", commands.Count));
                _logger.AddSpace();

                DownloadTransfers(commands, _localdb, _clouddb);

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads services in one GenerateQuery call with no batching, then calls
        /// LogPrices(true).
        /// </summary>
        private void DownloadServices()
        {
            if (_localConfig.SyncMode == 0) return;

            var sql = string.Empty;

            try
            {
                _logger.LogLine("downloading service list...");

                // This LINQ filter uses >= _lastDate, so rows stamped exactly at _lastDate are
                // read again. The raw SQL queries in this class use > instead.
                var list = _lastRunIsToday
                    ? _clouddb.vw_Services.Where(x => (x.Id != "") && (x.UpdatedOn >= _lastDate)).ToList()
                    : _clouddb.vw_Services.Where(x => (x.Id != "")).ToList();

                _logger.LogLine(string.Format("compiling {0} service list...", list.Count));
                sql = GenerateQuery(list);

                if (!string.IsNullOrEmpty(sql))
                {
                    _logger.LogLine("updating service list...");
                    _localdb.ExecuteCommand(sql);
                }

                _logger.AddSpace();

                // Unlike DownloadProducts, there is no LogPrices(false) call before this one.
                LogPrices(true);
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads vw_Prices rows for stocked products in batches.
        /// </summary>
        private void DownloadPriceLevels()
        {
            if (_localConfig.SyncMode == 0) return;

            var sql = string.Empty;

            try
            {
                _logger.LogLine("downloading bulk price list...");

                // The command text sent to the cloud database first deletes PriceProfiles rows
                // whose Id is empty, then selects prices with a non-empty Id whose ProductId
                // appears in OutletStocks for any outlet. That delete runs on every call,
                // incremental or full.
                var sb = new StringBuilder("DELETE FROM PriceProfiles WHERE (Id = '');SELECT * FROM vw_Prices WHERE (Id <> '') AND (ProductId IN (SELECT ProductId FROM OutletStocks WITH (NOLOCK))) ");

                if (_lastRunIsToday)
                {
                    // The trailing space before the appended clause keeps the two parts of the SQL
                    // separate.
                    sb.Append("AND (UpdatedOn > {0}) ");
                }

                var list = _lastRunIsToday
                    ? _clouddb.ExecuteQuery<CloudDB.vw_Price>(sb.ToString(), _lastDate).ToList()
                    : _clouddb.ExecuteQuery<CloudDB.vw_Price>(sb.ToString()).ToList();

                for (var i = 0; i < Math.Ceiling((double)list.Count / _batchSize); i++)
                {
                    _logger.LogLine(string.Format("compiling {0} bulk price list...", list.Skip(i * _batchSize).Take(_batchSize).Count()));

                    sql = GenerateQuery(list.Skip(i * _batchSize).Take(_batchSize).ToList());

                    if (!string.IsNullOrEmpty(sql))
                    {
                        _logger.LogLine("updating bulk price list...");
                        _localdb.ExecuteCommand(sql);
                    }

                    _logger.AddSpace();
                    _logger.SaveLog();
                }

                LogPrices(true);
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads vw_WholesaleItems rows for products that appear in OutletStocks, batched the
        /// same way as products.
        /// </summary>
        private void DownloadWholesaleItems()
        {
            if (_localConfig.SyncMode == 0) return;

            var sql = string.Empty;

            try
            {
                _logger.LogLine("downloading wholesale item list...");

                // The OutletStocks subquery here has no NOLOCK hint, unlike the product and price
                // queries.
                var sb = new StringBuilder("SELECT * FROM vw_WholesaleItems WHERE (Id <> '') AND (ProductId IN (SELECT ProductId FROM OutletStocks)) ");

                if (_lastRunIsToday)
                {
                    sb.Append("AND (UpdatedOn > {0})");
                }

                var list = _lastRunIsToday
                    ? _clouddb.ExecuteQuery<CloudDB.vw_WholesaleItem>(sb.ToString(), _lastDate).ToList()
                    : _clouddb.ExecuteQuery<CloudDB.vw_WholesaleItem>(sb.ToString()).ToList();

                for (var i = 0; i < Math.Ceiling((double)list.Count / _batchSize); i++)
                {
                    _logger.LogLine(string.Format("compiling {0} wholesale item list...", list.Skip(i * _batchSize).Take(_batchSize).Count()));

                    sql = GenerateQuery(list.Skip(i * _batchSize).Take(_batchSize).ToList());

                    if (!string.IsNullOrEmpty(sql))
                    {
                        _logger.LogLine("updating wholesale item list...");
                        _localdb.ExecuteCommand(sql);
                    }

                    _logger.AddSpace();
                    _logger.SaveLog();
                }

                LogPrices(true);
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads price profiles in batches.
        /// </summary>
        private void DownloadPriceProfiles()
        {
            if (_localConfig.SyncMode == 0) return;

            var sql = string.Empty;

            try
            {
                _logger.LogLine("downloading price profile list...");

                // On an incremental run a profile is read when its own row changed or when any of
                // its PriceProfileProducts rows changed. The cutoff is _lastDate.Date, which is
                // midnight of the last run day, so a last run at 14:30 re-reads every change made
                // that day from 00:00. {0} appears twice but takes the single argument.
                var list = _lastRunIsToday
                    ? _clouddb.ExecuteQuery<CloudDB.vw_PriceProfile>(
                        "SELECT * FROM vw_PriceProfiles WHERE Id <> '' AND ((UpdatedOn > {0}) " +
                        "OR (Id IN (SELECT ProfileId FROM PriceProfileProducts WHERE (UpdatedOn > {0}))))",
                        _lastDate.Date).ToList()
                    : _clouddb.vw_PriceProfiles.Where(x => x.Id != "").ToList();

                for (var i = 0; i < Math.Ceiling((double)list.Count / _batchSize); i++)
                {
                    _logger.LogLine(string.Format("compiling {0} price profile list...", list.Skip(i * _batchSize).Take(_batchSize).Count()));

                    sql = GenerateQuery(list.Skip(i * _batchSize).Take(_batchSize).ToList());

                    if (!string.IsNullOrEmpty(sql))
                    {
                        _logger.LogLine("updating price profile list...");
                        _localdb.ExecuteCommand(sql);
                    }

                    _logger.AddSpace();
                    _logger.SaveLog();
                }

                LogPrices(true);
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads profile-to-product rows in batches.
        /// </summary>
        private void DownloadPriceProfileProducts()
        {
            if (_localConfig.SyncMode == 0) return;

            var sql = string.Empty;

            try
            {
                _logger.LogLine("downloading price profile product list...");

                // Both ProfileId and ProductId must be non-empty, and the product must appear in
                // OutletStocks for some outlet.
                var sb = new StringBuilder("SELECT * FROM vw_PriceProfileProducts WHERE (ProfileId <> '') AND (ProductId <> '') AND (ProductId IN (SELECT ProductId FROM OutletStocks)) ");

                if (_lastRunIsToday)
                {
                    sb.Append("AND (UpdatedOn > {0})");
                }

                var list = _lastRunIsToday
                    ? _clouddb.ExecuteQuery<CloudDB.vw_PriceProfileProduct>(sb.ToString(), _lastDate).ToList()
                    : _clouddb.ExecuteQuery<CloudDB.vw_PriceProfileProduct>(sb.ToString()).ToList();

                for (var i = 0; i < Math.Ceiling((double)list.Count / _batchSize); i++)
                {
                    _logger.LogLine(string.Format("compiling {0} price profile product list...", list.Skip(i * _batchSize).Take(_batchSize).Count()));

                    sql = GenerateQuery(list.Skip(i * _batchSize).Take(_batchSize).ToList());

                    if (!string.IsNullOrEmpty(sql))
                    {
                        _logger.LogLine("updating price profile product list...");
                        _localdb.ExecuteCommand(sql);
                    }

                    _logger.AddSpace();
                    _logger.SaveLog();
                }

                LogPrices(true);
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Downloads transactors in batches, keyed on Id with the &gt;= _lastDate cutoff; it does
        /// not call LogPrices.
        /// </summary>
        private void DownloadTransactors()
        {
            if (_localConfig.SyncMode == 0) return;

            var sql = string.Empty;

            try
            {
                _logger.LogLine("downloading transactor list...");

                var list = _lastRunIsToday
                    ? _clouddb.vw_Transactors.Where(x => (x.Id != "") && (x.UpdatedOn >= _lastDate)).ToList()
                    : _clouddb.vw_Transactors.Where(x => (x.Id != "")).ToList();

                for (var i = 0; i < Math.Ceiling((double)list.Count / _batchSize); i++)
                {
                    _logger.LogLine(string.Format("compiling {0} transactor list...", list.Skip(i * _batchSize).Take(_batchSize).Count()));

                    sql = GenerateQuery(list.Skip(i * _batchSize).Take(_batchSize).ToList());

                    if (!string.IsNullOrEmpty(sql))
                    {
                        _logger.LogLine("updating transactor list...");
                        _localdb.ExecuteCommand(sql);
                    }

                    _logger.AddSpace();
                    _logger.SaveLog();
                }

                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Same batch flow as transactors, but rows are keyed on SupplierId instead of Id.
        /// </summary>
        private void DownloadSuppliers()
        {
            if (_localConfig.SyncMode == 0) return;

            var sql = string.Empty;

            try
            {
                _logger.LogLine("downloading supplier list...");

                var list = _lastRunIsToday
                    ? _clouddb.vw_Suppliers.Where(x => (x.SupplierId != "") && (x.UpdatedOn >= _lastDate)).ToList()
                    : _clouddb.vw_Suppliers.Where(x => (x.SupplierId != "")).ToList();

                for (var i = 0; i < Math.Ceiling((double)list.Count / _batchSize); i++)
                {
                    _logger.LogLine(string.Format("compiling {0} supplier list...", list.Skip(i * _batchSize).Take(_batchSize).Count()));

                    sql = GenerateQuery(list.Skip(i * _batchSize).Take(_batchSize).ToList());

                    if (!string.IsNullOrEmpty(sql))
                    {
                        _logger.LogLine("updating supplier list...");
                        _localdb.ExecuteCommand(sql);
                    }

                    _logger.AddSpace();
                    _logger.SaveLog();
                }

                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            _logger.SaveLog();
        }

        /// <summary>
        /// Runs ProcessBatchCommands before ProcessFullCommands; swapping the calls changes the
        /// order in which the two command kinds reach the local database.
        /// </summary>
        private void DownloadStockPosting()
        {
            if (_localConfig.SyncMode == 0) return;

            ProcessBatchCommands();
            ProcessFullCommands();
        }

        /// <summary>
        /// Returns the pending cloud commands of the given type for this outlet, oldest first, so
        /// that they can be applied in the order they were created.
        /// </summary>
        private List<CloudDB.Command> GetCommands(SyncCommandType type)
        {
            return _clouddb.Commands.Where(x => (x.Type == (int)type) && (x.Status == (int)SyncCommandStatus.Pending) && (x.OutletId == _localConfig.OutletId)).OrderBy(x => x.Date).ToList();
        }

        /// <summary>
        /// Runs ProcessInventoryCommands before ProcessResetCommands, with the same SyncMode guard
        /// as the other downloads.
        /// </summary>
        private void DownloadStockAdjustments()
        {
            if (_localConfig.SyncMode == 0) return;

            ProcessInventoryCommands();
            ProcessResetCommands();
        }

        /// <summary>
        /// Downloads customers in batches, keyed on CustomerId and using the &gt;= _lastDate cutoff
        /// on incremental runs.
        /// </summary>
        private void DownloadCustomers()
        {
            if (_localConfig.SyncMode == 0) return;

            var sql = string.Empty;

            try
            {
                _logger.LogLine("downloading customer list...");

                // The same cloud query runs whether or not any customer changed; on an incremental
                // run with no changes the list is empty and no batch runs.
                var list = _lastRunIsToday
                    ? _clouddb.vw_Customers.Where(x => (x.CustomerId != "") && (x.UpdatedOn >= _lastDate)).ToList()
                    : _clouddb.vw_Customers.Where(x => (x.CustomerId != "")).ToList();

                for (var i = 0; i < Math.Ceiling((double)list.Count / _batchSize); i++)
                {
                    _logger.LogLine(string.Format("compiling {0} customer list...", list.Skip(i * _batchSize).Take(_batchSize).Count()));

                    sql = GenerateQuery(list.Skip(i * _batchSize).Take(_batchSize).ToList());

                    if (!string.IsNullOrEmpty(sql))
                    {
                        _logger.LogLine("updating customer list...");
                        _localdb.ExecuteCommand(sql);
                    }

                    _logger.AddSpace();
                    _logger.SaveLog();
                }

                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");
                _logger.AddSpace();
                _logger.LogLine(sql);
            }

            // This save also runs after a caught exception, so the error details and the failed
            // SQL are written to the log.
            _logger.SaveLog();
        }
    }
}
