/*
 * Local department entity; the [Key] attribute makes DepartmentId the primary key.
 */
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities;

public class Department
{
    [Key]
    public int DepartmentId { get; set; }
}
