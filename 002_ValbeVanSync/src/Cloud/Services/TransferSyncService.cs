/*
 * Moves outlet-transfer data between the local database and the cloud. The upload methods drain
 * pending BatchQueries items one at a time, writing each to the cloud as a Commands row, a Queries
 * row, direct SQL or an API call. They delete the local item only after that write; a failing item
 * is logged and passed to the injected failure callback while the loop continues.
 * DownloadTransfersAsync stores incoming transfers locally, deletes their cloud queries and posts
 * a Downloaded status through UploadTransferUpdateAsync. DownloadTransferStatusAsync copies higher
 * statuses from cloud Commands back into local OutletTransfers.
 */
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.CloudContract;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common.Enums;
using Microsoft.EntityFrameworkCore;
using ValbeVan.Sync.Data.Cloud.Entities;
using ValbeVan.Sync.Data.Local.Entities;

namespace ValbeVan.Sync.Cloud.Services;

public class TransferSyncService : ITransferSyncService
{
    private readonly IDataService<Data.Local.LocalDbContext> _localService;
    /// <summary>
    /// Its single Context is shared by every method here, so an entity added but not saved for one
    /// item would be saved by the next SaveChangesAsync; the catch blocks that detach Added entries
    /// exist for that reason.
    /// </summary>
    private readonly IDataService<Data.Cloud.CloudDbContext> _cloudService;
    private readonly IFileLogger _logger;
    /// <summary>
    /// Supplies the multi-store flag checked before transfer uploads and, for CloudSync items, the
    /// business id and the cloud sync endpoint.
    /// </summary>
    private readonly SyncContext _context;
    /// <summary>
    /// Source of the pending BatchQueries items; this class deletes each item itself once it has
    /// been uploaded.
    /// </summary>
    private readonly BatchQueryService _batchQueryService;
    private readonly CloudApiService _cloudApiService;
    /// <summary>
    /// Called with each queue item whose upload throws; this class does not delete that item's
    /// BatchQueries row, so what happens to it next is left to the callback.
    /// </summary>
    private readonly Func<BatchQuery, Exception, Task> _handleQueryFailure;

    public TransferSyncService(
        IDataService<Data.Local.LocalDbContext> localService,
        IDataService<Data.Cloud.CloudDbContext> cloudService,
        IFileLogger logger,
        SyncContext context,
        BatchQueryService batchQueryService,
        CloudApiService cloudApiService,
        Func<BatchQuery, Exception, Task> handleQueryFailure)
    {
        _localService = localService;
        _cloudService = cloudService;
        _logger = logger;
        _context = context;
        _batchQueryService = batchQueryService;
        _cloudApiService = cloudApiService;
        _handleQueryFailure = handleQueryFailure;
    }

