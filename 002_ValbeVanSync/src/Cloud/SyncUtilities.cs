using Microsoft.EntityFrameworkCore;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Sync.Data.Cloud;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Common;

namespace ValbeVan.Sync.Cloud;

/// <summary>
/// Provides utility methods for SQL generation and query manipulation.
/// </summary>
public static class SyncUtilities
{
    /// <summary>
    /// Fixes merge script by replacing obsolete columns with new columns.
    /// </summary>
    /// <param name="script">The original merge script.</param>
    /// <returns>The fixed merge script.</returns>
    public static string FixMergeScript(string script)
    {
        // Only scripts that contain PointOfSaleId are rewritten. All others come back unchanged,
        // and a null script throws NullReferenceException here.
        if (script.Contains("PointOfSaleId"))
        {
            // This is a TransactionEntry merge script and needs fixing

            string ProcessSecondLine(string line2Text)
            {
                var line2List = line2Text.Split(',').ToList();
                // Split keeps the space that followed each comma, so only an entry of exactly "
                // GETDATE()" matches. The index points at the entry right after it.
                var getdateIndex = line2List.IndexOf(" GETDATE()") + 1;
                // Trim removes the leading space before the quote is added, so the joined text
                // reads ",'x'" with no space after the comma.
                line2List[getdateIndex] = "'" + line2List[getdateIndex].Trim() + "'";
                // Both offsets are taken before RemoveAt runs, so " UniversalId" ends up at
                // getdateIndex + 1. For example, [a, " GETDATE()", " x", " y", " Id"] gives
                // getdateIndex 2 and becomes [a, " GETDATE()", "'x'", " UniversalId"].
                line2List[getdateIndex + 2] = " UniversalId"; // change ' Id' to ' UniversalId'
                // Dropping one value keeps the value count equal to the column list, which loses
                // PointOfSaleId on the first line (seven columns become six).
                line2List.RemoveAt(getdateIndex + 1);
                return string.Join(",", line2List);
            }

            // The split is on '\n' only, so a trailing '\r' stays on each line and is kept by the
            // join below.
            var lines = script.Split('\n');

            // Indexes 0, 1 and 6 are written, so the script needs at least seven lines or an
            // IndexOutOfRangeException is thrown.
            lines[0] = lines[0].Replace("Description, Date, StaffId, PointOfSaleId, ItemId, OutletId, TypeId",
                "Description, Date, StaffUId, ItemUId, OutletId, TypeId");

            lines[1] = ProcessSecondLine(lines[1]);

            // The order of the Replace calls matters. The second pattern begins with the ")" that
            // closed the function call, and the last call turns every "))" on this line, including
            // the one left by the removed subquery, into ")".
            lines[6] = lines[6].Replace("ItemId = dbo.GetLocalProductId(", "ItemUId = ")
                .Replace(") WHERE ItemId IN (SELECT ProductId FROM Products WHERE UniversalId IN ", " WHERE ItemUId IN ")
                .Replace("))", ")");

            script = string.Join("\n", lines);
        }
        return script;
    }

    /// <summary>
    /// Generates a SQL command reference from a command ID.
    /// </summary>
    /// <param name="commandId">The command ID.</param>
    /// <returns>The SQL command reference.</returns>
    public static string GenerateCommandReference(int commandId)
    {
        return $"[{commandId}]";
    }

    /// <summary>
    /// Generates a SQL command reference from a key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>The SQL command reference.</returns>
    public static string GenerateCommandReference(string key)
    {
        return "[" + key + "]";
    }

