/*
 * EF Core context for the web store database, exposing a single Orders set.
 */
using Microsoft.EntityFrameworkCore;
using ValbeVan.Sync.Data.Web.Entities;

namespace ValbeVan.Sync.Data.Web;

public class WebDbContext(DbContextOptions<WebDbContext> options) : DbContext(options)
{
    public DbSet<OrderView> Orders { get; set; }
}