    public async Task UploadTransfersAsync()
    {
        try
        {
            _logger.LogLine("preparing to upload outlet transfers...");
            _logger.AddSpace();

            // transfers can only be done when multi-store sync is active, skip otherwise
            if (!_context.MultiStoreActive)
            {
                // This is caught by the outer catch below, so the method only logs the reason and
                // returns normally without uploading anything.
                throw new InvalidOperationException("Can't upload outlet transfer because multi-store synchronization is inactive");
            }

            // Only OutletTransfer items are fetched, and each is wrapped in its own try so one
            // failing item does not stop the rest.
            var itms = await _batchQueryService.GetBatchQueriesForCloud(true, SyncObject.OutletTransfer);

            if (itms.Any())
            {
                _logger.LogLine($"{itms.Count} pending changes found, preparing to execute...");
                _logger.AddSpace();

                foreach (var itm in itms)
                {
                    var sql = itm.Query;

                    _logger.LogLine($"processing {itm.Id}...");

                    try
                    {
                        //SyncPayloadTypes for transfers
                        //Query = Payload sent via the old query queue
                        //Command = Payload sent via new commands queue                   

                        if (itm.PayloadType == SyncPayloadType.Command)
                        {     
                            _logger.LogLine($"preparing to upload outlet transfer command {itm.Id}...");

                            // A command whose UniqueKey equals the item's Ref is removed at once
                            // by direct SQL, so re-uploading this item does not meet an existing
                            // command under that key.
                            var oldCmd = await _cloudService.Context.Commands.FirstOrDefaultAsync(x => x.UniqueKey == itm.Ref);
                            if (oldCmd != null)
                            {
                                _logger.LogLine($"outlet transfer command with Ref {itm.Ref} already exists in the cloud...");                   
                                _logger.LogLine($"removing the command for re-upload...");
                                await _cloudService.ExecuteAsync($"DELETE FROM Commands WHERE Id = {oldCmd.Id};");
                            }       

                            // The payload is parsed only to fill the cloud row's columns; the raw
                            // JSON is still stored unchanged in DataJson.
                            var transObj = Common.Sync.CommandData<Common.Sync.TransferCommandData>.Deserialize(itm.Query)!;

                            // The row starts with Status InProgress and DataStatus Delivered, with
                            // FromOutletId as source and OutletId as destination;
                            // DownloadTransferStatusAsync later reads DataStatus as the transfer's
                            // cloud status.
                            _cloudService.Context.Commands.Add(new Command()
                            {
                                Type = (int)Data.Cloud.Enums.CommandType.OutletTransfer,
                                Description = $"Outlet Transfer {transObj.TransferNo}: From {transObj.FromOutlet.Name} to {transObj.ToOutlet.Name}",
                                Status = (int)Data.Cloud.Enums.CommandStatus.InProgress,
                                DataJson = itm.Query,
                                FromOutletId = transObj.FromOutlet.Id,
                                OutletId = transObj.ToOutlet.Id,
                                Username = transObj.SentBy,
                                Date = DateTime.Now,
                                DataStatus = (int)TransferStatus.Delivered,
                                DataId = transObj.Id,
                                UniqueKey = transObj.TransferNo,
                            });

                            _logger.LogLine($"uploading outlet transfer command {itm.Ref}...");
                            // The cloud save happens before any local change, so a failed save
                            // leaves the queue row in place; if the local statement below fails
                            // instead, the catch still hands the item to the failure callback even
                            // though the cloud row already exists.
                            await _cloudService.Context.SaveChangesAsync();

                            _logger.LogLine($"uploaded, removing from pending list...");
                            // One batch both dequeues the item and marks the local transfer,
                            // matched by the item's ObjectId, as Delivered, one of the two
                            // statuses DownloadTransferStatusAsync later polls.
                            await _localService.ExecuteAsync($"DELETE FROM BatchQueries WHERE Id = {itm.Id};" +
                                                             $"UPDATE OutletTransfers SET StatusId = {(int)TransferStatus.Delivered} WHERE TransferId = {itm.ObjectId};");

                            _logger.LogLine($"outlet transfer {itm.Id} removed from the local store.");
                            _logger.LogLine("transfer command uploaded.");
                        }
                        else
                        {
                            _logger.LogLine($"preparing to upload outlet transfer {itm.Id}...");

                            // Query payloads copy the queued SQL into a cloud Queries row as its
                            // Script, together with the item's outlet, date, type and Ref.
                            _cloudService.Context.Queries.Add(new Query()
                            {
                                OutletId = itm.OutletId,
                                Date = itm.Date,
                                Script = itm.Query,
                                TypeId = itm.TypeId,
                                Ref = itm.Ref
                            });

                            _logger.LogLine($"uploading outlet transfer {itm.Id}...");
                            await _cloudService.Context.SaveChangesAsync();

                            _logger.LogLine($"uploaded, removing from pending list...");
                            await _localService.ExecuteAsync($"DELETE FROM BatchQueries WHERE Id = {itm.Id};" +
                                                             $"UPDATE OutletTransfers SET StatusId = {(int)TransferStatus.Delivered} WHERE TransferId = {itm.ObjectId};");

                            _logger.LogLine("changes uploaded.");
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.LogLine($"error uploading changes - {itm.Id}.");
                        _logger.LogLine($"error details - {e.Message}.");
                        _logger.LogLine(sql, true);
                        _logger.LogLine(e, true);
                        // Detaching Added entries drops this item's unsaved command or query, so
                        // the next item's SaveChangesAsync does not try to save it again.
                        foreach (var entry in _cloudService.Context.ChangeTracker.Entries().Where(x => x.State == EntityState.Added).ToList())
                            entry.State = EntityState.Detached;
                        await _handleQueryFailure(itm, e);
                    }

                    _logger.AddSpace();
                    _logger.SaveLog();
                }
                _logger.SaveLog();
            }
        }
        catch (Exception e)
        {
            _logger.LogLine("Error occurred while running sync:\n" + e.Message + ".");
            _logger.LogLine(e, true);
        }

        _logger.AddSpace();
        _logger.LogLine("==========================================================");
        _logger.AddSpace();
        _logger.SaveLog();
    }

    public async Task UploadChangesAsync(params SyncObject[] syncObjects)
    {
        try
        {
            _logger.LogLine("preparing to upload changes...");
            _logger.AddSpace();

            // Items are applied one at a time, and each is deleted from BatchQueries only after it
            // has been applied.
            var itms = await _batchQueryService.GetBatchQueriesForCloud(syncObjects);

            if (itms.Any())
            {
                _logger.LogLine($"{itms.Count} pending changes found, preparing to execute...");
                _logger.AddSpace();

                foreach (var itm in itms)
                {
                    _logger.LogLine($"processing {itm.Id}...");

                    try
                    {
                        _logger.LogLine($"preparing to apply update {itm.Id}...");

                        //handle sales
                        if (itm.TypeId == (int)SyncObject.Sales || itm.TypeId == (int)SyncObject.OnlineOrders)
                        {
                            continue;
                        }

                        // Target picks the route. Cloud runs the stored SQL directly on the cloud
                        // database with a terminator appended. CloudSync wraps the item in a
                        // BatchCommand and posts it to the business's cloud sync endpoint. Any
                        // other value throws into the catch without the item being deleted.
                        switch (itm.Target)
                        {
                            case SyncTarget.Cloud:
                                _logger.LogLine($"applying update {itm.Id} to the cloud...");
                                await _cloudService.ExecuteAsync($"{itm.Query};");
                                break;
                            case SyncTarget.CloudSync:
                                _logger.LogLine($"sending update {itm.Id} to the cloud...");
                                await _cloudApiService.SendCloudData(BatchCommand.Create(itm.Id.ToString(), itm.Date, itm.OutletId, itm.Target, itm.PayloadType, (SyncObject)itm.TypeId, (SyncFunctions)itm.FunctionId, itm.Query, itm.ObjectId.ToString(), itm.Ref), _context.LocalConfig.BusinessId, _context.BusinessEssentials.BusinessLimit.BusinessEndpoints.CloudSync, _logger);
                                break;
                            default:
                                throw new InvalidOperationException($"Unknown target: Cannot determine how to handle update {itm.Id}");
                        }

                        _logger.LogLine($"removing update {itm.Id} from the local batch...");
                        // Reached only when the route above completed without throwing.
                        await _localService.ExecuteAsync($"DELETE FROM BatchQueries WHERE Id = {itm.Id};");

                        _logger.LogLine("update applied.");
                    }
                    catch (Exception e)
                    {
                        _logger.LogLine($"error uploading changes - {itm.Id}.");
                        _logger.LogLine($"error details - {e.Message}.");
                        _logger.LogLine(itm.Query, true);
                        _logger.LogLine(e, true);
                        await _handleQueryFailure(itm, e);
                    }
                    _logger.AddSpace();
                    _logger.SaveLog();
                }
                _logger.SaveLog();
            }
        }
        catch (Exception e)
        {
            _logger.LogLine("Error occurred while running sync:\n" + e.Message + ".");
            _logger.LogLine(e, true);
        }

        _logger.AddSpace();
        _logger.LogLine("==========================================================");
        _logger.AddSpace();
        _logger.SaveLog();
    }

    public async Task UploadTransferUpdateAsync(string pendTrn, TransferStatus status)
    {
        // Wraps the one transfer number in a list and reuses the batch overload.
        await UploadTransferUpdateAsync([pendTrn], status);
    }

    public async Task UploadTransferUpdateAsync(List<string> pendTrns, TransferStatus status)
    {
        // An empty list does nothing and logs nothing.
        if (pendTrns.Any())
        {
            try
            {
                _logger.LogLine("processing pending transfers...");
                _logger.AddSpace();
                _logger.LogLine(string.Join("\n", pendTrns.Select(x => "processing pending transfer - " + x + "...")));

                // One cloud Queries row is created per transfer number, carrying an UPDATE that
                // sets the given status; quotes in the number are doubled so it stays a single SQL
                // string literal.
                _cloudService.Context.Queries.AddRange(pendTrns.Select(x => new Query()
                {
                    OutletId = Convert.ToInt32(x.Split('-')[0].Replace("T", string.Empty)),
                    Date = DateTime.Now,
                    TypeId = (int)SyncObject.OutletTransferUpdate,
                    Script = $"UPDATE OutletTransfers SET StatusId = {(int)status} WHERE (TransferNo = '{x.Replace("'", "''")}')"
                }).ToList());

                _logger.LogLine("uploading transfer updates to the cloud...");
                // This saves every pending change in the shared cloud context, including all rows
                // built above, in one call.
                await _cloudService.Context.SaveChangesAsync();

                _logger.LogLine("transfer updates was successfully processed...");
                _logger.AddSpace();
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed here, so callers such as DownloadTransfersAsync
                // carry on as if the update had succeeded.
                foreach (var entry in _cloudService.Context.ChangeTracker.Entries().Where(x => x.State == EntityState.Added).ToList())
                    entry.State = EntityState.Detached;
                _logger.LogLine("error uploading pending transfer updates to the cloud.");
                _logger.AddSpace();
                _logger.AddSpace();
                _logger.LogLine($"error details - {e.Message}.");
                _logger.LogLine(e, true);
            }

            // Logged after both success and failure.
            _logger.LogLine("pending transfer updates upload complete.");
        }
    }

