/*
 * Maps a transactor with its UniversalId and FirstName, plus navigations to its Customer, Supplier
 * and Staff records; Supplier and Staff link back to it.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Transactor
{
    [Key]
    public int TransactorId { get; set; }

    public string UniversalId { get; set; }

    public string FirstName { get; set; }

    public Customer Customer { get; set; }

    public Supplier Supplier { get; set; }

    public Staff Staff { get; set; }
}
