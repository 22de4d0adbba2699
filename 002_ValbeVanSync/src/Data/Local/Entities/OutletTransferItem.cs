/*
 * One line of an OutletTransfer, linked back through TransferId.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class OutletTransferItem
{
    public int Id { get; set; }

    public int TransferId { get; set; }

    public OutletTransfer OutletTransfer { get; set; }
}
