/*
 * Local invoice entity keyed by InvoiceId, with number, customer, entry details, counts, type,
 * status, profile and its invoice items.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Invoice
{
    [Key]
    public int InvoiceId { get; set; }

    public string InvoiceNo { get; set; }

    public string Customer { get; set; }

    public string EnteredBy { get; set; }

    public DateTime EnteredOn { get; set; }

    public int Pages { get; set; }

    public int TypeId { get; set; }

    public int StatusId { get; set; }

    public int ProfileId { get; set; }

    public int PrintCount { get; set; }

    /// <summary>
    /// Starts as an empty list, so a new invoice can take items without a null check.
    /// </summary>
    public List<InvoiceItem> InvoiceItems { get; set; } = new();
}