    /// <summary>
    /// Executes a cloud script and logs the operation.
    /// </summary>
    /// <param name="cloudService">The cloud database service.</param>
    /// <param name="logger">The file logger.</param>
    /// <param name="script">The SQL script to execute.</param>
    /// <param name="logMessage">The message to log before execution.</param>
    public static async Task ExecuteCloudScriptAndLog(IDataService<CloudDbContext> cloudService, IFileLogger logger, string script, string logMessage)
    {
        // Errors are caught here and not rethrown, so callers carry on with the next script. The
        // full script and the exception are written to the log instead.
        try
        {
            logger.LogLine(logMessage);
            await cloudService.ExecuteAsync(script);
        }
        catch (Exception ex)
        {
            logger.AddSpace();
            logger.LogLine("error uploading data please find the script in the log.");
            logger.AddSpace();
            logger.AddSpace();
            logger.LogLine(script, true);
            logger.LogLine(ex, true);
        }
    }

    /// <summary>
    /// Executes a local script and logs the operation.
    /// </summary>
    /// <param name="localService">The local database service.</param>
    /// <param name="logger">The file logger.</param>
    /// <param name="script">The SQL script to execute.</param>
    /// <param name="logMessage">The message to log before execution.</param>
    public static async Task ExecuteLocalScriptAndLog(IDataService<LocalDbContext> localService, IFileLogger logger,
	    string script, string logMessage)
    {
	    try
	    {
		    logger.LogLine(logMessage);
		    await localService.ExecuteAsync(script);
	    }
	    catch (Exception ex)
	    {
		    logger.AddSpace();
		    logger.LogLine("error downloading data please find the script in the log.");
		    logger.AddSpace();
		    logger.AddSpace();
		    logger.LogLine(script, true);
		    logger.LogLine(ex, true);
	    }
    }

    /// <summary>
    /// Makes products recent for download.
    /// </summary>
    /// <param name="cloudService">The cloud database service.</param>
    /// <param name="logger">The file logger.</param>
    /// <param name="ids">The product IDs to make recent.</param>
    public static async Task MakeProductRecentForDownload(IDataService<CloudDbContext> cloudService, IFileLogger logger, List<string> ids)
    {
	    // Setting UpdatedOn to the cloud server's current time is what flags these rows for
	    // download by other stores.
	    await ExecuteCloudScriptAndLog(cloudService, logger,
		    "UPDATE Products SET UpdatedOn = GETDATE() WHERE Id IN (" + Utils.SQLSerialize(ids) + ");", "Making products downloadable");
    }

    /// <summary>
    /// Makes transactors recent for download.
    /// </summary>
    /// <param name="cloudService">The cloud database service.</param>
    /// <param name="logger">The file logger.</param>
    /// <param name="ids">The transactor IDs to make recent.</param>
    public static async Task MakeTransactorRecentForDownload(IDataService<CloudDbContext> cloudService, IFileLogger logger, List<string> ids)
    {
	    await ExecuteCloudScriptAndLog(cloudService, logger,
		    "UPDATE Transactors SET UpdatedOn = GETDATE() WHERE Id IN (" + Utils.SQLSerialize(ids) + ");", "Making transactors downloadable");
    }

    /// <summary>
    /// Makes users recent for download.
    /// </summary>
    /// <param name="cloudService">The cloud database service.</param>
    /// <param name="logger">The file logger.</param>
    /// <param name="usernames">The usernames to make recent.</param>
    public static async Task MakeUserRecentForDownload(IDataService<CloudDbContext> cloudService, IFileLogger logger, List<string> usernames)
    {
        // Make the associated transactors recent, so that they are downloaded
        await ExecuteCloudScriptAndLog(cloudService, logger,
            "UPDATE Transactors SET UpdatedOn = GETDATE() WHERE (Id IN (SELECT UserId FROM Users WHERE (Username IN (" + Utils.SQLSerialize(usernames) + "))));", "Making transactors downloadable");
    }

