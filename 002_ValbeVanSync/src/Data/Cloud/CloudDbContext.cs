/*
 * EF Core context for the cloud database, exposing Commands, Configs, Queries and the read-only
 * vw_Transactors view.
 */
using Microsoft.EntityFrameworkCore;
using ValbeVan.Sync.Data.Cloud.Entities;

namespace ValbeVan.Sync.Data.Cloud;

public class CloudDbContext(DbContextOptions<CloudDbContext> options) : DbContext(options)
{
    public DbSet<Command> Commands { get; set; }

    public DbSet<Config> Configs { get; set; }

    public DbSet<Query> Queries { get; set; }

    public DbSet<TransactorView> vw_Transactors { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        // vw_Transactors is mapped as a keyless database view, so EF Core can query its rows but
        // cannot track, update or save them.
        modelBuilder.Entity<TransactorView>()
            .HasNoKey()
            .ToView("vw_Transactors");
    }
}
