/*
 * Local customer entity keyed by CustomerId, with navigations to its Transactor, Guest and
 * Patient.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Customer
{
    [Key]
    public int CustomerId { get; set; }

    public Transactor Transactor { get; set; }

    public Guest Guest { get; set; }

    public Patient Patient { get; set; }
}