    public async Task DownloadTransfersAsync(List<Query> downloads, IDataService<Data.Local.LocalDbContext> localDb, IDataService<Data.Cloud.CloudDbContext> cloudDb)
    {
        // Only OutletTransfer queries are handled; if there are none the method returns without
        // logging. Reassigning the parameter builds a new filtered list and leaves the caller's
        // list untouched.
        if (downloads.Any(x => x.TypeId == (int)SyncObject.OutletTransfer))
        {
            downloads = downloads.Where(x => x.TypeId == (int)SyncObject.OutletTransfer).ToList();

            _logger.LogLine($"{downloads.Count} transfers found, preparing to download...");
            _logger.AddSpace();

            foreach (var itm in downloads)
            {
                try
                {
                    _logger.LogLine($"preparing to download transfer {itm.Ref} - Q{itm.Id}...");

                    // Writes the transfer into the caller's local database and reports whether it
                    // was inserted, updated or skipped; the cloud query is removed in every one of
                    // those cases.
                    var action = await OutletTransferDownloadState.UpsertPendingTransferAsync(
                        localDb,
                        itm.Ref,
                        itm.Script,
                        itm.Date,
                        itm.PayloadType);

                    _logger.LogLine($"transfer {itm.Ref} download action: {action}.");

                    _logger.LogLine($"removing query - Q{itm.Id} from pending list...");
                    // Deletion goes through the caller's cloudDb, while the status update below
                    // uses this service's own _cloudService.
                    await cloudDb.ExecuteAsync($"DELETE FROM Queries WHERE Id = {itm.Id};");

                    _logger.LogLine($"query - Q{itm.Id} complete.");
                    _logger.AddSpace();

                    // Reports the transfer as Downloaded, using Ref as the transfer number, so the
                    // outlet id is parsed from Ref; a failure there is logged inside that method
                    // and not rethrown.
                    await UploadTransferUpdateAsync(itm.Ref, TransferStatus.Downloaded);
                }
                catch (Exception e)
                {
                    _logger.LogLine($"error executing query - Q{itm.Id}.");
                    _logger.LogLine($"error details - {e.Message}.");
                    _logger.LogLine(e, true);
                }
                _logger.AddSpace();
                _logger.SaveLog();
            }
        }
    }

