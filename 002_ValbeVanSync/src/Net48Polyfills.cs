using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace ValbeVan.Sync;

/// <summary>
/// The few newer .NET and EF Core calls the sync makes, for net48 and EF Core 3.1.
/// </summary>
internal static class Net48Polyfills
{
    public static bool Contains(this string text, string value, StringComparison comparisonType) => text.IndexOf(value, comparisonType) >= 0;

    public static bool EndsWith(this string text, char value) => text.Length > 0 && text[text.Length - 1] == value;

    public static void Clear(this ChangeTracker changeTracker)
    {
        foreach (var entry in changeTracker.Entries().ToList())
        {
            entry.State = EntityState.Detached;
        }
    }

    /// <summary>
    /// EF Core 3.1 reads generated values without a bare OUTPUT clause, so tables with triggers
    /// need no setting there.
    /// </summary>
    public static EntityTypeBuilder<T> ToTable<T>(this EntityTypeBuilder<T> builder, Action<EntityTypeBuilder<T>> buildAction) where T : class
    {
        buildAction(builder);
        return builder;
    }

    public static EntityTypeBuilder<T> UseSqlOutputClause<T>(this EntityTypeBuilder<T> builder, bool useSqlOutputClause) where T : class => builder;
}