    /// <summary>
    /// Executes a cloud batch script and logs the operation.
    /// </summary>
    /// <param name="cloudService">The cloud database service.</param>
    /// <param name="logger">The file logger.</param>
    /// <param name="scripts">The SQL scripts to execute.</param>
    /// <param name="batchSize">The batch size.</param>
    /// <param name="itemName">The item name.</param>
    /// <param name="prependToFirstBatch">The text to prepend to first batch.</param>
    public static async Task ExecuteCloudBatchScriptAndLog(IDataService<CloudDbContext> cloudService, IFileLogger logger, IEnumerable<string> scripts, int batchSize, string itemName, string prependToFirstBatch = "")
    {
        // Convert scripts to a list for indexing
        var scriptsList = scripts.ToList();

        // An empty list returns before the prepend text is added, so the prepend text never runs
        // on its own.
        if (scriptsList.Count == 0)
            return;

        // The prepend text takes one slot in the first batch. With 5 scripts and batchSize 2, the
        // batches are [prepend, s1], [s2, s3], [s4, s5].
        if (!string.IsNullOrEmpty(prependToFirstBatch))
		    scriptsList.Insert(0, prependToFirstBatch);

		// Group scripts into batches of batchSize using LINQ
		var batches = scriptsList
	        .Select((script, index) => new { script, index })
	        .GroupBy(x => x.index / batchSize)
	        .Select(g => g.Select(x => x.script).ToList())
	        .ToList();

		// Process each batch
        int batchIndex = 0;
        foreach (var batch in batches)
        {
            logger.LogLine($"compiling batch {batchIndex} with {batch.Count} {itemName}...");
            // An empty query skips execution, but the batch index still advances and the log is
            // still saved.
            var batchQuery = SqlGenerator.GenerateQuery(batch);
            if (!string.IsNullOrEmpty(batchQuery))
            {
                await ExecuteCloudScriptAndLog(cloudService, logger, batchQuery, $"uploading batch {batchIndex} {itemName} to the cloud...");
                logger.LogLine($"batch {batchIndex} {itemName} were successfully processed...");
                logger.AddSpace();
            }
            // The log is saved after every batch, skipped ones included, so the progress of
            // earlier batches is kept if a later one stalls.
            logger.SaveLog();
            batchIndex++;
        }

        logger.LogLine(itemName + " upload complete.");
	}

	/// <summary>
	/// Executes a local batch script and logs the operation.
	/// </summary>
	/// <param name="localService">The local database service.</param>
	/// <param name="logger">The file logger.</param>
	/// <param name="scripts">The SQL scripts to execute.</param>
	/// <param name="batchSize">The batch size.</param>
	/// <param name="itemName">The item name.</param>
	/// <param name="prependToFirstBatch">The text to prepend to first batch.</param>
	public static async Task ExecuteLocalBatchScriptAndLog(IDataService<LocalDbContext> localService, IFileLogger logger, IEnumerable<string> scripts, int batchSize, string itemName, string prependToFirstBatch = "")
	{
		var scriptsList = scripts.ToList();

        // An empty list returns before the prepend text is added, so nothing is logged or run.
        if (scriptsList.Count == 0)
            return;

        if (!string.IsNullOrEmpty(prependToFirstBatch))
            scriptsList.Insert(0, prependToFirstBatch);

		// Same grouping as the cloud version. A batchSize of 0 throws DivideByZeroException when
		// ToList forces the GroupBy.
		var batches = scriptsList
			.Select((script, index) => new { script, index })
			.GroupBy(x => x.index / batchSize)
			.Select(g => g.Select(x => x.script).ToList())
			.ToList();

        int batchIndex = 0;
        foreach (var batch in batches)
        {
            logger.LogLine($"compiling batch {batchIndex} with {batch.Count} {itemName}...");
            var batchQuery = SqlGenerator.GenerateQuery(batch);
            if (!string.IsNullOrEmpty(batchQuery))
            {
                await ExecuteLocalScriptAndLog(localService, logger, batchQuery, $"downloading batch {batchIndex} {itemName}...");
                logger.LogLine($"batch {batchIndex} {itemName} were successfully processed...");
                logger.AddSpace();
            }
            logger.SaveLog();
			batchIndex++;
        }

        logger.LogLine(itemName + " download complete.\n");
        logger.SaveLog();
	}
}
