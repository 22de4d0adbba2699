using Microsoft.EntityFrameworkCore;
using ValbeVan.Common.Enums;
using ValbeVan.Sync.Data.Local;
using ValbeVan.Sync.Data.Local.Entities;

namespace ValbeVan.Sync.Cloud.Services;

/// <summary>
/// Keeps a downloaded outlet transfer as a pending transfer until the outlet receives it.
/// Receiving runs the script, which creates the OutletTransfers row, and then deletes the pending row.
/// </summary>
internal static class OutletTransferDownloadState
{
    public static async Task<PendingOutletTransferDownloadAction> UpsertPendingTransferAsync(
        IDataService<LocalDbContext> localDb, string transferNo, string script, DateTime date, SyncPayloadType payloadType)
    {
        var context = localDb.Context;
        var transferExists = await context.OutletTransfers.AnyAsync(x => x.TransferNo == transferNo);
        var pending = await context.PendingOutletTransfers.FirstOrDefaultAsync(x => x.Ref == transferNo);

        if (transferExists)
        {
            return pending == null ? PendingOutletTransferDownloadAction.SkippedExistingTransfer : PendingOutletTransferDownloadAction.SkippedStartedPendingTransfer;
        }

        var action = PendingOutletTransferDownloadAction.Updated;
        if (pending == null)
        {
            pending = new PendingOutletTransfer { Ref = transferNo };
            context.PendingOutletTransfers.Add(pending);
            action = PendingOutletTransferDownloadAction.Inserted;
        }

        pending.Script = script;
        pending.Date = date;
        pending.PayloadType = payloadType;
        await context.SaveChangesAsync();
        return action;
    }
}
