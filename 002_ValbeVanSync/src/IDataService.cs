/*
 * Exposes an Entity Framework Core DbContext alongside the IDataContext members.
 */
using ValbeVan.Common.Abstractions;
using Microsoft.EntityFrameworkCore;

namespace ValbeVan.Sync;

public interface IDataService<out TContext> : IDataContext where TContext : DbContext
{
    TContext Context { get; }
}
