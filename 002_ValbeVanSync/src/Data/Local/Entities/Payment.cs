/*
 * Maps a payment row, with only its PaymentId key mapped.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Payment
{
    [Key]
    public int PaymentId { get; set; }
}
