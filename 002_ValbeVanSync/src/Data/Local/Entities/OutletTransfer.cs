/*
 * Maps an outlet transfer header by TransferId, number and status, with its OutletTransferItem
 * lines.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class OutletTransfer
{
    [Key]
    public int TransferId { get; set; }

    public string TransferNo { get; set; }

    public int StatusId { get; set; }

    public List<OutletTransferItem> OutletTransferItems { get; set; }
}
