/*
 * Maps a patient keyed by PatientId, with a navigation to Customer.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Patient
{
    [Key]
    public int PatientId { get; set; }

    public Customer Customer { get; set; }
}
