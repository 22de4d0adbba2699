/*
 * Stock purchase and stock adjustment data is synchronised from the cloud database into the local
 * database, and local and universal ids of departments, categories and manufacturers are
 * translated into each other. Command-based methods fetch commands of one sync type through
 * GetCommands and pass them, with both databases, to a type-specific executor. Query-based methods
 * read the outlet's cloud queries of one type id in date order and hand them to ExecuteDownloads.
 * Each method logs its progress and catches its own exceptions, so a failing step is logged and
 * the next one can still run.
 */
using ValbeVan.Common;
using ValbeVan.Objects;
using ValbeVan.Sync.Entities.Cloud;
using ValbeVan.Sync.Entities.Local;
using System;
using System.Linq;

namespace ValbeVan.Sync
{
    public partial class CloudSync
    {
        /// <summary>
        /// Maps a local department, category or manufacturer id to its UniversalId. First throws
        /// when no row matches, and the catch turns that into an empty string, so an unknown id or
        /// mode yields "".
        /// </summary>
        private string GetCorrespondingUId(ProductSelectMode mode, int correspondingId)
        {
            try
            {
                switch (mode)
                {
                    case ProductSelectMode.Department:
                        return _localdb.Departments.First(x => x.DepartmentId == correspondingId).UniversalId;
                    case ProductSelectMode.Category:
                        return _localdb.Categories.First(x => x.CategoryId == correspondingId).UniversalId;
                    case ProductSelectMode.Manufacturer:
                        return _localdb.Manufacturers.First(x => x.ManufacturerId == correspondingId).UniversalId;
                    default:
                        return "";
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reverse of GetCorrespondingUId: finds the local id whose UniversalId matches. A null or
        /// empty universal id, an unmatched id, an unknown mode or any exception yields 0.
        /// </summary>
        private int GetCorrespondingId(ProductSelectMode mode, string correspondingId)
        {
            try
            {
                if (string.IsNullOrEmpty(correspondingId))
                    return 0;

                switch (mode)
                {
                    case ProductSelectMode.Department:
                        return _localdb.Departments.First(x => x.UniversalId == correspondingId).DepartmentId;
                    case ProductSelectMode.Category:
                        return _localdb.Categories.First(x => x.UniversalId == correspondingId).CategoryId;
                    case ProductSelectMode.Manufacturer:
                        return _localdb.Manufacturers.First(x => x.UniversalId == correspondingId).ManufacturerId;
                    default:
                        return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /*-----------------------------------------------------SYNC COMMANDS-----------------------------------------------
         */

        #region Stocks

        /// <summary>
        /// Syncronize a purchase table
        /// </summary>
        private void SyncStockPurchase()
        {
            try
            {
                _logger.LogLine(@"downloading new stock purchase commands...");

                // Fetches commands of the purchase type. Their Count is logged before they are
                // executed.
                var commands = GetCommands(SyncCommandType.PURCHASE_COMMAND);

                _logger.LogLine(string.Format("executing {0} stock purchase commands...", commands.Count));

                _logger.AddSpace();

                ExecuteStockPurchaseCommands(commands, _localdb, _clouddb);

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error applying stock purchase commands.");
                _logger.LogLine("error details - " + ex.Message + ".");
            }

            _logger.SaveLog();
        }

        private void SyncStockPurchases()
        {
            var lineTwoText = string.Empty;

            try
            {
                _logger.LogLine("downloading stock postings...");

                // Keeps only this outlet's queries with type id 25, ordered by Date so they are
                // replayed oldest first.
                var queries = _clouddb.Queries
                    .Where(x => x.OutletId == _localConfig.OutletId && x.TypeId == 25)
                    .OrderBy(x => x.Date).ToList();

                _logger.LogLine(string.Format("executing {0} stock postings...", queries.Count));

                _logger.AddSpace();

                ExecuteDownloads(queries, this._localdb, this._clouddb, 1);

                _logger.AddSpace();
                _logger.SaveLog();

            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");

                _logger.AddSpace();
                // The log also receives lineTwoText, which still holds its empty starting value in
                // this method.
                _logger.LogLine(lineTwoText);
            }
            _logger.SaveLog();
        }

        /// <summary>
        /// Syncronize a stock adjustment table
        /// </summary>
        private void SyncStockAdjustment()
        {
            try
            {
                _logger.LogLine(@"downloading new stock adjustment commands...");

                // Fetches commands of the stock adjustment type, which follow the same log,
                // execute and save sequence as purchases.
                var commands = GetCommands(SyncCommandType.STOCK_ADJUSTMENT);

                _logger.LogLine(string.Format("executing {0} stock adjustment commands...", commands.Count));

                _logger.AddSpace();

                ExecuteStockAdjustmentCommands(commands, _localdb, _clouddb);

                _logger.AddSpace();
                _logger.SaveLog();
            }
            catch (Exception ex)
            {
                _logger.LogLine("error applying stock adjustment commands.");
                _logger.LogLine("error details - " + ex.Message + ".");
            }

            _logger.SaveLog();
        }

        private void SyncStockAdjustments()
        {
            var lineTwoText = string.Empty;

            try
            {
                _logger.LogLine("downloading old stock adjustment commands...");

                // Keeps only this outlet's queries with type id 28, in date order, and replays
                // them through the same ExecuteDownloads path as the postings.
                var queries = _clouddb.Queries
                    .Where(x => x.OutletId == _localConfig.OutletId && x.TypeId == 28)
                    .OrderBy(x => x.Date).ToList();

                _logger.LogLine(string.Format("executing {0} stock adjustments...", queries.Count));

                _logger.AddSpace();

                ExecuteDownloads(queries, this._localdb, this._clouddb, 1);

                _logger.AddSpace();
                _logger.SaveLog();

            }
            catch (Exception ex)
            {
                _logger.LogLine("error details - " + ex.Message + ".");

                _logger.AddSpace();
                _logger.LogLine(lineTwoText);
            }
            _logger.SaveLog();
        }

        #endregion

        /// <summary>
        /// Rewrites a comma-separated fragment around the " GETDATE()" item, which must match
        /// exactly, leading space included. The item after it is trimmed and quoted, the second
        /// item after it becomes " UniversalId", and the item in between is removed. For example,
        /// "a, GETDATE(), 5, x, y" becomes "a, GETDATE(),'5', UniversalId". If " GETDATE()" is
        /// absent, IndexOf gives -1, so i is 0 and the rewrite starts at the first item. Fewer than
        /// i + 3 items makes the indexing throw.
        /// </summary>
        internal static string GetOutlestDateSelect(string line2Text)
        {
            var splitLine2 = line2Text.Split(',').ToList();

            var i = splitLine2.IndexOf(" GETDATE()") + 1;
            splitLine2[i] = "'" + splitLine2[i].Trim() + "'";
            splitLine2[i + 2] = " UniversalId";

            // Removal comes after the assignment to i + 2, so that index still points at the
            // original item when it is replaced.
            splitLine2.RemoveAt(i + 1);

            return string.Join(",", splitLine2);
        }
    }
}
