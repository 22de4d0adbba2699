/*
 * Cloud command row for an outlet, with its type, status, JSON data, username, dates and error
 * message.
 */
namespace ValbeVan.Sync.Data.Cloud.Entities;

public class Command
{
    public int Id { get; set; }

    public int OutletId { get; set; }

    public int FromOutletId { get; set; }

    public int Type { get; set; }

    public int Status { get; set; }

    public string Description { get; set; }

    public string DataJson { get; set; }

    public string DataId { get; set; }

    public int DataStatus { get; set; }

    public string UniqueKey { get; set; }

    public string Username { get; set; }

    public DateTime Date { get; set; }

    /// <summary>
    /// Nullable, unlike Date, so a row can have no update time.
    /// </summary>
    public DateTime? UpdatedDate { get; set; }

    public string ErrorMessage { get; set; }
}