    /// <summary>
    /// Row shape for the cloud status query; the SELECT aliases its columns to match these property
    /// names.
    /// </summary>
    private class CloudTransferStatus
    {
        public string TransferNo { get; set; } = null!;
        public int StatusId { get; set; }
        public string? CompletedBy { get; set; }
        public DateTime? CompletedOn { get; set; }
    }

    public async Task DownloadTransferStatusAsync()
    {
        try
        {
            _logger.LogLine("preparing to download transfer status updates...");
            _logger.AddSpace();

            // Only local transfers still at Delivered or Downloaded and dated within the last 30
            // days (SQL Server GETDATE() minus 30 days) are checked; older ones are not refreshed
            // here.
            var localTransfers = await _localService.QueryAsync<(string TransferNo, int StatusId)>(
                $"SELECT TransferNo, StatusId FROM OutletTransfers " +
                $"WHERE StatusId IN ({(int)TransferStatus.Delivered}, {(int)TransferStatus.Downloaded}) " +
                $"AND Date > GETDATE()-30");

            // Both early returns skip the closing separator and the log save at the end of the
            // method.
            if (!localTransfers.Any())
            {
                _logger.LogLine("no pending transfers found.");
                return;
            }

            _logger.LogLine($"{localTransfers.Count()} pending transfers found, checking cloud status...");
            _logger.AddSpace();

            // Builds the IN list with quotes doubled; for example, numbers A1 and O'B become
            // 'A1','O''B'.
            var transferNumbers = string.Join(",", localTransfers.Select(x => $"'{x.TransferNo?.Replace("'", "''")}'"));
            // Cloud status lives in Commands rows of type OutletTransfer, matched on UniqueKey,
            // with DataStatus holding the status value.
            var cloudTransfers = await _cloudService.QueryAsync<CloudTransferStatus>($@"SELECT 
                    UniqueKey AS TransferNo,
                    DataStatus AS StatusId,
                    CompletedBy,
                    CompletedOn
                FROM Commands 
                WHERE Type = {(int)SyncCommandType.OutletTransfer}
                AND UniqueKey IN ({transferNumbers})");

            if (!cloudTransfers.Any())
            {
                _logger.LogLine("no matching cloud commands found.");
                return;
            }

            _logger.LogLine($"{cloudTransfers.Count()} cloud commands found, comparing statuses...");
            _logger.AddSpace();

            var updateSql = new System.Text.StringBuilder();
            var updateCount = 0;

            foreach (var (TransferNo, StatusId) in localTransfers)
            {
                // A local transfer with no matching cloud command is left unchanged.
                var cloudTransfer = cloudTransfers.FirstOrDefault(x => x.TransferNo == TransferNo);
                
                // A status is copied only when the cloud value is numerically higher, so a local
                // status never moves backwards and equal values are skipped.
                if (cloudTransfer != null && cloudTransfer.StatusId > StatusId)
                {
                    _logger.LogLine($"transfer {TransferNo}: updating status from {StatusId} to {cloudTransfer.StatusId}");
                    var sets = new System.Text.StringBuilder();
                    sets.Append($"StatusId = {cloudTransfer.StatusId}");
                    // When the cloud reports Received, its CompletedBy and CompletedOn fill
                    // ReceivedBy and ReceivedOn where present, with the date written as a
                    // yyyy-MM-dd HH:mm:ss literal.
                    if (cloudTransfer.StatusId == (int)TransferStatus.Received)
                    {
                        if (!string.IsNullOrEmpty(cloudTransfer.CompletedBy))
                            sets.Append($", ReceivedBy = '{cloudTransfer.CompletedBy.Replace("'", "''")}'");
                        if (cloudTransfer.CompletedOn.HasValue)
                            sets.Append($", ReceivedOn = '{cloudTransfer.CompletedOn.Value:yyyy-MM-dd HH:mm:ss}'");
                    }
                    
                    // updateCount is both the count logged below and the separator flag: "; " goes
                    // before every statement except the first.
                    if (updateCount > 0)
                        updateSql.Append("; ");
                    updateSql.Append($"UPDATE OutletTransfers SET {sets} WHERE TransferNo = '{TransferNo?.Replace("'", "''")}'");
                    updateCount++;
                }
            }

            if (updateCount > 0)
            {
                _logger.LogLine($"{updateCount} transfers need status updates, applying...");
                _logger.AddSpace();
                // All updates run as one batch; for example, two changes produce "UPDATE ...;
                // UPDATE ...;".
                updateSql.Append(";");

                await _localService.ExecuteAsync(updateSql.ToString());
                _logger.LogLine("transfer status updates applied successfully.");
            }
            else
            {
                _logger.LogLine("all transfer statuses are up to date.");
            }
        }
        catch (Exception e)
        {
            _logger.LogLine($"error downloading transfer status updates: {e.Message}.");
            _logger.LogLine(e, true);
        }

        _logger.AddSpace();
        _logger.LogLine("==========================================================");
        _logger.AddSpace();
        _logger.SaveLog();
    }
}
