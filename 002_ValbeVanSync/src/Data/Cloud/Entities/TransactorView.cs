/*
 * Row of the keyless vw_Transactors view: a transactor id and its update time.
 */
namespace ValbeVan.Sync.Data.Cloud.Entities;

public class TransactorView
{
    public string Id { get; set; }

    public DateTime UpdatedOn { get; set; }
}
